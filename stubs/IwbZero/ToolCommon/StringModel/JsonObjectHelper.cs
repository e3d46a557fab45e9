// Stand-in for the maker's framework (IwbZero), written from its callers: JSON to and from objects with Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace IwbZero.ToolCommon.StringModel
{
    public static class JsonObjectHelper
    {
        private static readonly JsonSerializerSettings CamelCase = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        public static string Obj2String(object obj) => JsonConvert.SerializeObject(obj);

        public static string Obj2StringCamelCase(object obj) => JsonConvert.SerializeObject(obj, CamelCase);

        /// <summary>Null or empty text gives default(T).</summary>
        public static T Str2Obj<T>(string str) => string.IsNullOrEmpty(str) ? default(T) : JsonConvert.DeserializeObject<T>(str);
    }
}
