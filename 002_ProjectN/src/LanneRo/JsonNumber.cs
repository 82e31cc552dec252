/*
 * Keeps a JSON number either exactly as a long or as a double. The int and long constructors, and
 * Parse on plain integer text, set the integer flag, while the float and double constructors leave
 * it false. ToString then writes the long digits or the round-trip double text, so integer text
 * read by Parse and written back keeps every digit.
 */
using System.Globalization;

namespace LanneRo
{
    namespace Types
    {
        /// <summary>
        /// Keeps integers exact as long; other numbers as double.
        /// </summary>
        public class JsonNumber : JsonObject
        {
            //
            // member variables.
            //
            protected long _long;
            protected double _double;
            protected bool _is_integer;

            //
            // constructors & operators.
            //
            public JsonNumber(int value) : this((long)value)
            {
            }

            public JsonNumber(long value)
            {
                _long = value;
                // DoubleValue of a large long may round, e.g. 2^53+1 reads back as 2^53.
                _double = value;
                _is_integer = true;
            }

            public JsonNumber(float value)
            {
                // Goes through the shortest float text, so 0.1f is written as 0.1.
                _double = double.Parse(value.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                // LongValue of a non-integer truncates toward zero, so 2.7 reads as 2.
                _long = (long)_double;
            }

            public JsonNumber(double value)
            {
                _double = value;
                _long = (long)value;
            }

            /// <summary>
            /// Reads JSON number text; an integer that fits a long stays exact.
            /// </summary>
            public static JsonNumber Parse(string text)
            {
                long l;
                // Only an optional sign and digits pass here; text such as "1.5", "1e3" or an
                // integer beyond long range falls through to the double parse.
                if ( long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l) )
                {
                    return new JsonNumber(l);
                }
                return new JsonNumber(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture));
            }

            //
            // abstract virtual member.
            //
            public override TYPE Type { get{ return TYPE.NUMBER; } }

            //
            // accessors.
            //
            public bool IsInteger { get{ return _is_integer; } }
            public long LongValue { get{ return _long; } }
            public double DoubleValue { get{ return _double; } }

            public override string ToString()
            {
                if ( _is_integer == true )
                {
                    return _long.ToString(CultureInfo.InvariantCulture);
                }
                // A whole double such as 3.0 is written "3", yet IsInteger stays false.
                return _double.ToString("R", CultureInfo.InvariantCulture);
            }
        }
    }
}
