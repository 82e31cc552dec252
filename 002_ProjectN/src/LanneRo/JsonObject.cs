namespace LanneRo
{
    namespace Types
    {
        /// <summary>
        /// Base of every JSON value; ToString gives its JSON text.
        /// </summary>
        public abstract class JsonObject
        {
            public enum TYPE
            {
                NULL,
                NUMBER,
                BOOL,
                STRING,
                ARRAY,
                DICTONARY,
            }

            //
            // abstract virtual member.
            //
            public abstract TYPE Type { get; }
        }
    }
}
