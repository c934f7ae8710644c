namespace zaltanix.idlechoco
{
    /// <summary>
    /// The screen that covers the map while the tutorial resets it.
    /// </summary>
    public class TutorialLoadingScreen : IdleChocoBasicMenu
    {
    }
}
