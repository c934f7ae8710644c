namespace Zaltanix.Core.Game.Base.Model.Sales
{
    /// <summary>
    /// A sale offered to the player: the in-app it sells and when it runs (Unix seconds, UTC;
    /// live from start_time inclusive to end_time exclusive).
    /// </summary>
    public class SaleDynamicModel
    {
        public string id;
        public string in_app;
        public string sale_description;
        public int start_time;
        public int end_time;
    }
}
