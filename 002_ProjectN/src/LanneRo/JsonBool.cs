namespace LanneRo
{
    namespace Types
    {
        public class JsonBool : JsonObject
        {
            //
            // member variables.
            //
            protected bool _value;

            //
            // constructors & operators.
            //
            public JsonBool(bool value)
            {
                _value = value;
            }

            //
            // abstract virtual member.
            //
            public override TYPE Type { get{ return TYPE.BOOL; } }

            //
            // accessors.
            //
            public bool Value { get{ return _value; } }

            public override string ToString()
            {
                return _value ? "true" : "false";
            }
        }
    }
}
