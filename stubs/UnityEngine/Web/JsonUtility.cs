// Stand-in for the Unity engine: JsonUtility over System.Text.Json, reading and writing public fields.
using System;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>
        /// Public properties are serialised here too, while Unity's handles fields only.
        /// </summary>
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };
        static readonly JsonSerializerOptions Pretty = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);
        public static object FromJson(string json, Type type) => JsonSerializer.Deserialize(json, type, Options);
        public static string ToJson(object obj, bool prettyPrint = false) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? Pretty : Options);
    }
}
