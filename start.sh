#!/usr/bin/env bash
# Starts the site: fastcgi-mono-server4 behind nginx on 127.0.0.1, prints the URL, stops both when it ends.
# SITE (default: src/ of this checkout, built when needed), PORT (default 8080), FCGI_PORT (default PORT+1000).
set -euo pipefail
repo=$(cd "$(dirname "$0")" && pwd)
SITE=$(cd "${SITE:-$repo/src}" && pwd)
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-$((PORT + 1000))}

if [ "$SITE" = "$repo/src" ]; then
  if [ ! -f "$repo/src/bin/LabResult.dll" ] 2>/dev/null || [ -n "$(find "$repo/src" "$repo/stubs" -name '*.cs' -newer "$repo/src/bin/LabResult.dll" -not -path '*/obj/*' 2>/dev/null | head -1)" ]; then
    dotnet build "$repo/src/LabResult.csproj" -nologo -v q >&2
  fi
fi

mkdir -p "$SITE/App_Data"
if [ ! -f "$SITE/App_Data/lab.db" ] && [ -f "$repo/src/App_Data/schema.sql" ]; then
  sqlite3 "$SITE/App_Data/lab.db" < "$repo/src/App_Data/schema.sql"
  [ -f "$repo/stubs/sample-data.sql" ] && sqlite3 "$SITE/App_Data/lab.db" < "$repo/stubs/sample-data.sql"
fi
ln -sfn "$repo/stubs/his" "$SITE/his"
mail=$(sed -n 's/.*pickupDirectoryLocation="\([^"]*\)".*/\1/p' "$SITE/web.config")
[ -z "$mail" ] || mkdir -p "$mail"

run=$(mktemp -d)
cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/error.log;
events { worker_connections 64; }
http {
  access_log off;
  client_body_temp_path $run/body;
  proxy_temp_path $run/proxy;
  fastcgi_temp_path $run/fastcgi;
  uwsgi_temp_path $run/uwsgi;
  scgi_temp_path $run/scgi;
  client_max_body_size 20m;
  server {
    listen 127.0.0.1:$PORT;
    root $SITE;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
    }
  }
}
CONF

fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:"$FCGI_PORT" >"$run/mono.log" 2>&1 &
mono_pid=$!
nginx -c "$run/nginx.conf" &
nginx_pid=$!
stop() { kill "$nginx_pid" "$mono_pid" 2>/dev/null || true; wait 2>/dev/null || true; rm -rf "$run"; }
trap stop EXIT
trap 'exit 0' INT TERM
echo "http://127.0.0.1:$PORT/LabResult/ResultPrintPreview.aspx"
wait -n "$mono_pid" "$nginx_pid"
