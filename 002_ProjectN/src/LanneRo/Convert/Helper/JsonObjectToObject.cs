using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using LanneRo.Types;

namespace LanneRo.Convert.Helper
{
    /// <summary>
    /// Maps a JsonObject tree onto a type, the inverse of ObjectToJsonObject: objects are filled
    /// through their properties (any setter visibility), members missing from the JSON take their
    /// [JsonDefaultValue], unknown members are ignored, enums come from numbers (or names, as
    /// dictionary keys are written) and dictionary keys from their text.
    /// </summary>
    public class JsonObjectToObject
    {
        public static T Convert<T>(JsonObject json_object)
        {
            return (T)Convert(typeof(T), json_object);
        }

        public static object Convert(Type type, JsonObject json_object)
        {
            if (typeof(JsonObject).IsAssignableFrom(type))
            {
                return json_object;
            }

            Type nullable = Nullable.GetUnderlyingType(type);
            if (json_object == null || json_object.Type == JsonObject.TYPE.NULL)
            {
                return (type.IsValueType && nullable == null) ? Activator.CreateInstance(type) : null;
            }
            if (nullable != null)
            {
                type = nullable;
            }

            if (type == typeof(object))
            {
                return ToPlainObject(json_object);
            }

            switch (json_object.Type)
            {
                case JsonObject.TYPE.NUMBER:
                    return ToNumber(type, (JsonNumber)json_object);
                case JsonObject.TYPE.BOOL:
                    return ((JsonBool)json_object).Value;
                case JsonObject.TYPE.STRING:
                    return FromText(type, ((JsonString)json_object).Value);
                case JsonObject.TYPE.ARRAY:
                    return ToList(type, (JsonArray)json_object);
                default:
                    if (typeof(IDictionary).IsAssignableFrom(type))
                    {
                        return ToDictionary(type, (JsonDictonary)json_object);
                    }
                    return ToClass(type, (JsonDictonary)json_object);
            }
        }

        /// <summary>
        /// For members typed object (e.g. ActionWrapper.Args): numbers become int when they fit,
        /// else long or double; arrays List&lt;object&gt;; objects Dictionary&lt;string, object&gt;.
        /// </summary>
        protected static object ToPlainObject(JsonObject json_object)
        {
            switch (json_object.Type)
            {
                case JsonObject.TYPE.NUMBER:
                    JsonNumber number = (JsonNumber)json_object;
                    if (!number.IsInteger)
                        return number.DoubleValue;
                    if (number.LongValue >= int.MinValue && number.LongValue <= int.MaxValue)
                        return (int)number.LongValue;
                    return number.LongValue;
                case JsonObject.TYPE.BOOL:
                    return ((JsonBool)json_object).Value;
                case JsonObject.TYPE.STRING:
                    return ((JsonString)json_object).Value;
                case JsonObject.TYPE.ARRAY:
                    return ToList(typeof(List<object>), (JsonArray)json_object);
                case JsonObject.TYPE.DICTONARY:
                    return ToDictionary(typeof(Dictionary<string, object>), (JsonDictonary)json_object);
                default:
                    return null;
            }
        }

        protected static object ToNumber(Type type, JsonNumber number)
        {
            if (type.IsEnum)
            {
                return Enum.ToObject(type, number.LongValue);
            }
            if (number.IsInteger)
            {
                return System.Convert.ChangeType(number.LongValue, type, CultureInfo.InvariantCulture);
            }
            return System.Convert.ChangeType(number.DoubleValue, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Strings and dictionary keys: kept as text for string targets, parsed for the others.
        /// </summary>
        protected static object FromText(Type type, string text)
        {
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        protected static object ToList(Type type, JsonArray jarray)
        {
            if (type.IsArray)
            {
                Type element_type = type.GetElementType();
                Array array = Array.CreateInstance(element_type, jarray.Count);
                for (int i = 0; i < jarray.Count; i++)
                {
                    array.SetValue(Convert(element_type, jarray[i]), i);
                }
                return array;
            }

            IList list = (IList)Activator.CreateInstance(type, true);
            Type item_type = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
            foreach (JsonObject each in jarray)
            {
                list.Add(Convert(item_type, each));
            }
            return list;
        }

        protected static object ToDictionary(Type type, JsonDictonary jdict)
        {
            IDictionary dict = (IDictionary)Activator.CreateInstance(type, true);
            Type[] args = type.IsGenericType ? type.GetGenericArguments() : new Type[] { typeof(string), typeof(object) };

            foreach (KeyValuePair<string, JsonObject> each in jdict)
            {
                dict.Add(FromText(args[0], each.Key), Convert(args[1], each.Value));
            }
            return dict;
        }

        protected static object ToClass(Type type, JsonDictonary jdict)
        {
            object obj = Activator.CreateInstance(type, true);

            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (property.GetCustomAttributes(typeof(JsonIgnoreAttribute), true).Length == 1)
                    continue;

                // A private setter declared in a base class is only found from that class.
                MethodInfo setter = property.GetSetMethod(true);
                if (setter == null && property.DeclaringType != type)
                    setter = property.DeclaringType.GetProperty(property.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetSetMethod(true);
                if (setter == null || property.GetIndexParameters().Length != 0)
                    continue;

                if (jdict.Contains(property.Name))
                {
                    DelegateSupport.FastInvoke(setter, obj, new object[] { Convert(property.PropertyType, jdict[property.Name]) });
                    continue;
                }

                object[] defaults = property.GetCustomAttributes(typeof(JsonDefaultValue), true);
                if (defaults.Length == 1)
                {
                    object value = ((JsonDefaultValue)defaults[0]).DefaultValue;
                    if (value != null && !property.PropertyType.IsInstanceOfType(value))
                    {
                        value = property.PropertyType.IsEnum
                            ? Enum.ToObject(property.PropertyType, value)
                            : System.Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture);
                    }
                    DelegateSupport.FastInvoke(setter, obj, new object[] { value });
                }
            }

            return obj;
        }
    }
}
