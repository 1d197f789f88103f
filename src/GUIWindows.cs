/*
 * Keeps one open-or-closed flag per HUD window and shows or hides each window by activating an
 * anchor GameObject or playing an animation; other code reaches it through the static Instance set
 * in Awake. Apart from a first swallowed call and TogglePartyRequests, a Toggle method called with
 * hide false flips its window, while hide true only closes an open window. Opening a window calls
 * several sibling toggles with hide true so that conflicting windows close, and since hide-true
 * calls never open anything, these cross-calls end. The CanStart_/OnStart_/CanStop_/OnStop_
 * methods read selection and input state from InputController and WorldEventHandler and open or
 * close the profile, map and info windows.
 */
using UnityEngine;
using System.Linq;

public class GUIWindows : BaseClass {

	/////////////////////////////////
	// Watch Windows
	/////////////////////////////////

#region Watch Windows

	// Buildings

	public GameObject buildingsAnchor;
	public GameObject buildingProfileAnchor;

	public GameObject profileAnchor;
	public GameObject unitAnchor;


	// Requests

	public GameRequestsUI requestUI;
	public GameObject requestUiGO;
	private bool requestUIToggle;

	// BuildingProfile

	public Animation buildingProfileAnimation;
	private bool buildingProfileToggle;
	private BuildingProfileUI buildingProfile;

	// Buildings

	public Animation buildingsAnimation;
	public GUIToggle buildingToggleComp;
	private bool buildingsToggle;
	/// <summary>
	/// Set by the first call to ToggleBuildings, which does nothing else; the population levels,
	/// diplomacy, city overview, routes and map toggles each have a flag of the same kind.
	/// </summary>
	private bool awakeCall;

	//Profile

	public Animation profileAnimation;
	private bool profileToggle;

	//Unit

	public Animation unitAnimation;
	private bool unitToggle;
	private UnitProfile uProfile;
	/// <summary>
	/// Looks up the UnitProfile component on the unit window's GameObject on first read and caches
	/// it, so unitAnimation must be assigned before the first read.
	/// </summary>
	public UnitProfile UnitProfile {
		get {
			if (uProfile == null) {
				uProfile = unitAnimation.gameObject.GetComponent<UnitProfile>();
			}
			return uProfile;
		}
	}

	// Hall

	public Animation hallAnimation;
	private bool hallToggle;

	// Profile

	public HumanProfile humanProfile;

	// Hall

	private HallUI hallUI;

	// cityOverview

	public GUIToggle cityOverviewToggleComp;
	public GameObject cityOverviewAnchor;
	public bool cOToggle;
	private bool cOAwakeCall;

	// popLevels

	public GUIToggle popLevelsToggleComp;
	public GameObject popLevelsAnchor;
	public bool popLevelsToggle;
	private bool popLevelsAwakeCall;

	// diplomacy

	public GUIToggle diplomacyToggleComp;
	public GameObject diplomacyAnchor;
	public bool diplomacyToggle;
	private bool diplomacyAwakeCall;

	// contracts

	public GameObject contractsAnchor;
	public bool contractsToggle;

	// routes

	public GUIToggle routesToggleComp;
	public GameObject routesAnchor;
	public TransportRoutes routesUI;
	public bool routesToggle;
	private bool routesAwakeCall;

	// map

	public GUIToggle mapToggleComp;
	public GameObject mapAnchor;
	public bool mapToggle;
	private bool mapAwakeCall;

	/// <summary>
	/// Set in Awake; WindowOpen and outside callers go through it, so they need an instance that
	/// has already woken.
	/// </summary>
	public static GUIWindows Instance;

	/// <summary>
	/// True when any listed flag is set; buildingsToggle is not part of the check, so the buildings
	/// window open on its own counts as no window open.
	/// </summary>
	public static bool WindowOpen {
		get {
			// check if there is anywindows opened and if yes, return true
			if (Instance.buildingProfileToggle || Instance.cOToggle || Instance.hallToggle || Instance.mapToggle || Instance.popLevelsToggle || Instance.profileToggle || Instance.requestUIToggle || Instance.routesToggle || Instance.unitToggle || Instance.diplomacyToggle || Instance.contractsToggle) {
				return true;
			}
			// if not, return false
			return false;
		}
	}

#endregion

	/////////////////////////////////
	// Methods
	/////////////////////////////////

#region Methods

