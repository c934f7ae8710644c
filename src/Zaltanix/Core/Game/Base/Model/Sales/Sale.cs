namespace Zaltanix.Core.Game.Base.Model.Sales
{
    /// <summary>
    /// A sale of the player, backed by its dynamic model.
    /// </summary>
    public class Sale : ISale
    {
        public SaleDynamicModel Data { get; private set; }

        public string Id
        {
            get { return Data.id; }
        }

        public void AssociateWith(SaleDynamicModel data)
        {
            Data = data;
        }
    }
}
