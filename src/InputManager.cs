using UnityEngine;
using System;

public class InputManager : MonoBehaviour {
	
	#region Constants
	/// <summary>
	/// The amount of time without mouse movement after which the mouse cursor will be auto-hidden.
	/// </summary>
	private const float TimeToHideMouse = 5.0f;

    /// <summary>
    /// The amount of arbitrary input required to consider the gamepad a valid input source
    /// </summary>
    private const float GamepadDetectionDeadzone = 0.4f;
    /// <summary>
    /// The amount of arbitrary input required to consider the keyboard a valid input source
    /// </summary>
    private const float KeyboardDetectionDeadzone = 0.1f;

    /// <summary>
    /// The string identifying the custom preference set by the player for which gamepad button layout to use
    /// </summary>
    private const string PrefKeyPreferredGamepadType = "PreferredGamepadType";
    /// <summary>
    /// The string identifying whether the player has specified that they prefer tooltips to be enabled
    /// </summary>
    private const string PrefKeyToolTipsEnabled = "ToolTipsEnabled";
    /// <summary>
    /// The string identifying whether the player has specified that they prefer to see button prompts rather than key names
    /// </summary>
    private const string PrefKeyButtonPromptsEnabled = "ButtonPromptsEnabled";
    /// <summary>
    /// The string identifying a custom preference set by the player for which button an input binding should use, if any
    /// </summary>
    private const string PrefKeyInputBindingButtonTypePrefix = "InputBindingButtonType_";
    /// <summary>
    /// The string identifying whether the player had made and changed a gamepad button binding
    /// </summary>
    private const string PrefKeyHasBoundGamepadButtons = "HasBoundGamepadButtons";
    #endregion Constants

	/// <summary>
	///  Singleton instance of this class
	/// </summary>
	private static InputManager singleton = null;
	
	/// <summary>
	/// Whether or not we've explicitly detected the mouse
	/// </summary>
	private bool isUsingMouse = false;
    /// <summary>
    /// Whether or not the mouse/keyboard is currently the active input source.
    /// Setting it to false shows the gamepad binding UI if no gamepad buttons have been bound yet.
    /// </summary>
    public static bool IsUsingMouse {
        get {
            return (singleton == null) ? false : singleton.isUsingMouse;
        }
        set {
            if (singleton == null) {
                return;
            }

            singleton.isUsingMouse = value;
            // Show the gamepad bindings GUI if no gamepad buttons have been bound yet
            if (!value && !GUIManager.IsGamepadBindingUIActive() && !HasBoundGamepadButtons) {
                GUIManager.ShowGamepadBindingUI();
            }
        }
    }
	
	/// <summary>
	/// Last position of the mouse, used to detect whether it's moved during Update
	/// </summary>
	private Vector3 lastMousePos; 
	/// <summary>
	/// Time since the mouse last moved, used to determine when to stop rendering it
	/// </summary>
	private float timeSinceMouseMoved;
	
	#region Mouse aiming
	private Vector2 mouseAimDir = Vector2.zero;
	#endregion Mouse aiming
	
	#region Gamepad
	public enum GamepadTypes {
		Invalid,
		Microsoft,
		Sony,
	}
	/// <summary>
    /// Preferred type of gamepad that the player should use for UI determination.
	/// </summary>
	private GamepadTypes gamepadType = GamepadTypes.Microsoft;
    /// <summary>
    /// Gets or sets the type of Gamepad to interpret the X/Y/A/B buttons as
    /// </summary>
    /// <value>
    /// Invalid: no gamepad detected. Any button prompts default to using the keyboard name.
    /// Microsoft: typical Xbox layout; standard PC configuration for supported gamepads
    /// Sony: typical Playstation layout
    /// </value>
    public static GamepadTypes GamepadType {
        get {
            return (singleton == null) ? GamepadTypes.Invalid : singleton.gamepadType;
        }
        set {
            if (singleton == null) {
                return;
            }

            if (value != singleton.gamepadType) {
                singleton.gamepadType = value;
                PlayerPrefs.SetInt(PrefKeyPreferredGamepadType, (int)value);
            }
        }
    }
	#endregion Gamepad

