// Stand-in for the VirtualViewport screen-fit library: src only has `using VirtualViewport;` and
// calls nothing from it, so this empty type only gives the namespace a member. Not the vendor's
// code.
namespace VirtualViewport
{
	public static class ViewportInfo
	{
	}
}
