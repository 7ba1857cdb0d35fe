// Stand-in for UnityEngine rendering/audio components and assets (Unity engine): they keep what is set and draw or play nothing.
namespace UnityEngine {
	public class Sprite : Object {
	}

	public enum TextureFormat { RGB24 = 3 }

	public class Texture : Object {
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }
		/// <summary>
		/// ReadPixels and Apply do nothing here, so the texture stays blank; Unity copies pixels
		/// from the active render target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}

	public class Material : Object {
		public void SetTexture(string name, Texture texture) { }
	}

	public class Renderer : Component {
		public Material material;
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public enum TransparencySortMode { Perspective }

	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public TransparencySortMode transparencySortMode;

		// Perspective projection from the camera's position looking along +z (rotation is not used).
		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 d = p - transform.position;
			float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float aspect = (float)Screen.width / Screen.height;
			return new Vector3(0.5f + 0.5f * d.x / (d.z * tanHalf * aspect), 0.5f + 0.5f * d.y / (d.z * tanHalf), d.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public class Light : Behaviour {
		public float intensity = 1f;
		public Color color = Color.white;
		public float range = 10f;
		public float spotAngle = 30f;
	}

	public class AudioClip : Object {
		/// <summary>
		/// Always 0 here; in Unity it is the clip's duration in seconds.
		/// </summary>
		public float length { get; }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public void Play() { }
		public void Pause() { }
	}

	public class AudioListener : Behaviour {
	}
}