    #region Tooltips
    private bool toolTipsEnabled = true;
    /// <summary>
    /// Whether or not to allow Tooltips to display
    /// </summary>
    /// <value>true if Tooltips are to be allowed</value>
    public static bool ToolTipsEnabled {
        get {
            return (singleton == null) ? false : singleton.toolTipsEnabled;
        }
        set {
            if (singleton == null) {
                return;
            }

            if (value != singleton.toolTipsEnabled) {
                singleton.toolTipsEnabled = value;
                PlayerPrefs.SetInt(PrefKeyToolTipsEnabled, Convert.ToInt32(value));
            }
        }
    }
    #endregion Tooltips

    #region ButtonPrompts
    private bool buttonPromptsEnabled = true;
    /// <summary>
    /// Whether or not to allow PS/Xbox button prompts when a gamepad is used to control the game.
    /// This has no effect when a mouse/keyboard is used to control the game.
    /// </summary>
    /// <value>true if mapped prompt names are allowed</value>
    public static bool ButtonPromptsEnabled {
        get {
            return (singleton == null) ? false : singleton.buttonPromptsEnabled;
        }
        set {
            if (singleton == null) {
                return;
            }

            if (value != singleton.buttonPromptsEnabled) {
                singleton.buttonPromptsEnabled = value;
                PlayerPrefs.SetInt(PrefKeyButtonPromptsEnabled, Convert.ToInt32(value));
            }
        }
    }
    #endregion ButtonPrompts

    #region GetInputBinding
    // All of these custom functions call the relevant parts of the CInput
    // get a raw axis value from the named axis, from either the keyboard or the gamepad.
	static float GetAxisInclusive(string axisName)
	{
		float keyboardVal = cInput.GetAxisRaw(axisName);
		float joyVal = cInput.GetAxisRaw("Gamepad " + axisName);
        // The keyboard threshold (0.1) is lower than the gamepad one (0.4) so stick drift near
        // rest does not steal focus from the mouse.
        if (Mathf.Abs(keyboardVal) > KeyboardDetectionDeadzone) {
            IsUsingMouse = true;
        }
        // Gamepad is checked after keyboard, so when both exceed their deadzones in the same call
        // the gamepad wins and IsUsingMouse ends false.
        if (Mathf.Abs(joyVal) > GamepadDetectionDeadzone) {
            IsUsingMouse = false;
        }

        // Returns whichever source is deflected further, so a gamepad at 0.3 beats a keyboard at
        // 0.0 even though 0.3 is under the gamepad deadzone and does not switch IsUsingMouse.
        return (Mathf.Abs(joyVal)>Mathf.Abs(keyboardVal))?joyVal:keyboardVal;
	}
	
	static Vector2 GetDualAxisInclusive(string axisHorizName, string axisVertName)
	{
		Vector2 keyboardVal = new Vector2();
		Vector2 joyVal = new Vector2();
		
		keyboardVal.x = cInput.GetAxisRaw(axisHorizName);
		joyVal.x = cInput.GetAxisRaw("Gamepad "+axisHorizName);
		
		keyboardVal.y = cInput.GetAxisRaw(axisVertName);
		joyVal.y = cInput.GetAxisRaw("Gamepad "+axisVertName);
        // Magnitude of the combined vector is compared, so a diagonal of (0.3, 0.3) gives about
        // 0.42 and counts as keyboard input even though neither axis alone reaches 0.4 of the
        // gamepad threshold.
        if (keyboardVal.magnitude > KeyboardDetectionDeadzone) {
            IsUsingMouse = true;
        }
        if (joyVal.magnitude > GamepadDetectionDeadzone) {
            IsUsingMouse = false;
        }

        return (joyVal.magnitude>keyboardVal.magnitude)?joyVal:keyboardVal;
	}
	
	static bool GetKeyInclusive(string keyName)
	{
		bool keyboardVal = cInput.GetKey(keyName);
		
		// The keyboard binding is tried first; the gamepad binding is only read when the keyboard
		// key is not pressed, so a key held on both reports keyboard.
		if (!keyboardVal)
		{
			keyboardVal = cInput.GetKey("Gamepad "+keyName);
			// IsUsingMouse is only assigned when it would change, which keeps the setter from
			// re-checking the gamepad binding UI every frame.
			if ((keyboardVal)&&(IsUsingMouse)) {
                IsUsingMouse = false;
            }
		} else if ((!IsUsingMouse)) {
            IsUsingMouse = true;
        }
		
		return keyboardVal;
	}

