/*
 * Maps string keys to JSON values and renders them as JSON object text. Add throws on a duplicate
 * key, and the indexer throws on a missing key, so callers can check Contains first. ToString
 * writes each pair as an escaped, quoted key, a colon and the value's own text, in the
 * Dictionary's enumeration order.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace LanneRo
{
    namespace Types
    {
        public class JsonDictonary : JsonObject, IEnumerable<KeyValuePair<string, JsonObject>>
        {
            //
            // member variables.
            //
            protected Dictionary<string, JsonObject> _dict;

            //
            // constructors & operators.
            //
            public JsonDictonary()
            {
                _dict = new Dictionary<string, JsonObject>();
            }

            //
            // public method.
            //
            public void Add(string key, JsonObject value)
            {
                // Dictionary.Add throws ArgumentException on a key that is already present; it
                // does not overwrite.
                _dict.Add(key, value);
            }

            //
            // accessors.
            //
            public int Count { get { return _dict.Count; } }
            public bool Contains(string key) { return _dict.ContainsKey(key); }
            public JsonObject this[string key] { get { return _dict[key]; } }

            //
            // abstract virtual member.
            //
            public override TYPE Type { get{ return TYPE.DICTONARY; } }

            //
            // interface iteration.
            //
            IEnumerator IEnumerable.GetEnumerator() { return _dict.GetEnumerator(); }
            public IEnumerator<KeyValuePair<string, JsonObject>> GetEnumerator() { return _dict.GetEnumerator(); }
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();

                sb.Append("{");
                // The flag puts a comma before every pair except the first, so there is no
                // trailing comma and an empty dictionary gives "{}".
                bool is_first = true;
                foreach ( KeyValuePair<string, JsonObject> item in _dict ) {
                    if ( is_first == true ) {
                        is_first = false;
                    } else {
                        sb.Append(",");
                    }
                    sb.Append("\"");
                    // The key goes through JsonString.Escape so a quote or backslash inside it
                    // can't end the string early; the value supplies its own text through
                    // ToString.
                    sb.Append(JsonString.Escape(item.Key));
                    sb.Append("\"");
                    sb.Append(":");
                    sb.Append(item.Value.ToString());
                }
                sb.Append("}");

                return sb.ToString();
            }
        }
    }
}
