using UnityEngine;

public class GamepadBindPromptUIHandler : MonoBehaviour 
{
	private const string Gamepad_Bind = "Gamepad ";
	private const string Action_Bind = "Action";
	private const string SecondaryAction_Bind = "SecondaryAction";
	private const string UseTool_Bind = "UseTool";
	private const string UseToolSpecial_Bind = "UseToolSpecial";
	private const string Menu_Bind = "Menu";
	private const string Left_Bind = "Left";
	private const string Right_Bind = "Right";
	private const string Up_Bind = "Up";
	private const string Down_Bind = "Down";
	private const string AimLeft_Bind = "Aim Left";
	private const string AimRight_Bind = "Aim Right";
	private const string AimUp_Bind = "Aim Up";
	private const string AimDown_Bind = "Aim Down";
	private const string NoKeybind = "None";

	private const float NextBindCooldownTime = 3.0f;
	private const float ExplanationCooldownTime = 10.0f;

	private bool gamepadBindInitiated;
	private InputManager.InputBindingButtonTypes buttonBeingBound;
	private float cooldownToNextBind = 0.0f;
	private bool startActionBind;
	private bool triggerCooldownWhenScanningStops;

	public GameObject explanationDisplay;
	public GameObject pleaseWaitDisplay;
	public UILabel explanationCountdownLabel;
	public UILabel pleaseWaitCountdownLabel;

	public UIPanel Panel_A;
	public UIPanel Panel_B;
	public UIPanel Panel_Y;
	public UIPanel Panel_RightTrigger;
	public UIPanel Panel_Start;
	public UIPanel Panel_LeftStick_Left;
	public UIPanel Panel_LeftStick_Right;
	public UIPanel Panel_LeftStick_Up;
	public UIPanel Panel_LeftStick_Down;
	public UIPanel Panel_RightStick_Left;
	public UIPanel Panel_RightStick_Right;
	public UIPanel Panel_RightStick_Up;
	public UIPanel Panel_RightStick_Down;
	public UIPanel Panel_WhichLooksBest;
	public UISprite WhichLooksBest_MS_Graphic;
	public UILabel WhichLooksBest_MS_Label;
	public UISprite WhichLooksBest_Sony_Graphic;
	public UILabel WhichLooksBest_Sony_Label;

	public TweenPosition posTween;

	public void OnSpawned()
	{
		SetActivePanel(InputManager.InputBindingButtonTypes.A, 0, false);
		explanationDisplay.SetActive(false);
		pleaseWaitDisplay.SetActive(false);
	}

	public void OnDespawned()
	{
		gamepadBindInitiated = false;
		buttonBeingBound = InputManager.InputBindingButtonTypes.Invalid;
	}

