// Stand-in for Unity's JsonUtility (UnityEngine): Newtonsoft.Json with Unity's serialization rules.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            NullValueHandling = NullValueHandling.Include
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            // Indented output uses Newtonsoft's two-space indent, while Unity's pretty print uses
            // four spaces.
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (typeof(MonoBehaviour).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type))
            {
                throw new ArgumentException($"Cannot deserialize JSON to new instances of type '{type.Name}.'");
            }
            object result = SerializedFields.New(type);
            JsonConvert.PopulateObject(json, result, Settings);
            return result;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json))
            {
                JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
            }
        }

        /// <summary>As FromJsonOverwrite; a string in a field of an Object type is resolved (Resources path) by `resolve`.</summary>
        internal static void FromJsonOverwrite(string json, object objectToOverwrite, Func<string, Type, Object> resolve)
        {
            Func<string, Type, Object> previous = ObjectReferenceConverter.Resolve;
            ObjectReferenceConverter.Resolve = resolve;
            try
            {
                FromJsonOverwrite(json, objectToOverwrite);
            }
            finally
            {
                ObjectReferenceConverter.Resolve = previous;
            }
        }

        /// <summary>Only the fields Unity serializes; objects made without calling a constructor with parameters.</summary>
        private sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                contract.DefaultCreator = () => SerializedFields.New(objectType);
                contract.DefaultCreatorNonPublic = false;
                return contract;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var properties = new List<JsonProperty>();
                foreach (FieldInfo field in SerializedFields.Fields(type).Reverse())
                {
                    if (properties.Any(p => p.PropertyName == field.Name))
                    {
                        continue;
                    }
                    JsonProperty property = CreateProperty(field, memberSerialization);
                    property.PropertyName = field.Name;
                    property.Readable = true;
                    property.Writable = true;
                    property.ValueProvider = new UnityValueProvider(field);
                    Type element = SerializedFields.ElementType(field.FieldType);
                    if (typeof(Object).IsAssignableFrom(field.FieldType))
                    {
                        property.Converter = new ObjectReferenceConverter();
                    }
                    else if (element != null && typeof(Object).IsAssignableFrom(element))
                    {
                        property.ItemConverter = new ObjectReferenceConverter();
                    }
                    properties.Insert(0, property);
                }
                return properties;
            }
        }

        /// <summary>Writes null strings as "", null lists and arrays as [] and null [Serializable] data as a new instance, as Unity does.</summary>
        private sealed class UnityValueProvider : IValueProvider
        {
            private readonly FieldInfo _field;

            public UnityValueProvider(FieldInfo field)
            {
                _field = field;
            }

            public void SetValue(object target, object value) => _field.SetValue(target, value);

            public object GetValue(object target)
            {
                object value = _field.GetValue(target);
                if (value != null)
                {
                    return value;
                }
                Type t = _field.FieldType;
                if (t == typeof(string))
                {
                    return "";
                }
                if (t.IsArray)
                {
                    return Array.CreateInstance(t.GetElementType(), 0);
                }
                if (SerializedFields.IsList(t))
                {
                    return Activator.CreateInstance(t);
                }
                if (SerializedFields.IsPlainSerializable(t) && SerializedFields.Fields(t).All(f => f.FieldType != t))
                {
                    return SerializedFields.New(t);
                }
                return null;
            }
        }

        /// <summary>Object references: written as {"instanceID": n}; read from a string through Resolve, else null.</summary>
        private sealed class ObjectReferenceConverter : JsonConverter
        {
            [ThreadStatic] internal static Func<string, Type, Object> Resolve;

            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(value is Object o && o ? o.GetInstanceID() : 0);
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                return token.Type == JTokenType.String && Resolve != null ? Resolve((string)token, objectType) : null;
            }
        }
    }
}
