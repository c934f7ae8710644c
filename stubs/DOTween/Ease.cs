// Stand-in for the DOTween asset: Ease (the curves the game uses).
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad
    }
}
