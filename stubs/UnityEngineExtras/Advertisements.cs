// Stand-in for the engine's Advertisements namespace: the game imports it and uses none of its members.
namespace UnityEngine.Advertisements
{
	internal static class Placeholder
	{
	}
}
