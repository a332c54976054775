/*
 * Reads polymorphic OSD items from JSON. BaseConverter handles only the declared OSDInformation
 * type: it loads each object into a JObject, chooses the concrete subclass from its integer
 * ObjType field and deserializes the same text again as that subclass. The second pass uses
 * settings whose resolver gives concrete OSDInformation subtypes no contract converter. Writing is
 * left to the serializer's default handling.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Windows;

namespace DalteNo.Model
{
    public class BaseSpecifiedConcreteClassConverter : DefaultContractResolver
    {
        /// <summary>
        /// Abstract types and types outside the OSDInformation family still resolve their converter
        /// the usual way.
        /// </summary>
        protected override JsonConverter ResolveContractConverter(Type objectType)
        {
            if (typeof(OSDInformation).IsAssignableFrom(objectType) && !objectType.IsAbstract)
                return null; // pretend the converter is not specified (thus avoiding a stack overflow)
            
            return base.ResolveContractConverter(objectType);
        }
    }
	
	internal class BaseConverter : JsonConverter
    {
        /// <summary>
        /// One static settings object is shared by every ReadJson call.
        /// </summary>
        private static JsonSerializerSettings SpecifiedSubclassConversion = new JsonSerializerSettings() { ContractResolver = new BaseSpecifiedConcreteClassConverter() };

        public override bool CanConvert(Type objectType)
        {
            // Exact type match: a property typed as a subclass is not routed through this
            // converter.
            return (objectType == typeof(OSDInformation));
        }

        public override Object ReadJson(JsonReader reader, Type objectType, Object existingValue, JsonSerializer serializer)
        {
            JObject jo = JObject.Load(reader);

            // Worked case: an object with ObjType 2 comes back as OSDInformationLabel; a value
            // such as 3 throws.
            switch (jo["ObjType"].Value<int>())
            {
                case 1:
                    return JsonConvert.DeserializeObject<OSDInformationImage>(jo.ToString(), SpecifiedSubclassConversion);
                case 2:
                    return JsonConvert.DeserializeObject<OSDInformationLabel>(jo.ToString(), SpecifiedSubclassConversion);
                default:
                    throw new System.Exception("unrecognised objType");
            }
        }

        public override bool CanWrite
        {
            // False makes the serializer write OSD items itself, so WriteJson is not reached
            // through normal serialization.
            get { return false; }
        }

        public override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
