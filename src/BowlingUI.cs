/*
 * Drives the bowling screen's 2D UI: Start resolves the camera and panel from scene paths, then
 * hooks the pause button, the manager's sequence changes, the left/right touch controller and the
 * flick gesture. Sequence changes switch between a launch phase, where a flick starts the run, and
 * a running phase, where held left/right buttons steer the ball every frame through the controll
 * delegate. Any other sequence hides the controls and clears that delegate. Escape toggles pause
 * only while nothing holds the manager's focus.
 */
using System;
using UnityEngine;

public class BowlingUI : SingletonMonoBehaviour<BowlingUI>
{
	[Serializable]
	public class Hierarchy
	{
		/// <summary>
		/// Scene paths looked up by Utility.FindComponent in Start; moving these objects in the
		/// scene means updating these strings.
		/// </summary>
		public string fade = "/UI Root/Camera/Panel/Front/Fade";

		public string camera2d = "/UI Root/Camera";

		public string panel = "/UI Root/Camera/Panel";
	}

	/// <summary>
	/// Per-frame action run by Update: RunningMove during the Running sequence and null in any
	/// sequence other than Launch and Running.
	/// </summary>
	private delegate void Controll();

	[SerializeField]
	private BowlingUI.Hierarchy hierarchy;

	public BowlingUIArrow leftArrow;

	public BowlingUIArrow rightArrow;

	public UIEventListener pauseButton;

	public Transform pinRoot;

	public UIAtlas pinAtlas;

	public PinStocker pinStocker;

	public GameObject starter;

	public BowlingDistanceMeter distanceMeter;

	public BowlingUIController uiController;

	public EasyFlick flick;

	public GameObject contents;

	/// <summary>
	/// Assigned in Start, so it is null before Start runs; BowlingUIController and
	/// ScreenspaceToUIPoint both read it.
	/// </summary>
	public Camera camera2d
	{
		get;
		private set;
	}

	/// <summary>
	/// Held state of each side, written by the press handlers and read by RunningMove every frame.
	/// </summary>
	private bool leftPressed;

	private bool rightPressed;

	private BowlingUI.Controll controll;

	private UIPanel panel;

	private void Start()
	{
		this.camera2d = Utility.FindComponent<Camera>(this.hierarchy.camera2d);
		this.panel = Utility.FindComponent<UIPanel>(this.hierarchy.panel);
		this.pauseButton.onClick = new UIEventListener.VoidDelegate(this.OnClickPauseButton);
		SingletonMonoBehaviour<BowlingManager>.Instance.onChangeSequence += new BowlingManager.OnChangeSequenceHandler(this.OnChangeSequence);
		this.uiController.onLeft = new BowlingUIController.EventHandler(this.OnPressLeftButton);
		this.uiController.onRight = new BowlingUIController.EventHandler(this.OnPressRightButton);
		this.flick.onFlick += new EasyFlick.OnFlickEventHandler(this.OnFlick);
		// The flick area stays hidden until the Launch sequence turns it on.
		this.flick.gameObject.SetActive(false);
	}

