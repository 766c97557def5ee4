using System;
using UnityEngine;
using PathologicalGames;



/// <summary>
/// Label cycles ... Derived from TextModulator
/// </summary>

[AddComponentMenu("NGUI/Juice/DotDotDot")]
public class UIDotDotDot : MonoBehaviour
{
	//Public variables	
	public string dotString = ".";						//Modulation character for ...
	public float dotDelay = 0.2f;						//Delay between symbols
	public float dotSequenceDelay = 0.5f;				//Delay between sequences
	public int maxDots = 3;								//How many to cycle through before we do the dot sequence delay
	public bool startDotDotDotDisabled = false;
	
	
	//Private variables
	private bool showDotDotDot = true;
	
	private UILabel labelForDotting = null;
	private string origString = null;
	
	private string lastUpdatedString = null;
	
	private int curNumDots = 0;
	
	private float timeToNextDot = 0.0f;
	
	//Accessor/Mutators
	public bool ShowDotDotDot
	{
		get { return showDotDotDot; }
		set {
			// Only on-to-off and off-to-on transitions touch the label. Setting the same value
			// only stores it.
			if (showDotDotDot == true && value == false)
			{
				//If we're going from on to off, restore original string
				string newString = labelForDotting.text;
				StripDotDotDot(ref newString);
				
				labelForDotting.text = newString;
			}
			else if (showDotDotDot == false && value == true)
			{
				//If we're going from off to on, restore our base/original string
				origString = labelForDotting.text;
				
				//Reset the "current string" so we'll restore the original.
				//If this weren't reset, and the user updated the string manually, we'd have the wrong original string here
				lastUpdatedString = labelForDotting.text;
			}
			
			// The setter dereferences labelForDotting, so it requires a UILabel on this object.
			showDotDotDot = value; 
		}
	}	

	
	//Begin Methods

	//Start/Update
	
	void Awake()
	{
		// Without a UILabel, Update does nothing.
		labelForDotting = gameObject.GetComponent<UILabel>();
		if (labelForDotting != null)
		{
			origString = labelForDotting.text;
			lastUpdatedString = labelForDotting.text;
		}
		
		showDotDotDot = !startDotDotDotDisabled;
	}
	
	void Update()
	{
		if (labelForDotting != null && showDotDotDot == true)
		{
			timeToNextDot -= Time.deltaTime;
			if (timeToNextDot <= 0.0f)
			{
				//This ugly code just checks to see whether the text has changed since we've been updating us.
				//While we're updating the string, we're saving it in "lastUpdatedString" for comparison
				//If it changed (i.e. is different from the last updated string, we must have updated the string,
				//and it is the new orig string (also note that we strip off any and all dot strings in case the base had one
				//from previously being on, as we don't want to go "..." -> "...." on a text update
				if (labelForDotting.text != lastUpdatedString)
				{
					// Any external change to the text becomes the new base, with its dots stripped
					// so "..." never grows to "....".
					origString = labelForDotting.text;
					StripDotDotDot(ref origString);
				}

				// Rebuilt from origString on every tick, so dots never accumulate.
				lastUpdatedString = origString;
				AppendDotDotDot(ref lastUpdatedString);
			
				labelForDotting.text = lastUpdatedString;
				
				// With maxDots 3, the label shows 0, 1 and 2 dots for 0.2 s each, then 3 dots for
				// 0.5 s, then starts over.
				if (curNumDots >= maxDots)
				{
					timeToNextDot = dotSequenceDelay;
					curNumDots = 0;
				}
				else
				{
					timeToNextDot = dotDelay;
					
					curNumDots += 1;
				}
			}
		}
	}
	
	//Strips a dot dot dot from a string
	public bool StripDotDotDot(ref string stringToModify)
	{
		// Runs of dotString are removed, while a single one between non-empty text is kept. For
		// example, "Loading..." becomes "Loading", "a.b..." becomes "a.b", and "a..b" becomes
		// "a.b".
		string[] splitStrings = stringToModify.Split(new string[]{dotString}, StringSplitOptions.None);
	
		if (splitStrings.Length > 0)
		{
			//New string is contents before dot, plus any contents after the dot
			stringToModify = splitStrings[0];
			
			for (int curStr = 1; curStr < splitStrings.Length; curStr++)
			{
				if (splitStrings[curStr].Length > 0)
					stringToModify += dotString + splitStrings[curStr];
			}
						
			return true;
		}
		
		return false;
	}
	
	//Appends dot-dot-dot to the end of a string
	public void AppendDotDotDot(ref string stringToModify)
	{
		// Appends curNumDots copies, which is zero on the first tick of each cycle.
		for (int curDots = 0; curDots < curNumDots; curDots++)
		{
			stringToModify += dotString;
		}
	}
}
