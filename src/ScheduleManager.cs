/*
 * Resolves where a named character should be for the current quarter of the day, and indexes the
 * scene's CharacterStartPosition objects by game object name. GetScheduledState calls LoadSchedule
 * on every request, which reads the XML text asset under Schedules/. ParseSchedule turns it into a
 * DailySchedule of four ScheduledState entries, and the entry matching
 * ConstantsManager.CurBoxianTime is returned. Nested required_flags blocks are parsed recursively
 * and merged over the base entries when every listed global flag matches. The public entry points
 * are static and read through the singleton set in Awake, so they return null until an instance
 * has awoken.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class ScheduleManager : MonoBehaviour {

	public class ScheduledState {
		public string scene;
		public string pos;

		public ScheduledState() {
		}

		/// <summary>
		/// Merges field by field: only non-empty values in newState replace this state's values, so
		/// an override that gives just a pos keeps the existing scene.
		/// </summary>
		public void ApplyOverridingState(ScheduledState newState) {
			if(!string.IsNullOrEmpty(newState.scene)) {
				scene = newState.scene;
			}
			if(!string.IsNullOrEmpty(newState.pos)) {
				pos = newState.pos;
			}
		}

		/// <summary>
		/// Both scene and pos must be non-empty; GetScheduledState logs an error for a state
		/// failing this but still returns it.
		/// </summary>
		public bool IsValidState() {
			if(string.IsNullOrEmpty(scene)) {
				return false;
			}
			if(string.IsNullOrEmpty(pos)) {
				return false;
			}
			return true;
		}
	}

	public class DailySchedule {
		public ScheduledState morningState;
		public ScheduledState noonState;
		public ScheduledState eveningState;
		public ScheduledState nightState;

		public DailySchedule() {

		}
	}

	/// <summary>
	/// Keyed by each start position's game object name, filled once in Awake from the objects
	/// present at that moment.
	/// </summary>
	private Dictionary<string, CharacterStartPosition> characterStartPositions = new Dictionary<string, CharacterStartPosition>();
	private string SchedulePath = "Schedules/";

	// Singleton reference
	private static ScheduleManager singleton = null;

	// Use this for initialization
	void Awake () {
		// A second instance destroys its whole game object and returns before filling any
		// dictionary, leaving the first singleton in place.
		if(singleton != null && singleton != this) {
			DebugConsole.LogWarning("Warning: Duplicate singleton manager found: " + gameObject.name);
			Destroy(this.gameObject);
			return;
		} else {
			singleton = this;
		}

		// Initialize the start position dictionary
		CharacterStartPosition[] startArray = FindObjectsOfType(typeof(CharacterStartPosition)) as CharacterStartPosition[];
		if(startArray != null) {
			for(int i=0; i<startArray.Length; i++) {
				// Dictionary.Add throws if two start positions share a game object name.
				characterStartPositions.Add(startArray[i].gameObject.name, startArray[i]);
			}
		}
	}

	public static string[] GetAllStartPositionNames() {
		if(singleton == null) {
			return null;
		}
		// Returns null rather than an empty array when no start positions were found; names come
		// out in dictionary enumeration order.
		if(singleton.characterStartPositions.Count == 0) {
			return null;
		}

		int curIndex = 0;
		string[] namesList = new string[singleton.characterStartPositions.Count];
		foreach(KeyValuePair<string, CharacterStartPosition> item in singleton.characterStartPositions) {
			namesList[curIndex] = item.Key;
			++curIndex;
		}
		return namesList;
	}

	public static CharacterStartPosition GetStartPos(string startPosName) {
		if(singleton == null) {
			return null;
		}
		if(string.IsNullOrEmpty(startPosName)) {
			return null;
		}

		CharacterStartPosition foundPos = null;
		singleton.characterStartPositions.TryGetValue(startPosName, out foundPos);
		return foundPos;

	}

	public static ScheduledState GetScheduledState(string scheduleName) {
		if(singleton == null) {
			return null;
		}
		// The schedule is reread and reparsed on every call, so flag-dependent overrides reflect
		// the global flags at the time of the call.
		DailySchedule scheduleData = singleton.LoadSchedule(scheduleName);
		if(scheduleData == null) {
			return null;
		}

		ScheduledState foundState = null;

		const ConstantsManager.BoxianQuarters MORNING = ConstantsManager.BoxianQuarters.Morning;
		const ConstantsManager.BoxianQuarters NOON = ConstantsManager.BoxianQuarters.Noon;
		const ConstantsManager.BoxianQuarters EVENING = ConstantsManager.BoxianQuarters.Evening;
		const ConstantsManager.BoxianQuarters NIGHT = ConstantsManager.BoxianQuarters.Night;

		if(ConstantsManager.CurBoxianTime == MORNING) {
			foundState = scheduleData.morningState;
		}
		else if(ConstantsManager.CurBoxianTime == NOON) {
			foundState = scheduleData.noonState;
		}
		else if(ConstantsManager.CurBoxianTime == EVENING) {
			foundState = scheduleData.eveningState;
		}
		else if(ConstantsManager.CurBoxianTime == NIGHT) {
			foundState = scheduleData.nightState;
		}

		// If CurBoxianTime matches none of the four quarters, foundState stays null and also lands
		// here; the caller receives the null or incomplete state either way.
		if(foundState == null || !foundState.IsValidState()) {
			DebugConsole.LogError("Error - Schedule file '" + scheduleName + "' appears to have an invalid schedule for the " + ConstantsManager.CurBoxianTime.ToString() + " quarter.");
		}

		return foundState;
	}

	private DailySchedule LoadSchedule(string scheduleName) {
		string resourceName = SchedulePath + scheduleName;
		TextAsset nextSchedule;
		nextSchedule = Resources.Load(resourceName, typeof(TextAsset)) as TextAsset;
		if (nextSchedule == null) {
			DebugConsole.LogError("Error - Schedule file '" + scheduleName + "' doesn't exist.");
			return null;
		}
		
		// Schedule exists, start loading it
		XmlDocument xmlDoc = new XmlDocument();
		// With no resolver set, external DTDs or entities referenced by the file are not fetched
		// while loading.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(nextSchedule.text);
		XmlElement rootElement = xmlDoc["root"];
		
		DailySchedule finalData = ParseSchedule(rootElement);

		// ParseSchedule returns null only when there is no root element; a root without quarter
		// elements still yields a DailySchedule whose four states are null.
		if(finalData == null) {
			DebugConsole.LogError("Error - Schedule file '" + scheduleName + "' appears to be empty.");
		}
		return finalData;
	}
	
	private DailySchedule ParseSchedule(XmlElement curElement) {
		if(curElement == null) {
			return null;
		}
		DailySchedule data = new DailySchedule();
		XmlElement iterElement = null;
		
		iterElement = curElement["morning"];
		if(iterElement != null && iterElement.ChildNodes != null) {
			data.morningState = ParseScheduledState(iterElement);
		}
		
		iterElement = curElement["noon"];
		if(iterElement != null && iterElement.ChildNodes != null) {
			data.noonState = ParseScheduledState(iterElement);
		}
		
		iterElement = curElement["evening"];
		if(iterElement != null && iterElement.ChildNodes != null) {
			data.eveningState = ParseScheduledState(iterElement);
		}
		
		iterElement = curElement["night"];
		if(iterElement != null && iterElement.ChildNodes != null) {
			data.nightState = ParseScheduledState(iterElement);
		}
		
		// A required_flags element holds its own quarter elements, and may nest further
		// required_flags, all parsed by the recursive call below.
		iterElement = curElement["required_flags"];
		if(iterElement != null && iterElement.ChildNodes != null) {
			bool satisfied = true;
			
			if(iterElement.Attributes != null && iterElement.Attributes.Count > 0) {
				// Each attribute is a flag name with an integer value, and all must equal the
				// stored global flag; one mismatch discards the whole block. Convert.ToInt32
				// throws on a value that is not an integer.
				foreach(XmlAttribute attr in iterElement.Attributes) {
					if(attr == null) {
						continue;
					}
					string flagName = attr.Name;
					int requiredValue = System.Convert.ToInt32(attr.Value);
					if(PersistenceManager.GetGlobalFlag(flagName) != requiredValue) {
						satisfied = false;
					}
				}
			}
			
			if(satisfied) {
				DailySchedule overrideSchedule = ParseSchedule(iterElement);
				if(overrideSchedule != null) {
					// Example: a base morning with scene Town, pos Gate and an override morning
					// giving only pos Inn yields scene Town, pos Inn. A quarter missing from the
					// base takes the override's state object as is.
					if(data.morningState == null) {
						data.morningState = overrideSchedule.morningState;
					}
					else if(overrideSchedule.morningState != null) {
						data.morningState.ApplyOverridingState(overrideSchedule.morningState);
					}
					
					if(data.noonState == null) {
						data.noonState = overrideSchedule.noonState;
					}
					else if(overrideSchedule.noonState != null) {
						data.noonState.ApplyOverridingState(overrideSchedule.noonState);
					}
					
					if(data.eveningState == null) {
						data.eveningState = overrideSchedule.eveningState;
					}
					else if(overrideSchedule.eveningState != null) {
						data.eveningState.ApplyOverridingState(overrideSchedule.eveningState);
					}
					
					if(data.nightState == null) {
						data.nightState = overrideSchedule.nightState;
					}
					else if(overrideSchedule.nightState != null) {
						data.nightState.ApplyOverridingState(overrideSchedule.nightState);
					}
				}
			}
		}
		
		return data;
	}

	private ScheduledState ParseScheduledState(XmlElement curElement) {
		if(curElement == null) {
			return null;
		}
		ScheduledState data = new ScheduledState();
		XmlElement iterElement = null;
		
		iterElement = curElement["scene"];
		// A missing child leaves that field null, which IsValidState later rejects.
		if(iterElement != null) {
			data.scene = iterElement.InnerText;
		}
		
		iterElement = curElement["pos"];
		if(iterElement != null) {
			data.pos = iterElement.InnerText;
		}
		
		return data;
	}
}