	static bool GetKeyDownInclusive(string keyName)
	{
		bool keyboardVal = cInput.GetKeyDown(keyName);
		
		if (!keyboardVal)
		{
			keyboardVal = cInput.GetKeyDown("Gamepad "+keyName);
            if ((keyboardVal) && (IsUsingMouse)) {
                IsUsingMouse = false;
            }
		} else if ((!IsUsingMouse)) {
            IsUsingMouse = true;
        }
		
		return keyboardVal;
	}

	static bool GetKeyUpInclusive(string keyName)
	{
		bool keyboardVal = cInput.GetKeyUp(keyName);
		
		if (!keyboardVal)
		{
			keyboardVal = cInput.GetKeyUp("Gamepad "+keyName);
            if ((keyboardVal) && (IsUsingMouse)) {
                IsUsingMouse = false;
            }
		} else if ((!IsUsingMouse)) {
            IsUsingMouse = true;
        }
		
		return keyboardVal;
	}
	
	static public Vector2 Movement { get { return GetDualAxisInclusive("Horizontal", "Vertical"); } }
	/// <summary>
	/// With the mouse active this returns the direction cached by Update, which stays at its last
	/// value if no player hand is found; otherwise it reads the gamepad aim axes directly without
	/// touching IsUsingMouse.
	/// </summary>
	static public Vector2 Aim { get { return IsUsingMouse? (singleton==null)?Vector2.zero:singleton.mouseAimDir : new Vector2(cInput.GetAxisRaw("Gamepad Aim Horizontal"), cInput.GetAxisRaw("Gamepad Aim Vertical")); } }
	static public bool Menu { get { return GetKeyInclusive("Menu"); } }
    static public bool MenuDown { get { return GetKeyDownInclusive("Menu"); } }
    static public bool MenuUp { get { return GetKeyUpInclusive("Menu"); } }
	static public bool Action { get { return GetKeyInclusive("Action"); } }
	static public bool ActionDown { get { return GetKeyDownInclusive("Action"); } }
	static public bool ActionUp { get { return GetKeyUpInclusive("Action"); } }
	static public bool SecondaryAction { get { return GetKeyInclusive("SecondaryAction"); } }
	static public bool SecondaryActionDown { get { return GetKeyDownInclusive("SecondaryAction"); } }
	static public bool SecondaryActionUp { get { return GetKeyUpInclusive("SecondaryAction"); } }
	static public bool UseTool { get { return GetKeyInclusive("UseTool"); } }
	static public bool UseToolDown { get { return GetKeyDownInclusive("UseTool"); } }
	static public bool UseToolUp { get { return GetKeyUpInclusive("UseTool"); } }
	static public bool UseToolSpecial { get { return GetKeyInclusive("UseToolSpecial"); } }
	static public bool UseToolSpecialDown { get { return GetKeyDownInclusive("UseToolSpecial"); } }
	static public bool UseToolSpecialUp { get { return GetKeyUpInclusive("UseToolSpecial"); } }
	/// <summary>
	/// These two read only the keyboard/mouse binding and never change IsUsingMouse; no "Gamepad"
	/// variant is bound for them.
	/// </summary>
	static public bool NextFunctionDown { get { return cInput.GetKeyDown("NextFunction"); } }
	static public bool PrevFunctionDown { get { return cInput.GetKeyDown("PrevFunction"); } }
	
	/// <summary>
	/// Only the first true flag among left, right and up is used; when all three are false the
	/// "Down" binding is returned, so getDown is never read.
	/// </summary>
	static public string GetMovementBinding(bool getLeft=true, bool getRight=false, bool getUp=false, bool getDown=false, bool forceGamepad=false, bool forceKBM=false)
	{
		string name = string.Empty;
		// forceKBM takes precedence over forceGamepad when both are set.
		if (!forceKBM && (!IsUsingMouse || forceGamepad)) {
			name = "Gamepad ";
		}

		if (getLeft) {
			name = name + "Left";
		} else if (getRight) {
			name = name + "Right";
		} else if (getUp) {
			name = name + "Up";
		} else {
			name = name + "Down";
		}

		return cInput.GetText(name, 1);
	}
	
