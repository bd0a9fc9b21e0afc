// Stand-in for the Visual Basic runtime (Microsoft.VisualBasic.dll): Debian's Mono ships only its
// reference assembly. Only the members the page calls, with Visual Basic's meaning of Nothing and DBNull.
using System;
using System.Globalization;

namespace Microsoft.VisualBasic
{
    public static class Information
    {
        public static bool IsNothing(object expression)
        {
            return expression == null;
        }

        public static bool IsDBNull(object expression)
        {
            return expression is DBNull;
        }
    }

    public enum CompareMethod
    {
        Binary = 0,
        Text = 1
    }

    public static class Interaction
    {
        public static object IIf(bool expression, object truePart, object falsePart)
        {
            return expression ? truePart : falsePart;
        }
    }

    public static class Strings
    {
        public static int Len(string expression)
        {
            return expression == null ? 0 : expression.Length;
        }

        public static string Right(string str, int length)
        {
            if (length < 0) throw new ArgumentException("Length must be zero or greater.", "length");
            if (str == null) return "";
            return length >= str.Length ? str : str.Substring(str.Length - length);
        }

        // Replace from position start (1-based), at most count times (-1: all); Nothing when the text is empty.
        public static string Replace(string expression, string find, string replacement, int start, int count, CompareMethod compare)
        {
            if (string.IsNullOrEmpty(expression) || start > expression.Length) return null;
            string text = expression.Substring(start - 1);
            if (string.IsNullOrEmpty(find) || count == 0) return text;
            StringComparison comparison = compare == CompareMethod.Text ? StringComparison.CurrentCultureIgnoreCase : StringComparison.Ordinal;
            var result = new System.Text.StringBuilder();
            int at = 0, done = 0, found;
            while ((count < 0 || done < count) && (found = text.IndexOf(find, at, comparison)) >= 0)
            {
                result.Append(text, at, found - at).Append(replacement);
                at = found + find.Length;
                done++;
            }
            return result.Append(text, at, text.Length - at).ToString();
        }
    }

    public static class VBMath
    {
        private static readonly Random Generator = new Random();

        // Rnd(number > 0): the next number of the sequence, in [0, 1).
        public static float Rnd(float number)
        {
            // The argument is ignored: Visual Basic returns the last number again for 0 and
            // restarts a repeatable sequence for a negative number.
            lock (Generator) return (float)Generator.NextDouble();
        }
    }

    public static class Conversion
    {
        // Val reads the leading number of the text, skipping blanks; anything else gives 0.
        public static double Val(object expression)
        {
            if (expression == null || expression is DBNull) return 0d;
            if (expression is IConvertible && !(expression is string)) return Convert.ToDouble(expression, CultureInfo.InvariantCulture);
            // Unlike Visual Basic's Val, this reads no exponent or &H and &O prefixes: "1.5E3"
            // gives 1.5 here but 1500 in Visual Basic.
            string text = expression.ToString().Replace(" ", "").Replace("\t", "");
            int end = 0;
            bool digits = false, point = false;
            if (end < text.Length && (text[end] == '+' || text[end] == '-')) end++;
            while (end < text.Length && (char.IsDigit(text[end]) || (text[end] == '.' && !point)))
            {
                if (text[end] == '.') point = true; else digits = true;
                end++;
            }
            if (!digits) return 0d;
            return double.Parse(text.Substring(0, end).TrimEnd('.'), CultureInfo.InvariantCulture);
        }
    }
}

namespace Microsoft.VisualBasic.CompilerServices
{
    public static class Conversions
    {
        // Nothing and DBNull become "" and 0, as Visual Basic converts them.
        public static string ToString(object value)
        {
            // DBNull gives "" in this stub, unlike Visual Basic's CStr, which throws
            // InvalidCastException for DBNull.
            if (value == null || value is DBNull) return "";
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        public static string ToString(float value)
        {
            return value.ToString(CultureInfo.CurrentCulture);
        }

        public static int ToInteger(string value)
        {
            if (value == null) return 0;
            return (int)Math.Round(double.Parse(value, CultureInfo.CurrentCulture), MidpointRounding.ToEven);
        }

        public static int ToInteger(object value)
        {
            if (value == null) return 0;
            string text = value as string;
            if (text != null) return ToInteger(text);
            return Convert.ToInt32(value, CultureInfo.CurrentCulture);
        }
    }

    public static class Operators
    {
        // Nothing compares as the empty string.
        public static int CompareString(string left, string right, bool textCompare)
        {
            left = left ?? "";
            right = right ?? "";
            return textCompare
                ? string.Compare(left, right, CultureInfo.CurrentCulture, CompareOptions.IgnoreCase)
                : string.CompareOrdinal(left, right);
        }

        public static bool ConditionalCompareObjectEqual(object left, object right, bool textCompare)
        {
            return CompareObject(left, right, textCompare) == 0;
        }

        public static bool ConditionalCompareObjectNotEqual(object left, object right, bool textCompare)
        {
            return CompareObject(left, right, textCompare) != 0;
        }

        // DBNull and Nothing compare as "" beside text and as 0 beside a number.
        private static int CompareObject(object left, object right, bool textCompare)
        {
            // This stub compares DBNull as Nothing, unlike Visual Basic, which throws when DBNull
            // is compared with a string or number.
            if (left is DBNull) left = null;
            if (right is DBNull) right = null;
            if ((left == null || left is string || left is char) && (right == null || right is string || right is char))
                return CompareString(left == null ? null : left.ToString(), right == null ? null : right.ToString(), textCompare);
            double l = left == null ? 0d : (left is string ? double.Parse((string)left, CultureInfo.CurrentCulture) : Convert.ToDouble(left, CultureInfo.CurrentCulture));
            double r = right == null ? 0d : (right is string ? double.Parse((string)right, CultureInfo.CurrentCulture) : Convert.ToDouble(right, CultureInfo.CurrentCulture));
            return l.CompareTo(r);
        }
    }
}
