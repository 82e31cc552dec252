/*
 * Declares a marker attribute with no data and no usage restrictions.
 */
using System;

namespace ProjectN
{
    namespace State
    {
        namespace Attribute
        {
            public class ServerOnlyAttribute : System.Attribute
            {
                public ServerOnlyAttribute() { }
            }
        }
    }
}
