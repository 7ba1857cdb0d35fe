// Stand-in for Unity's coroutine types (Unity engine): Coroutine, YieldInstruction, WaitForSeconds (scaled time),
// WaitForEndOfFrame and CustomYieldInstruction. The engine loop resumes them each frame.
using System;
using System.Collections;

namespace UnityEngine {
	public class YieldInstruction {
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}

	/// <summary>
	/// Unlike Unity's CustomYieldInstruction, this class does not implement IEnumerator, so the
	/// coroutine loop only polls keepWaiting and code cannot step it by hand.
	/// </summary>
	public abstract class CustomYieldInstruction {
		public abstract bool keepWaiting { get; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal double resumeAt;
		internal int frame;
		internal bool done;

		internal bool ready => wait switch {
			WaitForSeconds _ => Time.now >= resumeAt,
			CustomYieldInstruction c => !c.keepWaiting,
			Coroutine c => c.done,
			WaitForEndOfFrame _ => false,
			_ => frame != Time.frameCount,
		};

		internal void Advance() {
			while (!done) {
				frame = Time.frameCount;
				bool more;
				try {
					more = routine.MoveNext();
				} catch (Exception e) {
					Engine.LogException(e);
					more = false;
				}
				if (!more) {
					done = true;
					foreach (Coroutine c in Engine.coroutines.ToArray()) {
						if (c.wait == this && !c.done) c.Advance();
					}
					return;
				}
				if (done) return;
				wait = routine.Current;
				if (wait is IEnumerator nested) wait = owner.StartCoroutine(nested);
				if (wait is WaitForSeconds w) resumeAt = Time.now + w.seconds;
				if (!(wait is Coroutine child && child.done)) return;
			}
		}
	}
}
