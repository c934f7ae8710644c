namespace zaltanix.idlechoco
{
    /// <summary>
    /// A tab of the shipping depot popup for one farm.
    /// </summary>
    public class TabButton : RadioButton
    {
        public FarmModel farmModel { get; set; }
    }
}
