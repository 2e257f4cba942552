// Stand-in for UnityEngine.ScriptableObject and Resources: an asset is a JSON file in the output's
// Resources/ folder named after its type, read into a new instance's serialized fields with Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = "";
            instance.Message("Awake");
            instance.Message("OnEnable");
            return instance;
        }

        internal void Message(string name)
        {
            MethodInfo method = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null)
            {
                method.Invoke(this, null);
            }
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        private static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var result = new List<T>();
            string folder = Path.Combine(Root, path);
            // Any T that is not a ScriptableObject gives an empty array here, where Unity loads
            // every asset of that type under the folder.
            if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)) && Directory.Exists(folder))
            {
                var files = new List<string>(Directory.GetFiles(folder, typeof(T).Name + ".json", SearchOption.AllDirectories));
                files.Sort(StringComparer.Ordinal);
                foreach (string file in files)
                {
                    result.Add((T)LoadAsset(typeof(T), file));
                }
            }
            return result.ToArray();
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type)
        {
            if (!typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // Other types are never read from disk; the file name goes to
                // EngineLoop.Placeholder instead. Unity loads the asset at that path, or returns
                // null when there is none.
                return EngineLoop.Placeholder(type, Path.GetFileName(path));
            }
            foreach (string file in new[] { Path.Combine(Root, path + ".json"), Path.Combine(Root, path, type.Name + ".json") })
            {
                if (File.Exists(file))
                {
                    return LoadAsset(type, file);
                }
            }
            return null;
        }

        private static Object LoadAsset(Type type, string file)
        {
            string key = type.FullName + "|" + Path.GetFullPath(file);
            Object asset;
            if (loaded.TryGetValue(key, out asset) && asset)
            {
                return asset;
            }
            // Awake and OnEnable run inside CreateInstance before PopulateObject fills the fields,
            // so they see default values. In Unity, an asset's OnEnable runs after its serialized
            // data is loaded.
            asset = ScriptableObject.CreateInstance(type);
            asset.name = Path.GetFileNameWithoutExtension(file);
            var settings = new JsonSerializerSettings { ContractResolver = new SerializedFieldsResolver() };
            settings.Converters.Add(new PlaceholderConverter());
            JsonConvert.PopulateObject(File.ReadAllText(file), asset, settings);
            loaded[key] = asset;
            return asset;
        }

        // Unity's serialized fields: public or [SerializeField], not [NonSerialized]; properties are not data.
        private class SerializedFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (Type type = objectType; type != null && type != typeof(object) && type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsDefined(typeof(NonSerializedAttribute), false) && (field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
                        {
                            members.Add(field);
                        }
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }

        // Sprite, AudioClip, Texture2D... references in an asset are written as a name: a blank placeholder.
        private class PlaceholderConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType) && !typeof(ScriptableObject).IsAssignableFrom(objectType)
                    && !typeof(Component).IsAssignableFrom(objectType) && objectType != typeof(GameObject);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }
                string name = reader.TokenType == JsonToken.String ? (string)reader.Value : "";
                if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                {
                    reader.Skip();
                }
                return EngineLoop.Placeholder(objectType, name);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteValue(value == null ? null : ((Object)value).name);
            }
        }
    }
}
