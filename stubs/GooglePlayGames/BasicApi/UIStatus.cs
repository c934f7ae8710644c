// Stand-in for the Google Play Games plugin: UIStatus (how a Play Games UI closed).
namespace GooglePlayGames.BasicApi
{
    public enum UIStatus
    {
        Valid = 1,
        NotAuthorized = -3
    }
}