	private void Update()
	{
		if (this.controll != null)
		{
			this.controll();
		}
		// focus.current is non-null while a dialog such as CommunicationErrorDialog has pushed
		// itself, so Escape is then left to that dialog.
		if (SingletonMonoBehaviour<BowlingManager>.Instance.focus.current == null)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				if (SingletonMonoBehaviour<BowlingManager>.Instance.isPaused)
				{
					SingletonMonoBehaviour<BowlingManager>.Instance.Pause(false);
				}
				else
				{
					SingletonMonoBehaviour<BowlingManager>.Instance.Pause(true);
				}
			}
		}
	}

	public void Show()
	{
		this.contents.SetActive(true);
	}

	public void Hide()
	{
		this.contents.SetActive(false);
	}

	/// <summary>
	/// Maps a screen position through camera2d into the panel's local space; LevelBrickPin uses it
	/// to place pin icons.
	/// </summary>
	public Vector3 ScreenspaceToUIPoint(Vector3 screenspace)
	{
		return this.ScreenToLocalPoint(this.camera2d, screenspace, this.panel.transform);
	}

	private void OnPressLeftButton(GameObject sender, bool isPressed)
	{
		this.leftPressed = isPressed;
		this.leftArrow.Perform(isPressed);
	}

	private void OnPressRightButton(GameObject sender, bool isPressed)
	{
		this.rightPressed = isPressed;
		this.rightArrow.Perform(isPressed);
	}

	private void OnClickPauseButton(GameObject sender)
	{
		SingletonMonoBehaviour<BowlingManager>.Instance.Pause(true);
	}

	/// <summary>
	/// Movement is reset every frame before held directions are applied, so releasing a button
	/// stops steering on the next frame; holding both sides calls MoveLeft and then MoveRight.
	/// </summary>
	private void RunningMove()
	{
		SingletonMonoBehaviour<BowlingManager>.Instance.ball.MoveReset();
		if (this.leftPressed)
		{
			SingletonMonoBehaviour<BowlingManager>.Instance.ball.MoveLeft();
		}
		if (this.rightPressed)
		{
			SingletonMonoBehaviour<BowlingManager>.Instance.ball.MoveRight();
		}
	}

	/// <summary>
	/// Launch clears held input and shows the flick area and starter; Running swaps them for the
	/// controller and arrows and starts steering; every other sequence stops steering and hides the
	/// controls.
	/// </summary>
	private void OnChangeSequence(BowlingSequence sequence)
	{
		switch (sequence)
		{
		case BowlingSequence.Launch:
			this.Initialize();
			this.flick.gameObject.SetActive(true);
			this.starter.SetActive(true);
			break;
		case BowlingSequence.Running:
			this.flick.gameObject.SetActive(false);
			this.uiController.gameObject.SetActive(true);
			this.starter.SetActive(false);
			this.leftArrow.Show();
			this.rightArrow.Show();
			this.controll = new BowlingUI.Controll(this.RunningMove);
			break;
		default:
			// The ball can be null outside a run, hence the check before resetting it.
			if (SingletonMonoBehaviour<BowlingManager>.Instance.ball != null)
			{
				SingletonMonoBehaviour<BowlingManager>.Instance.ball.MoveReset();
			}
			this.uiController.gameObject.SetActive(false);
			this.leftArrow.Hide();
			this.rightArrow.Hide();
			this.controll = null;
			break;
		}
	}

	private void Initialize()
	{
		this.leftPressed = false;
		this.rightPressed = false;
		this.leftArrow.Perform(false);
		this.rightArrow.Perform(false);
	}

	/// <summary>
	/// A release clears both sides at once; a press picks one side from the pointer position
	/// through ApplyArrow.
	/// </summary>
	private void OnPressArrow(GameObject sender, bool isPressed)
	{
		if (!isPressed)
		{
			this.leftPressed = isPressed;
			this.leftArrow.Perform(isPressed);
			this.rightPressed = isPressed;
			this.rightArrow.Perform(isPressed);
		}
		else
		{
			this.ApplyArrow();
		}
	}

	private void OnDragArrow(GameObject sender, Vector2 delta)
	{
		this.ApplyArrow();
	}

	private void ApplyArrow()
	{
		// A pointer left of the panel's local origin counts as left; x of exactly 0 counts as
		// right, so exactly one side is always held here.
		bool flag = this.ScreenToLocalPoint(this.camera2d, Input.mousePosition, this.panel.transform).x < 0f;
		this.leftPressed = flag;
		this.leftArrow.Perform(this.leftPressed);
		this.rightPressed = !flag;
		this.rightArrow.Perform(this.rightPressed);
	}

	private Vector3 ScreenToLocalPoint(Camera targetCamera, Vector3 screenPosition, Transform localTransform)
	{
		return localTransform.InverseTransformPoint(targetCamera.ScreenToWorldPoint(screenPosition));
	}

	/// <summary>
	/// The flick direction is ignored: any flick moves the game to Running and then ignites the
	/// ball.
	/// </summary>
	private void OnFlick(GameObject sender, EasyFlick.Direction direction)
	{
		SingletonMonoBehaviour<BowlingManager>.Instance.NextSequence(BowlingSequence.Running);
		SingletonMonoBehaviour<BowlingManager>.Instance.ball.Ignite();
	}
}