	// Widows Toggle Controlls

	void Awake() {
		Instance = this;
	}

	/// <summary>
	/// Hides four anchors at start; the other windows keep whatever active state the scene gives
	/// them.
	/// </summary>
	override protected void Start() {
		buildingProfileAnchor.SetActive(false);
		profileAnchor.SetActive(false);
		unitAnchor.SetActive(false);
		diplomacyAnchor.SetActive(false);
	}

	/// <summary>
	/// Advances the moving circle on each profile once it is known; buildingProfile is only cached
	/// by OnStart_ShowBuildingProfile, so until that runs only the human profile is updated.
	/// </summary>
	void Update() {
		if (buildingProfile != null) {
			buildingProfile.UpdateMovingCircle();
		}
		if (humanProfile != null) {
			humanProfile.UpdateMovingCircle();
		}
	}

	// Party requests
	public void TogglePartyRequests(bool hide = false) {
		// Unlike the other toggles, a hide-false call while this window is open does nothing, and
		// only a hide-true call closes it; closing also calls GameRequestsUI.Reset before
		// deactivating.
		if (!requestUIToggle && !hide) {
			requestUiGO.SetActive(true);
			requestUIToggle = true;

			// The flag is already set here, and the siblings call TogglePartyRequests(true) back
			// only from their opening branches, so these hides leave this window open.
			ToggleRoutes(true);
			ToggleCityOverview(true);
			ToggleMap(true);
			TogglePopulationLevels(true);
			ToggleDiplomacy(true);
			ToggleContracts(true);
		} else if (requestUIToggle) {
			if (hide) {
				GameRequestsUI.Reset();
				requestUiGO.SetActive(false);
				requestUIToggle = false;
			}
		}
	}

	// Buildings
	public void ToggleBuildings(bool hide = false) {
		// The first call ever made, whatever its argument, only sets awakeCall and returns; later
		// calls act normally. A hide-true cross-call from another window can be that first call.
		if (!awakeCall) {
			awakeCall = true;
			return;
		}
		if (!buildingsToggle && !hide) {
			buildingsAnchor.SetActive(true);
			buildingsToggle = true;

			ToggleRoutes(true);

			// The layout refresh runs after the anchor is activated, on the tab grid's parent and
			// on the item table, so NGUI positions them while they are active.
			NGUITools.MakePixelPerfect(GUIManager.Instance.buildingTabsGrid.transform.parent);
			GUIManager.Instance.buildingTabsGrid.Reposition();

			NGUITools.MakePixelPerfect(GUIManager.Instance.buildingItemsTable.transform);
			GUIManager.Instance.buildingItemsTable.Reposition();

		} else if (buildingsToggle) {
			buildingsAnchor.SetActive(false);
			// Closing also clears the toggle widget's value so the button no longer shows as
			// pressed.
			buildingToggleComp.value = false;
			buildingsToggle = false;
		}
	}

	// Population Levels
	public void TogglePopulationLevels(bool hide = false) {
		// Same first-call gate as ToggleBuildings.
		if (!popLevelsAwakeCall) {
			popLevelsAwakeCall = true;
			return;
		}
		if (!popLevelsToggle && !hide) {
			popLevelsAnchor.SetActive(true);
			popLevelsToggle = true;

			ToggleCityOverview(true);
			ToggleRoutes(true);
			ToggleMap(true);
			TogglePartyRequests(true);
			ToggleDiplomacy(true);
			ToggleContracts(true);
		} else if (popLevelsToggle) {
			popLevelsAnchor.SetActive(false);
			popLevelsToggleComp.value = false;
			popLevelsToggle = false;
		}
	}

	// Contracts
	public void ToggleContracts(bool hide = false) {
		// Unlike the neighbouring toggles, this one has no first-call gate and no toggle widget to
		// clear when it closes.
		if (!contractsToggle && !hide) {
			contractsAnchor.SetActive(true);
			contractsToggle = true;

			ToggleCityOverview(true);
			ToggleRoutes(true);
			ToggleMap(true);
			TogglePartyRequests(true);
			TogglePopulationLevels(true);
			ToggleDiplomacy(true);
		} else if (contractsToggle) {
			contractsAnchor.SetActive(false);
			contractsToggle = false;
		}
	}

