// Stand-in for the engine's UI module namespace: the game imports it and uses none of its members.
namespace UnityEngine.UI
{
	internal static class Placeholder
	{
	}
}
