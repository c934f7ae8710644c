using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace zaltanix.json
{
    /// <summary>
    /// IJsonSystem over Newtonsoft.Json: public fields and properties, enums written as names.
    /// Populating replaces arrays, lists and dictionaries instead of appending to them, so the
    /// same model can be filled again from newer data.
    /// </summary>
    public class JsonSystem : IJsonSystem
    {
        private readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new StringEnumConverter() }
        };

        public string SerializeObject(object value)
        {
            return JsonConvert.SerializeObject(value, _settings);
        }

        public void PopulateObject(string json, object target)
        {
            JsonConvert.PopulateObject(json, target, _settings);
        }
    }
}
