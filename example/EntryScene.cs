// The start: scene "EntryScene" (build index 0): the load screen, the way back to the host, scene buttons and the network test.
using UnityEngine;
using UnityEngine.UI;

public static class EntryScene
{
	public static void Build()
	{
		GameObject root = Make.Obj("EntryUI", null);
		root.AddComponent<Canvas>();
		Transform t = root.transform;
		BackFromUnity back = root.AddComponent<BackFromUnity>();
		UiLoadScene load = root.AddComponent<UiLoadScene>();
		load.back = Make.Button("Back", t, back.onBackPress);
		load.sceneInput = Make.Add<InputField>("SceneInput", t);
		load.enter = Make.Button("Enter", t, load.OnLoadScene);
		load.failedTip = Make.Text("FailedTip", t, "Failed to load the scene");
		// Scene buttons ask the host bridge to open their scene by name.
		Console.MainConsole console = GameObject.Find(GlobalSettingsAr.GLOBAL_OBJ).GetComponent<Console.MainConsole>();
		foreach (string scene in new[] { "ZombieDefence", "QuavilorGame", "ARCamera" })
		{
			Make.Button("Open" + scene, t, () => console.LoadScene(scene));
		}
		UiNetworkTest net = Make.Add<UiNetworkTest>("NetworkTest", t);
		net.login = Make.Button("Login", net.transform, null);
		Make.Button("GetObjects", net.transform, net.RequestGetObjects);
		Make.Button("PostObject", net.transform, net.RequestPostObj);
		Make.Button("UserData", net.transform, net.GetUserData);
	}
}
