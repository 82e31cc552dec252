/*
 * Plain data bag pairing a reflected property with force, ignore and private flags.
 */
using System.Reflection;

namespace LanneRo.Convert.Helper
{
    internal class CustomPropertyInfo
    {
        public PropertyInfo PropertyInfo { get; set; }
        public bool IsForce { get; set; }
        public bool IsIgnore { get; set; }
        public bool IsPrivate { get; set; }
    }
}
