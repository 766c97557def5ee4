/*
 * Plays one music track at a time through a single AudioSource and crossfades between tracks. It
 * keeps music and sound volumes in PlayerPrefs and holds per-sound tweak settings read from an XML
 * file in streaming assets. Awake registers the component as the static singleton that the static
 * accessors read, then loads the volumes and the tweaks. Start resolves the generic sound pool,
 * starts the default music and registers console commands. Once music is playing, PlayMusic only
 * records a target track, and UpdateMusic performs the fade out, clip swap and fade in frame by
 * frame.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

public class SoundManager : MonoBehaviour {
	private const float DefaultMusicBlendTime = 1.0f;
	private const string TweaksFilename = "AudioTweaks.txt";
	
	public AudioClip A_Moody_Walk_Music;
	public AudioClip Another_Moody_Walk_Music;
	public AudioClip Basement_Jazz_Music;
	public AudioClip Going_Somewhere_Music;
	public AudioClip Going_Somewhere_v2_Music;
	public AudioClip Going_Somewhere_v3_Music;
	public AudioClip Going_Somewhere_v4_Music;
	public AudioClip Night_For_A_Monologue_Music;
	public AudioClip Walking_The_Beat_Music;
	public AudioClip Oh_My_God_The_Tension_Music;
	public AudioClip Saxxy_Oh_My_God_The_Tension_Music;
	public AudioClip You_Done_Did_It_Music;
	
	/// <summary>
	/// Invalid is the default value of a field of this type. curMusicPlaying starts as Invalid, and
	/// blendingTo is Invalid when no change is pending. None maps to no clip, so asking for it
	/// fades the current track out and leaves the source stopped.
	/// </summary>
	public enum MusicTracks {
		Invalid = 0,
		None,
		A_Moody_Walk,
		Another_Moody_Walk,
		Basement_Jazz,
		Going_Somewhere,
		Going_Somewhere_v2,
		Going_Somewhere_v3,
		Going_Somewhere_v4,
		Night_For_A_Monologue,
		Walking_The_Beat,
		Oh_My_God_The_Tension,
		Saxxy_Oh_My_God_The_Tension,
		You_Done_Did_It
	}
		
	private MusicTracks curMusicPlaying;
	private MusicTracks blendingTo;
	
	private static SoundManager singleton = null;
	private float musicVolume = 1.0f;
	/// <summary>
	/// Returns musicVolumeOverride when it is zero or more, otherwise the stored volume. Awake must
	/// have set singleton first, because neither accessor checks for null. The setter also puts the
	/// value on the AudioSource at once and persists it.
	/// </summary>
	public static float MusicVolume {
		get {
			if (singleton.musicVolumeOverride >= 0.0f) {
				return singleton.musicVolumeOverride;
			}
			return singleton.musicVolume;
		}
		set {
			singleton.musicVolume = value;
			singleton.audioSourceComp.volume = value;
			PlayerPrefs.SetFloat("MusicVolume", value);
		}
	}
	public float musicVolumeOverride = -1.0f;
	
	private float soundsVolume = 1.0f;
	public float soundVolumeOverride = -1.0f;
	
	public static float SoundsVolume {
		get {
			if (singleton.soundVolumeOverride >= 0.0f) {
				return singleton.soundVolumeOverride;
			}
			return singleton.soundsVolume;
		}
		set {
			singleton.soundsVolume = value;
			PlayerPrefs.SetFloat("SoundsVolume", value);
		}
	}

	public MusicTracks defaultMusic = MusicTracks.None;
	public static MusicTracks DefaultMusic {
		get {
			if (singleton == null) { return MusicTracks.Invalid; }
			return singleton.defaultMusic;
		}
		set {
			if (singleton == null) { return; }
			singleton.defaultMusic = value;
		}
	}
	
	public string genericSoundPoolName;
	public static string GenericSoundPoolName {
		get {
			if (singleton) { return singleton.genericSoundPoolName; }
			return null;
		}
	}

	public string genericSoundPrefabName;
	public static string GenericSoundPrefabName {
		get {
			if (singleton) { return singleton.genericSoundPrefabName; }
			return null;
		}
	}
	
	private PathologicalGames.SpawnPool genericSoundPool = null;
	public static PathologicalGames.SpawnPool GenericSoundPool {
		get {
			if (singleton) { return singleton.genericSoundPool; }
			return null;
		}
	}

	private Transform genericSoundPrefab = null;
	public static Transform GenericSoundPrefab {
		get {
			if (singleton) { return singleton.genericSoundPrefab; }
			return null;
		}
	}
	
	private bool soundDebugEnabled = false;
	public static bool SoundDebugEnabled {
		get {
			if (singleton == null) { return false; }
			return singleton.soundDebugEnabled;
		}
	}

	public static void ToggleSoundDebugging()
	{
		if (singleton == null) {
			return;
		}

		singleton.soundDebugEnabled = !singleton.soundDebugEnabled;
	}
	
	public AudioSource audioSourceComp;
	/// <summary>
	/// Length of a full crossfade in seconds: the fade out takes about half of it and the fade in
	/// the other half.
	/// </summary>
	private float blendingTime = DefaultMusicBlendTime;
	
	public bool shouldLoop = true;
	
	private AudioListener curAudioListener = null;
	/// <summary>
	/// Found lazily and then cached. Once the listener is destroyed, Unity's null comparison makes
	/// the cached reference test as null, so the next read searches the scene again.
	/// </summary>
	public static AudioListener CurAudioListener {
		get {
			if (singleton == null) { return null; }
			if (singleton.curAudioListener == null) {
				singleton.curAudioListener = GameObject.FindObjectOfType<AudioListener>();
			}
			return singleton.curAudioListener;
		}
	}
	
	/// <summary>
	/// Keyed by the element names found under the tweaks file's root element.
	/// </summary>
	private Dictionary<string, SoundTweakSetting> soundTweakSettings = new Dictionary<string, SoundTweakSetting>();
	public class SoundTweakSetting {
		public float volMin = 0.95f;
		public float volMax = 1.0f;
		public float pitchMin = 0.95f;
		public float pitchMax = 1.0f;
		public float disMin = 10.0f;
		public float disMax = 500.0f;
		public float disCutoff = 750.0f;
		
		public SoundTweakSetting() {}
		public SoundTweakSetting(float newVolMin, float newVolMax, float newPitchMin, float newPitchMax, float newDisMin, float newDisMax, float newDisCutoff) {
			volMin = newVolMin;
			volMax = newVolMax;
			pitchMin = newPitchMin;
			pitchMax = newPitchMax;
			disMin = newDisMin;
			disMax = newDisMax;
			disCutoff = newDisCutoff;
		}
	}
	
	
	void Awake()
	{
		// A second instance destroys its whole GameObject, so the first one keeps serving the
		// static accessors.
		if (singleton != null && singleton != this) {
			DebugConsole.LogWarning("Warning: Duplicate singleton manager found: " + gameObject.name);
			Destroy(gameObject);
			return;
		}
		
		singleton = this;

		// On first run this seeds the key so that GetFloat below finds it. When an override is
		// set, the seeded value is the override.
		if (!PlayerPrefs.HasKey("MusicVolume")) {
			PlayerPrefs.SetFloat("MusicVolume", MusicVolume);
		}
		
		if (!PlayerPrefs.HasKey("SoundsVolume")) {
			PlayerPrefs.SetFloat("SoundsVolume", SoundsVolume);
		}
		
		// Going through the setters applies the music volume to the AudioSource and writes both
		// values back to PlayerPrefs.
		MusicVolume = PlayerPrefs.GetFloat("MusicVolume");
		SoundsVolume = PlayerPrefs.GetFloat("SoundsVolume");
		
		
		// Inspector overrides beat the saved values and, through the setters, also replace them in
		// PlayerPrefs.
		if (musicVolumeOverride >= 0.0f) {
			MusicVolume = musicVolumeOverride;
		}
		
		if (soundVolumeOverride >= 0.0f) {
			SoundsVolume = soundVolumeOverride;
		}
		
		LoadAudioTweaksFile();
	}
	
	void Start()
	{
		// The prefab is looked up only when the pool was found, so either field may stay null.
		if (genericSoundPoolName != null) {
			PathologicalGames.PoolManager.Pools.TryGetValue(genericSoundPoolName, out genericSoundPool);
			if (genericSoundPrefabName != null && genericSoundPool != null) {
				genericSoundPrefab = genericSoundPool.prefabs[genericSoundPrefabName];
			}
		}

		// curMusicPlaying is still Invalid here, so PlayMusic starts the default track at once
		// without a fade.
		PlayMusic(defaultMusic);			
		
		DebugConsole.RegisterCommand("setmusicvolume", DBC_SetMusicVolume);
		DebugConsole.RegisterCommand("setsoundvolume", DBC_SetSoundVolume);
		DebugConsole.RegisterCommand("debugsound", DBC_DebugSound);
		DebugConsole.RegisterCommand("sounddebug", DBC_DebugSound);
		DebugConsole.RegisterCommand("reloadaudiotweaksfile", DBC_ReloadAudioTweaksFile);
		DebugConsole.RegisterCommand("reloadaudiotweaks", DBC_ReloadAudioTweaksFile);
		DebugConsole.RegisterCommand("loadaudiotweaksfile", DBC_ReloadAudioTweaksFile);
		DebugConsole.RegisterCommand("loadaudiotweaks", DBC_ReloadAudioTweaksFile);		
	}
	
	
	void Update() {
		float deltaTime = Time.deltaTime;
		UpdateMusic(deltaTime);
	}
	
	/// <summary>
	/// Each frame the volume moves by 2 * deltaTime / blendingTime. With blendingTime 1.0 and
	/// volume 1.0, the old track reaches 0 after 0.5 s, the new clip starts, and the fade-in branch
	/// raises it back to 1.0 over the next 0.5 s. The clip is swapped only once the volume reaches
	/// zero, so a new PlayMusic call during the fade out only changes which clip gets loaded.
	/// </summary>
	void UpdateMusic(float deltaTime) {
		if (blendingTo != MusicTracks.Invalid && curMusicPlaying != blendingTo) {
			audioSourceComp.volume -= (deltaTime / blendingTime) * 2.0f;
			if (audioSourceComp.volume <= 0.0f) {
				audioSourceComp.volume = 0.0f;
				audioSourceComp.Stop();
				// A null clip, from None or an unassigned field, leaves the source stopped but
				// still records that track as current.
				audioSourceComp.clip = GetClipForMusic(blendingTo);
				if (audioSourceComp.clip != null) {
					audioSourceComp.loop = shouldLoop;
					audioSourceComp.Play();
				}
				curMusicPlaying = blendingTo;
				blendingTo = MusicTracks.Invalid;
			}
		}
		else if (audioSourceComp.volume < MusicVolume) {
			// This branch runs whenever the source is quieter than MusicVolume, so it covers the
			// second half of a crossfade. Clamping at MusicVolume ends it.
			audioSourceComp.volume += (deltaTime / blendingTime) * 2.0f;
			if (audioSourceComp.volume >= MusicVolume) {
				audioSourceComp.volume = MusicVolume;
				blendingTo = MusicTracks.Invalid;
			}
		}
	}
	
	AudioClip GetClipForMusic(MusicTracks musicTrack) {
		if (musicTrack == MusicTracks.A_Moody_Walk) {
			return A_Moody_Walk_Music;
		}
		else if (musicTrack == MusicTracks.Another_Moody_Walk) {
			return Another_Moody_Walk_Music;
		}
		else if (musicTrack == MusicTracks.Basement_Jazz) {
			return Basement_Jazz_Music;
		}
		else if (musicTrack == MusicTracks.Going_Somewhere) {
			return Going_Somewhere_Music;
		}
		else if (musicTrack == MusicTracks.Going_Somewhere_v2) {
			return Going_Somewhere_v2_Music;
		}
		else if (musicTrack == MusicTracks.Going_Somewhere_v3) {
			return Going_Somewhere_v3_Music;
		}
		else if (musicTrack == MusicTracks.Going_Somewhere_v4) {
			return Going_Somewhere_v4_Music;
		}
		else if (musicTrack == MusicTracks.Night_For_A_Monologue) {
			return Night_For_A_Monologue_Music;
		}
		else if (musicTrack == MusicTracks.Walking_The_Beat) {
			return Walking_The_Beat_Music;
		}
		else if (musicTrack == MusicTracks.Oh_My_God_The_Tension) {
			return Oh_My_God_The_Tension_Music;
		}
		else if (musicTrack == MusicTracks.Saxxy_Oh_My_God_The_Tension) {
			return Saxxy_Oh_My_God_The_Tension_Music;
		}
		else if (musicTrack == MusicTracks.You_Done_Did_It) {
			return You_Done_Did_It_Music;
		}
		else {
			return null;
		}
	}
	
	/// <summary>
	/// The reverse of GetClipForMusic. The first field equal to the clip wins, and a clip that
	/// matches no field gives None.
	/// </summary>
	MusicTracks GetMusicTrackForClip(AudioClip clip) {
		if (clip == A_Moody_Walk_Music) {
			return MusicTracks.A_Moody_Walk;
		}
		else if (clip == Another_Moody_Walk_Music) {
			return MusicTracks.Another_Moody_Walk;
		}
		else if (clip == Basement_Jazz_Music) {
			return MusicTracks.Basement_Jazz;
		}
		else if (clip == Going_Somewhere_Music) {
			return MusicTracks.Going_Somewhere;
		}
		else if (clip == Going_Somewhere_v2_Music) {
			return MusicTracks.Going_Somewhere_v2;
		}
		else if (clip == Going_Somewhere_v3_Music) {
			return MusicTracks.Going_Somewhere_v3;
		}
		else if (clip == Going_Somewhere_v4_Music) {
			return MusicTracks.Going_Somewhere_v4;
		}
		else if (clip == Night_For_A_Monologue_Music) {
			return MusicTracks.Night_For_A_Monologue;
		}
		else if (clip == Walking_The_Beat_Music) {
			return MusicTracks.Walking_The_Beat;
		}
		else if (clip == Oh_My_God_The_Tension_Music) {
			return MusicTracks.Oh_My_God_The_Tension;
		}
		else if (clip == Saxxy_Oh_My_God_The_Tension_Music) {
			return MusicTracks.Saxxy_Oh_My_God_The_Tension;
		}
		else if (clip == You_Done_Did_It_Music) {
			return MusicTracks.You_Done_Did_It;
		}
		else {
			return MusicTracks.None;
		}
	}
	
	
	/// <summary>
	/// When nothing is playing (Invalid or None), the clip starts at once at full MusicVolume.
	/// Otherwise only blendingTo is set and UpdateMusic does the crossfade. Asking for the track
	/// already playing makes blendingTo equal curMusicPlaying, which UpdateMusic treats as no
	/// change. Every call resets blendingTime to the default.
	/// </summary>
	public static void PlayMusic(MusicTracks musicTrack) {
		if (singleton == null) { return; }
		if (musicTrack == MusicTracks.Invalid) { return; }
		singleton.blendingTime = DefaultMusicBlendTime;
		
		if (singleton.curMusicPlaying == MusicTracks.Invalid ||
			singleton.curMusicPlaying == MusicTracks.None) {
			singleton.audioSourceComp.clip = singleton.GetClipForMusic(musicTrack);
			singleton.audioSourceComp.loop = singleton.shouldLoop;
			singleton.audioSourceComp.volume = MusicVolume;
			singleton.audioSourceComp.Play();
			singleton.curMusicPlaying = musicTrack;
			singleton.blendingTo = MusicTracks.Invalid;
		}
		else {
			singleton.blendingTo = musicTrack;
		}
	}
	/// <summary>
	/// The custom time is set after PlayMusic because PlayMusic resets blendingTime.
	/// </summary>
	public static void PlayMusic(MusicTracks musicTrack, float newBlendingTime) {
		if (singleton == null) { return; }
		PlayMusic(musicTrack);
		singleton.blendingTime = newBlendingTime;
	}
	
	
	/// <summary>
	/// Seeks to a random point in whatever clip the source holds after PlayMusic returns. That is
	/// the requested track only when PlayMusic started it at once; during a pending blend it is the
	/// track that is fading out.
	/// </summary>
	public static void PlayMusicRandomized(MusicTracks musicTrack) {
		if (singleton == null) { return; }
		PlayMusic(musicTrack);
		if (singleton.audioSourceComp != null && singleton.audioSourceComp.clip != null) {
		 	singleton.audioSourceComp.audio.time = Random.Range(0f, singleton.audioSourceComp.clip.length);
		}
	}
	public static void PlayMusicRandomized(MusicTracks musicTrack, float newBlendingTime) {
		if (singleton == null) { return; }
		PlayMusicRandomized(musicTrack);
		singleton.blendingTime = newBlendingTime;
	}
	
	/// <summary>
	/// The whole file is read into a string and the stream is closed before any XML work starts.
	/// LoadXml throws on malformed text, and nothing here catches it. Only the element named root
	/// is parsed; if that element is absent, nothing is added.
	/// </summary>
	protected void LoadAudioTweaksFile() {
		string filepath = Application.streamingAssetsPath + "/" + TweaksFilename;
		FileStream fs = File.Exists(filepath) ? new FileStream(filepath, FileMode.Open, FileAccess.Read) : null;
		StreamReader reader = fs != null ? new StreamReader(fs) : null;
		if (reader == null) {
			DebugConsole.LogError("Error - Audio Tweaks file '" + filepath + "' doesn't exist.");
			return;
		}
		string readerContents = reader.ReadToEnd();
		//Cleanup Things
		reader.Close();
		reader.Dispose();
		fs.Close();
		fs.Dispose();

		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml(readerContents);
		ParseAudioTweaksFile(doc["root"]);
	}
	
	/// <summary>
	/// Clearing first is needed because ParseAudioTweaksFile merges into existing entries. Without
	/// it, sounds removed from the file would keep their old settings.
	/// </summary>
	public static void ReloadAudioTweaksFile() {
		if (singleton == null) { return; }
		
		singleton.soundTweakSettings.Clear();
		singleton.LoadAudioTweaksFile();
	}
	
	/// <summary>
	/// Each child element of root names a sound. Its child elements set only the values they
	/// contain, and the rest keep their defaults or earlier values. Repeated names merge into one
	/// entry. float.Parse with the invariant culture throws on text it cannot read, which ends the
	/// parse partway through.
	/// </summary>
	private void ParseAudioTweaksFile(System.Xml.XmlElement curElement) {
		if (curElement == null) { return; }
		
		if (curElement.ChildNodes != null) {
			for (int i = 0; i < curElement.ChildNodes.Count; i++) {
				var childNode = curElement.ChildNodes[i];
				if (childNode.NodeType == XmlNodeType.Element) {
					var childElement = childNode as XmlElement;
					
					SoundTweakSetting newSetting = null;
					if (soundTweakSettings.TryGetValue(childElement.Name, out newSetting) == false) {
						newSetting = new SoundTweakSetting();
					}
					
					XmlElement elem = childElement["volume_min"];
					if (elem != null) {
						newSetting.volMin = float.Parse(elem.InnerText, CultureInfo.InvariantCulture);
					}
					
					elem = childElement["volume_max"];
					if (elem != null) {
						newSetting.volMax = float.Parse(elem.InnerText, CultureInfo.InvariantCulture);
					}
					
					elem = childElement["pitch_min"];
					if (elem != null) {
						newSetting.pitchMin = float.Parse(elem.InnerText, CultureInfo.InvariantCulture);
					}
					
					elem = childElement["pitch_max"];
					if (elem != null) {
						newSetting.pitchMax = float.Parse(elem.InnerText, CultureInfo.InvariantCulture);
					}
					
					
					// Setting either distance resets the cutoff to the current maximum.
					// distance_cutoff is read last, so an explicit value wins. For example, a
					// sound given only distance_max 200 ends with disMin 10, disMax 200 and
					// disCutoff 200.
					elem = childElement["distance_min"];
					if (elem != null) {
						newSetting.disMin = float.Parse(elem.InnerText, CultureInfo.InvariantCulture);
						newSetting.disCutoff = newSetting.disMax;
					}
					
					elem = childElement["distance_max"];
					if (elem != null) {
						newSetting.disMax = float.Parse(elem.InnerText, CultureInfo.InvariantCulture);
						newSetting.disCutoff = newSetting.disMax;
					}
					
					elem = childElement["distance_cutoff"];
					if (elem != null) {
						newSetting.disCutoff = float.Parse(elem.InnerText, CultureInfo.InvariantCulture);
					}
					
					soundTweakSettings[childElement.Name] = newSetting;
				}
			}
		}
	}

	/// <summary>
	/// Returns the stored instance itself, so changes made to it show up in later lookups. An
	/// unknown name gives null.
	/// </summary>
	public static SoundTweakSetting GetTweaksForSound(string soundName) {
		if (singleton == null) { return null; }
		
		if (singleton.soundTweakSettings.ContainsKey(soundName)) {
			return singleton.soundTweakSettings[soundName];
		}
		return null;
	}

	#region Debug Methods
	/// <summary>
	/// args[0] holds the command name, so the value is in args[1]. float.Parse uses the current
	/// culture here and throws on text it cannot read. The echoed value is the one passed to the
	/// setter.
	/// </summary>
	public object DBC_SetMusicVolume(params string[] args) {
		if (args.Length < 2) {
			return "syntax: setmusicvolume <0.0 to 1.0>";
		}
		return "music volume set to '" + (MusicVolume = float.Parse(args[1])) + "'";
	}
	
	public object DBC_SetSoundVolume(params string[] args) {
		if (args.Length < 2) {
			return "syntax: setsoundvolume <0.0 to 1.0>";
		}
		return "sound volume set to '" + (SoundsVolume = float.Parse(args[1])) + "'";
	}

	/// <summary>
	/// Any integer above zero turns debugging on and any other integer turns it off. Non-integer
	/// text makes int.Parse throw.
	/// </summary>
	public object DBC_DebugSound(params string[] args) {
		if (args.Length < 2) {
			return "syntax: debugsound <0 or 1>";
		}
		int sound = int.Parse(args[1]);
		if (sound > 0) {
			soundDebugEnabled = true;
		} else {
			soundDebugEnabled = false;
		}
		
		return "sound debugging set to '" + soundDebugEnabled + "' - tweak file is at '" + Application.streamingAssetsPath + "/" + TweaksFilename + "'";
	}
	
	/// <summary>
	/// This reply is returned even when the file is missing; that case shows only as a logged
	/// error.
	/// </summary>
	public object DBC_ReloadAudioTweaksFile(params string[] args) {
		ReloadAudioTweaksFile();
		return "reloading audio tweaks file...";
	}
	#endregion
}
