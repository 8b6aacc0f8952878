// Unity engine stand-in: joins the physics, animation and render steps to the stand-in player's frame.
namespace UnityEngine
{
	internal static class EngineHooks
	{
		internal static void Install()
		{
			Player.PhysicsStep = Physics.Step;
			Player.AnimationStep = Animator.Step;
			Player.RenderStep = Camera.Render;
			Physics.Reset();
			Graphics.Reset();
			Camera.hostPicture = null;
			Resources.Reset();
			Handheld.playedMovies.Clear();
		}
	}
}
