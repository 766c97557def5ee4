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
		public Material(Material source) { color = source.color; name = source.name; }
		public Texture mainTexture { get; set; }
		public void SetColor(string property, Color c) { if (property == "_Color") color = c; }
		public Color GetColor(string property) { return color; }
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Mesh : Object { }

	public class Renderer : Component
	{
		public bool enabled { get; set; }
		Material mat;
		public Renderer() { enabled = true; }
		public Material material { get { if (mat == null) mat = new Material(); return mat; } set { mat = value; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return new[] { material }; } set { if (value.Length > 0) material = value[0]; } }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class LineRenderer : Renderer
	{
		public void SetPosition(int i, Vector3 p) { }
		public void SetVertexCount(int n) { }
		public void SetWidth(float a, float b) { }
	}
	public class MeshFilter : Component { public Mesh mesh { get; set; } public Mesh sharedMesh { get; set; } }

	public enum LightType { Spot, Directional, Point, Area }
	public class Light : Behaviour
	{
		public float intensity = 1f;
		public float range = 10f;
		public Color color = Color.white;
		public LightType type = LightType.Point;
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public int samples { get { return (int)(length * frequency); } }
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

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }
	public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }

	/// <summary>Plays no sound: a clip plays for its length in game time (times pitch), or forever when looped.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public float dopplerLevel = 1f;
		public float panLevel = 1f;
		public float spread;
		public int priority = 128;
		public bool ignoreListenerVolume;
		public bool ignoreListenerPause;
		public bool bypassEffects;
		public AudioRolloffMode rolloffMode;
		public AudioVelocityUpdateMode velocityUpdateMode;
		float startedAt = -1f;
		float startOffset;
		bool paused;
		float pausedTime;
		public bool isPlaying
		{
			get
			{
				if (startedAt < 0 || clip == null || paused) return false;
				return loop || Time.time - startedAt < (clip.length - startOffset) / Math.Max(Math.Abs(pitch), 1e-3f);
			}
		}
		public float time
		{
			get
			{
				if (clip == null || startedAt < 0) return 0f;
				if (paused) return pausedTime;
				float t = startOffset + (Time.time - startedAt) * Math.Abs(pitch);
				return loop && clip.length > 0 ? t % clip.length : Math.Min(t, clip.length);
			}
			set { startOffset = value; if (startedAt >= 0) startedAt = Time.time; }
		}
		/// <summary>Clips started with PlayOneShot, for the host to read.</summary>
		public readonly List<AudioClip> oneShots = new List<AudioClip>();
		internal override void EngineEnabled() { if (playOnAwake && clip != null) Play(); }
		public void Play() { startedAt = Time.time; paused = false; }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void Stop() { startedAt = -1f; startOffset = 0f; paused = false; }
		public void Pause() { if (isPlaying) { pausedTime = time; paused = true; } }
		public void PlayOneShot(AudioClip c) { oneShots.Add(c); }
		public void PlayOneShot(AudioClip c, float volumeScale) { oneShots.Add(c); }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class AudioReverbZone : Behaviour { }
	public class AudioLowPassFilter : Behaviour { public float cutoffFrequency = 5000f; }

	public struct AnimatorStateInfo
	{
		internal int hash, tag;
		internal float time, stateLength;
		public int nameHash { get { return hash; } }
		public int tagHash { get { return tag; } }
		public float length { get { return stateLength; } }
		public float normalizedTime { get { return stateLength > 0 ? time / stateLength : 0f; } }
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
		public float GetLayerWeight(int index) { return weights[index]; }
		public void SetFloat(int id, float value) { floats[id] = value; }
		public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }
		public float GetFloat(int id) { float v; return floats.TryGetValue(id, out v) ? v : 0f; }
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

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
	public class Animation : Behaviour
	{
		public WrapMode wrapMode;
		string playing;
		public bool Play() { return true; }
		public bool Play(string name) { playing = name; return true; }
		public void CrossFade(string name) { playing = name; }
		public void Stop() { playing = null; }
		public bool IsPlaying(string name) { return playing == name; }
		public bool isPlaying { get { return playing != null; } }
	}

	/// <summary>Emits nothing visible: it plays for its duration (forever when looping) and then stops.</summary>
	public class ParticleSystem : Component
	{
		public float duration = 1f;
		public bool loop;
		public bool enableEmission = true;
		public float startSpeed = 5f;
		public float startLifetime = 1f;
		public float startSize = 1f;
		public float startDelay;
		public Color startColor = Color.white;
		public float emissionRate = 10f;
		public float playbackSpeed = 1f;
		public bool playOnAwake = true;
		public float gravityModifier;
		public int maxParticles = 1000;
		float startedAt = -1f;
		bool stopped = true;
		public bool isPlaying
		{
			get { return !stopped && (loop || Time.time - startedAt < duration + startLifetime); }
		}
		public bool isStopped { get { return !isPlaying; } }
		public bool IsAlive() { return isPlaying; }
		public bool IsAlive(bool withChildren) { return isPlaying; }
		public int particleCount { get { return isPlaying && enableEmission ? Math.Max(1, (int)(emissionRate * startLifetime)) : 0; } }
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
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Emit(int count) { if (stopped) { startedAt = Time.time; stopped = false; } }
		public void Simulate(float t) { }
		IEnumerable<ParticleSystem> ChildSystems() { return GetComponentsInChildren<ParticleSystem>().Where(p => p != this); }
		internal override void EngineEnabled() { if (playOnAwake && stopped) Play(false); }
	}

	public class ParticleSystemRenderer : Renderer { }

	public class Projector : Behaviour { }
	public class Skybox : Behaviour { }
	public class GUIText : Behaviour { public string text; }
	public class TextMesh : Component { public string text; public Color color; }

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; }
		public static bool fog { get; set; }
	}
}
