/*
 * Static entry points that chain the helper converters. Text is first parsed into a JsonObject
 * tree, which is then mapped to a typed object. In the other direction, an object becomes a tree
 * whose ToString gives the JSON text.
 */
using System;
using System.Text;

using LanneRo.Types;
using LanneRo.Convert.Helper;

namespace LanneRo.Convert
{
    public class JsonConverter
    {
        public static JsonObject ToJsonObject(string json)
        {
            return JsonToJsonObject.Convert(json);
        }

        public static JsonObject ToJsonObject(object obj)
        {
            return ObjectToJsonObject.Convert(obj);
        }

        public static T ToObject<T>(string json)
        {
            return JsonObjectToObject.Convert<T>(JsonToJsonObject.Convert(json));
        }

        public static object ToObject(Type type, string json)
        {
            return JsonObjectToObject.Convert(type, JsonToJsonObject.Convert(json));
        }

        public static T ToObject<T>(JsonObject json_object)
        {
            return JsonObjectToObject.Convert<T>(json_object);
        }

        /// <summary>
        /// Serialization goes from object to tree to text in two steps.
        /// </summary>
        public static string ToJSON(object obj)
        {
            return ToJsonObject(obj).ToString();
        }
    }
}
