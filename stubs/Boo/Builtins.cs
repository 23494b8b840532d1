// Stand-in for the Boo.Lang.Builtins namespace (the Boo runtime is not here): imported by PlayerPlaneModel.cs, no member is used.
namespace Boo.Lang.Builtins
{
	// Only so that `using Boo.Lang.Builtins;` finds the namespace.
	internal static class BuiltinsPlaceholder
	{
	}
}
