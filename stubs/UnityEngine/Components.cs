// Stand-in for the engine: components, behaviours, scripts, coroutines and the built-in components.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
	}

	public class Behaviour : Component
	{
		internal bool on = true;
		public bool enabled { get { return on; } set { if (on != value) { on = value; Engine.Refresh(gameObject); } } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, isOn, started;

		public bool useGUILayout { get; set; } = true;

		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { b = this, name = methodName, due = Time.After(time) }); }
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => ReferenceEquals(i.b, this)); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => ReferenceEquals(i.b, this) && i.name == methodName); }
		public bool IsInvoking(string methodName) { return Engine.invokes.Exists(i => ReferenceEquals(i.b, this) && i.name == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var r = new Engine.Routine { b = this, e = routine };
			Engine.routines.Add(r);
			r.Step();
			// The Coroutine returned here is not linked to the routine, so yielding it resumes the
			// caller on the next frame. Unity instead waits for the inner coroutine to finish.
			return new Coroutine();
		}
	}

	public class YieldInstruction {}
	public sealed class Coroutine : YieldInstruction {}
	public sealed class WaitForEndOfFrame : YieldInstruction {}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class AsyncOperation : YieldInstruction
	{
		int frame;
		internal AsyncOperation(int frame) { this.frame = frame; }
		public bool isDone { get { return Time.frameCount > frame; } }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {}

	public sealed class AudioListener : Behaviour {}
	public sealed class AudioReverbZone : Behaviour {}
	public class Collider : Component {}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop, bypassEffects, bypassReverbZones;
		bool playing;
		double end;

		public bool isPlaying { get { return playing && (loop || Time.t < end); } }
		public void Play()
		{
			playing = true;
			end = Time.After(clip ? clip.length : 0);
			Debug.Log("AudioSource.Play " + (clip ? clip.name : gameObject.name));
		}
		public void Stop() { playing = false; }
	}

	public sealed class ParticleSystem : Component
	{
		public int particleCount { get; private set; }
		/// <summary>
		/// Emit only adds to a count that never goes down, whereas in Unity particles expire and
		/// the count falls.
		/// </summary>
		public void Emit(int count) { particleCount += count; }
	}

	public enum RigidbodyInterpolation { None, Interpolate }

	public sealed class Rigidbody : Component
	{
		public RigidbodyInterpolation interpolation;
	}

	public sealed class AnimationState
	{
		public string name;
		public float normalizedTime, speed = 1;
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public AnimationState this[string name]
		{
			get {
				var s = states.Find(x => x.name == name);
				// An unknown name adds a new state in this stub, unlike Unity, which returns null.
				if (s == null) states.Add(s = new AnimationState { name = name });
				return s;
			}
		}
		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
	}
}
