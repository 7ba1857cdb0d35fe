using UnityEngine;
using Object = UnityEngine.Object;

// The scenes the game loads by name. Each builds its root objects as the scene file would hold them.
public static class Scenes {
	public static void Register() {
		Engine.RegisterScene("Splash", Splash);
		Engine.RegisterScene("0Main", () => Load("Prefabs/Scene/main"));
		Engine.RegisterScene("1Drive", () => Load("Prefabs/Scene/drive"));
	}

	static void Splash() {
		new GameObject("CI").AddComponent<UITexture>();
		GameObject root = new GameObject("UI Root (2D)");
		GameObject camera = new GameObject("Camera");
		camera.transform.parent = root.transform;
		camera.AddComponent<UICamera>();
		Load("Prefabs/title").transform.parent = root.transform;
	}

	static GameObject Load(string path) {
		GameObject go = Object.Instantiate(Resources.Load(path)) as GameObject;
		go.name = path.Substring(path.LastIndexOf('/') + 1);
		return go;
	}
}
