using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;

namespace Cylaza.Sysatro.CAS.Core
{
    /// <summary>Shared helpers of the system's pages.</summary>
    public class GenFunction
    {
        /// <summary>Appends the message and the exception to App_Data/Log/yyyyMMdd.log.</summary>
        public void AddToLogFile(string message, Exception ex, string module, string user)
        {
            string dir = Path.Combine(HttpRuntime.AppDomainAppPath ?? AppDomain.CurrentDomain.BaseDirectory, "App_Data", "Log");
            Directory.CreateDirectory(dir);
            File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + ".log"),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + module + " " + user + " " + message + Environment.NewLine
                + (ex == null ? "" : ex + Environment.NewLine));
        }

        /// <summary>Parses text in the given format into date; false, and date untouched, when it does not parse.</summary>
        public bool ConvertToDate(string text, ref DateTime date, string format)
        {
            DateTime parsed;
            if (!DateTime.TryParseExact((text ?? "").Trim(), format, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
                return false;
            date = parsed;
            return true;
        }

        public string GetDateString(DateTime date, string format)
        {
            return date.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>Type "A": Base64 text of AES-CBC (PKCS7) with the key and IV of web.config (ApiAesKey, ApiAesIV).</summary>
        public string GetDecriptData(string data, string type)
        {
            if (type != "A") throw new ArgumentException("Unknown encryption type " + type, "type");
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["ApiAesKey"]);
                aes.IV = Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["ApiAesIV"]);
                byte[] cipher = Convert.FromBase64String(data);
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        /// <summary>HMAC-SHA256 of text with key: lower-case hex when hex, else Base64.</summary>
        public string GetHMACSHA256(string text, string key, bool hex)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(text ?? ""));
                if (!hex) return Convert.ToBase64String(hash);
                var sb = new StringBuilder();
                foreach (byte b in hash) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        private static readonly Regex MobileAgent = new Regex("Mobi|Android|iPhone|iPad|iPod|Windows Phone|BlackBerry|Opera Mini|IEMobile|Tablet|Silk|Kindle", RegexOptions.IgnoreCase);

        /// <summary>True for phone and tablet browsers, by the request's user agent.</summary>
        public bool IsDeviceMobile()
        {
            HttpContext context = HttpContext.Current;
            string agent = context == null ? null : context.Request.UserAgent;
            return !string.IsNullOrEmpty(agent) && MobileAgent.IsMatch(agent);
        }

        /// <summary>Registers the script to run when the given page has loaded, in a script block of its own when addScriptTags.</summary>
        public void RunScript(object page, string script, bool addScriptTags)
        {
            Page p = (Page)page;
            p.ClientScript.RegisterStartupScript(p.GetType(), "GenFunction" + script.GetHashCode(),
                addScriptTags ? "<script type=\"text/javascript\">" + script + "</script>" : script, false);
        }
    }
}