	// Diplomacy
	public void ToggleDiplomacy(bool hide = false) {
		if (!diplomacyAwakeCall) {
			diplomacyAwakeCall = true;
			return;
		}
		if (!diplomacyToggle && !hide) {
			diplomacyAnchor.SetActive(true);
			diplomacyToggle = true;

			ToggleCityOverview(true);
			ToggleRoutes(true);
			ToggleMap(true);
			TogglePartyRequests(true);
			TogglePopulationLevels(true);
			ToggleContracts(true);
		} else if (diplomacyToggle) {
			diplomacyAnchor.SetActive(false);
			diplomacyToggleComp.value = false;
			diplomacyToggle = false;
		}
	}

	// cityOverview
	public void ToggleCityOverview (bool hide = false) {
		if (!cOAwakeCall) {
			cOAwakeCall = true;
			return;
		}
		if (!cOToggle && !hide) {
			cityOverviewAnchor.SetActive(true);
			cOToggle = true;

			ToggleRoutes(true);
			ToggleMap(true);
			TogglePopulationLevels(true);
			TogglePartyRequests(true);
			ToggleDiplomacy(true);
			ToggleContracts(true);
		} else if (cOToggle) {
			cityOverviewAnchor.SetActive(false);
			cityOverviewToggleComp.value = false;
			cOToggle = false;
		}
	}

	// Routes
	public void ToggleRoutes(bool hide = false) {
		if (!routesAwakeCall) {
			routesAwakeCall = true;
			return;
		}
		// Opening routes closes nearly every other window, clears the selection and switches the
		// map markers to transports. The map is closed first because its closing branch calls
		// MapController.ResetMarkers, which must not run after ShowMarkers.
		if (!routesToggle && !hide) {
			TutorialManager.HideTutorial();

			routesAnchor.SetActive(true);
			// This opening branch also sets the routes widget to true, which the other opening
			// branches leave alone.
			routesToggleComp.value = true;
			routesToggle = true;
			routesUI.Refresh();

			ToggleMap(true);
			MapController.ShowMarkers(MapType.Transports);
			TransportRoutes.RepositionMapMarkers();
			ToggleBuildings(true);
			ToggleCityOverview(true);
			ToggleHall(true);
			ToggleProfile(true);
			ToggleUnit(true);
			InputController.SelectedEntities.Clear();
			ToggleBuildingProfile(true);
			TogglePopulationLevels(true);
			TogglePartyRequests(true);
			ToggleDiplomacy(true);
			ToggleContracts(true);
		} else if (routesToggle) {
			// Closing resets the routes UI and the map markers before the anchor is deactivated.
			routesUI.Reset();
			MapController.ResetMarkers();
			routesAnchor.SetActive(false);
			routesToggleComp.value = false;
			routesToggle = false;
		}
	}

	// map
	public void ToggleMap(bool hide = false) {
		if (!mapAwakeCall) {
			mapAwakeCall = true;
			return;
		}
		if (!mapToggle && !hide) {
			mapAnchor.SetActive(true);
			mapToggle = true;

			ToggleBuildings(true);
			ToggleCityOverview(true);
			ToggleHall(true);
			ToggleProfile(true);
			InputController.SelectedEntities.Clear();
			ToggleBuildingProfile(true);
			ToggleRoutes(true);
			TogglePopulationLevels(true);
			TogglePartyRequests(true);
			ToggleDiplomacy(true);
			ToggleContracts(true);
			// Overview markers are shown last, after ToggleRoutes(true) above may have reset the
			// markers while closing routes.
			MapController.ShowMarkers(MapType.Overview);
		} else if (mapToggle) {
			MapController.ResetMarkers();
			mapAnchor.SetActive(false);
			mapToggleComp.value = false;
			mapToggle = false;
			// Clears the ShowMap event's Active flag whenever the map closes, whether from a
			// sibling hide or from OnStop_ShowMap.
			WorldEventHandler.ShowMap.Active = false;
		}
	}

	// Profile
	public void ToggleProfile(bool hide = false) {
		// An open hall is closed on every call, whatever hide is. The profile and unit windows
		// exclude each other, because opening either one calls the other's toggle with hide true.
		if (hallToggle) {
			ToggleHall(true);
		}
		if (!profileToggle && !hide) {
			ToggleRoutes(true);
			ToggleUnit(true);
			profileAnchor.SetActive(true);
			profileToggle = true;
		} else if (profileToggle) {
			profileAnchor.SetActive(false);
			profileToggle = false;
		}
	}

