// Stand-in for DOTween: the game only names the namespace in `using`.
namespace DG.Tweening
{
    public static class DOTween { }
}
