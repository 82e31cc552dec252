/*
 * Attribute for one property or field that stores a single default value object, set only by its
 * constructor.
 */
using System;

namespace LanneRo
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class JsonDefaultValue : Attribute
    {
        public object DefaultValue;

        public JsonDefaultValue(object defaultValue)
        {
            DefaultValue = defaultValue;
        }
    }
}
