/*
 * Drives the profile panel for one selected human. SetHuman binds the panel to a human, then
 * Update keeps it in step every frame. The panel splits into a hired layout and an unhired layout.
 * It shows the human's weapon, vital attributes and need icons, plus condition icons spawned from
 * the "Gui" pool. The patrol-area circle is moved in three steps: SetRadius starts the drag,
 * UpdateMovingCircle makes the circle follow the cursor, and UpdateCircle commits the spot to the
 * human's JobPosition. AbortRadiusMoving undoes the drag instead. Reset clears the binding so the
 * panel can be reused for another human.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using I2.Loc;
using PathologicalGames;

public class HumanProfile : MonoBehaviour {
	#region fields
	public GameObject hiredUI;
	public GameObject unhiredUI;

	public GameObject hiredRifleGO;
	public GameObject hiredColtGO;
	public GameObject hiredFistGO;

	public GameObject unhiredRifleGO;
	public GameObject unhiredColtGO;
	public GameObject unhiredFistGO;

	public GameObject chooseWeaponBGRoot;
	public UIButton chooseFistRoot;
	public UIButton chooseColtRoot;
	public UIButton chooseRifleRoot;
	public GameObject chooseFistArrowRoot;
	public GameObject chooseColtArrowRoot;
	public GameObject chooseRifleArrowRoot;
	public GameObject contractPaperGO;
	public UILabel contractLabel;
	public GameObject wantedPaperGO;
	public GameObject wantedPaperClaimed;
	public GUILocTooltip wantedPaperTooltip;
	public UILabel wantedLabel;
	public UILabel nameLabel;
	public UIInput nameInput;
	public UILabel professionLabel;
	public GameObject upgradeArrow;
	
	public ProfileGenerator profileGenerator;
	
	public UISprite healthBarSprite;
	public GUILocTooltip healtBarTooltip;
	public RoundButton hungerButton;
	public RoundButton thirstButton;
	public RoundButton religionButton;
	public UIScrollBar moodScrollbar;
	public GUILocTooltip moodTooltip;
	public UIGrid needsGrid;
	public GameObject hireButton;
	public GameObject fireButton;
	public GameObject patrolAreaBtn;
	public GameObject startMovingButton;
	public GameObject stopMovingButton;
	public GameObject offensiveButton;
	public GameObject defensiveButton;
	public GameObject hireUnmountHorse;
	public Animation moodArrowAnimation;
	public GameObject upgradeBtn;
	
	public UIPopupList jobPopupList; 
	public GameObject jobListGO; 
	
	public Human human;
	/// <summary>
	/// Pooled icons for the population's needs, built in SetHuman; Update matches them to
	/// human.needsList by name and id.
	/// </summary>
	private List<RoundButton> needButtons = new List<RoundButton>();
	private AttributeValue health;
	private AttributeValue hunger;
	private AttributeValue thirst;
	private AttributeValue mood;
	private AttributeValue religion;
	/// <summary>
	/// Condition icons, each null while hidden; the Add and Remove methods keep each field in step
	/// with whether its icon is spawned.
	/// </summary>
	private RoundButton homelessButton;
	private RoundButton religionBuildingButton;
	private RoundButton crimeButton;
	private RoundButton injuredButton;
	private RoundButton scaredButton;
	private RoundButton sickButton;
	#endregion

	/// <summary>
	/// Patrol-area circle taken from LightCircleManager; it is removed again in Reset,
	/// ResetWorkArea or an aborted drag.
	/// </summary>
	public LightCircle circle;
	/// <summary>
	/// Where the circle stood when the current drag began, so AbortRadiusMoving can put it back.
	/// </summary>
	private Vector3 oldPosition;
	private Vector3 movePosition;
	/// <summary>
	/// True between SetRadius and either UpdateCircle or AbortRadiusMoving; while true, a commit or
	/// abort is pending.
	/// </summary>
	private bool circleMoving;

	/// <summary>
	/// Population the panel was built for; when it changes, Update rebuilds the panel through
	/// SetHuman.
	/// </summary>
	private PopulationType lastPopulation;
	/// <summary>
	/// The human's slot in its job building, or null when it has no job building.
	/// </summary>
	private HumanJob jobSlot;

	/// <summary>
	/// Despawns pooled icons and drops the human, so a later SetHuman starts from an empty grid and
	/// a closed weapon menu.
	/// </summary>
	public void Reset() {
		ClearNeedButtons();
		RemoveHomelessButton();
		RemoveCrimeButton();
		RemoveInjuredButton();
		RemoveSickButton();

		human = null;
		jobSlot = null;
		nameInput.value = string.Empty;

		HideChooseWeapon();

		fireButton.SetActive(false);

		if(circle != null) LightCircleManager.RemoveCircle(circle);
		circle = null;
	}

	/// <summary>
	/// A circle is created here only if none exists yet; a drag starts only for a left-button
	/// press.
	/// </summary>
	public void SetRadius() {
		if(circle == null) circle = LightCircleManager.AddCircle(human.JobPosition, human.HumanType.patrolRadius, 0);
		
		if(UICamera.currentTouchID == -1){//-1 = left mouse button
			// Remember the start position before moving, so the drag can be undone.
			oldPosition = circle.transform.position;
			circleMoving = true;
			WorldEventHandler.Instance.MoveCircle.TryStart(true);
		}
	}
	
	/// <summary>
	/// A zero JobPosition means no patrol area is set; SetHuman and AbortRadiusMoving both check
	/// for this value.
	/// </summary>
	public void ResetWorkArea() {
		human.JobPosition = Vector3.zero;

		if(circle != null) LightCircleManager.RemoveCircle(circle);
		circle = null;
	}
	
	/// <summary>
	/// A right click clears the work area instead of moving it.
	/// </summary>
	public void OnClick() {
		if(UICamera.currentTouchID == -2){//-2 right mouse button
			ResetWorkArea();
		}
	}
	
	/// <summary>
	/// Called while the drag runs: the circle follows the point under the cursor, held at a fixed
	/// height of 10.
	/// </summary>
	public void UpdateMovingCircle() {
		if(human == null) { return; }

		if(WorldEventHandler.Instance.MoveCircle.Active && circle != null) {
			movePosition = WorldEventHandler.Instance.InputSurfaceVector.Get();
			movePosition.y = 10f;
			circle.transform.position = movePosition;
		}
	}
	
	/// <summary>
	/// Commits the drag: the cursor point, at the same height of 10, becomes the human's
	/// JobPosition, and the pending flag is cleared.
	/// </summary>
	public void UpdateCircle() {
		if(circleMoving){
			if(human != null) {
				movePosition = WorldEventHandler.Instance.InputSurfaceVector.Get();
				movePosition.y = 10f;
				human.JobPosition = movePosition;
			}
			circleMoving = false;
		}
	}
	
	/// <summary>
	/// Restores the circle's old spot; if the human never had a work area, the temporary circle is
	/// removed instead.
	/// </summary>
	public void AbortRadiusMoving() {
		if(circleMoving){
			circle.transform.position = oldPosition;
			circleMoving = false;
			if( circle != null && human.JobPosition == Vector3.zero){
				LightCircleManager.RemoveCircle(circle);
				circle = null;
			}
		}
	}

	/// <summary>
	/// The circle index is the slot's position in the building's jobs array, or 0 without a slot.
	/// Array.IndexOf gives -1 when the slot is not in the array. An existing circle is moved and
	/// resized rather than created again.
	/// </summary>
	private void AddCircle() {
		if(circle == null) {
			int circleIndex = jobSlot == null ? 0 : Array.IndexOf(human.jobBuilding.jobs,jobSlot);
			bool circleEmpty = jobSlot != null && jobSlot.empty == true;
			circle = LightCircleManager.AddCircle(human.JobPosition, human.HumanType.patrolRadius, circleIndex, circleEmpty);
		} else {
			circle.transform.position = human.JobPosition;
			circle.SetRadius(human.HumanType.patrolRadius,0);
			circle.SetEmpty(jobSlot != null && jobSlot.empty == true);
		}
	}
	
	/// <summary>
	/// Copies the text of the input that fired the event into the human's name on every change.
	/// </summary>
	public void ChangeHumanName() {
		if(human == null) {
			return;
		}
		
		human.humanName = UIInput.current.value;
	}
	
	/// <summary>
	/// On submit, store the name and then deselect the input, so Update starts refreshing the name
	/// label again.
	/// </summary>
	public void ChangeHumanSubmit() {
		if(human == null) {
			return;
		}
		
		ChangeHumanName();
		UIInput.current.isSelected = false;
	}

	/// <summary>
	/// Runs every frame while a human is bound. The human is dropped when the game is not started
	/// or the human was despawned.
	/// </summary>
	private void Update() {
		if(human== null) { return; }

		if(!GameManager.GameStarted || human.IsDespawned == true) {
			human = null;
			return;
		}
		if(human.hired) {
			hiredUI.SetActive(true);
			unhiredUI.SetActive(false);
		} else {
			hiredUI.SetActive(false);
			unhiredUI.SetActive(true);
		}
				
		// Unhired humans show a different paper by type: Indians show no paper, bandits the wanted
		// paper, gunslingers the contract paper.
		if(!human.hired) {
			upgradeArrow.SetActive(false);
			if(human is Indian) {
				hireButton.SetActive(false);
				fireButton.SetActive(false);
				contractPaperGO.SetActive(false);
				wantedPaperGO.SetActive(false);
			} else if(human.Job == JobType.Bandit) {
				hireButton.SetActive(false);
				fireButton.SetActive(false);
				contractPaperGO.SetActive(false);
				wantedPaperGO.SetActive(true);
				if(human.bountyCollected) {
					wantedPaperClaimed.SetActive(true);
					wantedPaperTooltip.topic = ScriptLocalization.Get("menu/arrest_bandit_collected");
				} else {
					wantedPaperClaimed.SetActive(false);
					wantedPaperTooltip.topic = ScriptLocalization.Get("menu/arrest_bandit");
				}
				// The bounty comes from the wantedLevels table indexed by the human's wantedLevel.
				// It is formatted with group separators, e.g. 1500 gives "$ 1,500" in an English
				// culture.
				wantedLabel.text = "$ " +GameManager.Instance.wantedLevels[human.wantedLevel].bounty.ToString("N0");
			} else if(human.Job == JobType.Gunslinger) {
				// The contract is offered only while the gunslinger is alive and not leaving town.
				if(!human.leavesTown && !human.leavesTownRunning && !human.IsDead) {
					contractPaperGO.SetActive(true);
				} else {
					contractPaperGO.SetActive(false);
				}
				wantedPaperGO.SetActive(false);
				contractLabel.text = "$ "+human.HumanType.defaultSalary.ToString("N0");
			}
		} else {
			upgradeArrow.SetActive(true);
			if(human.isPlayerControlled.Value && !GamePinTip.IsOpen("startai")) {
				GamePinTip.Add("startai", startMovingButton, ScriptLocalization.Get("menu/start_ai_tip"), new Vector3(0f,-0.04f,0f), UIWidget.Pivot.Right, true);
			}

			// The population changed, so the need icons, labels and dropdown are rebuilt through
			// SetHuman. The rest of this frame is skipped.
			if(lastPopulation != human.PopulationType) {
				SetHuman(human);
				return;
			}

			// The label is refreshed only while no input has focus, so it does not change under
			// the player while they type a new name.
			if(UIInput.selection == null) {
				nameLabel.text = human.humanName;
				nameLabel.text += " (" + human.Population.TranslatedName +")";
			}

			// The buttons on the bottom row stand 50 units apart. Riding moves the fire button one
			// step left, from -15 to -65.
			if(human.Job == JobType.Gunslinger) {
				if(human.isOnHorse) {
					fireButton.transform.localPosition = new Vector3(-65f,-267f, 0f);
				} else {
					fireButton.transform.localPosition = new Vector3(-15f,-267f, 0f);
				}
				fireButton.SetActive(true);
			} else {
				fireButton.SetActive(false);
			}

			// The patrol button goes one step further left for each button beside it. For a
			// gunslinger on a horse it sits at -115, two steps past the riding fire button's -65.
			if(human.HumanType.patrolRadius != 0f) {
				if(human.Job == JobType.Gunslinger) {
					if(human.isOnHorse) {
						patrolAreaBtn.transform.localPosition = new Vector3(-115f,-267f, 0f);
					} else {
						patrolAreaBtn.transform.localPosition = new Vector3(-65f,-267f, 0f);
					}
				} else {
					if(human.isOnHorse) {
						patrolAreaBtn.transform.localPosition = new Vector3(-65f,-267f, 0f);
					} else {
						patrolAreaBtn.transform.localPosition = new Vector3(-15f,-267f, 0f);
					}
				}
				patrolAreaBtn.SetActive(true);
			} else {
				patrolAreaBtn.SetActive(false);
			}

			UpdateChoosenWeapon();

			// A mood of exactly 1 hides the arrow. Otherwise noMalus picks the right arrow and its
			// absence the left one; an animation is started only when it is not already playing,
			// so it is not restarted every frame.
			if(human.Mood != 1) {
				moodArrowAnimation.gameObject.SetActive(true);
				if(human.noMalus && ! moodArrowAnimation.IsPlaying("moodarrow_right")) {
					moodArrowAnimation.Play("moodarrow_right");
				} else if(!human.noMalus && ! moodArrowAnimation.IsPlaying("moodarrow_left")) {
					moodArrowAnimation.Play("moodarrow_left");
				}
			} else {
				if(moodArrowAnimation.isPlaying) {
					moodArrowAnimation.Stop();
				}
				moodArrowAnimation.gameObject.SetActive(false);
			}

			if(human.CanUpgrade) {
				upgradeBtn.SetActive(true);
			}else{
				upgradeBtn.SetActive(false);
			}
		}
		
		// Attribute values are read as fractions from 0 to 1 and shown out of 100. For example,
		// health 0.734 gives "73/100" with format F0.
		healthBarSprite.fillAmount = health.Value;
		healtBarTooltip.topic = ScriptLocalization.Get("human/attributes/health") + " " + (health.Value*100f).ToString("F0") + "/100";
		hungerButton.Value = hunger.Value;
		thirstButton.Value = thirst.Value;
		religionButton.Value = religion.Value;
		moodScrollbar.value = mood.Value;
		moodTooltip.topic = ScriptLocalization.Get("human/attributes/mood") + " " +(mood.Value*100f).ToString("F0") + "/100";
		// Each need value is copied to the icon whose id equals the need's name; needs without an
		// icon are left out.
		for(int i=0;i<human.needsList.Count;i++) {
			for(int j=0;j<needButtons.Count;j++) {
				if(human.needsList[i].name == needButtons[j].id) {
					needButtons[j].Value = human.needsList[i].Value;
					break;
				}
			}
		}

		SetWeapon(human);

		// Crime icons follow the town hall's crime against the global threshold; without a hall,
		// the icon is neither added nor removed.
		if(crimeButton != null && human.HumanHall!=null && human.HumanHall.Crime < GameManager.Instance.crimeAffectsHumansAt) {
			RemoveCrimeButton();
		} else  {
			if(crimeButton == null && human.HumanHall!=null && human.HumanHall.Crime>=GameManager.Instance.crimeAffectsHumansAt) {
				AddCrimeButton();
			}
		}

		// The homeless icon shows only for hired humans who are homeless.
		if( homelessButton != null && ( human.IsHomeless == false || human.hired == false )) {
			RemoveHomelessButton();
		} else if( homelessButton == null && human.hired == true && human.IsHomeless == true ) {
			AddHomelessButton();
		}

		if( religionBuildingButton != null && (human.ReligionBuildingsPresent == true || human.hired == false) ) {
			RemoveReligionBuildingButton();
		} else if(religionBuildingButton == null && human.hired == true && human.ReligionBuildingsPresent == false && human.Population.religionBuildings.Length > 0) {
			AddReligionBuildingButton();
		}

		// A disease hides the injured icon, so the sick icon is shown in its place.
		if(human.Injured == true && human.disease == HumanDiseaseType.None && injuredButton == null) {
			AddInjuredButton();
		} else if( human.Injured == false || human.disease != HumanDiseaseType.None) {
			if(injuredButton != null) {
				RemoveInjuredButton();
			}
		}

		if(human.scaredEntity != null && scaredButton == null) {
			AddScaredButton();
		} else if(human.scaredEntity == null && scaredButton != null) {
			RemoveScaredButton();
		}

		if(human.disease != HumanDiseaseType.None && sickButton == null) {
			AddSickButton();
		} else if( human.disease == HumanDiseaseType.None && sickButton != null) {
			RemoveSickButton();
		}

		// Only one of each button pair is active. Start AI shows while the player controls the
		// human; defensive shows while that is the stance; unmount shows while riding.
		if(human.isPlayerControlled.Value) {
			startMovingButton.SetActive(true);
			stopMovingButton.SetActive(false);
		} else {
			startMovingButton.SetActive(false);
			stopMovingButton.SetActive(true);
		}

		if(human.stance == HumanStance.Defensive) {
			defensiveButton.SetActive(true);
			offensiveButton.SetActive(false);
		} else {
			defensiveButton.SetActive(false);
			offensiveButton.SetActive(true);
		}

		if(human.isOnHorse) { 
			hireUnmountHorse.SetActive(true);
		} else {
			hireUnmountHorse.SetActive(false);
		}
	}
	
	/// <summary>
	/// Binds the panel to h and rebuilds everything that depends on the human's type, population or
	/// job. Update relies on the attribute fields set here, so it must run before the first Update
	/// with a human bound.
	/// </summary>
	public void SetHuman(Human h) {
		human = h;

		jobSlot = null;
		if(human.jobBuilding!=null){
			jobSlot = human.jobBuilding.GetJobByHuman(human);
		}


		nameInput.value = string.Empty;
		HideChooseWeapon();
		lastPopulation = human.PopulationType;
			
		// The circle is created only when the type patrols and a work area is already set.
		if(human.HumanType.patrolRadius != 0f && human.JobPosition != Vector3.zero) {
			AddCircle();
		}
		
		if(human.hired) {
			hiredUI.SetActive(true);
			unhiredUI.SetActive(false);
		} else {
			hiredUI.SetActive(false);
			unhiredUI.SetActive(true);
			contractPaperGO.SetActive(false);
			wantedPaperGO.SetActive(false);
		}

		if(human.HumanType.canChangeJob && !human.IsDead && !human.IsDespawned) {
			jobListGO.SetActive(true);
		} else {
			jobListGO.SetActive(false);
		}

		profileGenerator.SetHuman(human);
		SetWeapon(human);

		// The dropdown lists every type shown in the dropdown except the current job, sorted by
		// translated name. Each entry is written as "<job number>;<name>" so that OnJobPopupChange
		// can read the number back.
		jobPopupList.Clear();

		foreach(HumanType ht in GameCreatures.gc.humanTypes.OrderBy(x => x.TranslatedName).ToArray()) {
			if(ht.showInDropDown && ht.jobType != human.Job) {
				jobPopupList.AddItem((int)ht.jobType + ";" + ht.TranslatedName);
			}
		}
		if(!human.hired) {
			if(human.Job == JobType.Bandit) {
				contractPaperGO.SetActive(false);
				wantedPaperGO.SetActive(true);
				wantedLabel.text = "$ " +GameManager.Instance.wantedLevels[human.wantedLevel].bounty.ToString("N0");
			} else if(human.Job == JobType.Gunslinger) {
				// Unlike Update, this sets contract visibility from the leaving flags in the
				// opposite way. Update overrides it from the next frame.
				if(human.leavesTown && human.leavesTownRunning) {
					contractPaperGO.SetActive(true);
				} else {
					contractPaperGO.SetActive(false);
				}
				if(human.hired) {
					fireButton.SetActive(true);
				} else {
					fireButton.SetActive(false);
				}
				wantedPaperGO.SetActive(false);
				contractLabel.text = "$ "+human.HumanType.defaultSalary.ToString("N0");
			}
		}
		
		// Cached attribute objects; Update reads their values each frame without looking them up
		// again.
		health = human.GetAttribute("health");
		hunger = human.GetAttribute("hunger");
		thirst = human.GetAttribute("thirst");
		religion = human.GetAttribute("religion");
		mood = human.GetAttribute("mood");

		moodTooltip.description = ScriptLocalization.Get("human/attributes/mood_desc");
		hungerButton.title = ScriptLocalization.Get("human/attributes/hunger");
		hungerButton.description = ScriptLocalization.Get("human/attributes/hunger_desc");
		thirstButton.title = ScriptLocalization.Get("human/attributes/thirst");
		thirstButton.description = ScriptLocalization.Get("human/attributes/thirst_desc");
		religionButton.title = ScriptLocalization.Get("human/attributes/religion");
		religionButton.description = ScriptLocalization.Get("human/attributes/religion_desc");

		nameLabel.text = human.humanName;

		if(human.hired) {
				nameLabel.text += " (" + human.Population.TranslatedName +")";
		}
		
		// The profession text key is the lower-case job enum name. Bandits whose event is a theft
		// or a money theft use the thief title instead.
		professionLabel.text = ScriptLocalization.Get("human/professions/" + human.Job.ToString().ToLower());
		if(human.Job== JobType.Bandit) {
			if(human.banditType == BanditEventType.Theft || human.banditType == BanditEventType.MoneyTheft) {
				professionLabel.text = ScriptLocalization.Get("human/professions/thief");
			}
		}

		// Icons from the previous human go back to the pool before the needs of this population
		// are spawned.
		ClearNeedButtons();

		for(int i=0;i<human.Population.needs.Length;i++) {
			// Needs marked for settled humans only are left out while the human is homeless.
			if( human.Population.needs[i].onlyUseIfSettled && human.IsHomeless) {
				continue;
			}

			Transform t = PoolManager.Pools["Gui"].Spawn("RoundIcon",needsGrid.transform);
			// Names such as "02_<need>" begin with 0. If the grid sorts by name, they come before
			// the condition icons, whose names begin with 10 to 13.
			t.name = "0" + i + "_" +human.Population.needs[i].name;
			t.localScale = Vector3.one;
			t.localPosition = Vector3.zero;
			RoundButton rb = t.GetComponent<RoundButton>();

			string iconSprite = string.Empty;
			string title = string.Empty;

			// Resource needs use their small icon, or the need-specific small icon when one is
			// set. Building needs use the building's small icon and title.
			if(human.Population.needs[i] is ResourceType) {
				ResourceType resource =(ResourceType)human.Population.needs[i];
				iconSprite = resource.SpriteIconSmall;
				if(resource.iconNeedSmall != null) {
					iconSprite = resource.SpriteIconNeedSmall;
				}
				title = resource.TranslatedName;
			} else if(human.Population.needs[i] is BuildingType) {
				BuildingType building =(BuildingType)human.Population.needs[i];
				iconSprite = building.SpriteIconSmall;
				title = building.TranslatedTitle;
			}

			rb.id = human.Population.needs[i].name;
			rb.title = title;
			rb.description = string.Empty;
			
			rb.blinkIconSprites.Clear();
			
			rb.SetIcon(iconSprite);
			
			needButtons.Add(rb);
		}

		if(human.IsHomeless) {
			AddHomelessButton();
		}

		if(human.hired && human.isPlayerControlled.Value) {
			GamePinTip.Add("startai", startMovingButton, ScriptLocalization.Get("menu/start_ai_tip"), new Vector3(0f,-0.04f,0f), UIWidget.Pivot.Right, true);
		}

		if(human.HumanHall!=null && human.HumanHall.Crime >= GameManager.Instance.crimeAffectsHumansAt) {
			AddCrimeButton();
		}

		// These condition icons are cleared here. Update adds back the ones that still apply on
		// the next frame.
		RemoveReligionBuildingButton();
		RemoveInjuredButton();
		RemoveScaredButton();
		RemoveSickButton();

		// The grid is laid out now and also marked to lay out again, after the spawned icons
		// settle.
		needsGrid.Reposition();
		needsGrid.repositionNow = true;
	}

	public void Upgrade() {
		human.Upgrade();
	}

	/// <summary>
	/// The button states are set at once; Update then keeps the fire button in step, showing it
	/// only for gunslingers.
	/// </summary>
	public void Hire() {
		human.Hire();
		hireButton.SetActive(false);
		fireButton.SetActive(true);
	}
	
	public void Fire() {
		human.FireOutOfTown();
		fireButton.SetActive(false);
		contractPaperGO.SetActive(false);
	}

	public void Follow() {
		WorldEventHandler.Instance.LockedOnEntity.Set(true);
	}

	public void StanceOffensive() {
		human.SetStance(HumanStance.Offensive);
	}

	public void StanceDefensive() {
		human.SetStance(HumanStance.Defensive);
	}

	public void StartAI() {
		human.SetPlayerControlled(false);
	}

	/// <summary>
	/// Both stop handlers do nothing while the human is raging. They hand control to the player and
	/// differ only in the flag passed to human.StopMoving.
	/// </summary>
	public void StopAI() {
		if(human.IsRaging) {
			return;
		}

		human.SetPlayerControlled(true);
		human.StopMoving(true);
	}

	public void StopMoving() {
		if(human.IsRaging) {
			return;
		}

		human.SetPlayerControlled(true);
		human.StopMoving(false);
	}

	public void UnmountHorse() {
		human.Action(PlayerAction.UnmountHorse, false, 0);
	}

	/// <summary>
	/// Only types that can drop a weapon get the weapon choice menu; every Choose handler repeats
	/// this check.
	/// </summary>
	public void ShowWeapons() {
		if(!human.HumanType.CanDropWeapon) { return; }

		ShowChooseWeapon();
	}

	/// <summary>
	/// After the menu closes, the fist button stays visible but disabled while the human is still
	/// armed, marking the pending unequip.
	/// </summary>
	public void ChooseFist() {
		if(!human.HumanType.CanDropWeapon) { return; }

		HideChooseWeapon();
		human.UnequipWeapon();
		if(human.IsArmed) {
			chooseFistRoot.gameObject.SetActive(true);
			chooseFistRoot.enabled = false;
		}
	}

	/// <summary>
	/// Any rifle search is cancelled before a Colt search starts. The Colt button stays visible but
	/// disabled as a marker of the pending choice.
	/// </summary>
	public void ChooseColt() {
		if(!human.HumanType.CanDropWeapon) { return; }

		HideChooseWeapon();
		human.FindWinchester(false);
		human.FindColt(true);
		chooseColtRoot.gameObject.SetActive(true);
		chooseColtRoot.enabled = false;
	}

	/// <summary>
	/// Mirror of ChooseColt: the Colt search is cancelled and a rifle search started.
	/// </summary>
	public void ChooseRifle() {
		if(!human.HumanType.CanDropWeapon) { return; }

		HideChooseWeapon();
		human.FindColt(false);
		human.FindWinchester(true);
		chooseRifleRoot.gameObject.SetActive(true);
		chooseRifleRoot.enabled = false;
	}

	/// <summary>
	/// The job number is the text before ';' in the selected entry, e.g. "3;&lt;name&gt;" gives job
	/// type 3.
	/// </summary>
	public void OnJobPopupChange() {
		JobType type = (JobType)int.Parse(UIPopupList.current.value.Split(';')[0]);

		human.ChangeJob(type);
		professionLabel.text = ScriptLocalization.Get("human/professions/" + human.Job.ToString().ToLower());
	}

	/// <summary>
	/// Hides the menu background and all three choices with their arrows.
	/// </summary>
	private void HideChooseWeapon() {
		chooseWeaponBGRoot.SetActive(false);
		
		chooseColtRoot.gameObject.SetActive(false);
		chooseColtArrowRoot.SetActive(false);
		
		chooseRifleRoot.gameObject.SetActive(false);
		chooseRifleArrowRoot.SetActive(false);
		
		chooseFistRoot.gameObject.SetActive(false);
		chooseFistArrowRoot.SetActive(false);
	}

	/// <summary>
	/// Shows all three choices enabled; arrows stay hidden until UpdateChoosenWeapon shows one for
	/// a pending search.
	/// </summary>
	private void ShowChooseWeapon() {
		chooseWeaponBGRoot.SetActive(true);
		
		chooseColtRoot.gameObject.SetActive(true);
		chooseColtRoot.enabled = true;
		
		chooseRifleRoot.gameObject.SetActive(true);
		chooseRifleRoot.enabled = true;
		
		chooseFistRoot.gameObject.SetActive(true);
		chooseFistRoot.enabled = true;
	}

	/// <summary>
	/// First hides the choice matching the weapon already held, then shows the choice and arrow for
	/// a pending Colt, rifle or unequip, checked in that order.
	/// </summary>
	private void UpdateChoosenWeapon() {
		if(human.HasColt) {
			chooseColtRoot.gameObject.SetActive(false);
			chooseColtArrowRoot.SetActive(false);
		} else if(human.HasRifle) {
			chooseRifleRoot.gameObject.SetActive(false);
			chooseRifleArrowRoot.SetActive(false);
		} else {
			if(!human.TryUnequip && !human.IsArmed) {
				chooseFistRoot.gameObject.SetActive(false);
				chooseFistArrowRoot.SetActive(false);
			}
		}
		
		if(human.IsLookingForColt){
			chooseColtRoot.gameObject.SetActive(true);
			chooseColtArrowRoot.SetActive(true);
		}else if(human.IsLookingForRifle){
			chooseRifleRoot.gameObject.SetActive(true);
			chooseRifleArrowRoot.SetActive(true);
		}else if(human.TryUnequip){
			chooseFistRoot.gameObject.SetActive(true);
			chooseFistArrowRoot.SetActive(true);
		}
	}

	/// <summary>
	/// Returns every need icon to the "Gui" pool and empties the list, so no icon is spawned twice
	/// across rebinds.
	/// </summary>
	private void ClearNeedButtons() {
		for(int i=0; i < needButtons.Count; i++) {
			PoolManager.Pools["Gui"].Despawn(needButtons[i].transform);
		}
		needButtons.Clear();
		
		needsGrid.Reposition();
		needsGrid.repositionNow = true;
	}

	/// <summary>
	/// Any existing icon is removed first, so at most one homeless icon exists.
	/// </summary>
	private void AddHomelessButton() {
		RemoveHomelessButton();

		Transform t = PoolManager.Pools["Gui"].Spawn("RoundIcon",needsGrid.transform);
		t.name = "10_homeless";
		t.localScale = Vector3.one;
		t.localPosition = Vector3.zero;
		RoundButton rb = t.GetComponent<RoundButton>();

		string homeBuildingTitle = string.Empty;
		// Home building titles are joined by commas with no trailing comma. Two buildings A and B
		// give "(A,B)".
		for(int i = 0; i < human.Population.homeBuildings.Length; i++) {
			if(i < human.Population.homeBuildings.Length-1) {
				homeBuildingTitle += human.Population.homeBuildings[i].TranslatedTitle +",";
			} else {
				homeBuildingTitle += human.Population.homeBuildings[i].TranslatedTitle;
			}
		}

		rb.title = ScriptLocalization.Get("human/homeless") + " ("+homeBuildingTitle+")";
		rb.description = ScriptLocalization.Get("human/homeless_desc");
		
		rb.blinkIconSprites.Clear();

		// With more than one home building, the icon blinks between all of their icons; the first
		// building's icon is the base icon. The same layout is used for the religion icon below.
		if(human.Population.homeBuildings.Length > 1) {
			for(int i = 0; i < human.Population.homeBuildings.Length; i++) {
				rb.blinkIconSprites.Add(human.Population.homeBuildings[i].SpriteIconSmall);
			}
		}

		rb.SetIcon(human.Population.homeBuildings[0].SpriteIconSmall);
		// Every condition icon uses this same fixed value and a full fill.
		rb.Value = -0.9f;
		rb.SetFillAmount(1f);

		homelessButton = rb;
		needsGrid.Reposition();
	}

	/// <summary>
	/// The grid is laid out again only when an icon was actually removed. The other Remove methods
	/// below follow the same pattern.
	/// </summary>
	private void RemoveHomelessButton() {
		if(homelessButton != null) {
			PoolManager.Pools["Gui"].Despawn(homelessButton.transform);
			homelessButton = null;
			needsGrid.Reposition();
		}
	}
	
	private void AddReligionBuildingButton() {
		RemoveReligionBuildingButton();
		
		Transform t = PoolManager.Pools["Gui"].Spawn("RoundIcon",needsGrid.transform);
		t.name = "11_religion";
		t.localScale = Vector3.one;
		t.localPosition = Vector3.zero;
		RoundButton rb = t.GetComponent<RoundButton>();

		string religionBuildingTitle = string.Empty;
		for(int i = 0; i < human.Population.religionBuildings.Length; i++) {
			if(i < human.Population.religionBuildings.Length-1) {
				religionBuildingTitle += human.Population.religionBuildings[i].TranslatedTitle +",";
			} else {
				religionBuildingTitle += human.Population.religionBuildings[i].TranslatedTitle;
			}
		}

		rb.title = ScriptLocalization.Get("human/religion_buildings") + " ("+religionBuildingTitle+")";
		rb.description = ScriptLocalization.Get("human/religion_buildings_desc");
		
		rb.blinkIconSprites.Clear();

		if(human.Population.religionBuildings.Length > 1) {
			for(int i = 0; i < human.Population.religionBuildings.Length; i++) {
				rb.blinkIconSprites.Add(human.Population.religionBuildings[i].SpriteIconSmall);
			}
		}
		
		rb.SetIcon(human.Population.religionBuildings[0].SpriteIconSmall);
		rb.Value = -0.9f;
		rb.SetFillAmount(1f);
		
		religionBuildingButton = rb;
		needsGrid.Reposition();
	}
	
	private void RemoveReligionBuildingButton() {
		if(religionBuildingButton != null) {
			PoolManager.Pools["Gui"].Despawn(religionBuildingButton.transform);
			religionBuildingButton = null;
			needsGrid.Reposition();
		}
	}
	
	/// <summary>
	/// Fixed crime icon; its name "11_crime" shares the prefix of the religion and injured icons.
	/// </summary>
	private void AddCrimeButton() {
		RemoveCrimeButton();
		
		Transform t = PoolManager.Pools["Gui"].Spawn("RoundIcon",needsGrid.transform);
		t.name = "11_crime";
		t.localScale = Vector3.one;
		t.localPosition = Vector3.zero;
		RoundButton rb = t.GetComponent<RoundButton>();

		rb.title = ScriptLocalization.Get("human/crime");
		rb.description = ScriptLocalization.Get("human/crime_desc");
		
		rb.SetIcon("res_icon_sm_crime");
		rb.blinkIconSprites.Clear();
		rb.Value = -0.9f;
		rb.SetFillAmount(1f);

		crimeButton = rb;
		needsGrid.Reposition();
	}
	
	private void RemoveCrimeButton() {
		if(crimeButton != null) {
			PoolManager.Pools["Gui"].Despawn(crimeButton.transform);
			crimeButton = null;
			needsGrid.Reposition();
		}
	}

	private void AddInjuredButton() {
		RemoveInjuredButton();
		
		Transform t = PoolManager.Pools["Gui"].Spawn("RoundIcon",needsGrid.transform);
		t.name = "11_injured";
		t.localScale = Vector3.one;
		t.localPosition = Vector3.zero;
		RoundButton rb = t.GetComponent<RoundButton>();
		
		rb.title = ScriptLocalization.Get("human/injured");
		rb.description = ScriptLocalization.Get("human/injured_desc");
		
		rb.SetIcon("icon_injured");
		rb.blinkIconSprites.Clear();
		rb.Value = -0.9f;
		rb.SetFillAmount(1f);
		
		injuredButton = rb;
		needsGrid.Reposition();
	}
	
	private void RemoveInjuredButton() {
		if(injuredButton != null) {
			PoolManager.Pools["Gui"].Despawn(injuredButton.transform);
			injuredButton = null;
			needsGrid.Reposition();
		}
	}
	
	/// <summary>
	/// The scared icon is named "13_scared", so if the grid sorts by name it comes after the sick
	/// icon, "12_sick".
	/// </summary>
	private void AddScaredButton() {
		RemoveScaredButton();
		
		Transform t = PoolManager.Pools["Gui"].Spawn("RoundIcon",needsGrid.transform);
		t.name = "13_scared";
		t.localScale = Vector3.one;
		t.localPosition = Vector3.zero;
		RoundButton rb = t.GetComponent<RoundButton>();
		
		rb.title = ScriptLocalization.Get("human/scared");
		rb.description = ScriptLocalization.Get("human/scared_desc");
		
		rb.SetIcon("icon_scared");
		rb.blinkIconSprites.Clear();
		rb.Value = -0.9f;
		rb.SetFillAmount(1f);
		
		scaredButton = rb;
		needsGrid.Reposition();
	}
	
	private void RemoveScaredButton() {
		if(scaredButton != null) {
			PoolManager.Pools["Gui"].Despawn(scaredButton.transform);
			scaredButton = null;
			needsGrid.Reposition();
		}
	}
	
	/// <summary>
	/// Title, description and icon are all built from the lower-case disease name.
	/// </summary>
	private void AddSickButton() {
		RemoveSickButton();

		Transform t = PoolManager.Pools["Gui"].Spawn("RoundIcon",needsGrid.transform);
		t.name = "12_sick";
		t.localScale = Vector3.one;
		t.localPosition = Vector3.zero;
		RoundButton rb = t.GetComponent<RoundButton>();
		
		rb.title = ScriptLocalization.Get("human/" + human.disease.ToString().ToLower());
		rb.description = ScriptLocalization.Get("human/" + human.disease.ToString().ToLower()+ "_desc");
		
		rb.SetIcon("icon_" + human.disease.ToString().ToLower());
		rb.blinkIconSprites.Clear();
		rb.Value = -0.9f;
		rb.SetFillAmount(1f);
		
		sickButton = rb;
		needsGrid.Reposition();
	}
	
	private void RemoveSickButton() {
		if(sickButton != null) {
			PoolManager.Pools["Gui"].Despawn(sickButton.transform);
			sickButton = null;
			needsGrid.Reposition();
		}
	}

	/// <summary>
	/// The parameter shadows the human field. A Colt takes precedence over a rifle, and no firearm
	/// shows the fist; only the set for the current hired state is updated.
	/// </summary>
	private void SetWeapon(Human human) {
		if(human.hired) {
			if(human.HasColt) {
				hiredRifleGO.SetActive(false);
				hiredColtGO.SetActive(true);
				hiredFistGO.SetActive(false);
			} else if(human.HasRifle) {
				hiredRifleGO.SetActive(true);
				hiredColtGO.SetActive(false);
				hiredFistGO.SetActive(false);
			} else {
				hiredRifleGO.SetActive(false);
				hiredColtGO.SetActive(false);
				hiredFistGO.SetActive(true);
			}
		} else {
			if(human.HasColt) {
				unhiredRifleGO.SetActive(false);
				unhiredColtGO.SetActive(true);
				unhiredFistGO.SetActive(false);
			} else if(human.HasRifle) {
				unhiredRifleGO.SetActive(true);
				unhiredColtGO.SetActive(false);
				unhiredFistGO.SetActive(false);
			} else {
				unhiredRifleGO.SetActive(false);
				unhiredColtGO.SetActive(false);
				unhiredFistGO.SetActive(true);
			}
		}
	}
}
