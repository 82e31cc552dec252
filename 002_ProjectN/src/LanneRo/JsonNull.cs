namespace LanneRo
{
    namespace Types
    {
        public class JsonNull : JsonObject
        {
            //
            // abstract virtual member.
            //
            public override TYPE Type { get{ return TYPE.NULL; } }

            public override string ToString()
            {
                return "null";
            }
        }
    }
}
