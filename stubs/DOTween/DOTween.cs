// Stand-in for the DOTween tweening library: src only has `using DG.Tweening;` and calls nothing
// from it, so this empty type only gives the namespace a member. Not the vendor's code.
namespace DG.Tweening
{
	public static class DOTween
	{
	}
}
