// Stand-in for the NGUI widgets (NGUI 3.x UI kit): UIWidget, UILabel, UISprite, UITexture, UIAtlas, UISpriteAnimation.
// Plain value holders: they keep what is set and draw nothing. UILabel.printedSize is measured from the text
// (each char fontSize/2 wide, each line fontSize high); drawingDimensions is the widget rect centred on its pivot.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}

	public Vector4 drawingDimensions {
		get { return new Vector4(-width * 0.5f, -height * 0.5f, width * 0.5f, height * 0.5f); }
	}

	public virtual void MakePixelPerfect() {
	}
}

public class UILabel : UIWidget {
	public string text = "";
	public int fontSize = 16;
	public Color effectColor = new Color(0, 0, 0, 1);

	public Vector2 printedSize {
		get {
			if (string.IsNullOrEmpty(text)) return Vector2.zero;
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string line in lines) {
				if (line.Length > longest) longest = line.Length;
			}
			return new Vector2(longest * fontSize * 0.5f, lines.Length * fontSize);
		}
	}
}

public class UISprite : UIWidget {
	public UIAtlas atlas;
	public string spriteName;
	public float fillAmount = 1f;
}

public class UITexture : UIWidget {
	public Texture mainTexture;
}

public class UIAtlas : MonoBehaviour {
}

public class UISpriteAnimation : MonoBehaviour {
	public int framesPerSecond = 30;

	public void Play() {
	}

	public void Pause() {
	}

	public void ResetToBeginning() {
	}
}
