/*
 * Enables the target only when every named global flag from PersistenceManager equals the value at
 * the same index in flagValues.
 */
using UnityEngine;

[AddComponentMenu("Utility/Enable If/Global Flag")]
public class EnableIfGlobalFlag : EnableIf
{
	public string[] flagNames;
	public int[] flagValues;

	protected override bool ShouldEnable()
	{
		if(!base.ShouldEnable())
		{
			return false;
		}

		if (flagNames == null || flagValues == null)
		{
			return false;
		}

		bool ret = false;

		// ret marks the first mismatch and the loop stops there; an empty flagNames array leaves
		// ret false, so the target is enabled.
		for (int i=0;i<flagNames.Length;i++)
		{
			int curValue = PersistenceManager.GetGlobalFlag(flagNames[i]);

			if (curValue != flagValues[i])
			{
				ret = true;
				break;
			}
		}

		return !ret;
	}
}
