// Stand-in for HOTween v1 (Holoville.HOTween) tween settings: TweenParms, EaseType, TweenCallback and the
// PlugVector3X/Y/Z plugins that tween one axis of a Vector3.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween.Core {
	public delegate void TweenCallback();
}

namespace Holoville.HOTween {
	/// <summary>
	/// Only some of HOTween's ease types are declared here; the library has more, such as
	/// EaseInSine and EaseInQuad.
	/// </summary>
	public enum EaseType { Linear, EaseOutQuad, EaseInCirc, EaseOutCirc, EaseInOutCubic, EaseOutBounce, EaseInOutBounce, EaseInOutBack }

	public class TweenParms {
		internal readonly List<(string name, object value, bool relative)> props = new List<(string, object, bool)>();
		internal float delay, timeScale = 1f;
		internal EaseType ease = EaseType.EaseOutQuad;
		internal TweenCallback onComplete, onStepComplete;

		public TweenParms Prop(string name, object value, bool isRelative = false) {
			props.Add((name, value, isRelative));
			return this;
		}
		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
		public TweenParms Delay(float seconds) { delay = seconds; return this; }
		public TweenParms TimeScale(float scale) { timeScale = scale; return this; }
		public TweenParms OnComplete(TweenCallback f) { onComplete = f; return this; }
		public TweenParms OnStepComplete(TweenCallback f) { onStepComplete = f; return this; }
	}
}

// Car.cs names the plugins without importing Holoville.HOTween.Plugins, so they live here.
namespace Holoville.HOTween.Plugins {
}

namespace Holoville.HOTween {
	public abstract class PlugVector3Axis {
		internal readonly int axis;
		internal readonly float value;
		internal readonly bool relative;
		internal readonly EaseType? ease;
		internal PlugVector3Axis(int axis, float value, EaseType? ease, bool relative) {
			this.axis = axis; this.value = value; this.ease = ease; this.relative = relative;
		}
	}

	public class PlugVector3X : PlugVector3Axis {
		public PlugVector3X(float endVal, bool isRelative = false) : base(0, endVal, null, isRelative) { }
	}

	public class PlugVector3Y : PlugVector3Axis {
		public PlugVector3Y(float endVal, bool isRelative = false) : base(1, endVal, null, isRelative) { }
		public PlugVector3Y(float endVal, EaseType easeType, bool isRelative) : base(1, endVal, easeType, isRelative) { }
	}

	public class PlugVector3Z : PlugVector3Axis {
		public PlugVector3Z(float endVal, bool isRelative) : base(2, endVal, null, isRelative) { }
	}
}
