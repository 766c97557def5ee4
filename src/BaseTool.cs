/*
 * Base for held tools. It tracks whether a holder has equipped the tool, which of numFunctions
 * modes is current, whether it is started, and an aim direction that can be locked. EquipTool must
 * come first: without a holder, StartTool, StopTool and ToolSpecial return false, and SpinTool
 * does nothing. Function changes still work without a holder but play no sound. Each change plays
 * its optional clip at the tool's position, and Update animates the one-turn spin that SpinTool
 * requests. Subclasses override the virtual members; ToolPos and ToolDir default to zero.
 */
using UnityEngine;

public class BaseTool : MonoBehaviour 
{
	private const float			SpinToolSpeed = 0.3f;
	
	public bool					isHeldByPlayer 					= false;
	
	public AudioClip 			equipSound;
	public AudioClip 			dequipSound;
	public AudioClip 			nextFunctionSound;
	public AudioClip 			prevFunctionSound;
	public AudioClip 			setFunctionSound;
	public AudioClip 			randomizeFunctionSound;
	public AudioClip 			startSound;
	public AudioClip 			stopSound;
	public AudioClip 			specialSound;
	
	private Vector2				curAimDir;
	public bool					IsAimDirLocked	= false;
	
	protected int 				curFunction = 0;
	protected int				numFunctions = 1;
	
	protected bool				areFunctionsCircular = false;
	
	/// <summary>
	/// Null while unequipped. EquipTool and DequipTool use it to refuse repeated calls, and the
	/// other actions use it as their held check.
	/// </summary>
	protected GameObject		toolHolder = null;

	protected bool				isStarted		= false;
	
	private bool				gangstahMode = false;
	
	/// <summary>
	/// Degrees of spin still to play. Update drains it at 1200 per second of world time, so the 360
	/// set by SpinTool lasts 0.3 seconds.
	/// </summary>
	private float				angleToSpinTool = 0;
	
	
	public Vector2 CurAimDir
	{
		get
		{
			return curAimDir;
		}
		
		// Writes are dropped while IsAimDirLocked is true, so the last direction stays until the
		// lock is cleared.
		set
		{
			if(IsAimDirLocked == false)
			{
				curAimDir = value;
			}
		}
	}
	
	public virtual Vector2 DefaultAimDir
	{
		get
		{
			return new Vector2(1, 0);
		}
	}
	
	
	
	public virtual Vector3 ToolPos
	{
		get
		{
			return Vector3.zero;
		}
	}
	
	public virtual Vector3 ToolDir
	{
		get
		{
			return Vector3.zero;
		}
	}
	
	
	public int NumFunctions
	{
		get
		{
			return numFunctions;
		}
	}
	
	public int CurFunction
	{
		get
		{
			return curFunction;
		}
	}
	
	
	
	public virtual void OnSpawned()
	{
	}
	
	/// <summary>
	/// Dequipping first plays the dequip sound and releases the holder before the held flag is
	/// cleared.
	/// </summary>
	public virtual void OnDespawned()
	{
		DequipTool();
		
		isHeldByPlayer = false;
	}
	
	public virtual void Start () 
	{
	}
	
	
	public virtual void Update () 
	{
		if(angleToSpinTool > 0)
		{
			float deltaTime = Time.deltaTime * ConstantsManager.WorldTimeScale;
			
			angleToSpinTool -= 1200.0f * deltaTime;
			
			if(angleToSpinTool <= 0)
			{
				angleToSpinTool = 0;
			}
			
			// In gangstah mode the tool spins about Y while kept tilted 90 degrees on Z; otherwise
			// it spins about X. Because the angle ends at exactly 0, the resting pose is restored.
			if(gangstahMode)
			{
				gameObject.transform.localRotation = Quaternion.Euler(0, angleToSpinTool, 90);
			}
			else
			{
				gameObject.transform.localRotation = Quaternion.Euler(angleToSpinTool, 0, 0);
			}
		}
	}
	
	
	
