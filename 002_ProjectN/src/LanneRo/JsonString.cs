/*
 * Wraps a string value for the JSON tree and converts between plain text and JSON escape
 * sequences. The constructor can unescape source text once on the way in, and Value and Raw return
 * the stored text. ToString escapes that text again and wraps it in double quotes, so it can be
 * embedded in array or dictionary output.
 */
using System.Text;

namespace LanneRo
{
    namespace Types
    {
        public class JsonString : JsonObject
        {
            //
            // member variables.
            //
            protected string _value;

            //
            // constructors & operators.
            //
            public JsonString(string value, bool escape_string = false)
            {
                // With true, escape sequences in the input become real characters before storage,
                // e.g. backslash-n becomes a newline; with false the text is stored exactly as
                // given.
                if ( escape_string == true )
                {
                    _value = UnEscape(value);
                } else {
                    _value = value;
                }
            }

            //
            // abstract virtual member.
            //
            public override TYPE Type { get{ return TYPE.STRING; } }

            //
            // accessors.
            //
            public string Value { get{ return _value; } }

            //
            // utility method.
            //
            public static string Escape(string plain_text)
            {
                StringBuilder sb = new StringBuilder();

                foreach ( char c in plain_text )
                {
                    // Quote, backslash and slash get a backslash prefix and then reach the plain
                    // append at the end, so a"b becomes a\"b.
                    switch (c)
                    {
                        case '"':
                        case '\\':
                        case '/':
                            sb.Append('\\');
                            break;
                        default: break;
                    }

                    // These five control characters are replaced by two-character escapes and skip
                    // the plain append; every other character is copied unchanged.
                    if ( c == '\b' ) { sb.Append('\\');  sb.Append('b'); continue; }
                    if ( c == '\f' ) { sb.Append('\\');  sb.Append('f'); continue; }
                    if ( c == '\n' ) { sb.Append('\\');  sb.Append('n'); continue; }
                    if ( c == '\r' ) { sb.Append('\\');  sb.Append('r'); continue; }
                    if ( c == '\t' ) { sb.Append('\\');  sb.Append('t'); continue; }

                    sb.Append(c);
                }

                return sb.ToString();
            }
            public static string UnEscape(string escape_string)
            {
                StringBuilder sb = new StringBuilder();

                // True right after a backslash, so that the next character is read as an escape
                // code, not as text.
                bool is_escape_mode = false;
                foreach ( char c in escape_string )
                {
                    if ( is_escape_mode == true )
                    {
                        switch (c)
                        {
                            case '"':
                            case '\\':
                            case '/':
                                sb.Append(c);
                                break;
                            // Any other character after a backslash is dropped along with the
                            // backslash.
                            default:
                                if      ( c == 'b' ) { sb.Append('\b'); }
                                else if ( c == 'f' ) { sb.Append('\f'); }
                                else if ( c == 'n' ) { sb.Append('\n'); }
                                else if ( c == 'r' ) { sb.Append('\r'); }
                                else if ( c == 't' ) { sb.Append('\t'); }
                                break;
                        }

                        // Escape mode lasts for one character only, so two backslashes followed by
                        // n give a single backslash and then a plain n.
                        is_escape_mode = false;
                    }
                    else
                    {
                        if ( is_escape_mode == false && c == '\\' )
                        {
                            is_escape_mode = true;
                        } else {
                            sb.Append(c);
                        }
                    }
                }

                return sb.ToString();
            }
            public string Raw { get{ return Value; } }

            public override string ToString()
            {
                // Example: Value a/b renders as "a\/b", with the surrounding quotes.
                return '"' + Escape(Value) + '"';
            }
        }
    }
}
