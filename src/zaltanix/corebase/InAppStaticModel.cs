namespace zaltanix.corebase
{
    /// <summary>
    /// A store product: its store sku, shop look and the resources it gives
    /// (resource_ids[i] with resource_amounts[i]). pseudoprice is the price shown, in whole
    /// dollars, when the store has no price for the sku.
    /// </summary>
    public class InAppStaticModel
    {
        public string id;
        public string sku;
        public string icon;
        public string featured;
        public int category_id;
        public int pseudoprice;
        public string[] resource_ids = new string[0];
        public int[] resource_amounts = new int[0];

        /// <summary>
        /// The id of the index-th resource given, or null when it gives fewer.
        /// </summary>
        public string GetResourceType(int index)
        {
            return index < resource_ids.Length ? resource_ids[index] : null;
        }

        /// <summary>
        /// The amount of the index-th resource given, or 0 when it gives fewer.
        /// </summary>
        public int GetResourceAmount(int index)
        {
            return index < resource_amounts.Length ? resource_amounts[index] : 0;
        }
    }
}
