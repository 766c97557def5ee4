// Stand-in for the Unity engine (the game's host): the components that draw, sound and animate.
// Plain where they only draw or play; their state is kept where the game reads it back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }

	public class Material : Object
	{
		public Color color { get; set; }
		public Material() { color = Color.white; }
		public void SetColor(string property, Color c) { if (property == "_Color") color = c; }
		public Color GetColor(string property) { return color; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; }
		Material mat;
		public Renderer() { enabled = true; }
		public Material material { get { if (mat == null) mat = new Material(); return mat; } set { mat = value; } }
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public int frequency { get; private set; }
		public int channels { get; private set; }
		/// <summary>A clip of the given length in samples (the host makes clips; no sound data is kept).</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, frequency = frequency, channels = channels, length = (float)lengthSamples / frequency };
		}
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return Create(name, lengthSamples, channels, frequency, false, stream);
		}
	}

	/// <summary>Plays no sound: a clip plays for its length in game time (times pitch), or forever when looped.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		float startedAt = -1f;
		float startOffset;
		public bool isPlaying
		{
			get
			{
				if (startedAt < 0 || clip == null) return false;
				return loop || Time.time - startedAt < (clip.length - startOffset) / Math.Max(Math.Abs(pitch), 1e-3f);
			}
		}
		public float time
		{
			get
			{
				if (clip == null || startedAt < 0) return 0f;
				float t = startOffset + (Time.time - startedAt) * Math.Abs(pitch);
				return loop && clip.length > 0 ? t % clip.length : Math.Min(t, clip.length);
			}
			set { startOffset = value; if (startedAt >= 0) startedAt = Time.time; }
		}
		internal override void EngineEnabled() { if (playOnAwake && clip != null) Play(); }
		public void Play() { startedAt = Time.time; }
		public void Stop() { startedAt = -1f; startOffset = 0f; }
	}

	public class AudioListener : Behaviour
	{
	}

	public struct AnimatorStateInfo
	{
		internal int hash, tag;
		internal float time, stateLength;
		public int nameHash { get { return hash; } }
		public int tagHash { get { return tag; } }
		public float length { get { return stateLength; } }
		public bool IsName(string name) { return hash == Animator.StringToHash(name); }
	}

	/// <summary>Keeps parameters, layers and the current state of each layer; a state plays for its length.
	/// The host adds the layers and the states a controller holds (AddLayer, AddState); playing any other
	/// state throws, as Unity's does.</summary>
	public class Animator : Behaviour
	{
		class State { public int hash, tag; public float length; }
		readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		readonly List<string> layers = new List<string>();
		readonly List<float> weights = new List<float>();
		readonly Dictionary<int, State> states = new Dictionary<int, State>();
		readonly Dictionary<int, KeyValuePair<State, float>> current = new Dictionary<int, KeyValuePair<State, float>>();
		public float speed = 1f;
		public void AddLayer(string name) { layers.Add(name); weights.Add(layers.Count == 1 ? 1f : 0f); }
		/// <summary>A state "Layer.Name" with its tag and length in seconds.</summary>
		public void AddState(string fullName, string tag, float length)
		{
			int h = StringToHash(fullName);
			states[h] = new State { hash = h, tag = StringToHash(tag ?? ""), length = length };
		}
		public int layerCount { get { return layers.Count; } }
		public string GetLayerName(int index) { return layers[index]; }
		public void SetLayerWeight(int index, float weight) { weights[index] = weight; }
		public void SetFloat(int id, float value) { floats[id] = value; }
		public static int StringToHash(string name) { unchecked { int h = 17; foreach (char c in name) h = h * 31 + c; return h; } }
		/// <summary>Unity warns and stays in its state when Play names a state it has not got.</summary>
		public void Play(int stateNameHash)
		{
			State st;
			if (states.TryGetValue(stateNameHash, out st)) current[0] = new KeyValuePair<State, float>(st, Time.time);
			else Debug.LogWarning("Animator.GotoState: State could not be found");
		}
		/// <summary>CrossFade to a state the animator has not got throws, as the game expects.</summary>
		public void CrossFade(int stateNameHash, float transitionDuration)
		{
			State st;
			if (!states.TryGetValue(stateNameHash, out st)) throw new UnityException("Animator.CrossFade: State could not be found");
			current[0] = new KeyValuePair<State, float>(st, Time.time);
		}
		public bool IsInTransition(int layer) { return false; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			KeyValuePair<State, float> c;
			if (!current.TryGetValue(layer, out c)) return new AnimatorStateInfo();
			return new AnimatorStateInfo { hash = c.Key.hash, tag = c.Key.tag, stateLength = c.Key.length, time = (Time.time - c.Value) * speed };
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) { return new AnimatorStateInfo(); }
	}

	/// <summary>Emits nothing visible: it plays for its duration (forever when looping) and then stops.</summary>
	public class ParticleSystem : Component
	{
		public float duration = 1f;
		public bool loop;
		public bool enableEmission = true;
		public float startSpeed = 5f;
		public float startLifetime = 1f;
		public bool playOnAwake = true;
		float startedAt = -1f;
		bool stopped = true;
		public bool isPlaying
		{
			get { return !stopped && (loop || Time.time - startedAt < duration + startLifetime); }
		}
		public bool IsAlive() { return isPlaying; }
		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			startedAt = Time.time; stopped = false;
			if (withChildren) foreach (ParticleSystem p in ChildSystems()) p.Play(false);
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			stopped = true;
			if (withChildren) foreach (ParticleSystem p in ChildSystems()) p.Stop(false);
		}
		IEnumerable<ParticleSystem> ChildSystems() { return GetComponentsInChildren<ParticleSystem>().Where(p => p != this); }
		internal override void EngineEnabled() { if (playOnAwake && stopped) Play(false); }
	}
}