	// BuildingProfile
	public void ToggleBuildingProfile(bool hide = false) {
		if (hallToggle) {
			ToggleHall(true);
		}
		if (!buildingProfileToggle && !hide) {
			ToggleRoutes(true);
			buildingProfileAnchor.SetActive(true);
			buildingProfileToggle = true;
		} else if (buildingProfileToggle) {
			buildingProfileAnchor.SetActive(false);
			buildingProfileToggle = false;

			// Check if we can not getting the Building because we are chosing a building
			if(!WorldEventHandler.MoveCircle.Active)
				WorldEventHandler.SelectBuilding.Stop();
				
			if(!WorldEventHandler.MoveCircle.Active && buildingProfile != null)
				buildingProfile.Reset();
		}

		// isActive follows the hide argument, not buildingProfileToggle, and is set on every call
		// once the profile is cached.
		if (buildingProfile != null) {
			buildingProfile.isActive = !hide;
		}
	}

	// Hall
	public void ToggleHall(bool hide = false) {
		// The hall slides in and out through named animation clips instead of an anchor; closing
		// it also stops the SelectBuilding event.
		if (!hallToggle && !hide) {
			ToggleRoutes(true);
			hallAnimation.Play("Hall - Forward");
			hallToggle = true;
		} else if (hallToggle) {
			hallAnimation.Play("Hall - Back");
			hallToggle = false;
			WorldEventHandler.SelectBuilding.Stop();
		}
	}

	// Unit
	public void ToggleUnit(bool hide = false) {
		// The unit anchor is activated before ToggleProfile(true) runs; that call only closes the
		// profile and never calls back into ToggleUnit.
		if (!unitToggle && !hide) {
			unitAnchor.SetActive(true);
			ToggleRoutes(true);
			ToggleProfile(true);
			unitToggle = true;
		} else if (unitToggle) {
			unitAnchor.SetActive(false);
			unitToggle = false;
		}
	}

#endregion

	/////////////////
	// EVENTs!
	////////////

#region WorldEvents

	// Human Profile
	protected virtual bool CanStart_ShowCreatureProfile() {
		// Get Selected Creature or return false if there is none
		GameEntity sEntity = null;
		// Passes only when exactly one entity is selected and it is a Creature that CanSelect
		// allows; with two or more selected, sEntity stays null and the check fails.
		if (InputController.SelectedEntities.Count  == 1) {
			sEntity = InputController.SelectedEntities.First();
		}
		if (sEntity == null)
			return false;
		if(!(sEntity is Creature))
			return false;
		if (!sEntity.CanSelect())
			return false;

		return true;
	}
	protected virtual void OnStart_ShowCreatureProfile() {
		// Get Selected Creature
		GameEntity sEntity = null;
		if (InputController.SelectedEntities.Count  == 1) {
			sEntity = InputController.SelectedEntities.First();
		}
		if (sEntity != null) {
			// Only a Human is handled, so another Creature passes CanStart but leaves the window
			// and both events unchanged. ToggleProfile is called only while the profile is closed,
			// because a hide-false call on an open profile would close it.
			if (sEntity is Human) {
				// Get HumanProfile if not cached yet
				if (humanProfile == null) {
					humanProfile = profileAnimation.gameObject.GetComponent<HumanProfile>();
				}
			
				// Check if current Human is Selected Creature.
				if (sEntity != humanProfile.human) {
					// If not, set new Selected Creature
					humanProfile.SetHuman((Human)sEntity);
				}
				
				// Check if Profile is opend, otherwise fire ToggleProfile
				if (!profileToggle)
					ToggleProfile();

				// Disable ShowCreatureProfile & HideCreatureProfile and start Hide of BuildingProfile
				WorldEventHandler.HideCreatureProfile.Active = false;
				WorldEventHandler.ShowCreatureProfile.Active = false;
				WorldEventHandler.HideBuildingProfile.Start();
			}
		}
	}
	/// <summary>
	/// Fails only when exactly one Creature is selected; an empty or multiple selection, or a
	/// single non-creature, lets the profile hide.
	/// </summary>
	protected virtual bool CanStart_HideCreatureProfile () {
		// Get Selected Creature or return false if there is none
		GameEntity sEntity = null;
		if (InputController.SelectedEntities.Count  == 1) {
			sEntity = InputController.SelectedEntities.First();
		}
		if (sEntity != null && sEntity is Creature)
			return false;

		return true;
	}
	protected virtual void OnStart_HideCreatureProfile () {
		// Fire ToggleProfile and check if it is not active
		ToggleProfile(true);
		
		// Reset HumanProfile
		if (humanProfile != null)
			humanProfile.Reset();
		
		// Disable ShowCreatureProfile
		WorldEventHandler.ShowCreatureProfile.Active = false;
	}

