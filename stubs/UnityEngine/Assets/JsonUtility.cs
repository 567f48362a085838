// Stand-in for Unity's engine (asset loading): JsonUtility, handing on to LitJson.
using System;
using LitJson;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
                return "";
            var writer = new JsonWriter { PrettyPrint = prettyPrint };
            JsonMapper.ToJson(obj, writer);
            return writer.ToString().Trim();
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        // An empty text gives the type's default (null for a class).
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            return JsonMapper.ToObject(json, type);
        }
    }
}