	static public string GetAimBinding(bool getLeft=true, bool getRight=false, bool getUp=false, bool getDown=false, bool forceGamepad=false, bool forceKBM=false)
	{
		if (forceKBM || (!forceGamepad && IsUsingMouse)) {
			return "Mouse";
        }

		string name = "Gamepad Aim ";
		if (getLeft) {
			name = name + "Left";
		} else if (getRight) {
			name = name + "Right";
		} else if (getUp) {
			name = name + "Up";
		} else {
			name = name + "Down";
		}

		return cInput.GetText(name, 1);
	}
	
	static public string GetMenuBinding(bool forceGamepad=false, bool forceKBM=false) 
	{
		if (forceKBM || (!forceGamepad && IsUsingMouse)) {
			return cInput.GetText("Menu", 1);
        }

		return cInput.GetText("Gamepad Menu", 1);
	}
	
	static public string GetActionBinding(bool forceGamepad=false, bool forceKBM=false)
	{
		if (forceKBM || (!forceGamepad && IsUsingMouse)) {
			return cInput.GetText("Action", 1);
		}

		return cInput.GetText("Gamepad Action", 1);
	}
	
	static public string GetSecondaryActionBinding(bool forceGamepad=false, bool forceKBM=false)
	{
		if (forceKBM || (!forceGamepad && IsUsingMouse)) {
			return cInput.GetText("SecondaryAction", 1);
		}

		return cInput.GetText("Gamepad SecondaryAction", 1);
	} 
	
	static public string GetUseToolBinding(bool forceGamepad=false, bool forceKBM=false)
	{
		if (forceKBM || (!forceGamepad && IsUsingMouse)) {
			return cInput.GetText("UseTool", 1);
		}

		return cInput.GetText("Gamepad UseTool", 1);
	}
	
	static public string GetUseToolSpecialBinding(bool forceGamepad=false, bool forceKBM=false)
	{
		if (forceKBM || (!forceGamepad && IsUsingMouse)) {
			return cInput.GetText("UseToolSpecial", 1);
		}

		return cInput.GetText("Gamepad UseToolSpecial", 1);
	}
    #endregion GetInputBinding

    #region Button Remapping
    public enum InputBindingButtonTypes {
        Invalid,
        A, B, X, Y,
        LeftBumper, LeftTrigger, RightBumper, RightTrigger,
        Start, Select, LeftStick, RightStick,
        DpadLeft, DpadRight, DpadUp, DpadDown,
    }
    /// <summary>
    /// Sets the player preferred button name for a button prompt from its input binding name
    /// </summary>
    /// <param name="inputBinding">The binding name of the input parameter being mapped to a button prompt</param>
    /// <param name="buttonType">The optional button name to replace with in the button prompt</param>
    public static void SetInputBindingButtonType(string inputBinding, InputBindingButtonTypes buttonType) {
        if (singleton == null) {
            return;
        }

        PlayerPrefs.SetInt(PrefKeyInputBindingButtonTypePrefix + inputBinding, (int)buttonType);
    }

    /// <summary>
    /// Gets the player-preferred button name for a button prompt from its input binding name
    /// </summary>
    /// <param name="inputBinding">The binding name of the input parameter being mapped to a button prompt</param>
    /// <returns>The configured button type for the specified input binding</returns>
    public static InputBindingButtonTypes GetButtonTypeForInputBinding(string inputBinding) {
        // PlayerPrefs.GetInt returns 0 for a missing key, which casts to Invalid, so unset
        // bindings read as Invalid.
        return (singleton == null)? InputBindingButtonTypes.Invalid : (InputBindingButtonTypes)PlayerPrefs.GetInt(PrefKeyInputBindingButtonTypePrefix + inputBinding);
    }

    /// <summary>
    /// Gets or sets whether the player has specified (also denotes at least one regular button bound)
    /// </summary>
    /// <value><c>true</c> if the player has specified, <c>false</c> if the player has not specified or if previously set to false.</value>
    public static bool HasBoundGamepadButtons {
        get {
            // The HasKey check lets a never-written key read as false, the same as an explicit 0.
            return (PlayerPrefs.HasKey(PrefKeyHasBoundGamepadButtons) && (PlayerPrefs.GetInt(PrefKeyHasBoundGamepadButtons) != 0));
        }
        set {
            if (value) {
                PlayerPrefs.SetInt(PrefKeyHasBoundGamepadButtons, 1);
            } else {
                PlayerPrefs.SetInt(PrefKeyHasBoundGamepadButtons, 0);
            }
        }
    }
    #endregion Button Remapping

