/*
 * Holds an ordered list of JSON values and renders them as JSON array text. Add appends in call
 * order, and the indexer and both enumerators read that same list. ToString asks each element for
 * its own text and joins the results with commas inside brackets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace LanneRo
{
    namespace Types
    {
        public class JsonArray : JsonObject, IEnumerable<JsonObject>
        {
            //
            // member variables.
            //
            protected List<JsonObject> _values;

            //
            // constructors, operators.
            //
            public JsonArray()
            {
                _values = new List<JsonObject>();
            }

            //
            // public method.
            //
            public void Add(JsonObject obj)
            {
                _values.Add(obj);
            }

            //
            // public accessor.
            //
            public int Count { get { return _values.Count; } }
            /// <summary>
            /// An index outside 0..Count-1 throws from the underlying List.
            /// </summary>
            public JsonObject this[int index] { get { return _values[index]; } }
            IEnumerator IEnumerable.GetEnumerator() { return _values.GetEnumerator(); }
            public IEnumerator<JsonObject> GetEnumerator() { return _values.GetEnumerator(); }
            public override TYPE Type { get{ return TYPE.ARRAY;} }
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();

                sb.Append("[");
                List<string> tmp_list = new List<string>();
                // Each element renders itself, so nested arrays, dictionaries and strings
                // serialize recursively; an empty list gives "[]".
                foreach ( JsonObject v in _values ) { tmp_list.Add( v.ToString() ); }
                sb.Append( string.Join(",", tmp_list.ToArray()) );
                sb.Append("]");

                return sb.ToString();
            }
        }
    }
}