	// Unit Profile
	protected virtual bool CanStart_ShowUnitProfile () {
		// Blocked while the cursor is over UI or an entity is being chosen. Any multiple selection
		// passes whatever its entity types, while a single selection must be a Unit.
		if (WorldEventHandler.InputCursorOverUI.Get())
			return false;
		if (WorldEventHandler.ChooseEntity.Active)
			return false;
		if (InputController.SelectedEntities.Count == 0)
			return false;

		if (InputController.SelectedEntities.Count == 1 && !(InputController.SelectedEntities.First() is Unit))
			return false;

		return true;
	}
	protected virtual void OnStart_ShowUnitProfile () {
		// Check if there is only one entity and get it if it is a Unit

		GameEntity sEntity = null;
		if (InputController.SelectedEntities.Count  == 1) {
			sEntity = InputController.SelectedEntities.First();
		}
		// A single Unit is shown directly, and for several entities the profile lists them
		// instead. A single non-Unit only deactivates both events below. ToggleUnit is called only
		// while the window is closed, since it would otherwise close it.
		if (sEntity != null) {
			if (sEntity is Unit) {
				UnitProfile.SetUnit((Unit)sEntity);
				
				// Check if Profile is opend, otherwise fire ToggleUnit
				if (!unitToggle)
					ToggleUnit();
			}
		} else if (InputController.SelectedEntities.Count > 1) {
			UnitProfile.ShowEntities();
			
			// Check if Profile is opend, otherwise fire ToggleUnit
			if (!unitToggle)
				ToggleUnit();
		}


		WorldEventHandler.HideUnitProfile.Active = false;
		WorldEventHandler.ShowUnitProfile.Active = false;
	}
	/// <summary>
	/// Fails only when exactly one Unit is selected, in addition to the same UI and ChooseEntity
	/// blocks.
	/// </summary>
	protected virtual bool CanStart_HideUnitProfile () {
		if (WorldEventHandler.InputCursorOverUI.Get())
			return false;
		if (WorldEventHandler.ChooseEntity.Active)
			return false;
		GameEntity sEntity = null;
		if (InputController.SelectedEntities.Count  == 1) {
			sEntity = InputController.SelectedEntities.First();
		}
		if (sEntity != null && sEntity is Unit)
			return false;

		return true;
	}
	protected virtual void OnStart_HideUnitProfile () {
		// Fire ToggleUnit and check if it is not active
		ToggleUnit(true);

		// Reset Unit in UnitProfile Component
		UnitProfile.UnsetUnit();
	}

	// Building Profile
	protected virtual bool CanStart_ShowBuildingProfile () {
		if (WorldEventHandler.SelectedBuilding.Get() == null)
			return false;

		return true;
	}
	protected virtual void OnStart_ShowBuildingProfile () {
		// Get Selected Building
		Building sBuilding = WorldEventHandler.SelectedBuilding.Get();
		// The building is reassigned only when it differs, and ToggleBuildingProfile is called
		// only while the profile is closed, since a hide-false call on an open profile would close
		// it.
		if (sBuilding != null) {
			// Get BuildingProfileUI if not cached yet
			if (buildingProfile == null) {
				// Cached on first show; Update and the circle handlers skip the building profile
				// until then.
				buildingProfile = buildingProfileAnimation.gameObject.GetComponent<BuildingProfileUI>();
			}
		
			// Check if buildingProfile is not current selected building.
			if (buildingProfile.currentBuilding != sBuilding) {
				// If not, call SetBuilding on it.
				buildingProfile.SetBuilding(sBuilding);
			}
			
			// Check if BuildingProfileToggle is not toggled and call it
			if (!buildingProfileToggle)
				ToggleBuildingProfile();
			
			// Disable Show and Hide Events
			WorldEventHandler.HideBuildingProfile.Active = false;
			WorldEventHandler.ShowBuildingProfile.Active = false;
		}
	}
	protected virtual bool CanStart_HideBuildingProfile () {
		if (WorldEventHandler.InputCursorOverUI.Get())
			return false;
		if (WorldEventHandler.ChooseEntity.Active)
			return false;
		if (WorldEventHandler.SelectedBuilding.Get() != null)
			return false;

		return true;
	}
	protected virtual void OnStart_HideBuildingProfile () {
		// Fire ToggleBuildingProfile and check if it is not active
		ToggleHall(true);
		// The hall is closed explicitly first, although ToggleBuildingProfile would also close an
		// open hall.
		ToggleBuildingProfile(true);
	}