    // Use this for initialization
    void Awake () {
        // A second instance destroys its own GameObject and leaves the first as the singleton; the
        // static accessors return defaults until some instance has run Awake.
        if (singleton != null && singleton != this) {
            DebugConsole.LogWarning("Warning: Duplicate singleton manager found");
            Destroy(gameObject);
            return;
        }
        singleton = this;

        // Ensure that any persistent properties are set to their desired value or initialized if necessary
        if (!PlayerPrefs.HasKey(PrefKeyPreferredGamepadType)) {
            PlayerPrefs.SetInt(PrefKeyPreferredGamepadType, (int)gamepadType);
        }
        gamepadType = (GamepadTypes)PlayerPrefs.GetInt(PrefKeyPreferredGamepadType);

        if (!PlayerPrefs.HasKey(PrefKeyToolTipsEnabled)) {
            PlayerPrefs.SetInt(PrefKeyToolTipsEnabled, Convert.ToInt32(toolTipsEnabled));
        }
        toolTipsEnabled = Convert.ToBoolean(PlayerPrefs.GetInt(PrefKeyToolTipsEnabled));

        if (!PlayerPrefs.HasKey(PrefKeyButtonPromptsEnabled)) {
            PlayerPrefs.SetInt(PrefKeyButtonPromptsEnabled, Convert.ToInt32(buttonPromptsEnabled));
        }
        buttonPromptsEnabled = Convert.ToBoolean(PlayerPrefs.GetInt(PrefKeyButtonPromptsEnabled));
    }
    