	void Update()
	{
		if (!gamepadBindInitiated)
		{
			return;
		}

		bool exitUI = false;

		float deltaTime = Time.deltaTime;
		// no cheese!
		if (deltaTime > 0.1f)
		{
			deltaTime = 0.1f;
		}

		if (!cInput.scanning && triggerCooldownWhenScanningStops)
		{
			// scanning has just been completed
			cooldownToNextBind = NextBindCooldownTime;

			explanationDisplay.SetActive(false);
			pleaseWaitDisplay.SetActive(true);

			triggerCooldownWhenScanningStops = false;
		}

		if (startActionBind && !explanationDisplay.gameObject.activeInHierarchy)
		{
			cooldownToNextBind = ExplanationCooldownTime;

			explanationDisplay.SetActive(true);
			pleaseWaitDisplay.SetActive(false);
		}

		bool scan = true;
		if (cooldownToNextBind > 0.0f)
		{
			scan = false;

			cooldownToNextBind -= deltaTime;
			if (explanationCountdownLabel.gameObject.activeInHierarchy)
			{
				explanationCountdownLabel.text = (((int) cooldownToNextBind)+1).ToString();
			}
			
			if (pleaseWaitCountdownLabel.gameObject.activeInHierarchy)
			{				
				pleaseWaitCountdownLabel.text = (((int) cooldownToNextBind)+1).ToString();
			}

			if (cooldownToNextBind <= 0.0f)
			{
				explanationDisplay.SetActive(false);
				pleaseWaitDisplay.SetActive(false);

				cooldownToNextBind = 0.0f;
				scan = true;
			}
		}

		if (scan)
		{
			if (startActionBind)
			{
				SetActivePanel(InputManager.InputBindingButtonTypes.A, 0, false);
				cInput.ChangeKey(Gamepad_Bind+Action_Bind, 1, false, false, true, true, false);

				triggerCooldownWhenScanningStops = true;

				startActionBind = false;
			}

			if (!cInput.scanning && gamepadBindInitiated)
			{
				InputManager.IsUsingMouse = false;

				if (buttonBeingBound == InputManager.InputBindingButtonTypes.A)
				{
					if (!InputManager.Action)
					{
						if (InputManager.GetActionBinding(true, false) == NoKeybind)
						{
							// Completed binding here
							exitUI = true;
						}
						else
						{
							InputManager.SetInputBindingButtonType(InputManager.GetActionBinding(true, false), 
																   InputManager.InputBindingButtonTypes.A);
							SetActivePanel(InputManager.InputBindingButtonTypes.B);
							cInput.ChangeKey(Gamepad_Bind+SecondaryAction_Bind, 1, false, false, true, true, false);

							triggerCooldownWhenScanningStops = true;
						}
					}
				}
				else if (buttonBeingBound == InputManager.InputBindingButtonTypes.B)
				{
					if (!InputManager.SecondaryAction)
					{
						if (InputManager.GetSecondaryActionBinding(true, false) == NoKeybind)
						{
							// Completed binding here
							exitUI = true;
						}
						else
						{
							InputManager.SetInputBindingButtonType(InputManager.GetSecondaryActionBinding(true, false), 
																   InputManager.InputBindingButtonTypes.B);

							SetActivePanel(InputManager.InputBindingButtonTypes.Y);
							cInput.ChangeKey(Gamepad_Bind+UseToolSpecial_Bind, 1, false, false, true, true, false);

							triggerCooldownWhenScanningStops = true;
						}
					}
				}
				else if (buttonBeingBound == InputManager.InputBindingButtonTypes.Y)
				{
					if (!InputManager.UseToolSpecial)
					{
						if (InputManager.GetUseToolSpecialBinding(true, false) == NoKeybind)
						{
							// Completed binding here
							exitUI = true;
						}
						else
						{
							InputManager.SetInputBindingButtonType(InputManager.GetUseToolSpecialBinding(true, false),
																   InputManager.InputBindingButtonTypes.Y);

							SetActivePanel(InputManager.InputBindingButtonTypes.Start);
							cInput.ChangeKey(Gamepad_Bind+Menu_Bind, 1, false, false, true, true, false);

							triggerCooldownWhenScanningStops = true;
						}
					}
				}
				else if (buttonBeingBound == InputManager.InputBindingButtonTypes.Start)
				{
					if (!InputManager.Menu)
					{
						if (InputManager.GetMenuBinding(true, false) == NoKeybind)
						{
							// Completed binding here
							exitUI = true;
						}
						else
						{
							InputManager.SetInputBindingButtonType(InputManager.GetMenuBinding(true, false),
																   InputManager.InputBindingButtonTypes.Start);

							SetActivePanel(InputManager.InputBindingButtonTypes.LeftStick);
							cInput.ChangeKey(Gamepad_Bind+Left_Bind, 1, false, false, true, true, false);

							triggerCooldownWhenScanningStops = true;
						}
					}
				}
				else if (buttonBeingBound == InputManager.InputBindingButtonTypes.LeftStick)
				{
					if (Panel_LeftStick_Left.enabled)
					{
						InputManager.SetInputBindingButtonType(InputManager.GetMovementBinding(true, false, false, false, true, false),
															   InputManager.InputBindingButtonTypes.LeftStick);

						SetActivePanel(InputManager.InputBindingButtonTypes.LeftStick, 1);
						cInput.ChangeKey(Gamepad_Bind+Right_Bind, 1, false, false, true, true, false);

						triggerCooldownWhenScanningStops = true;
					}
					else if (Panel_LeftStick_Right.enabled)
					{
						InputManager.SetInputBindingButtonType(InputManager.GetMovementBinding(false, true, false, false, true, false),
															   InputManager.InputBindingButtonTypes.LeftStick);

						SetActivePanel(InputManager.InputBindingButtonTypes.LeftStick, 2);
						cInput.ChangeKey(Gamepad_Bind+Up_Bind, 1, false, false, true, true, false);

						triggerCooldownWhenScanningStops = true;
					}
					else if (Panel_LeftStick_Up.enabled)
					{
						InputManager.SetInputBindingButtonType(InputManager.GetMovementBinding(false, false, true, false, true, false),
															   InputManager.InputBindingButtonTypes.LeftStick);

						SetActivePanel(InputManager.InputBindingButtonTypes.LeftStick, 3);
						cInput.ChangeKey(Gamepad_Bind+Down_Bind, 1, false, false, true, true, false);

						triggerCooldownWhenScanningStops = true;
					}
					else // Panel_LeftStick_Down
					{
						InputManager.SetInputBindingButtonType(InputManager.GetMovementBinding(false, false, false, true, true, false),
															   InputManager.InputBindingButtonTypes.LeftStick);

						SetActivePanel(InputManager.InputBindingButtonTypes.RightTrigger);
						cInput.ChangeKey(Gamepad_Bind+UseTool_Bind, 1, false, false, true, true, false);

						triggerCooldownWhenScanningStops = true;
					}
				}
				else if (buttonBeingBound == InputManager.InputBindingButtonTypes.RightTrigger)
				{
					if (!InputManager.UseTool)
					{
						if (InputManager.GetUseToolBinding(true, false) == NoKeybind)
						{
							// Completed binding here
							exitUI = true;
						}
						else
						{
							InputManager.SetInputBindingButtonType(InputManager.GetUseToolBinding(true, false),
																   InputManager.InputBindingButtonTypes.RightTrigger);

							SetActivePanel(InputManager.InputBindingButtonTypes.RightStick);
							cInput.ChangeKey(Gamepad_Bind+AimLeft_Bind, 1, false, false, true, true, false);

							triggerCooldownWhenScanningStops = true;
						}
					}
				}
				else if (buttonBeingBound == InputManager.InputBindingButtonTypes.RightStick)
				{
					if (Panel_RightStick_Left.enabled)
					{
						InputManager.SetInputBindingButtonType(InputManager.GetAimBinding(true, false, false, false, true, false),
															   InputManager.InputBindingButtonTypes.RightStick);

						SetActivePanel(InputManager.InputBindingButtonTypes.RightStick, 1);
						cInput.ChangeKey(Gamepad_Bind+AimRight_Bind, 1, false, false, true, true, false);

						triggerCooldownWhenScanningStops = true;
					}
					else if (Panel_RightStick_Right.enabled)
					{
						InputManager.SetInputBindingButtonType(InputManager.GetAimBinding(false, true, false, false, true, false),
															   InputManager.InputBindingButtonTypes.RightStick);

						SetActivePanel(InputManager.InputBindingButtonTypes.RightStick, 2);
						cInput.ChangeKey(Gamepad_Bind+AimUp_Bind, 1, false, false, true, true, false);

						triggerCooldownWhenScanningStops = true;
					}
					else if (Panel_RightStick_Up.enabled)
					{
						InputManager.SetInputBindingButtonType(InputManager.GetAimBinding(false, false, true, false, true, false),
															   InputManager.InputBindingButtonTypes.RightStick);

						SetActivePanel(InputManager.InputBindingButtonTypes.RightStick, 3);
						cInput.ChangeKey(Gamepad_Bind+AimDown_Bind, 1, false, false, true, true, false);

						triggerCooldownWhenScanningStops = true;
					}
					else if (Panel_RightStick_Down.enabled)
					{
						InputManager.SetInputBindingButtonType(InputManager.GetAimBinding(false, false, false, true, true, false),
															   InputManager.InputBindingButtonTypes.RightStick);

						SetActivePanel(InputManager.InputBindingButtonTypes.Invalid, 0, true);
					}
				}
				else if (Panel_WhichLooksBest.enabled)
				{
					if (InputManager.Movement.x < -0.5f)
					{
						WhichLooksBest_MS_Graphic.alpha = 1.0f;
						WhichLooksBest_MS_Label.alpha = 1.0f;
						WhichLooksBest_Sony_Graphic.alpha = 0.5f;
						WhichLooksBest_Sony_Label.alpha = 0.5f;

						InputManager.GamepadType = InputManager.GamepadTypes.Microsoft;
					}
					else if (InputManager.Movement.x > 0.5f)
					{
						WhichLooksBest_MS_Graphic.alpha = 0.5f;
						WhichLooksBest_MS_Label.alpha = 0.5f;
						WhichLooksBest_Sony_Graphic.alpha = 1.0f;
						WhichLooksBest_Sony_Label.alpha = 1.0f;					

						InputManager.GamepadType = InputManager.GamepadTypes.Sony;
					}

					if (InputManager.ActionDown)
					{
						// Completed binding here
						exitUI = true;

						InputManager.HasBoundGamepadButtons = true;
						gamepadBindInitiated = false;
					}
				}
			}
		}

		if (exitUI)
		{
			gamepadBindInitiated = false;
			GUIManager.HideGamepadBindingUI();
		}
	}

