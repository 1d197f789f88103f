/*
 * Turns each frame's Unity mouse and keyboard state into values and event requests on the shared
 * WorldEventHandler, and keeps a static list of selected game entities plus ten number-key
 * selection groups. Update runs once per frame. It first tracks double clicks and fires any
 * delayed right-click order, then calls the Input* methods in a fixed order so that the UI-hover
 * flag, mouse axis and screen position are written before the click, drag and camera code reads
 * them. Left presses, drags and releases build SelectedEntities through box, hover and
 * double-click selection. A right release records a target, and once the double-click window has
 * passed it starts PlayerAction, which asks CurrentPlayerAction what the click means and sends
 * that order to the selection. The CanStart_/OnStart_/CanStop_/OnStop_ methods hold the conditions
 * and effects for selecting entities, selecting a building and running a player action.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using GameUtils;
using PathologicalGames;

public class InputController : BaseClass {

	/// <summary>
	/// Set by CheckDoubleClick on every left or right release. It is true when that release came
	/// within doubleClickTime of the previous release, and it is passed into every entity Action
	/// call.
	/// </summary>
	public static bool DoubleClick = false;
	/// <summary>
	/// True while the left button is held and the ground point under the cursor differs from the
	/// point recorded at the press; cleared on release.
	/// </summary>
	public static bool IsDragging = false;
	/// <summary>
	/// Ground point under the cursor at the right release that queued an order; it is the centre
	/// for movement offsets and the target circle.
	/// </summary>
	public static Vector3 ClickVector;

	/// <summary>
	/// Target of the queued order: the hovered entity, else the hovered building, else the hovered
	/// resource. It is cleared when OnStart_PlayerAction reaches its end.
	/// </summary>
	public static MonoBehaviour RightClickedEntity;
	/// <summary>
	/// Recomputed every frame in Update from the hovered resource, else the hovered entity, else
	/// null, so it shows what a right click would do right now.
	/// </summary>
	public static PlayerAction HoverAction;

	/// <summary>
	/// Tolerance for comparing the right-button release position with its press position; a release
	/// that has moved further than this queues no order.
	/// </summary>
	public Vector3 cancelOffset = Vector3.one;

	/// <summary>
	/// Seconds, compared against realtimeSinceStartup. It is also the delay before a queued
	/// right-click order runs, so a second click inside it can still mark the order as a double
	/// click.
	/// </summary>
	public float doubleClickTime = 0.2f;
	/// <summary>
	/// Screen position at a left press in the game view; used for the 10-pixel drag threshold and
	/// the box corners.
	/// </summary>
	private Vector3 initMousePosition;
	/// <summary>
	/// World point of the UI camera at the press; the selection box sprite is anchored here.
	/// </summary>
	private Vector3 initialClickUIPosition = Vector3.zero;
	/// <summary>
	/// Ground point at the press; first corner of the selection polygon.
	/// </summary>
	private Vector3 initialClickGamePosition = Vector3.zero;
	/// <summary>
	/// Ground point at any left press. Vector3.zero means no press is in progress and is restored
	/// on release.
	/// </summary>
	private Vector3 dragClickPosition = Vector3.zero;
	/// <summary>
	/// Ground-plane (x, z) corners in the order press, horizontal corner, current, vertical corner.
	/// Going round in this order keeps the polygon a closed quadrilateral even when the camera's
	/// perspective skews the screen rectangle on the ground.
	/// </summary>
	private Vector2[] mouseCorners = new Vector2[4];
	#region Inputs

	/// <summary>
	/// The OnValue_ properties below only read and write their backing fields and hold no logic of
	/// their own.
	/// </summary>
	private bool m_InputCursorOverUI;
	protected virtual bool OnValue_InputCursorOverUI {
		get { return m_InputCursorOverUI;  }
		set { m_InputCursorOverUI = value; }
	}

	private Vector2 m_InputScreenVector;
	protected virtual Vector2 OnValue_InputScreenVector {
		get { return m_InputScreenVector; }
		set { m_InputScreenVector = value; }
	}

	private Vector2 m_InputMouseAxis;
	protected virtual Vector2 OnValue_InputMouseAxis {
		get { return m_InputMouseAxis; }
		set { m_InputMouseAxis = value; }
	}

	private Vector2 m_InputRotateTriggerVector;
	protected virtual Vector2 OnValue_InputRotateTriggerVector {
		get { return m_InputRotateTriggerVector; }
		set { m_InputRotateTriggerVector = value; }
	}

	private Vector2 m_InputCancelVector;
	protected virtual Vector2 OnValue_InputCancelVector {
		get { return m_InputCancelVector; }
		set { m_InputCancelVector = value; }
	}

	private bool m_InputCancelSnap;
	protected virtual bool OnValue_InputCancelSnap {
		get { return m_InputCancelSnap; }
		set { m_InputCancelSnap = value; }
	}

	private float m_InputZoomValue;
	protected virtual float OnValue_InputZoomValue {
		get { return m_InputZoomValue; }
		set { m_InputZoomValue = value; }
	}

	#endregion Inputs

	/// <summary>
	/// Drawn only while box-selecting; resized each drag frame and disabled in
	/// OnStop_SelectEntities.
	/// </summary>
	public UISprite selectionBox;
	/// <summary>
	/// Pixel margins for edge scrolling, read as x top, y right, z bottom, w left.
	/// </summary>
	public Vector4 edgeOffset;
	
	/// <summary>
	/// Ten selection groups. Keys 1 to 9 map to indices 0 to 8 and key 0 maps to index 9. Slots
	/// stay null until Reset or SetKey fills them.
	/// </summary>
	public List<GameEntity>[] bindKeys = new List<GameEntity>[10];
	/// <summary>
	/// Shared current selection. LoadKey replaces the list object rather than editing it in place.
	/// </summary>
	public static List<GameEntity> SelectedEntities = new List<GameEntity>();
	/// <summary>
	/// Target positions from CalculateMovementOffsets, one per selected entity and in the same
	/// order.
	/// </summary>
	public static List<Vector3> SelectedPositions = new List<Vector3>();

	#region RightClick PlayerAction

    /// <summary>
    /// Returns null on an empty selection instead of letting First() throw.
    /// </summary>
    public static GameEntity FirstSelectedEntity {
        get {
            if(SelectedEntities.Count == 0) {
                return null;
            }
            return SelectedEntities.First();
        }
    }

	/// <summary>
	/// Scratch point for the slot under test in CalculateMovementOffsets.
	/// </summary>
	private static Vector3 pointPos;
	/// <summary>
	/// Radius of the ring currently being filled in CalculateMovementOffsets.
	/// </summary>
	private static float currentRadius;
	/// <summary>
	/// Ring spacing; CalculateMovementOffsets sets it to 1 before use.
	/// </summary>
	private static float unitRadius = 0.5f;
	/// <summary>
	/// Counts from the latest drag frame. OnStop_SelectEntities compares them to decide whether
	/// units or creatures stay selected.
	/// </summary>
	private static int selectedUnits = 0;
	private static int selectedCreatures = 0;

	/// <summary>
	/// Currently spawned target or attack marker, or null.
	/// </summary>
	private static Transform targetCircle;
	/// <summary>
	/// Seconds since the marker was last set; Update removes the marker after 3 seconds.
	/// </summary>
	private static float targetCircleTimer = 0;
    /// <summary>
    /// Time of the last left or right release.
    /// </summary>
    private static float doubleClickStart;

	/// <summary>
	/// Set by a right release that queues an order; Update clears it when the order is started.
	/// </summary>
	private static bool tryPlayerAction = false;
	private static float tryPlayerActionStartTime;

    #endregion RightClick PlayerAction
    #region Initialize

    public static InputController Instance;
	/// <summary>
	/// Sets the static Instance that Reset and other static callers rely on.
	/// </summary>
	void Awake(){
		Instance = this;
	}

	/// <summary>
	/// Per-frame entry point; the order of the steps below matters because later steps read values
	/// written by earlier ones.
	/// </summary>
	void Update () {
		// A left release sends the OnLeftMouseDown message to the hovered object;
		// DontRequireReceiver means objects without such a method are skipped silently.
		if(Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1)) {
            if(Input.GetMouseButtonUp(0)) {
                if(CameraController.instance.hoveredGameObject != null)
                    CameraController.instance.hoveredGameObject.SendMessage("OnLeftMouseDown", SendMessageOptions.DontRequireReceiver);
            }
            // Runs before InputLeftClick and InputRightClick so they see this frame's DoubleClick.
            CheckDoubleClick();
		}

		// Runs a queued right-click order once doubleClickTime has passed. For example, a release
		// at 1.00 s queues it; a second release at 1.15 s sets DoubleClick, and shortly after 1.20
		// s the order starts with DoubleClick true. Real time is used, so pausing or game speed
		// does not delay it.
		if(tryPlayerAction && (Time.realtimeSinceStartup - tryPlayerActionStartTime) > doubleClickTime) {
			this.WorldEventHandler.PlayerAction.TryStart();
			tryPlayerAction = false;
		}

		// These three come first because the movement and click handlers below read
		// InputCursorOverUI, InputMouseAxis and InputScreenVector from the handler in the same
		// frame.
		CursorOverGUI();
		InputMouseAxis();
		InputScreenPosition();
		InputRotateCamera();
		InputCameraMovement();
		InputCancelSnap();
		InputLeftClick ();
		InputRightClick();
		InputPauseGame ();
		CheckBindKeys ();

		// The map key toggles ShowMap on release.
		if(Input.GetKeyUp(SettingsManager.GetKey ("settings.controls.map"))) {
			if(!this.WorldEventHandler.ShowMap.Active) {
				this.WorldEventHandler.ShowMap.TryStart();
			} else {
				this.WorldEventHandler.ShowMap.TryStop();
			}
		}

		// Any marker is removed 3 seconds after it was last set; SetTargetCircle and
		// SetAttackCircle reset the timer to 0.
		if(targetCircleTimer > 3f) {
			RemoveTargetCircle();
			targetCircleTimer = 0f;
		} targetCircleTimer += Time.deltaTime;

		// A hovered resource takes priority over a hovered entity when predicting the hover
		// action.
		if(this.WorldEventHandler.HoveredResource.Get() != null){
			HoverAction = CurrentPlayerAction(this.WorldEventHandler.HoveredResource.Get());
		}else if(this.WorldEventHandler.HoveredEntity.Get() != null){
			HoverAction = CurrentPlayerAction(this.WorldEventHandler.HoveredEntity.Get());
		}else HoverAction = CurrentPlayerAction(null);

		//KEYCONTROLS:
		if(UIInput.selection == null) {
			// GameSpeed
			if(Input.GetKeyUp(SettingsManager.GetKey ("settings.controls.speed.pause"))){
				// Speed keys work only while no text field has focus. The pause key toggles:
				// before pausing it stores the current speed in lastSpeed, and when already paused
				// it restores that speed.
				if(GameManager.GameSpeed == GameSpeed.Paused) {
					TopOverview.Instance.SetSpeedBtn (lastSpeed);
				}else {
					lastSpeed = GameManager.GameSpeed;
					TopOverview.Instance.SpeedPause();
				}
			}else if(Input.GetKeyUp(SettingsManager.GetKey ("settings.controls.speed2.play"))){
				TopOverview.Instance.SpeedPlay();
			}else if(Input.GetKeyUp(SettingsManager.GetKey ("settings.controls.speed2.fast"))){
				TopOverview.Instance.SpeedFast();
			}else if(Input.GetKeyUp(SettingsManager.GetKey ("settings.controls.speed2.faster"))){
				TopOverview.Instance.SpeedFaster();
			}
		}

		//ESC
		if(Input.GetKeyUp(KeyCode.Escape)) {
			// Escape acts on release. InputPauseGame reacts to the press, which comes in an
			// earlier frame. With a window open, the release also clears the selection and closes
			// the info panel, profiles and pickers; text input focus is always dropped.
			this.WorldEventHandler.InputCancelVector.Set(new Vector2(this.WorldEventHandler.InputScreenVector.Get().x, this.WorldEventHandler.InputScreenVector.Get().y));
			this.WorldEventHandler.MoveCircle.TryStop ();
			this.WorldEventHandler.ChooseEntity.TryStop ();
			if(GUIWindows.WindowOpen) {
				SelectedEntities.Clear();
				this.WorldEventHandler.SelectBuilding.Stop();
				this.WorldEventHandler.HideInfo.Start ();
				this.WorldEventHandler.HideCreatureProfile.Start ();
				this.WorldEventHandler.HideUnitProfile.Start ();
				this.WorldEventHandler.HideBuildingProfile.Start ();
				this.WorldEventHandler.ChooseEntity.Stop ();
				this.WorldEventHandler.ChooseDeleteBuilding.Stop ();
				this.WorldEventHandler.ResourcePicker.Stop ();
				this.WorldEventHandler.ResourceSalePicker.Stop ();
			}

			UIInput.selection = null;
		}
	}

	/// <summary>
	/// Speed to restore when the pause key is pressed again while paused.
	/// </summary>
	static GameSpeed lastSpeed;

	/// <summary>
	/// Gives every selection group a new empty list; does nothing before Awake has set Instance.
	/// </summary>
	public static void Reset () {
		if(Instance == null) {
			return;
		}

		for(int i=0;i < Instance.bindKeys.Length; i++) {
			Instance.bindKeys[i] = new List<GameEntity>();
		}
	}
	/// <summary>
	/// A selected building takes precedence and becomes the group's only member; otherwise the
	/// group gets a copy of the selection, so later selection changes do not alter it.
	/// </summary>
	private void SetKey (int idx) {
		if(this.WorldEventHandler.SelectedBuilding.Get() != null) {
			bindKeys[idx] = new List<GameEntity>();
			bindKeys[idx].Add (this.WorldEventHandler.SelectedBuilding.Get());
		} else {
			bindKeys[idx] = new List<GameEntity>(SelectedEntities);
		}
	}

	/// <summary>
	/// Works on a copy so the stored group is never changed by loading. A building group is ignored
	/// if the building is despawned or destroyed, which leaves the current selection untouched;
	/// otherwise it reselects that building. A unit group stops building selection, drops null,
	/// despawned and dead human entries, and becomes the new selection.
	/// </summary>
	private void LoadKey (int idx) {
		if(bindKeys[idx] == null) return;

		List<GameEntity> keeper = new List<GameEntity>(bindKeys[idx]);
		// Only the first entry is checked, because SetKey stores a building as the group's only
		// member.
		if(keeper.Count > 0 && keeper[0] is Building) {
			Building building = (Building)keeper[0];
			if(building.IsDespawned || (building.IsDestroyed)) {
				return;
			}
			SelectedEntities.Clear();
			// Stop before start so a different building already selected is deselected first.
			this.WorldEventHandler.SelectBuilding.TryStop();
			this.WorldEventHandler.SelectBuilding.TryStart(building);
		} else {
			this.WorldEventHandler.SelectBuilding.Stop();
			keeper.RemoveAll(x => x == null || x.IsDespawned || x is Human && (x as Human).IsDead);
			SelectedEntities = keeper;
		}
	}

	/// <summary>
	/// Ctrl with a number key stores a group and a number key alone loads one. Left and right
	/// Control both count here.
	/// </summary>
	void CheckBindKeys () {
		//BINDKEYS:
		if(Input.GetKey (KeyCode.LeftControl) || Input.GetKey (KeyCode.RightControl)) {
			if(Input.GetKeyUp(KeyCode.Alpha1)) {
				SetKey (0);
			}else if(Input.GetKeyUp(KeyCode.Alpha2)) {
				SetKey (1);
			}else if(Input.GetKeyUp(KeyCode.Alpha3)) {
				SetKey (2);
			}else if(Input.GetKeyUp(KeyCode.Alpha4)) {
				SetKey (3);
			}else if(Input.GetKeyUp(KeyCode.Alpha5)) {
				SetKey (4);
			}else if(Input.GetKeyUp(KeyCode.Alpha6)) {
				SetKey (5);
			}else if(Input.GetKeyUp(KeyCode.Alpha7)) {
				SetKey (6);
			}else if(Input.GetKeyUp(KeyCode.Alpha8)) {
				SetKey (7);
			}else if(Input.GetKeyUp(KeyCode.Alpha9)) {
				SetKey (8);
			}else if(Input.GetKeyUp(KeyCode.Alpha0)) {
				SetKey (9);
			}
		} else {
			if(Input.GetKeyUp(KeyCode.Alpha1)) {
				LoadKey (0);
			}else if(Input.GetKeyUp(KeyCode.Alpha2)) {
				LoadKey (1);
			}else if(Input.GetKeyUp(KeyCode.Alpha3)) {
				LoadKey (2);
			}else if(Input.GetKeyUp(KeyCode.Alpha4)) {
				LoadKey (3);;
			}else if(Input.GetKeyUp(KeyCode.Alpha5)) {
				LoadKey (4);
			}else if(Input.GetKeyUp(KeyCode.Alpha6)) {
				LoadKey (5);
			}else if(Input.GetKeyUp(KeyCode.Alpha7)) {
				LoadKey (6);
			}else if(Input.GetKeyUp(KeyCode.Alpha8)) {
				LoadKey (7);
			}else if(Input.GetKeyUp(KeyCode.Alpha9)) {
				LoadKey (8);
			}else if(Input.GetKeyUp(KeyCode.Alpha0)) {
				LoadKey (9);
			}
			// These profile hide and show requests run on every frame in which Control is not
			// held, whether or not a number key was released.
			this.WorldEventHandler.HideCreatureProfile.TryStart();
			this.WorldEventHandler.HideUnitProfile.TryStart();
			this.WorldEventHandler.HideBuildingProfile.TryStart();
			this.WorldEventHandler.ShowCreatureProfile.TryStart();
			this.WorldEventHandler.ShowUnitProfile.TryStart();
			this.WorldEventHandler.ShowBuildingProfile.TryStart();
		}
	}

	#endregion Intitialize

	/// <summary>
	/// Only left Control sets the modifier here; the handler value is rewritten every frame.
	/// </summary>
	protected virtual void InputCancelSnap() {
		// Selection Modifier
		if(Input.GetKey(KeyCode.LeftControl)) {
			this.WorldEventHandler.InputCancelSnap.Set (true);
		} else { 
			this.WorldEventHandler.InputCancelSnap.Set (false);
		}
	}

	/// <summary>
	/// Precedence makes this "nothing hovered, or (on the UI layer and not the UI camera's parent
	/// object)". So a null hovered object also counts as being over the UI.
	/// </summary>
	protected virtual void CursorOverGUI() {
		if( UICamera.hoveredObject == null ||
			UICamera.hoveredObject.layer == LayerMask.NameToLayer("UI") 
			&& UICamera.hoveredObject != UICamera.mainCamera.transform.parent.gameObject
		) {
			this.WorldEventHandler.InputCursorOverUI.Set (true);
		} else {
			this.WorldEventHandler.InputCursorOverUI.Set (false);
		}
	}

	/// <summary>
	/// Escape press toggles pause only when no text field has focus, no entity is being chosen and
	/// no window is open.
	/// </summary>
	protected virtual void InputPauseGame() {
		if(UIInput.selection != null) return;

		// Pause Game
		if(!this.WorldEventHandler.ChooseEntity.Active && Input.GetKeyDown(KeyCode.Escape) && !GUIWindows.WindowOpen) {
			if(this.WorldEventHandler.PauseGame.Active) {
				this.WorldEventHandler.PauseGame.TryStop();
			} else {
				this.WorldEventHandler.PauseGame.TryStart();
			}
		}
	}

	protected virtual void InputMouseAxis() {
		// Raw per-frame mouse deltas, later used for drag-to-move camera.
		this.WorldEventHandler.InputMouseAxis.Set(new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis ("Mouse Y")));
	}

	protected virtual void InputScreenPosition() {
		this.WorldEventHandler.InputScreenVector.Set (new Vector2(Input.mousePosition.x, Input.mousePosition.y));
	}

	/// <summary>
	/// Handles the left button in three phases: press, hold and release. Nothing happens while the
	/// game is paused.
	/// </summary>
	protected virtual void InputLeftClick() {
		if(this.WorldEventHandler.PauseGame.Active) return;

		// Build
		if(Input.GetMouseButtonDown (0)) {
			// Recorded on every press, even over UI, so that IsDragging can be detected.
			dragClickPosition = this.WorldEventHandler.InputSurfaceVector.Get ();
			this.WorldEventHandler.LockedOnEntity.Set(false);
			this.WorldEventHandler.InputRotateTriggerVector.Set (new Vector2(this.WorldEventHandler.InputScreenVector.Get().x, this.WorldEventHandler.InputScreenVector.Get().y));

			// An open picker closes when the press lands on anything that is not a direct child of
			// its grid.
			if(this.WorldEventHandler.ResourcePicker.Active && UICamera.hoveredObject.transform.parent != GUIManager.Instance.resourcePickerGrid.transform) {
				this.WorldEventHandler.ResourcePicker.TryStop ();
			}
			if(this.WorldEventHandler.ResourceSalePicker.Active && UICamera.hoveredObject.transform.parent != GUIManager.Instance.resourceSalePickerGrid.transform) {
				this.WorldEventHandler.ResourceSalePicker.TryStop ();
			}

			// Box selection only starts from presses in the game view. Without Ctrl and outside
			// move-circle mode, the press clears the selection so that a plain click replaces it.
			if(!this.WorldEventHandler.InputCursorOverUI.Get() && !this.WorldEventHandler.ChooseEntity.Active) {
				// Save initial click position for unit selection
				initialClickUIPosition = UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
				initialClickGamePosition = this.WorldEventHandler.InputSurfaceVector.Get();
				selectionBox.transform.position = initialClickUIPosition;
                // Flattens the box onto the UI plane.
                selectionBox.transform.localPosition = selectionBox.transform.localPosition.WithZ(0);
				initMousePosition = Input.mousePosition;

				if(!this.WorldEventHandler.InputCancelSnap.Get() && !this.WorldEventHandler.MoveCircle.Active) {
					SelectedEntities.Clear();
				}
			}
		}
		if(Input.GetMouseButton(0)) {
			// Vector3.zero doubles as the "no press" marker, so a press whose ground point is
			// exactly the origin never counts as a drag.
			if(dragClickPosition != Vector3.zero && dragClickPosition != this.WorldEventHandler.InputSurfaceVector.Get()) {
				IsDragging = true;
			}
			if(!this.WorldEventHandler.InputCursorOverUI.Get() && !this.WorldEventHandler.ChooseEntity.Active) {
				Vector3 mousePos = Input.mousePosition;
				Vector3 mousePosWorld = this.WorldEventHandler.InputSurfaceVector.Get();

				// The box appears after 10 screen pixels of movement. TryStart is called every
				// frame, but CanStart_SelectEntities refuses while the event is active, so only
				// the first drag frame starts it.
				if(Vector3.Distance(initMousePosition, mousePos) > 10) {
					// Select the entities through the rectangle made by the mouse
					this.WorldEventHandler.SelectEntities.TryStart();

          // Projects the two other screen-rectangle corners onto the ground. For example, a press
          // at (100,100) with the cursor at (300,250) gives diff (200,150), and rays are cast
          // through (300,100) and (100,250).
          Vector3 diff = mousePos - initMousePosition;
				  Vector3 normMouseX = CameraController.instance.RayPoint(initMousePosition + new Vector3(diff.x, 0f, 0f));
					Vector3 normMouseY = CameraController.instance.RayPoint(initMousePosition + new Vector3(0f, diff.y, 0f));

					mouseCorners[0] = new Vector2(initialClickGamePosition.x, initialClickGamePosition.z);
					mouseCorners[1] = new Vector2(normMouseX.x, normMouseX.z);
					mouseCorners[2] = new Vector2(mousePosWorld.x, mousePosWorld.z);
					mouseCorners[3] = new Vector2(normMouseY.x, normMouseY.z);

					// Draw the rectangle ingame
					Vector3 normDiff = Vector3.one;
					if(diff.x < 0f) {
						diff.x = -diff.x;
						normDiff.x = -1f;
					}
					if(diff.y < 0f) {
						diff.y = -diff.y;
					} else {
						normDiff.y = -1f;
					}

					selectionBox.transform.localScale = normDiff;
					selectionBox.width = (int)diff.x;
					selectionBox.height = (int)diff.y;

					selectionBox.enabled = true;

					// The selection is rebuilt every drag frame, so it follows the current box.
					// With Ctrl held, the earlier selection is kept and the box contents are added
					// to it.
					if(!this.WorldEventHandler.InputCancelSnap.Get()) {
						SelectedEntities.Clear();
					}

					selectedUnits = 0;
					selectedCreatures = 0;

					// Any selectable unit whose ground position lies in the polygon is added.
					List<Unit> units = this.WorldEventHandler.Units.Get();
					for(int i=0; i<units.Count; i++) {
						if(units[i].CanSelect()) {
							Vector3 pos = units[i].CachedTransform.position;
							if(PolygonUtils.IsPointInPolygon(new Vector2(pos.x, units[i].CachedTransform.position.z), mouseCorners)) {
								SelectedEntities.Add(units[i]);
								selectedUnits++;
							}
						}
					}

					List<Human> humans = this.WorldEventHandler.Humans.Get();
					for(int i=0; i<humans.Count; i++) {
						// While exactly one entity is selected, a human is skipped if it or that
						// entity cannot multi-select. With zero, or with two or more selected,
						// this check does not apply.
						if(SelectedEntities.Count == 1 && (!humans[i].CanMultiSelect() || !SelectedEntities[0].CanMultiSelect())) {
							continue;
						}

						if(humans[i].CanSelect()) {
							Vector3 pos = humans[i].CachedTransform.position;
							if(PolygonUtils.IsPointInPolygon(new Vector2(pos.x, humans[i].CachedTransform.position.z), mouseCorners)) {
								SelectedEntities.Add(humans[i]);
								selectedCreatures++;
							}
						}
					}
				}
			}
		}
		// On release a hovered selectable entity is added. It is added when nothing is selected,
		// when both it and the first selected entity are units, or when both are humans that allow
		// multi-select. Mixed unit and human clicks add nothing.
		if(Input.GetMouseButtonUp(0)) {
			dragClickPosition = Vector3.zero;
			IsDragging = false;
			if(this.WorldEventHandler.HoveredEntity.Get() != null) {
			if((this.WorldEventHandler.HoveredEntity.Get() is Unit && (this.WorldEventHandler.HoveredEntity.Get() as Unit).UnitType.selectable) || (this.WorldEventHandler.HoveredEntity.Get() is Human && (this.WorldEventHandler.HoveredEntity.Get() as Human).HumanType.selectable)) {
					if(FirstSelectedEntity == null) {
						SelectedEntities.Add(this.WorldEventHandler.HoveredEntity.Get());
					} else if(FirstSelectedEntity != null && FirstSelectedEntity is Unit && this.WorldEventHandler.HoveredEntity.Get() is Unit) {
						SelectedEntities.Add(this.WorldEventHandler.HoveredEntity.Get());
					} else if(FirstSelectedEntity != null && FirstSelectedEntity is Human && this.WorldEventHandler.HoveredEntity.Get() is Human) {
						if(SelectedEntities.Count == 0 || (this.WorldEventHandler.HoveredEntity.Get().CanMultiSelect() && SelectedEntities[0].CanMultiSelect())) {
							SelectedEntities.Add(this.WorldEventHandler.HoveredEntity.Get());
						}
					}
					// A double click without Ctrl on a hired human replaces the selection with
					// every human of the same entity type and home town that GameCreatures
					// returns.
					if(DoubleClick && !this.WorldEventHandler.InputCancelSnap.Get()) {
						// Select all entities of same type
						GameEntity ent = this.WorldEventHandler.HoveredEntity.Get();
						if(ent is Human && (ent as Human).hired) {
							List<Human> entityHumans = GameCreatures.HumansByEntityType(ent.entityType, (ent as Human).homeTownEntityId);
							SelectedEntities.Clear();
							foreach(Human h in entityHumans) {
								SelectedEntities.Add(h);
							}
						}
					}
				}
			}
			// Ends any box selection, which filters the selection to one kind. It then reselects
			// the hovered building; CanStart_SelectBuilding refuses while any entity is selected,
			// so the building is only selected when the selection is empty.
			this.WorldEventHandler.SelectEntities.TryStop ();
			this.WorldEventHandler.DeleteBuilding.TryStart();
			this.WorldEventHandler.SelectBuilding.TryStop();
			this.WorldEventHandler.SelectBuilding.TryStart(this.WorldEventHandler.HoveredBuilding.Get());

			// Profile panels refresh unless the move circle is being placed. In that mode a
			// release in the game view sets the circle instead.
			if(!this.WorldEventHandler.MoveCircle.Active) {
				GUIWindows.Instance.TryHideInfo();
				this.WorldEventHandler.HideCreatureProfile.TryStart();
				this.WorldEventHandler.HideUnitProfile.TryStart();
				this.WorldEventHandler.HideBuildingProfile.TryStart();
				this.WorldEventHandler.ShowCreatureProfile.TryStart();
				this.WorldEventHandler.ShowUnitProfile.TryStart();
				this.WorldEventHandler.ShowBuildingProfile.TryStart();
			}
			if(this.WorldEventHandler.MoveCircle.Active && !this.WorldEventHandler.InputCursorOverUI.Get()) {
				this.WorldEventHandler.SetCircle.TryStart();
			}

			// Requested on every left release; whether anything is built depends on Build's own
			// conditions.
			this.WorldEventHandler.Build.TryStart ();
		}

	}

	/// <summary>
	/// Only one branch of this else-if chain runs per frame. View-rotate keys enable auto-rotation
	/// at 0.2 per axis unit, and the sign gives the direction. The middle button records the start
	/// point and starts both rotations. Building-rotate keys start Rotate only.
	/// </summary>
	protected virtual void InputRotateCamera() {
		// Rotate Camera
		if(UIInput.selection == null && Input.GetKeyDown(SettingsManager.GetKey ("settings.controls.view.rotate.right"))) {
			WorldEventHandler.Instance.AutoRotate.Set(true);
			WorldEventHandler.Instance.AutoRotateVector.Set (new Vector2(-0.2f, 0f));

		} else if(UIInput.selection == null && Input.GetKeyDown(SettingsManager.GetKey ("settings.controls.view.rotate.left"))) {
			WorldEventHandler.Instance.AutoRotate.Set(true);
			WorldEventHandler.Instance.AutoRotateVector.Set(new Vector2(0.2f, 0f));
		} else if(Input.GetMouseButtonDown(2)) {
			this.WorldEventHandler.InputRotateTriggerVector.Set(new Vector2(this.WorldEventHandler.InputScreenVector.Get().x, this.WorldEventHandler.InputScreenVector.Get().y));
			this.WorldEventHandler.Rotate.TryStart ();
			this.WorldEventHandler.RotateCamera.TryStart ();
		} else if(Input.GetKeyDown(SettingsManager.GetKey ("settings.controls.building.rotate.left"))) {
			this.WorldEventHandler.Rotate.TryStart ();
		} else if(Input.GetKeyDown(SettingsManager.GetKey ("settings.controls.building.rotate.right"))) {
			this.WorldEventHandler.Rotate.TryStart ();
		}

		// DE-ACTIVATE AUTO-ROTATE:
		if(Input.GetKeyUp(SettingsManager.GetKey ("settings.controls.view.rotate.right"))
		   || Input.GetKeyUp(SettingsManager.GetKey ("settings.controls.view.rotate.left"))) {
			WorldEventHandler.Instance.AutoRotate.Set(false);
		}

		// DE-ACTIVATE ROTATION
		if(Input.GetMouseButtonUp (2) || Input.GetKeyUp(SettingsManager.GetKey ("settings.controls.view.rotate.right")) 
		   || Input.GetKeyUp(SettingsManager.GetKey ("settings.controls.building.rotate.left")) 
		   || Input.GetKeyUp(SettingsManager.GetKey ("settings.controls.building.rotate.right"))) {
			this.WorldEventHandler.Rotate.TryStop ();
			this.WorldEventHandler.RotateCamera.TryStop ();
		}
	}

	/// <summary>
	/// The press records its screen position so the release can tell a click from a drag. A release
	/// queues an order only if no move circle or entity choice is active, it is not a double click,
	/// and the cursor stayed within cancelOffset. Every release closes all placement and picker
	/// modes.
	/// </summary>
	protected virtual void InputRightClick() {
        if(this.WorldEventHandler.PauseGame.Active) return;
		if(Input.GetMouseButtonDown(1)) {
			this.WorldEventHandler.InputCancelVector.Set(new Vector2(this.WorldEventHandler.InputScreenVector.Get().x, this.WorldEventHandler.InputScreenVector.Get().y));
		}

		// Turn to player action UP IF MOVING CIRCLE IS NOT ACTIVE
		if(Input.GetMouseButtonUp(1)) {
		
			if(!this.WorldEventHandler.MoveCircle.Active && !this.WorldEventHandler.ChooseEntity.Active && !DoubleClick && VectorUtils.VectorInsideVectorWithOffset (this.WorldEventHandler.InputScreenVector.Get (), this.WorldEventHandler.InputCancelVector.Get (), cancelOffset)) {
				RightClickedEntity = this.WorldEventHandler.HoveredEntity.Get();
                if(RightClickedEntity == null) {
                    RightClickedEntity = this.WorldEventHandler.HoveredBuilding.Get();
                }
                if(RightClickedEntity == null) {
                    RightClickedEntity = this.WorldEventHandler.HoveredResource.Get();
                }
				ClickVector = this.WorldEventHandler.InputSurfaceVector.Get();
				tryPlayerAction = true;
				tryPlayerActionStartTime = Time.realtimeSinceStartup;
			}
			this.WorldEventHandler.MoveCircle.TryStop ();
			this.WorldEventHandler.ChooseEntity.TryStop ();
			this.WorldEventHandler.ChooseDeleteBuilding.TryStop ();
			this.WorldEventHandler.ResourcePicker.TryStop ();
			this.WorldEventHandler.ResourceSalePicker.TryStop ();
			this.WorldEventHandler.Rotate.TryStop ();
		}
	}

	/// <summary>
	/// Skipped while a text field has focus or the game is paused.
	/// </summary>
	protected virtual void InputCameraMovement() {
		if(UIInput.selection != null) return;
		if(this.WorldEventHandler.PauseGame.Active) return;

		this.WorldEventHandler.InputCameraMovement.Set(false);

		// Right-drag moves the camera by the mouse delta: x maps to x, y maps to z, scaled by 3
		// times the mouse sensitivity.
		if(Input.GetMouseButton(1) && !this.WorldEventHandler.InputCursorOverUI.Get() && PlayerPrefs.GetInt("settings.controls.allowdragdrop") == 1) {
			Vector3 moveVector;
			moveVector = new Vector3(this.WorldEventHandler.InputMouseAxis.Get().x, 0f, this.WorldEventHandler.InputMouseAxis.Get().y) * 3f * PlayerPrefs.GetFloat("settings.controls.sensitivities.mouse.move");
			this.WorldEventHandler.InputCameraVector.Set(moveVector);
			this.WorldEventHandler.LockedOnEntity.Set(false);
		} else {
			Vector3 moveVector = Vector3.zero;
			// Corners are checked before edges. A corner uses half of each axis, so at sensitivity
			// 1 the top-right corner gives (-0.75, 0, -0.75) and the right edge alone gives (-1.5,
			// 0, 0).
			if(PlayerPrefs.GetInt("settings.controls.edgescrolling") == 1) {
				Vector3 mousePos = Input.mousePosition;
				if(mousePos.x >= Screen.width-edgeOffset.y && Input.mousePosition.y >= Screen.height - edgeOffset.x) {
					moveVector += ((-Vector3.right - Vector3.forward) / 2f) * (PlayerPrefs.GetFloat("settings.controls.sensitivities.edge.move") * 1.5f);
				} else if(mousePos.x >= Screen.width-edgeOffset.y && Input.mousePosition.y <= edgeOffset.z) {
					moveVector += ((-Vector3.right + Vector3.forward) / 2f) * (PlayerPrefs.GetFloat("settings.controls.sensitivities.edge.move") * 1.5f);
				} else if(mousePos.x <= edgeOffset.w && Input.mousePosition.y >= Screen.height - edgeOffset.x) {
					moveVector += ((Vector3.right - Vector3.forward) / 2f) * (PlayerPrefs.GetFloat("settings.controls.sensitivities.edge.move") * 1.5f);
				} else if(mousePos.x <= edgeOffset.w && Input.mousePosition.y <= edgeOffset.z) {
					moveVector += ((Vector3.right + Vector3.forward) / 2f) * (PlayerPrefs.GetFloat("settings.controls.sensitivities.edge.move") * 1.5f);
				} else if(mousePos.x >= Screen.width-edgeOffset.y) {
					moveVector += (-Vector3.right) * (PlayerPrefs.GetFloat("settings.controls.sensitivities.edge.move") * 1.5f);
				} else if(mousePos.x <= edgeOffset.w) {
					moveVector += (Vector3.right) * (PlayerPrefs.GetFloat("settings.controls.sensitivities.edge.move") * 1.5f);
				} else if(mousePos.y >= Screen.height - edgeOffset.x) {
					moveVector += (-Vector3.forward) * (PlayerPrefs.GetFloat("settings.controls.sensitivities.edge.move") * 1.5f);
				} else if(Input.mousePosition.y <= edgeOffset.z) {
					moveVector += (Vector3.forward) * (PlayerPrefs.GetFloat("settings.controls.sensitivities.edge.move") * 1.5f);
				}
			}


			// Keys add to any edge movement, and opposite keys cancel out. At sensitivity 1,
			// holding right and up gives (-2.5, 0, -2.5).
			if(Input.GetKey(SettingsManager.GetKey ("settings.controls.view.move.right"))) {
				moveVector += (-Vector3.right) * (PlayerPrefs.GetFloat("settings.controls.sensitivities.keyboard.move") * 2.5f);
			}
			if(Input.GetKey(SettingsManager.GetKey ("settings.controls.view.move.left"))) {
				moveVector += (Vector3.right) * (PlayerPrefs.GetFloat("settings.controls.sensitivities.keyboard.move") * 2.5f);
			}
			if(Input.GetKey(SettingsManager.GetKey ("settings.controls.view.move.up"))) {
				moveVector += (-Vector3.forward) * (PlayerPrefs.GetFloat("settings.controls.sensitivities.keyboard.move") * 2.5f);
			}
			if(Input.GetKey(SettingsManager.GetKey ("settings.controls.view.move.down"))) {
				moveVector += (Vector3.forward) * (PlayerPrefs.GetFloat("settings.controls.sensitivities.keyboard.move") * 2.5f);
			}
            // Ignore if demo is in moving-state
            if(!DemoSetuper.moving) {
			    // LockedOnEntity is still cleared below when the vector is non-zero.
			    this.WorldEventHandler.InputCameraVector.Set(moveVector);
            }
			if(moveVector != Vector3.zero) {
				this.WorldEventHandler.LockedOnEntity.Set(false);
			}
		}
		// Releasing the right button or any move key zeroes the vector, overriding the value set
		// earlier in this frame.
		if(Input.GetMouseButtonUp (1) || Input.GetKeyUp (SettingsManager.GetKey ("settings.controls.view.move.up")) 
		   || Input.GetKeyUp (SettingsManager.GetKey ("settings.controls.view.move.left")) 
		   || Input.GetKeyUp (SettingsManager.GetKey ("settings.controls.view.move.right")) 
		   || Input.GetKeyUp (SettingsManager.GetKey ("settings.controls.view.move.down"))) {
			this.WorldEventHandler.InputCameraVector.Set(Vector3.zero);
		}

		// Zoom in/out
		if(!this.WorldEventHandler.InputCursorOverUI.Get() && !Input.GetKey(KeyCode.Keypad5) && !Input.GetMouseButton(2)) {
			if(Input.GetKey(SettingsManager.GetKey ("settings.controls.view.zoom.in"))) {
				this.WorldEventHandler.InputZoomValue.Set (0.5f * Time.deltaTime);
			} else if(Input.GetKey(SettingsManager.GetKey ("settings.controls.view.zoom.out"))) {
				this.WorldEventHandler.InputZoomValue.Set (-0.5f * Time.deltaTime);
			} else {
				this.WorldEventHandler.InputZoomValue.Set(Input.GetAxis("Mouse ScrollWheel"));
			}
		}
	}

	#region Selection
	
	protected virtual bool CanStart_SelectEntities() {
		if(this.WorldEventHandler.SelectEntities.Active) return false;
		return true;
	}
	
	protected virtual void OnStart_SelectEntities() {
		
	}

	protected virtual bool CanStop_SelectEntities() {
		if(!this.WorldEventHandler.SelectEntities.Active) return false;
		return true;
	}

	/// <summary>
	/// Runs only after a drag, because CanStop_SelectEntities needs the event to be active. It
	/// keeps one kind: more creatures than units removes units, otherwise Creature entries go. For
	/// example, 2 units and 3 creatures keeps the creatures, while 2 and 2 keeps the units.
	/// </summary>
	protected virtual void OnStop_SelectEntities() {
		initialClickUIPosition = Vector2.zero;
		selectionBox.enabled = false;
		if(selectedCreatures > selectedUnits) {
			SelectedEntities.RemoveAll(e => e is Unit);
		} else {
			SelectedEntities.RemoveAll(e => e is Creature);
		}
	}

	#endregion
	#region Selection Building
	
	/// <summary>
	/// The argument must be a non-destroyed Building, and nothing may be selected. Move-circle
	/// mode, entity choice and a cursor over the UI also block it.
	/// </summary>
	protected virtual bool CanStart_SelectBuilding() {
		if(this.WorldEventHandler.MoveCircle.Active) return false;
		if(this.WorldEventHandler.SelectBuilding.Argument == null) return false;
		if(!(this.WorldEventHandler.SelectBuilding.Argument is Building)) return false;
		if((this.WorldEventHandler.SelectBuilding.Argument as Building).IsDestroyed) return false;
		if(this.WorldEventHandler.ChooseEntity.Active) return false;
		if(this.WorldEventHandler.InputCursorOverUI.Get()) return false;
		if(SelectedEntities.Count > 0) return false;
		return true;
	}
	
	protected virtual void OnStart_SelectBuilding() {
		// Stores the building on the handler before calling Select on it.
		this.WorldEventHandler.SelectedBuilding.Set((Building)this.WorldEventHandler.SelectBuilding.Argument);
		this.WorldEventHandler.SelectedBuilding.Get().Select();
	}
	
	/// <summary>
	/// Blocked by the same modes as starting, so a click on the UI does not deselect the building.
	/// </summary>
	protected virtual bool CanStop_SelectBuilding() {
		if(this.WorldEventHandler.MoveCircle.Active) return false;
		if(this.WorldEventHandler.InputCursorOverUI.Get()) return false;
		if(this.WorldEventHandler.ChooseEntity.Active) return false;
		return true;
	}
	
	protected virtual void OnStop_SelectBuilding() {
		if(this.WorldEventHandler.SelectedBuilding.Get() != null) {
			this.WorldEventHandler.SelectedBuilding.Get().DeSelect();
		}
		this.WorldEventHandler.SelectedBuilding.Set(null);
	}
	
	#endregion

	#region Order Movement, Activity,..

	/// <summary>
	/// Needs a non-empty selection, no selected building, no entity choice and a cursor in the game
	/// view.
	/// </summary>
	protected virtual bool CanStart_PlayerAction() {
		if(this.WorldEventHandler.ChooseEntity.Active) {
			return false;
		}

		if(this.WorldEventHandler.InputCursorOverUI.Get()) {
			return false;
		}
		
		if(this.WorldEventHandler.SelectedBuilding.Get() != null) {
			return false;
		}

		if(SelectedEntities.Count == 0) {
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// The action is recomputed from RightClickedEntity when the delayed order runs, not at click
	/// time, so it reflects the state at that moment. Markers are spawned only while
	/// UIController.uiShown is true.
	/// </summary>
	protected virtual void OnStart_PlayerAction() {
		PlayerAction playerAction = CurrentPlayerAction(RightClickedEntity);
		if(playerAction == PlayerAction.Grab) {
			if(RightClickedEntity == null) {
				return;
			}

			SendPlayerActionToEntities(playerAction);
            if(UIController.uiShown) SetTargetCircle(ClickVector);
		} else if(playerAction ==  PlayerAction.Move) {
			// Slots are computed before the order is sent; each entity receives its running index
			// among the entities that are sent the order.
			CalculateMovementOffsets();
			SendPlayerActionToEntities(playerAction);
            if(UIController.uiShown) SetTargetCircle(ClickVector);
		} else if(playerAction == PlayerAction.EnterBuilding) {
			if(RightClickedEntity == null) return;
            if(!(RightClickedEntity is Building)) return;

			SendPlayerActionToEntities(playerAction);
            if(UIController.uiShown) SetTargetCircle((RightClickedEntity as Building).GetBuildingPosition(BuildingPositionAnkor.FrontDoor, FirstSelectedEntity as Human));

		} else if(playerAction == PlayerAction.MountHorse) {
			if(RightClickedEntity == null) {
				return;
			}
			if(RightClickedEntity is Stable) {
				Stable stable = (RightClickedEntity as Stable);
				if(!stable.IsDestroyed && stable.HorsesInside()) {
					// A single rider gets the stable's horse for them. With several riders, the
					// loop stops once i reaches the number of horses. For example, with 4 selected
					// and 2 horses, only the first two mount.
					if(SelectedEntities.Count == 1) {
						// Only one selected
						Human hero = (FirstSelectedEntity as Human);
						hero.MountHorseAction(stable.GetHorse(hero), DoubleClick);
					} else {
						List<Horse> horses = stable.GetAllHorses();
						// Together all horses mount
						for(int i=0;i<SelectedEntities.Count;i++) {
							if(horses.Count <= i) break;
							Human hero = (SelectedEntities[i] as Human);
							hero.MountHorseAction(stable.GetHorse(hero), DoubleClick);
						}
					}
                    if(UIController.uiShown) SetTargetCircle(stable.GetBuildingPosition(BuildingPositionAnkor.FrontDoor, FirstSelectedEntity as Human));
				}
			} else if (RightClickedEntity is Horse) {
				// Only the first selected entity acts on a loose horse.
				FirstSelectedEntity.Action(playerAction, DoubleClick, 0);
                if(UIController.uiShown) SetTargetCircle((RightClickedEntity as GameEntity).CachedTransform.position);
			}

		} else if(playerAction == PlayerAction.UnmountHorse) {
			if(RightClickedEntity == null) {
				return;
			}
			if(RightClickedEntity is Stable) {
				Stable stable = (RightClickedEntity as Stable);
				if(!stable.IsDestroyed && stable.FindFreeHorsePosition() != null) {
					bool send = false;
					// Every selected rider unmounts into a free horse position
					for(int i=0;i<SelectedEntities.Count;i++) {
						Human hero = (SelectedEntities[i] as Human);
						if(hero.isOnHorse) {
							if(!hero.HasOccupiePosition || (hero.HasOccupiePosition && hero.occupiePosition.type != OccupiedType.Horse)) {
								OccupiePosition pos = stable.FindFreeHorsePosition();
								if(pos != null) {
                                    hero.OccupieHorsePosition (pos);
									hero.Action(PlayerAction.UnmountHorse, DoubleClick, 0);
                                    send = true;
								}
							}
						}
					}
                    if(UIController.uiShown) {
                        if(send) SetTargetCircle(stable.GetBuildingPosition(BuildingPositionAnkor.FrontDoor, FirstSelectedEntity as Human));
                    }
				}
			}
		} else if(playerAction == PlayerAction.Attack) {
			if(RightClickedEntity != null) {
				int i = 0;
				// The target itself is skipped, and only hired, controllable humans attack. The
				// index counts only those sent.
				foreach(GameEntity entity in SelectedEntities) {
					if(entity == RightClickedEntity) continue;
					if(entity is Human) {
						Human h = (entity as Human);
						if(h.hired && h.HumanType.controllable) {
							h.Action(playerAction, DoubleClick, i);
							i++;
						}
					}
				}
                // Buildings get the marker at their door; other targets get it attached to their
                // transform.
                if((RightClickedEntity as GameEntity) is Building) {
                    if(UIController.uiShown) SetAttackCircle((RightClickedEntity as Building).doorPosition);
				} else {
                    if(UIController.uiShown) SetAttackCircle((RightClickedEntity as GameEntity).CachedTransform);
				} 

			}
		} else if(playerAction == PlayerAction.Arrest) {
			if(RightClickedEntity == null) return;
			// Job orders go only to selected humans who have the matching job.
			SendPlayerActionToEntities(PlayerAction.Arrest, JobType.Lawman);
            if(UIController.uiShown) SetAttackCircle((RightClickedEntity as GameEntity).CachedTransform);
		} else if(playerAction == PlayerAction.CutLog) {
			if(RightClickedEntity == null) return;
			SendPlayerActionToEntities(PlayerAction.CutLog, JobType.Lumberjack);
            if(UIController.uiShown) SetAttackCircle((RightClickedEntity as GameEntity).CachedTransform);
		} else if(playerAction == PlayerAction.GatherLog) {
			if(RightClickedEntity == null) return;
			SendPlayerActionToEntities(PlayerAction.GatherLog, JobType.Lumberjack);
            if(UIController.uiShown) SetAttackCircle((RightClickedEntity as GameEntity).CachedTransform);
		} else if(playerAction == PlayerAction.GatherMeat) {
			if(RightClickedEntity == null || !(RightClickedEntity is Animal)) return;
			SendPlayerActionToEntities(PlayerAction.GatherMeat, JobType.Hunter);
            if(UIController.uiShown) SetAttackCircle((RightClickedEntity as GameEntity).CachedTransform);
		} else if(playerAction == PlayerAction.PickStone) {
			if(RightClickedEntity == null || !(RightClickedEntity is StonePiece)) return;
			SendPlayerActionToEntities(PlayerAction.PickStone, JobType.Stonemason);
            if(UIController.uiShown) SetAttackCircle((RightClickedEntity as GameEntity).CachedTransform);
		}  else if(playerAction == PlayerAction.GatherFish) {
			if(RightClickedEntity == null || !(RightClickedEntity is FishSwarm)) return;
			SendPlayerActionToEntities(PlayerAction.GatherFish, JobType.Fisher);
            if(UIController.uiShown) SetAttackCircle((RightClickedEntity as GameEntity).CachedTransform);
		} 
		RightClickedEntity = null;
		this.WorldEventHandler.PlayerAction.Active = false;
	}
	
	/// <summary>
	/// The order of checks decides the result. Cash is grabbable even with nothing selected, and an
	/// empty selection gives None. After that, one branch is chosen by the hovered building from
	/// the handler, not by the argument. If the stack-baker branch or the stable branch is taken
	/// but its condition fails, the result is None; the later checks are not tried.
	/// </summary>
	public static PlayerAction CurrentPlayerAction(MonoBehaviour entity) {
		// Exceptions
        if(entity != null && entity is Cash) {
			return PlayerAction.Grab;
		}
		if(SelectedEntities.Count == 0) {
			return PlayerAction.None;
		}

        Building hoverBuilding = WorldEventHandler.Instance.HoveredBuilding.Get();
		if(entity is ResourceStackBaker && FirstSelectedEntity is Human) {
			ResourceStackBaker stackBaker = (entity as ResourceStackBaker);
            // Grab needs a selected human that can consume the stack type and a free transport for
            // the stack, looked up by ground id or by source id.
            if(stackBaker.type.GrabbableForConsume && SelectedHumansCanConsume(stackBaker.type.entityType)) { 
                if((stackBaker.fromGround && GameTransports.GetUnoccupiedTransportByGroundId(stackBaker.id) != null)
                ||(!stackBaker.fromGround && GameTransports.GetUnoccupiedTransportByFromId(stackBaker.id, stackBaker.type.entityType) != null)) {
						return PlayerAction.Grab;
				}
			}
		}
        else if(hoverBuilding != null && !hoverBuilding.IsDestroyed && hoverBuilding.BuildingType.isNPCBuilding && FirstSelectedEntity is Human && (FirstSelectedEntity as Human).hired) {
            return PlayerAction.Attack;
        }
        else if(hoverBuilding != null && !hoverBuilding.IsDestroyed && hoverBuilding.BuildingType.playerCanEnter && SelectedUnitCanEnterBuilding(hoverBuilding)) {
			return PlayerAction.EnterBuilding;
        } else if(hoverBuilding != null && !hoverBuilding.Unfinished && !hoverBuilding.IsDestroyed && hoverBuilding is Stable) {
			if(SelectedEntityOnHorse () && SelectedUnitIsHired()) {
				// Unmount horse
				return PlayerAction.UnmountHorse;
			} else if((hoverBuilding as Stable).HorsesInside () && SelectedUnitIsHired()) {
				// Mount horse
				return PlayerAction.MountHorse;
			}
        } else {
			// A single raging, given-up or uncontrollable human gets no order. A wagon in first
			// place always gets Move.
			if(SelectedEntities.Count == 1 && SelectedEntities.First() is Human
			   	&& ((SelectedEntities.First() as Human).IsRaging || (SelectedEntities.First() as Human).GaveUp || !(SelectedEntities.First() as Human).HumanType.controllable)) {
			    // Some units can not be controlled
				return PlayerAction.None;
			}
            if(SelectedEntities.First() is Wagon) {
                return PlayerAction.Move;
            }

			// if human is just for the town no hero movement, no hire and not busy
			if(!WorldEventHandler.Instance.ChooseEntity.Active && hoverBuilding == null) {
				// Precedence reads "no target, or (a tree and no lumberjack selected), or a ground
				// object". So a tree counts as ground unless a lumberjack could cut it.
				if(entity == null || entity is GameTree && !SelectedUnitHasJob (JobType.Lumberjack) || entity is GroundObject) {
					if(SelectedUnitIsMoveable ()) {
						// Moving
						return PlayerAction.Move;
					}
				}
			}

			if(entity != null && entity is Horse && !(entity as Horse).IsDead) {
				// A free horse, or one whose hired owner is not riding it, can be taken. With the
				// modifier held the horse is attacked instead of mounted.
				if((entity as Horse).owner == null
					// If somebody wants to steel your horse, stop him
					// E.g. for given away horses
					|| (entity as Horse).owner != null && (entity as Horse).owner.hired && !(entity as Horse).owner.isOnHorse) {
					if(SelectedUnitIsMoveable()) {
						if(WorldEventHandler.Instance.InputCancelSnap.Get()) {
							return PlayerAction.Attack;
						} else {
							return PlayerAction.MountHorse;
						}
					}
				}
			}

			// Attack an Animal
			if(entity != null && entity is Animal && !(entity as Animal).IsDead && !(entity is Horse) && !(entity is FarmAnimal) && SelectedUnitIsMoveable()) {
				return PlayerAction.Attack;
			}

			// Arrest a person 
			if(entity != null && entity is Human && (entity as Human).GaveUp && SelectedUnitHasJob (JobType.Lawman)) {
				return PlayerAction.Arrest;
			}

			// Attack a person
			if(entity != null && (entity is Human)) {
				// Raging humans and unhired NPCs other than gunslingers can be attacked. This
				// needs another selected entity, so a lone selected human is never told to attack
				// itself.
				if((entity as Human).IsRaging || ((entity as Human).HumanType.isNPC && !(entity as Human).hired && (entity as Human).Job != JobType.Gunslinger)) {
					if(!(entity as Human).IsDead) {
						if(SelectedEntities.Count > 1 || (SelectedEntities.Count == 1 && SelectedEntities.First() != entity)) {
							if(SelectedUnitIsMoveable()) {
								return PlayerAction.Attack;
							}
						}
					}
				}
			}


			// Cut a Tree, only possible if work the lumber mill AND if tree/wood is not occupied (Aniways no avaiable points)
			if(entity != null && entity is GameTree && !(entity as GameTree).fallen && !(entity as GameTree).used && SelectedUnitHasJob (JobType.Lumberjack)) {
				return PlayerAction.CutLog;
			}

			// Gather a fallen log, only possible if work the lumber mill AND if tree/wood is not occupied
			if(entity != null && entity is GameTree && (entity as GameTree).fallen && !(entity as GameTree).used && SelectedUnitHasJob (JobType.Lumberjack)) {
				return PlayerAction.GatherLog;
			}

			// Pick stone, only possible if work the stone mill
			if(entity != null && entity is StonePiece && (entity as StonePiece).HasFreePosition () && SelectedUnitHasJob (JobType.Stonemason)) {
				return PlayerAction.PickStone;
			}

			// Not Attackable Animal, cut meat/leather from it
			if(entity != null && entity is Animal && (entity as Animal).IsDead) {	
				// A dead animal is only worth gathering while meat or leather remains.
				if((entity as Animal).MeatAmount != 0 || (entity as Animal).LeatherAmount != 0) {
					if(SelectedUnitHasJob (JobType.Hunter)) {
						return PlayerAction.GatherMeat;
					}
				}
			}

			// Fishing
			if(entity != null && entity is FishSwarm && SelectedUnitHasJob (JobType.Fisher)) {
				return PlayerAction.GatherFish;
			}



		}
        return PlayerAction.None;
	}

	/// <summary>
	/// True if any selected human is on a horse.
	/// </summary>
	private static bool SelectedEntityOnHorse () {
		if(SelectedEntities.Count == 0) {
			return false;
		}
		foreach(GameEntity selected in SelectedEntities) {
			if(selected is Human) {
				Human selectedHuman = (selected as Human);
				if(selectedHuman.isOnHorse) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Non-human entities always receive the order. Humans must be hired, controllable, not raging
	/// and not given up. The index counts only recipients: for [unit, unhired human, human] the
	/// indices sent are 0 and 1.
	/// </summary>
	private void SendPlayerActionToEntities (PlayerAction action) {
		int i = 0;
		foreach(GameEntity entity in SelectedEntities) {
			if(entity is Human) {
				Human human = (entity as Human);
				if(!human.hired || !human.HumanType.controllable || human.IsRaging || human.GaveUp) continue;
			}
			entity.Action(action, DoubleClick, i);
			i++;
		}
	}

	/// <summary>
	/// Only humans with a job building and the given job receive the order, and every one of them
	/// gets index 0.
	/// </summary>
	private void SendPlayerActionToEntities (PlayerAction action, JobType job) {
		foreach(GameEntity entity in SelectedEntities) {
			if(entity is Human) {
				Human human = (entity as Human);
				if(human.HumanType.controllable && !human.IsRaging && !human.GaveUp && human.hired && human.jobBuilding != null && human.Job == job) {
					entity.Action(action, DoubleClick, 0);
				}
			}
		}
	}

	/// <summary>
	/// Assigns each selected entity a ground slot around ClickVector. The first slot is the centre
	/// and the rest lie on rings one unit apart. The loop ends because every pass either adds a
	/// slot, moves to the next angle or ring, or, once the radius exceeds the entity count, adds
	/// the click point itself.
	/// </summary>
	private static void CalculateMovementOffsets() {
		SelectedPositions.Clear();
		unitRadius = 1f;
		currentRadius = unitRadius;
		int i = 0;
		int j = 0;

		while(SelectedEntities.Count != SelectedPositions.Count)
		{
			// Ring r holds floor(2πr) slots plus one extra angle of 2π that repeats angle 0, so
			// ring 1 gives 6 steps and ring 2 gives 12. The centre pass leaves j at 1, so angle 0
			// of ring 1 is never tried. With three entities and every slot valid, the slots are
			// the click point, click+(0.87,0,0.5) and click+(0.87,0,-0.5).
			int max = i == 0 ? 1 : Mathf.FloorToInt( (2 * Mathf.PI) * ( currentRadius / unitRadius ) );
			if(j > max) {
				currentRadius += 1f * unitRadius;
				j = 0;
			}
			if(currentRadius > SelectedEntities.Count * unitRadius) {
				SelectedPositions.Add (ClickVector);
				currentRadius = unitRadius;
				j = 0;
				continue;
			}
			float s = j * 1f / max;
			float t = s *	Mathf.PI * 2;
			float X = Mathf.Sin( t ) * currentRadius ;
			float Z = Mathf.Cos( t ) * currentRadius ;

			pointPos = ClickVector;
			if(i != 0) {
				pointPos = new Vector3( X, 0, Z ) + ClickVector;
			}
			// A slot is kept only when the next entity still without a position accepts it as a
			// waypoint. A rejected slot is skipped and the search moves on to the next angle or
			// ring, so entity n gets the n-th valid slot. If no slot up to one ring per selected
			// entity is valid, that entity gets the click point and the next search restarts at
			// the first ring.
			if(SelectedEntities[SelectedPositions.Count].WaypointValid(pointPos)) {
				SelectedPositions.Add (pointPos);
			}
			i++;
			j++;
		}
	}

	/// <summary>
	/// True if any selected human can consume the type.
	/// </summary>
	public static bool SelectedHumansCanConsume(EntityType type) {
		foreach(GameEntity entity in SelectedEntities) {
			if(entity is Human && (entity as Human).CanConsume(type)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True if any hired selected human may enter the building.
	/// </summary>
	public static bool SelectedUnitCanEnterBuilding (Building building) {
		foreach(GameEntity entity in SelectedEntities) {
			// Human must be in the town
			if(entity is Human && (entity as Human).hired && building.HumanCanEnter((entity as Human))) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True if any selected human is hired.
	/// </summary>
	public static bool SelectedUnitIsHired () {
		foreach(GameEntity entity in SelectedEntities) {
			if(entity is Human) {
				Human human = (entity as Human);
				if(human.hired) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// True if any selected human is hired, has a job building and has this job.
	/// </summary>
	public static bool SelectedUnitHasJob (JobType type) {
		foreach(GameEntity entity in SelectedEntities) {
			if(entity is Human) {
				Human human = (entity as Human);
				if(human.hired && human.jobBuilding != null && human.Job == type) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// True if any selected human is hired and controllable.
	/// </summary>
	public static bool SelectedUnitIsMoveable () {
		bool moveable = false;
		foreach(GameEntity entity in SelectedEntities) {
			if(entity is Human) {
				Human human = (entity as Human);
				// Not hero can not be moved, hero must be hired
				if(human.hired && human.HumanType.controllable) {
					moveable = true;
				}
			}
		}
		return moveable;
	}

	/// <summary>
	/// Returns the marker to the "Gui" pool under the pool's transform and forgets it.
	/// </summary>
	public static void RemoveTargetCircle () {
		if(targetCircle != null) {
			PoolManager.Pools["Gui"].Despawn(targetCircle, PoolManager.Pools["Gui"].transform);
		}
		targetCircle = null;
	}
	/// <summary>
	/// Replaces any marker with a TargetCircle at a fixed point. Resetting the timer gives it 3
	/// seconds before Update removes it.
	/// </summary>
	public static void SetTargetCircle (Vector3 position) {
		RemoveTargetCircle();
		targetCircle = PoolManager.Pools["Gui"].Spawn("TargetCircle", position, Quaternion.identity);
		targetCircleTimer = 0;
	}

    /// <summary>
    /// Spawns an AttackCircle under the target so it follows it. The local scale and position are
    /// reset so it sits at the target's origin.
    /// </summary>
    public static void SetAttackCircle (Transform target) {
        RemoveTargetCircle();
        targetCircle = PoolManager.Pools["Gui"].Spawn("AttackCircle", target);
        targetCircle.localScale = Vector3.one;
        targetCircle.localPosition = Vector3.zero;
        targetCircleTimer = 0;
    }

    /// <summary>
    /// Left and right releases share one timestamp, so a left release at 5.00 s and a right release
    /// at 5.10 s count as a double click. The timestamp is updated on every release, so each
    /// release within the window of the previous one stays a double click.
    /// </summary>
    private void CheckDoubleClick () {
        if(Time.realtimeSinceStartup - doubleClickStart < doubleClickTime) {
            DoubleClick = true;
            doubleClickStart = Time.realtimeSinceStartup;
        } else {
            DoubleClick = false; 
            doubleClickStart = Time.realtimeSinceStartup;
        }
    }
	#endregion

}
