/*
 * Data-free marker attribute, allowed once per property or field.
 */
using System;

namespace LanneRo
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class JsonIgnoreAttribute : Attribute
    {
    }
}
