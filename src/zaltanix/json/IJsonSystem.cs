namespace zaltanix.json
{
    /// <summary>
    /// Turns models into JSON text and fills existing models from JSON text.
    /// </summary>
    public interface IJsonSystem
    {
        string SerializeObject(object value);

        /// <summary>
        /// Writes the values in the JSON onto the target; members the JSON does not name keep
        /// their values.
        /// </summary>
        void PopulateObject(string json, object target);
    }
}
