// Stand-in for the Photon server's SQL lobby filter: evaluates simple 'where' clauses (C0 <= 3 AND C1 = 'AB') on a room's lobby properties.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ExitGames.Client.Photon;

namespace Photon.Pun
{
    internal class SqlFilter
    {
        private readonly Hashtable properties;
        private readonly List<string> tokens;
        private int pos;

        private SqlFilter(Hashtable properties, string filter)
        {
            this.properties = properties;
            tokens = Regex.Matches(filter, @"'(?:[^']|'')*'|<=|>=|<>|!=|==|[=<>()]|[\w.\-]+").Select(m => m.Value).ToList();
        }

        /// <summary>
        /// Only comparisons of quoted strings, numbers and property names joined by AND, OR and
        /// parentheses are read, and any key counts as a property. Photon's server runs the filter
        /// as an SQL where clause over the lobby columns C0 to C9, with more of SQL's syntax, such
        /// as NOT.
        /// </summary>
        internal static bool Matches(Hashtable properties, string filter)
        {
            return string.IsNullOrWhiteSpace(filter) || new SqlFilter(properties, filter).Or();
        }

        private bool Or()
        {
            bool value = And();
            while (Next("OR"))
            {
                value = And() | value;
            }
            return value;
        }

        private bool And()
        {
            bool value = Comparison();
            while (Next("AND"))
            {
                value = Comparison() & value;
            }
            return value;
        }

        private bool Comparison()
        {
            if (Next("("))
            {
                bool inner = Or();
                Next(")");
                return inner;
            }
            object left = Value(Take());
            string op = Take();
            object right = Value(Take());
            if (left == null || right == null)
            {
                return false;
            }
            int c = left is double && right is double ? ((double)left).CompareTo((double)right) : string.CompareOrdinal(left.ToString(), right.ToString());
            switch (op)
            {
                case "=":
                case "==":
                    return c == 0;
                case "<>":
                case "!=":
                    return c != 0;
                case "<":
                    return c < 0;
                case "<=":
                    return c <= 0;
                case ">":
                    return c > 0;
                case ">=":
                    return c >= 0;
            }
            return false;
        }

        private bool Next(string token)
        {
            if (pos < tokens.Count && string.Equals(tokens[pos], token, StringComparison.OrdinalIgnoreCase))
            {
                pos++;
                return true;
            }
            return false;
        }

        private string Take()
        {
            return pos < tokens.Count ? tokens[pos++] : string.Empty;
        }

        private object Value(string token)
        {
            double number;
            if (token.StartsWith("'"))
            {
                return token.Substring(1, token.Length - 2).Replace("''", "'");
            }
            if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return number;
            }
            object value = properties[token];
            return value is string || !(value is IConvertible) ? value : Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }
    }
}
