/*
 * Turns an arbitrary .NET value into a tree of JsonObject nodes. It tests the value's runtime type
 * against a fixed chain of cases and recurses into lists, dictionaries and the properties of other
 * objects. The order of the checks decides the result. Strings, arrays and lists are all classes,
 * so they must be matched before the general reflection case. Enums are kept out of that case so
 * they fall through and become numbers. Only properties are read, so fields never appear in the
 * output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using LanneRo.Types;
using LanneRo.Convert;

namespace LanneRo.Convert.Helper
{
    public class ObjectToJsonObject
    {
        public static JsonObject Convert(object obj)
        {
            if (obj == null)
            {
                return new JsonNull();
            }

            Type typ = obj.GetType();
            // Enums are value types too; leaving them out here lets an enum skip the property walk
            // and reach the numeric branch at the end.
            bool is_valuetype = typ.IsValueType && !typ.IsEnum;
   
            if (typ == typeof(int))
            {
                return new JsonNumber((int)obj);
            }
            else if (typ == typeof(uint))
            {
                // Widening to long keeps the full unsigned range, so 4294967295 stays positive
                // instead of wrapping to -1.
                return new JsonNumber((long)(uint)obj);
            }
            else if (typ == typeof(long))
            {
                return new JsonNumber((long)obj);
            }
            else if (typ == typeof(byte) || typ == typeof(sbyte) || typ == typeof(short) || typ == typeof(ushort) || typ == typeof(char))
            {
                // A char becomes its code point, so 'A' is written as the number 65 rather than as
                // a string.
                return new JsonNumber(System.Convert.ToInt64(obj));
            }
            else if (typ == typeof(decimal))
            {
                return new JsonNumber((double)(decimal)obj);
            }
            else if (typ == typeof(DateTime))
            {
                // The "o" format with the invariant culture gives an ISO 8601 round-trip string
                // that does not depend on the machine's locale.
                return new JsonString(((DateTime)obj).ToString("o", CultureInfo.InvariantCulture), false);
            }
            else if (typ == typeof(float))
            {
                return new JsonNumber((float)obj);
            }
            else if (typ == typeof(double))
            {
                return new JsonNumber((double)obj);
            }
            else if (typ == typeof(bool))
            {
                return new JsonBool((bool)obj);
            }
            else if (typ == typeof(string))
            {
                return new JsonString((string)obj, false);
            }
            else if (typeof(JsonObject).IsAssignableFrom(typ))
            {
                // Values that are already JSON nodes are passed through unchanged instead of being
                // reflected over.
                return (JsonObject)obj;
            }
            else if (typeof(IList).IsAssignableFrom(typ))
            {
                IList list = obj as IList;
                JsonArray jarray = new JsonArray();
                foreach(var each in list)
                {
                    jarray.Add(Convert(each));
                }
                return jarray;
            }
            else if (typeof(IDictionary).IsAssignableFrom(typ))
            {
                IDictionary dict = obj as IDictionary;
                JsonDictonary jdict = new JsonDictonary();

                foreach(DictionaryEntry each in dict)
                {
                    // Keys are turned into text with ToString, so an int key 5 becomes "5".
                    var key = each.Key.ToString();
                    var val = Convert(each.Value);

                    jdict.Add(key, val);
                }

                return jdict;
            }
            else if (typ.IsClass || is_valuetype)
            {
                JsonDictonary jdict = new JsonDictonary();

                foreach (var property in typ.GetProperties(BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic))
                {
                    bool ignore = (property.GetCustomAttributes(typeof(JsonIgnoreAttribute), true).Length) == 1;
                    
                    // Indexers and properties with no getter have no single value to write.
                    if (ignore || property.GetIndexParameters().Length > 0 || property.GetGetMethod(true) == null)
                        continue;

                    bool not_readable = property.GetGetMethod() == null;
                    bool not_writeable = property.GetSetMethod() == null;

                    if (not_writeable)
                    {
                        bool private_writable = property.GetSetMethod(true) != null;
                        bool force = (property.GetCustomAttributes(typeof(JsonForceAttribute), true).Length) == 1;

                        // A property without a public setter is written only if it is marked
                        // JsonForce, or if it has a private setter and a public getter. For
                        // example, { get; private set; } is kept, while a getter-only { get; } is
                        // dropped unless forced.
                        if (!(force || private_writable && !not_readable))
                        {
                            continue;
                        }

                        object value = property.GetValue(obj, null);

                        // Values whose runtime type has this full name are left out of the output.
                        if (value != null && value.GetType().FullName.Equals("System.MonoType"))
                            continue;

                        jdict.Add(property.Name, Convert(value));
                    }
                    else
                    {
                        // Properties with a public setter are read through their getter even when
                        // that getter is private.
                        jdict.Add(property.Name, Convert(DelegateSupport.FastInvoke(property.GetGetMethod(true), obj, new object[0])));
                    }

                }

                return jdict;
            }
            else if (typ.IsEnum)
            {
                return new JsonNumber(System.Convert.ToInt64(obj));
            }
            else
            {
                throw new Exception("unhandle object type " + typ.Name);
            }
        }
    }
}
