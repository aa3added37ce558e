// Stand-in for the Unity engine's Resources (UnityEngine): loads the assets of the Resources folder
// copied beside the built code. A ".asset" file is a ScriptableObject written as JSON, its class named
// by "m_Script" and its serialized fields (public, or [SerializeField]) by name, references to other
// assets by their Resources path; ".png" is a sprite and ".wav" an audio clip, both blank
// placeholders; any other file is a TextAsset. Not the engine rebuilt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        private static Dictionary<string, Object> s_assets = new Dictionary<string, Object>();
        private static JsonSerializer s_serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new SerializedFields(),
            Converters = { new AssetReference() }
        });

        public static T Load<T>(string p_path) where T : Object
        {
            return Load(p_path, typeof(T)) as T;
        }

        /// <summary>The first asset at p_path of type p_type, loaded once; null when there is none.</summary>
        public static Object Load(string p_path, Type p_type)
        {
            string l_folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(p_path));
            if (!Directory.Exists(l_folder))
                return null;
            foreach (string l_file in Directory.GetFiles(l_folder, Path.GetFileName(p_path) + ".*").OrderBy(f => f))
            {
                if (!s_assets.TryGetValue(l_file, out Object l_asset))
                    s_assets[l_file] = l_asset = Read(l_file);
                if (p_type.IsInstanceOfType(l_asset))
                    return l_asset;
            }
            return null;
        }

        /// <summary>Loads the asset at p_path on the next frame.</summary>
        public static ResourceRequest LoadAsync(string p_path)
        {
            ResourceRequest l_request = new ResourceRequest();
            Host.Later(l_request, () => l_request.asset = Load(p_path, typeof(Object)));
            return l_request;
        }

        private static Object Read(string p_file)
        {
            Object l_asset;
            switch (Path.GetExtension(p_file))
            {
                case ".png":
                    l_asset = new Sprite();
                    break;
                case ".wav":
                    l_asset = new AudioClip();
                    break;
                case ".asset":
                    JObject l_json = JObject.Parse(File.ReadAllText(p_file));
                    Type l_type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType((string)l_json["m_Script"])).First(t => t != null);
                    l_asset = ScriptableObject.CreateInstance(l_type);
                    s_serializer.Populate(l_json.CreateReader(), l_asset);
                    break;
                default:
                    l_asset = new TextAsset(File.ReadAllText(p_file));
                    break;
            }
            l_asset.name = Path.GetFileNameWithoutExtension(p_file);
            return l_asset;
        }

        /// <summary>Unity's serialization rule: public fields and [SerializeField] private ones.</summary>
        private class SerializedFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type p_type)
            {
                List<MemberInfo> l_members = new List<MemberInfo>();
                for (Type l_type = p_type; l_type != typeof(object) && l_type != typeof(ValueType) && l_type != typeof(Object); l_type = l_type.BaseType)
                    l_members.AddRange(l_type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))));
                return l_members;
            }

            protected override JsonProperty CreateProperty(MemberInfo p_member, MemberSerialization p_memberSerialization)
            {
                JsonProperty l_property = base.CreateProperty(p_member, p_memberSerialization);
                l_property.Writable = true;
                return l_property;
            }
        }

        private class AssetReference : JsonConverter
        {
            public override bool CanConvert(Type p_type)
            {
                return typeof(Object).IsAssignableFrom(p_type);
            }

            public override object ReadJson(JsonReader p_reader, Type p_type, object p_existing, JsonSerializer p_serializer)
            {
                return p_reader.Value == null ? null : Load((string)p_reader.Value, p_type);
            }

            public override void WriteJson(JsonWriter p_writer, object p_value, JsonSerializer p_serializer)
            {
                throw new NotSupportedException();
            }
        }
    }
}
