using System.Collections.Generic;

namespace Cylaza.Sysatro.CAS.Core
{
    /// <summary>Conditions of a Retrieve: field, operator, value, and the word that joins it to the next.</summary>
    public class Criteria
    {
        private readonly List<object[]> _items = new List<object[]>();

        public void Add(string field, string op, object value, string joiner)
        {
            _items.Add(new object[] { field, op, value, joiner });
        }

        /// <summary>The conditions as a WHERE clause with one parameter (@p0, @p1, ...) a value.</summary>
        public string ToWhere(IDictionary<string, object> parameters)
        {
            var sql = new System.Text.StringBuilder();
            for (int i = 0; i < _items.Count; i++)
            {
                string name = "@p" + parameters.Count;
                parameters[name] = _items[i][2];
                sql.Append(_items[i][0]).Append(' ').Append(_items[i][1]).Append(' ').Append(name);
                if (i < _items.Count - 1)
                {
                    string joiner = ((string)_items[i][3] ?? "").Trim();
                    sql.Append(' ').Append(joiner.Length > 0 ? joiner : "AND").Append(' ');
                }
            }
            return sql.ToString();
        }
    }
}
