namespace zaltanix.idlechoco
{
    /// <summary>
    /// The crop (kitchen) popup of one farm; MainMenu may open it with no farm.
    /// </summary>
    public class CropPopup : FarmPopup
    {
    }
}
