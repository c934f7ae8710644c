namespace zaltanix.idlechoco
{
    /// <summary>
    /// A tab of the shop popup (0 products, 1 boosters).
    /// </summary>
    public class ShopTabButton : RadioButton
    {
    }
}