	// Hide Information Event
	protected virtual bool CanStart_HideInfo () {
		if (WorldEventHandler.InputCursorOverUI.Get())
			return false;
		if (WorldEventHandler.ChooseEntity.Active)
			return false;
		return true;
	}
	/// <summary>
	/// Public entry that runs the HideInfo check and its handler directly.
	/// </summary>
	public void TryHideInfo () {
		if (CanStart_HideInfo()) {
			OnStart_HideInfo();
		}
	}
	protected virtual void OnStart_HideInfo () {
		// Widget values are cleared before the hide calls; each closing branch clears its own
		// widget too, but only when its window was open.
		cityOverviewToggleComp.value = false;
		routesToggleComp.value = false;
		mapToggleComp.value = false;
		popLevelsToggleComp.value = false;

		ToggleMap(true);
		TogglePopulationLevels(true);
		ToggleCityOverview(true);
		ToggleRoutes(true);
		TogglePartyRequests(true);
		ToggleDiplomacy(true);
		ToggleContracts(true);
	}

	// Map Windows Toggle
	protected virtual bool CanStart_ShowMap () {
		// Blocked while an NGUI input field has focus, while the game is paused, or when the map
		// is already open.
		if (UICamera.inputHasFocus)
			return false;
		if (WorldEventHandler.PauseGame.Active)
			return false;
		if (mapToggle)
			return false;
		return true;
	}
	protected virtual void OnStart_ShowMap () {
		// Sets only the map button's widget value; ToggleMap is not called here.
		mapToggleComp.value = true;
	}
	protected virtual bool CanStop_ShowMap () {
		if (!mapToggle)
			return false;
		return true;
	}
	protected virtual void OnStop_ShowMap () {
		ToggleMap(true);
	}

	// Show Population Levels Info Event
	protected virtual bool CanStart_ShowPopulationInfo () {
		if (popLevelsToggle) 
			return false;
		return true;
	}
	protected virtual void OnStart_ShowPopulationInfo () {
		popLevelsToggleComp.value = true;
	}
	
	// Move Circle
	protected virtual void OnStart_MoveCircle () {
		// Closes every profile-type window. ToggleBuildingProfile runs last and, if MoveCircle is
		// already active, keeps the building and the SelectBuilding event.
		ToggleProfile(true);
		ToggleHall(true);
		ToggleUnit(true);
		ToggleBuildingProfile(true);
	}
	protected virtual bool CanStop_MoveCircle () {
		// Stops only when the current screen input equals the cancel vector.
		if (WorldEventHandler.InputScreenVector.Get() != WorldEventHandler.InputCancelVector.Get())
			return false;
		return true;
	}
	protected virtual void OnStop_MoveCircle () {
		// A human profile with a circle takes precedence: its radius move is aborted and
		// ToggleProfile(false) flips the profile, which reopens it after OnStart_MoveCircle closed
		// it. The building profile is then left alone.
		if (humanProfile != null && humanProfile.circle != null) {
			humanProfile.AbortRadiusMoving();
			ToggleProfile(false);
			return;
		}

		if (buildingProfile != null) {
			buildingProfile.StopCircleMoving();
		}
	}


	// Set Circle
	protected virtual void OnStart_SetCircle () {
		// Both profiles commit their circle first, then MoveCircle is stopped and SetCircle
		// deactivated.
		if (buildingProfile != null) {
			buildingProfile.UpdateCircle();
		}
		if (humanProfile != null) {
			humanProfile.UpdateCircle();
		}
		WorldEventHandler.MoveCircle.Stop();
		WorldEventHandler.SetCircle.Active = false;
	}
	
#endregion

} // END CLASS