    // Use this for variable initialization
	void Start () {
		//Force mouse pos detect
		lastMousePos = Input.mousePosition;
		// Starting above zero but under TimeToHideMouse keeps the cursor visible at launch until
		// five idle seconds have passed.
		timeSinceMouseMoved = 10.0f;
		
		DebugConsole.Log("Initializing cInput bindings...");

		//EmptyKeybindtest
		cInput.SetKey("EmptyKeybindtest", "Backslash");
		// Duplicates are allowed so that "Joy1 Axis 5+" can serve both gamepad aim-down and
		// UseTool in the default layout.
		cInput.allowDuplicates = true;
		
		cInput.SetKey ("Menu", "Escape");
		
		cInput.SetKey ("Left", "A");
		cInput.SetKey ("Right", "D");
		cInput.SetKey ("Up", "W");
		cInput.SetKey ("Down", "S");
		cInput.SetAxis("Horizontal", "Left", "Right", 1000, 0, KeyboardDetectionDeadzone);
		cInput.SetAxis("Vertical", "Down", "Up", 1000, 0, KeyboardDetectionDeadzone);
		
		cInput.SetKey ("Aim Left", "LeftArrow");
		cInput.SetKey ("Aim Right", "RightArrow");
		cInput.SetKey ("Aim Up", "UpArrow");
		cInput.SetKey ("Aim Down", "DownArrow");
		cInput.SetAxis("Aim Horizontal", "Aim Left", "Aim Right");
		cInput.SetAxis("Aim Vertical", "Aim Down", "Aim Up");

		cInput.SetKey ("Action", KeyCode.Space.ToString());
		cInput.SetKey ("SecondaryAction", KeyCode.E.ToString());
		cInput.SetKey ("UseTool", KeyCode.Mouse0.ToString());
		cInput.SetKey ("UseToolSpecial", KeyCode.R.ToString());
		cInput.SetKey ("NextFunction", "Mouse Wheel Down");
		cInput.SetKey ("PrevFunction", "Mouse Wheel Up");
		
		string joyPlayer1Name = string.Empty;
		int joyPlayer1ID = 0;
		if (Input.GetJoystickNames().Length > 0) {
			// When the named controller is found the index is incremented before breaking, turning
			// the zero-based array index into the one-based number used in "Joy" + id axis names.
			// If it is not found, joyPlayer1Name ends as the last listed name.
			for (joyPlayer1ID = 0; joyPlayer1ID < Input.GetJoystickNames().Length; ++joyPlayer1ID) {
				joyPlayer1Name = Input.GetJoystickNames()[joyPlayer1ID];
				if (joyPlayer1Name == "Sony PLAYSTATION(R)3 Controller") {
					++joyPlayer1ID;
					break;
				}
			}
		}
		string joyPlayer1GamepadMenu = "JoystickButton7";
		string joyPlayer1GamepadLeft = "Joy1 Axis 1-";
		string joyPlayer1GamepadRight = "Joy1 Axis 1+";
		string joyPlayer1GamepadUp = "Joy1 Axis 2-";
		string joyPlayer1GamepadDown = "Joy1 Axis 2+";
		string joyPlayer1GamepadAimLeft = "Joy1 Axis 4-";
		string joyPlayer1GamepadAimRight = "Joy1 Axis 4+";
		string joyPlayer1GamepadAimUp = "Joy1 Axis 5-";
		string joyPlayer1GamepadAimDown = "Joy1 Axis 5+";
		string joyPlayer1GamepadAction = "Joystick1Button0";
		string joyPlayer1GamepadSecondaryAction = "Joystick1Button1";
		string joyPlayer1GamepadUseTool = "Joy1 Axis 5+";
		string joyPlayer1GamepadUseToolSpecial = "Joystick1Button3";
		// These defaults apply on platforms other than OS X and Linux; each branch below replaces
		// every binding.
		if (Application.platform == RuntimePlatform.OSXDashboardPlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXWebPlayer) {
			if (joyPlayer1Name == "Sony PLAYSTATION(R)3 Controller") {
				joyPlayer1GamepadMenu = "JoystickButton3";
				joyPlayer1GamepadLeft = "Joy" + joyPlayer1ID + " Axis 1-";
				joyPlayer1GamepadRight = "Joy" + joyPlayer1ID + " Axis 1+";
				joyPlayer1GamepadUp = "Joy" + joyPlayer1ID + " Axis 2+";
				joyPlayer1GamepadDown = "Joy" + joyPlayer1ID + " Axis 2-";
				joyPlayer1GamepadAimLeft = "Joy" + joyPlayer1ID + " Axis 3-";
				joyPlayer1GamepadAimRight = "Joy" + joyPlayer1ID + " Axis 3+";
				joyPlayer1GamepadAimUp = "Joy" + joyPlayer1ID + " Axis 3-";
				joyPlayer1GamepadAimDown = "Joy" + joyPlayer1ID + " Axis 3+";
				joyPlayer1GamepadAction = "JoystickButton14";
				joyPlayer1GamepadSecondaryAction = "JoystickButton13";
				joyPlayer1GamepadUseTool = "JoystickButton9";
				joyPlayer1GamepadUseToolSpecial = "JoystickButton12";
			} else {
				joyPlayer1GamepadMenu = "JoystickButton9";
				joyPlayer1GamepadLeft = "Joy1 Axis 1-";
				joyPlayer1GamepadRight = "Joy1 Axis 1+";
				joyPlayer1GamepadUp = "Joy1 Axis 2+";
				joyPlayer1GamepadDown = "Joy1 Axis 2-";
				joyPlayer1GamepadAimLeft = "Joy1 Axis 3-";
				joyPlayer1GamepadAimRight = "Joy1 Axis 3+";
				joyPlayer1GamepadAimUp = "Joy1 Axis 4-";
				joyPlayer1GamepadAimDown = "Joy1 Axis 4+";
				joyPlayer1GamepadAction = "JoystickButton16";
				joyPlayer1GamepadSecondaryAction = "JoystickButton17";
				joyPlayer1GamepadUseTool = "Joy1 Axis 6+";
				joyPlayer1GamepadUseToolSpecial = "JoystickButton19";
			}
		} else if (Application.platform == RuntimePlatform.LinuxPlayer) {
				joyPlayer1GamepadMenu = "JoystickButton9";
				joyPlayer1GamepadLeft = "Joy1 Axis 1-";
				joyPlayer1GamepadRight = "Joy1 Axis 1+";
				joyPlayer1GamepadUp = "Joy1 Axis 2+";
				joyPlayer1GamepadDown = "Joy1 Axis 2-";
				joyPlayer1GamepadAimLeft = "Joy1 Axis 4-";
				joyPlayer1GamepadAimRight = "Joy1 Axis 4+";
				joyPlayer1GamepadAimUp = "Joy1 Axis 5-";
				joyPlayer1GamepadAimDown = "Joy1 Axis 5+";
				joyPlayer1GamepadAction = "JoystickButton0";
				joyPlayer1GamepadSecondaryAction = "JoystickButton1";
				joyPlayer1GamepadUseTool = "Joy1 Axis 6+";
				joyPlayer1GamepadUseToolSpecial = "JoystickButton3";
		}

		cInput.SetKey("Gamepad Menu", joyPlayer1GamepadMenu);
		
		cInput.SetKey("Gamepad Left", joyPlayer1GamepadLeft);
		cInput.SetKey("Gamepad Right", joyPlayer1GamepadRight);
		cInput.SetKey("Gamepad Up", joyPlayer1GamepadUp);
		cInput.SetKey("Gamepad Down", joyPlayer1GamepadDown);
		cInput.SetAxis("Gamepad Horizontal", "Gamepad Left", "Gamepad Right");
		cInput.SetAxis("Gamepad Vertical", "Gamepad Down", "Gamepad Up");
		// A deadzone of 0.8 on movement means the stick must be pushed well past the 0.4 detection
		// threshold before movement registers.
		cInput.SetAxisDeadzone("Gamepad Horizontal", 0.8f);
		cInput.SetAxisDeadzone("Gamepad Vertical", 0.8f);
		
		cInput.SetKey("Gamepad Aim Left", joyPlayer1GamepadAimLeft);
		cInput.SetKey("Gamepad Aim Right", joyPlayer1GamepadAimRight);
		cInput.SetKey("Gamepad Aim Up", joyPlayer1GamepadAimUp);
		cInput.SetKey("Gamepad Aim Down", joyPlayer1GamepadAimDown);
		cInput.SetAxis("Gamepad Aim Horizontal", "Gamepad Aim Left", "Gamepad Aim Right");
		cInput.SetAxis("Gamepad Aim Vertical", "Gamepad Aim Down", "Gamepad Aim Up");

		cInput.SetKey("Gamepad Action", joyPlayer1GamepadAction);
		cInput.SetKey("Gamepad SecondaryAction", joyPlayer1GamepadSecondaryAction);
		cInput.SetKey("Gamepad UseTool", joyPlayer1GamepadUseTool);
		cInput.SetKey("Gamepad UseToolSpecial", joyPlayer1GamepadUseToolSpecial);
	}
	