	public virtual bool EquipTool(GameObject newHolder)
	{
		// Refuses while already held, so the caller must dequip before giving the tool a new
		// holder.
		if(toolHolder != null)
			return false;
		
		
		if(equipSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(equipSound, gameObject.transform.position, 0.95f, 1.0f, 0.95f, 1.0f, 10.0f, 500.0f);
		}
		
		
		// Gangstah Mode.
		gangstahMode = false;
		// The global flag is read on every equip, and when set it tilts the tool 90 degrees about
		// Z.
		if(PersistenceManager.GetGlobalFlag("gangstah") == 1)
		{
			gangstahMode = true;
			gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
		}
		
		toolHolder = newHolder;
		
		return true;
	}
	
	
	public virtual bool DequipTool()
	{
		if(toolHolder == null)
			return false;
		
		
		if(dequipSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(dequipSound, gameObject.transform.position, 0.95f, 1.0f, 0.95f, 1.0f, 10.0f, 500.0f);
		}
		
		toolHolder = null;
		
		return true;
	}


	public virtual void SpinTool()
	{
		if(toolHolder == null)
			return;
		
		angleToSpinTool = 360;
	}



	/// <summary>
	/// Wraps past the end; for example, with 3 functions, index 2 goes to 0. With fewer than two
	/// functions nothing changes and false is returned.
	/// </summary>
	public virtual bool NextToolFunction()
	{
		if(numFunctions < 2)
			return false;
		
		if(toolHolder != null && nextFunctionSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(nextFunctionSound, gameObject.transform.position, 0.95f, 1.0f, 0.95f, 1.0f, 10.0f, 500.0f);
		}
		
		curFunction ++;
		
		if(curFunction >= numFunctions)
		{
			curFunction = 0;
		}
		
		return true;
	}
	
	public virtual bool SetToolFunction(int funcIndex)
	{
		if(funcIndex < 0 || funcIndex >= numFunctions)
			return false;
		
		if(toolHolder != null && setFunctionSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(setFunctionSound, gameObject.transform.position, 0.95f, 1.0f, 0.95f, 1.0f, 10.0f, 500.0f);
		}
		
		curFunction = funcIndex;
		
		return true;
	}
	
	public virtual bool RandomizeToolFunction()
	{
		if(numFunctions < 2)
			return false;
		
		if(toolHolder != null && randomizeFunctionSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(randomizeFunctionSound, gameObject.transform.position, 0.95f, 1.0f, 0.95f, 1.0f, 10.0f, 500.0f);
		}
		
		// The upper bound is exclusive for ints, so any index from 0 to numFunctions-1 can come
		// up, including the current one.
		curFunction = Random.Range(0, numFunctions);
		
		return true;
	}
	
	/// <summary>
	/// Wraps below zero to the last index; for example, with 3 functions, 0 becomes 2.
	/// </summary>
	public virtual bool PrevToolFunction()
	{
		if(numFunctions < 2)
			return false;
		
		if(toolHolder != null && prevFunctionSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(prevFunctionSound, gameObject.transform.position, 0.95f, 1.0f, 0.95f, 1.0f, 10.0f, 500.0f);
		}
		
		curFunction --;
		
		if(curFunction < 0)
		{
			curFunction = numFunctions - 1;
		}
		
		return true;
	}
	
	
	public virtual bool StartTool()
	{
		// Both guards return false without a sound, so a started tool must be stopped before it
		// can start again.
		if(isStarted == true)
			return false;
		
		if(toolHolder == null)
			return false;
		
		
		if(startSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(startSound, gameObject.transform.position, 0.95f, 1.0f, 0.95f, 1.0f, 10.0f, 500.0f);
		}
		
		isStarted = true;
		
		return true;
	}
	
	
	public virtual bool StopTool()
	{
		if(isStarted == false)
			return false;
		
		if(toolHolder == null)
			return false;
		
		if(stopSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(stopSound, gameObject.transform.position, 0.95f, 1.0f, 0.95f, 1.0f, 10.0f, 500.0f);
		}
		
		isStarted = false;
		
		return true;
	}
	
	
	/// <summary>
	/// The base behaviour is only the optional sound and a true result while held.
	/// </summary>
	public virtual bool ToolSpecial()
	{
		if(toolHolder == null)
			return false;
		
		if(specialSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(specialSound, gameObject.transform.position, 0.95f, 1.0f, 0.95f, 1.0f, 10.0f, 500.0f);
		}
		
		
		return true;
	}
}
