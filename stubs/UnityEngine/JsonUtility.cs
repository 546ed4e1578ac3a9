// Stand-in for the Unity engine's JsonUtility, on Newtonsoft.Json with the engine's rules: public and
// [SerializeField] fields only, no properties, no dictionaries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private sealed class UnityRulesResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                foreach (FieldInfo f in Cloner.SerializedFields(objectType))
                {
                    bool dictionary = typeof(IDictionary).IsAssignableFrom(f.FieldType);
                    // Unity's ToJson writes references to engine objects as instance IDs. This
                    // stub drops every field whose type is Object or derives from it, so such
                    // references are neither written nor read.
                    if (!dictionary && !typeof(Object).IsAssignableFrom(f.FieldType))
                    {
                        members.Add(f);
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

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (contract.DefaultCreator == null && !objectType.IsAbstract)
                {
                    contract.DefaultCreator = () => Activator.CreateInstance(objectType, true);
                }
                return contract;
            }
        }

        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityRulesResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            // Unity's FromJson rejects types derived from UnityEngine.Object such as
            // ScriptableObject, and its callers must use FromJsonOverwrite instead. This stub
            // builds a fresh instance, even through a non-public constructor, and fills it from
            // the JSON.
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                object target = Activator.CreateInstance(type, true);
                FromJsonOverwrite(json, target);
                return target;
            }
            return JsonConvert.DeserializeObject(json, type, Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
        }
    }
}