	// Update is called once per frame
	void Update () {
		float deltaTime = Time.deltaTime;
		
		if (Input.mousePresent) {
            timeSinceMouseMoved += deltaTime;

            // Check for mouse movement
			if ((Input.mousePosition - lastMousePos).magnitude > 0.001f)
			{
				lastMousePos = Input.mousePosition;
				timeSinceMouseMoved = 0;
			}
			
			// If the mouse hasn't moved for TimeToHideMouse seconds, hide it
			if (timeSinceMouseMoved >= TimeToHideMouse) {
				Screen.showCursor = false;
			} else {
				Screen.showCursor = true;
			}
		}
        
        // Update the mouse aim angle
        if (isUsingMouse) {
			GameObject playerHandObject = null;
			if (PersistenceManager.PlayerSoul != null)
				playerHandObject = PersistenceManager.PlayerSoul.handComp.gameObject;

            if (playerHandObject != null) {
				Vector3 mousePos = GUIManager.MainWorldCamera.ScreenToViewportPoint(Input.mousePosition);
				// The aim origin is two world units above the hand, projected to viewport space.
				Vector3 playerPos = GUIManager.MainWorldCamera.WorldToViewportPoint(playerHandObject.transform.position + new Vector3(0,2,0));
				// Matching z makes the difference purely in-screen, so depth does not skew the
				// direction.
				mousePos.z = playerPos.z;

                mouseAimDir = mousePos - playerPos;
				// Viewport x spans the width and y the height in 0..1, so x is scaled by the
				// aspect ratio; for 1920x1080, a viewport offset of (0.1, 0.1) becomes (0.178,
				// 0.1) before normalising.
				mouseAimDir.x = mouseAimDir.x * Screen.width/Screen.height;

                // Normalize leaves a zero vector at zero when the cursor sits exactly on the
                // origin.
                mouseAimDir.Normalize();
            }
        }
	}
}
