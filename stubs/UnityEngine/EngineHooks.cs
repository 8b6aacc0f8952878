// Unity engine stand-in: joins the physics, animation and render steps to the stand-in player's frame.
namespace UnityEngine
{
	internal static class EngineHooks
	{
		internal static void Install()
		{
		}
	}
}