	public void ShowUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "ShowFinished")
	{
		if (posTween == null)
		{
#if UNITY_EDITOR
			Debug.LogWarning("Set this GamepadBindPromptUI object up properly!");
#endif
			return;
		}

		if (notifyWhenFinished == null)
		{
			notifyWhenFinished = gameObject;
			messageWhenFinished = "ShowFinished";
		}
		
		// register a callback to hear when the animation has finished...
		posTween.eventReceiver = notifyWhenFinished;
		posTween.callWhenFinished = messageWhenFinished;
		
		// play forward
		posTween.PlayForward();
	}

	public void ShowFinished()
	{
		gamepadBindInitiated = true;

		startActionBind = true;
	}

	public void HideUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "HideFinished")
	{
		if (posTween == null)
		{
#if UNITY_EDITOR
			Debug.LogWarning("Set this GamepadBindPromptUI object up properly!");
#endif
			return;
		}

		if (notifyWhenFinished == null)
		{
			notifyWhenFinished = gameObject;
			messageWhenFinished = "HideFinished";
		}
		
		// register a callback to hear when the animation has finished...
		posTween.eventReceiver = notifyWhenFinished;
		posTween.callWhenFinished = messageWhenFinished;
		
		// play reverse
		posTween.PlayReverse();
	}

	public void HideFinished()
	{
		// do nothing
	}

	private void SetActivePanel(InputManager.InputBindingButtonTypes newButtonBeingBound, int axisComponent = 0, bool showWhichLooksBest = false)
	{
		buttonBeingBound = newButtonBeingBound;
		if (showWhichLooksBest)
		{
			Panel_WhichLooksBest.enabled = true;

			if (InputManager.GamepadType == InputManager.GamepadTypes.Sony)
			{
				WhichLooksBest_MS_Graphic.alpha = 0.5f;
				WhichLooksBest_MS_Label.alpha = 0.5f;
				WhichLooksBest_Sony_Graphic.alpha = 1.0f;
				WhichLooksBest_Sony_Label.alpha = 1.0f;			
			}
			else
			{
				WhichLooksBest_MS_Graphic.alpha = 1.0f;
				WhichLooksBest_MS_Label.alpha = 1.0f;
				WhichLooksBest_Sony_Graphic.alpha = 0.5f;
				WhichLooksBest_Sony_Label.alpha = 0.5f;
			}
		}
		else
		{
			Panel_WhichLooksBest.enabled = false;
		}

		if (buttonBeingBound == InputManager.InputBindingButtonTypes.A)
		{
			Panel_A.enabled = true;
		}
		else
		{
			Panel_A.enabled = false;
		}

		if (buttonBeingBound == InputManager.InputBindingButtonTypes.B)
		{
			Panel_B.enabled = true;
		}
		else
		{
			Panel_B.enabled = false;
		}

		if (buttonBeingBound == InputManager.InputBindingButtonTypes.Y)
		{
			Panel_Y.enabled = true;
		}
		else
		{
			Panel_Y.enabled = false;
		}
		
		if (buttonBeingBound == InputManager.InputBindingButtonTypes.RightTrigger)
		{
			Panel_RightTrigger.enabled = true;
		}
		else
		{
			Panel_RightTrigger.enabled = false;
		}
		
		if (buttonBeingBound == InputManager.InputBindingButtonTypes.Start)
		{
			Panel_Start.enabled = true;
		}
		else
		{
			Panel_Start.enabled = false;
		}
		
		
		if (buttonBeingBound == InputManager.InputBindingButtonTypes.LeftStick)
		{
			if (axisComponent == 0)
			{
				Panel_LeftStick_Left.enabled = true;
			}
			else
			{
				Panel_LeftStick_Left.enabled = false;
			}
			
			if (axisComponent == 1)
			{
				Panel_LeftStick_Right.enabled = true;
			}
			else
			{
				Panel_LeftStick_Right.enabled = false;
			}
			
			if (axisComponent == 2)
			{
				Panel_LeftStick_Up.enabled = true;
			}
			else
			{
				Panel_LeftStick_Up.enabled = false;
			}
			
			if (axisComponent == 3)
			{
				Panel_LeftStick_Down.enabled = true;
			}
			else
			{
				Panel_LeftStick_Down.enabled = false;
			}
		}
		else
		{
			Panel_LeftStick_Left.enabled = false;
			Panel_LeftStick_Right.enabled = false;
			Panel_LeftStick_Up.enabled = false;
			Panel_LeftStick_Down.enabled = false;
		}
		
		if (buttonBeingBound == InputManager.InputBindingButtonTypes.RightStick)
		{
			if (axisComponent == 0)
			{
				Panel_RightStick_Left.enabled = true;
			}
			else
			{
				Panel_RightStick_Left.enabled = false;
			}
			
			if (axisComponent == 1)
			{
				Panel_RightStick_Right.enabled = true;
			}
			else
			{
				Panel_RightStick_Right.enabled = false;
			}
			
			if (axisComponent == 2)
			{
				Panel_RightStick_Up.enabled = true;
			}
			else
			{
				Panel_RightStick_Up.enabled = false;
			}
			
			if (axisComponent == 3)
			{
				Panel_RightStick_Down.enabled = true;
			}
			else
			{
				Panel_RightStick_Down.enabled = false;
			}
		}
		else
		{
			Panel_RightStick_Left.enabled = false;
			Panel_RightStick_Right.enabled = false;
			Panel_RightStick_Up.enabled = false;
			Panel_RightStick_Down.enabled = false;
		}
	}
}
