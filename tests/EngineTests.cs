// Engine media/physics jobs through the project's scripts: shots hitting and passing, props falling, camera capture, toasts and popups.
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZombieDefence;

public class EngineTests
{
	static GameObject Go(string name, params System.Type[] parts)
	{
		return new GameObject(name, parts);
	}

	static void Boot()
	{
		Player.Reset();
		Player.Start(Path.Combine(Path.GetTempPath(), "engine-tests"));
	}

	[Fact]
	public void ShotExplodesOnceOnContactPassesTriggersAndAHitPropFallsUnderTheSetGravity()
	{
		Boot();
		GameObject shot = null, gate = null;
		PropAI prop = null;
		Player.Build(() =>
		{
			// Gravity of (0, -2, 0) is set through the project's GravitySetting script; the prop's
			// fall below is measured against it.
			Go("Gravity").AddComponent<GravitySetting>().m_Gravity = new Vector3(0, -2, 0);
			gate = Go("Gate", typeof(BoxCollider));
			gate.GetComponent<BoxCollider>().isTrigger = true;
			gate.transform.position = new Vector3(0, 0, 3);
			Go("Wall", typeof(BoxCollider)).transform.position = new Vector3(0, 0, 8);
			shot = Go("Shot", typeof(SphereCollider), typeof(Rigidbody));
			shot.GetComponent<Rigidbody>().useGravity = false;
			shot.AddComponent<ProjectileAI>().m_ExplosivePrefab = Go("Boom");
			prop = Go("Prop", typeof(Rigidbody)).AddComponent<PropAI>();
			prop.transform.position = new Vector3(20, 5, 0);
			prop.GetComponent<Rigidbody>().useGravity = false;
			prop.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		});
		// After 7 frames the shot is past the trigger gate at z = 3 but not yet at the wall at z =
		// 8, so passing a trigger must not have made it explode.
		Player.RunFrames(7);
		Assert.True(shot);
		Assert.True(shot.transform.position.z > 5);
		Player.RunFrames(3);
		Assert.False(shot);
		// Exactly one explosion clone, placed between z = 7 and the wall's centre at z = 8, shows
		// that the contact fired once.
		Transform boomAt = Assert.Single(System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == "Boom(Clone)"));
		Assert.InRange(boomAt.position.z, 7f, 8f);

		Player.RunFrames(30);
		// While gravity is off and all constraints are frozen, the prop must not move.
		Assert.True(prop.transform.position == new Vector3(20, 5, 0));
		prop.OnHit();
		Player.RunFrames(30);
		Assert.True(prop.dead);
		// A drop of about one unit from y = 5 fits ½ × 2 × t² over roughly one second; Unity's
		// default gravity of 9.81 would drop it near five units in that time.
		Assert.InRange(prop.transform.position.y, 3.8f, 4.1f);
	}

	[Fact]
	public void CaptureCameraSavesTheCameraPictureOnceThenStops()
	{
		Boot();
		Camera.hostPicture = new Texture2D(40, 20);
		CaptureCamera cap = null;
		Player.Build(() => cap = Go("CaptureCamera", typeof(Camera)).AddComponent<CaptureCamera>());
		string file = Path.Combine(Path.GetTempPath(), "engine-tests", "shot.jpg");
		File.Delete(file);
		int calls = 0;
		bool ok = false;
		cap.SaveToFile(file, (tex, name, success) => { calls++; ok = success; });
		Player.RunFrames(3);
		Assert.Equal(1, calls);
		Assert.True(ok);
		Assert.False(cap.enabled);
		Assert.True(File.Exists(file));

		// Re-enabled and asked again for the same file, the camera is expected to call back once
		// more, this time reporting failure.
		cap.enabled = true;
		cap.SaveToFile(file, (tex, name, success) => { calls++; ok = success; });
		Player.RunFrames(2);
		Assert.Equal(2, calls);
		Assert.False(ok);
	}

	[Fact]
	public void ToastAndYesNoPopupLeaveOnlyWhenTheirClipsEnd()
	{
		Boot();
		GameObject toast = null;
		PopupMessageYesNo popup = null;
		Player.Build(() =>
		{
			toast = Go("Toast", typeof(Animator), typeof(UiToast));
			Animator a = toast.GetComponent<Animator>();
			a.m_DefaultState = "ToastShow";
			a.m_ClipLengths["ToastShow"] = 2f;
			popup = Go("Popup", typeof(Animator), typeof(CanvasGroup)).AddComponent<PopupMessageYesNo>();
			popup.GetComponent<Animator>().m_ClipLengths["MessagePopOut"] = 0.5f;
		});
		string said = "";
		popup.OnSureHandler = () => said += "sure ";
		popup.OnCancelHandler = () => said += "cancel ";
		popup.OnCloseHandler = () => said += "close";
		// After 40 frames the toast, whose show clip lasts 2 s, is still up; the popup's handlers
		// are expected only once its 0.5 s pop-out clip ends, so nothing is said 10 frames after
		// OnSure and sure then close 10 frames later, never cancel.
		Player.RunFrames(40);
		Assert.True(toast);
		popup.OnSure();
		Player.RunFrames(10);
		Assert.True(popup);
		Assert.Equal("", said);
		Player.RunFrames(10);
		Assert.False(popup);
		Assert.Equal("sure close", said);
		Assert.True(toast);
		Player.RunFrames(25);
		Assert.False(toast);
	}
}
