/// <summary>
/// Drives the top bar for the current city: its name field, nine resource counters, speed toggles
/// and an armed-residents toggle. Update refreshes the bar at most every half second of real time
/// and posts out-of-stock trader messages. The speed methods set the time scale, the shared game
/// speed, the effect audio pitch and the matching toggle. Static helpers reach the instance through
/// Instance, which Awake sets, and do nothing until then.
/// </summary>
public class TopOverview : UnityEngine.MonoBehaviour
{
	private void Awake()
	{
		TopOverview.Instance = this;
	}

	public static void ResetArmedResidents()
	{
		if (TopOverview.Instance == null)
		{
			return;
		}
		TopOverview.Instance.armedResToggle.value = false;
	}

	public static void ResetSpeedButtons()
	{
		if (TopOverview.Instance == null)
		{
			return;
		}
		// Play is switched on last, so it ends up as the selected speed toggle.
		TopOverview.Instance.pauseToggle.Set(false, true);
		TopOverview.Instance.forwardToggle.Set(false, true);
		TopOverview.Instance.fastforwardToggle.Set(false, true);
		TopOverview.Instance.playToggle.Set(true, true);
	}

	public void ChangeCityName()
	{
		if (GameBuildings.CurrentCity == null)
		{
			return;
		}
		// A blank name is not kept: a generated city name takes its place.
		GameBuildings.CurrentCity.cityName = ((!string.IsNullOrEmpty(UIInput.current.value)) ? UIInput.current.value : GameBuildings.GenerateCityName());
	}

	private void OnEnable()
	{
		// The pin tip is added again on every enable and is removed once the armed toggle is used.
		GamePinTip.Add("armed_resident_btn", this.armedResidentsBtn, I2.Loc.ScriptLocalization.Get("menu/show_armed_residents", false), new UnityEngine.Vector3(0f, -0.02f, 0f), UIWidget.Pivot.Center, true, true);
	}

	public void Update()
	{
		if (!base.enabled)
		{
			return;
		}
		// This uses real time, so refreshes keep running while the game is paused at a near-zero
		// time scale.
		if (UnityEngine.Time.realtimeSinceStartup - this.timer < 0.5f)
		{
			return;
		}
		this.timer = UnityEngine.Time.realtimeSinceStartup;
		if (GameBuildings.CurrentCity != null)
		{
			// The stored name is not copied into the field while it is selected, so the player's
			// typing is not overwritten.
			if (UIInput.selection != this.cityNameInput)
			{
				this.cityNameInput.value = GameBuildings.CurrentCity.cityName;
			}
			// The city totals are refreshed before the nine counters below read them.
			GameBuildings.CurrentCity.RefreshResourceAmountInCity();
			this.res1Label.text = GameBuildings.CurrentCity.GetResourceAmount(EntityType.WoodenPlank).ToString();
			this.res2Label.text = GameBuildings.CurrentCity.GetResourceAmount(EntityType.Stone).ToString();
			this.res3Label.text = GameBuildings.CurrentCity.GetResourceAmount(EntityType.MetalParts).ToString();
			this.res4Label.text = GameBuildings.CurrentCity.GetResourceAmount(EntityType.Firewood).ToString();
			this.res5Label.text = GameBuildings.CurrentCity.GetResourceAmount(EntityType.Meat).ToString();
			this.res6Label.text = GameBuildings.CurrentCity.GetResourceAmount(EntityType.Water).ToString();
			this.res7Label.text = GameBuildings.CurrentCity.GetResourceAmount(EntityType.Fish).ToString();
			this.res8Label.text = GameBuildings.CurrentCity.GetResourceAmount(EntityType.Bread).ToString();
			this.res9Label.text = GameBuildings.CurrentCity.GetResourceAmount(EntityType.Alcohol).ToString();
			// Only types flagged for out-of-stock messages are checked, and only if already
			// produced, except metal parts, which are always checked.
			foreach (ResourceType rt in GameResources.GetAllTypes())
			{
				if (rt.outOfStockMsg)
				{
					if (GameResources.ResourceAlreadyProduced(rt) || rt.entityType == EntityType.MetalParts)
					{
						if (!GameMessages.OnCooldown("traderInfo" + rt.entityType.ToString()))
						{
							int resourceAmount = GameBuildings.CurrentCity.GetResourceAmount(rt.entityType);
							if (resourceAmount == 0)
							{
								GameMessages.AddMessage(string.Format(I2.Loc.ScriptLocalization.Get("messages/ingame/trader_info", false), GameBuildings.CurrentCity.cityName, rt.TranslatedNamePlural), GameBuildings.CurrentCity, GameBuildings.CurrentCity.BuildingType.SpriteIcon);
								// The cooldown key holds the type, so each type waits 240 before
								// it can warn again.
								GameMessages.SetCooldown("traderInfo" + rt.entityType.ToString(), 240f);
								// At most one empty-stock message is posted per refresh.
								break;
							}
						}
					}
				}
			}
			return;
		}
		// With no current city, the bar shows a dash and zero in every counter.
		this.cityNameInput.value = "-";
		this.res1Label.text = "0";
		this.res2Label.text = "0";
		this.res3Label.text = "0";
		this.res4Label.text = "0";
		this.res5Label.text = "0";
		this.res6Label.text = "0";
		this.res7Label.text = "0";
		this.res8Label.text = "0";
		this.res9Label.text = "0";
	}

	public void SpeedPlay()
	{
		UnityEngine.Time.timeScale = 1f;
		GameManager.GameSpeed = GameSpeed.Play;
		this.AdjustAudio();
		this.playToggle.Set(true, true);
	}

	public void SpeedPause()
	{
		// Pause uses a tiny time scale instead of zero, and SetSpeedBtn(float) matches this exact
		// value.
		UnityEngine.Time.timeScale = 0.0001f;
		GameManager.GameSpeed = GameSpeed.Paused;
		this.AdjustAudio();
		this.pauseToggle.Set(true, true);
	}

	public void SpeedFast()
	{
		UnityEngine.Time.timeScale = 2f;
		GameManager.GameSpeed = GameSpeed.Fast;
		this.AdjustAudio();
		this.forwardToggle.Set(true, true);
	}

	public void SpeedFaster()
	{
		UnityEngine.Time.timeScale = 3f;
		GameManager.GameSpeed = GameSpeed.Faster;
		this.AdjustAudio();
		this.fastforwardToggle.Set(true, true);
	}

	/// <summary>
	/// Speeds are compared exactly, so a value other than 1, 2, 3 or 0.0001, such as 1.5, changes
	/// nothing.
	/// </summary>
	public static void SetSpeedBtn(float speed)
	{
		if (TopOverview.Instance == null)
		{
			return;
		}
		if (speed == 1f)
		{
			TopOverview.Instance.SpeedPlay();
		}
		else if (speed == 2f)
		{
			TopOverview.Instance.SpeedFast();
		}
		else if (speed == 3f)
		{
			TopOverview.Instance.SpeedFaster();
		}
		else if (speed == 0.0001f)
		{
			TopOverview.Instance.SpeedPause();
		}
	}

	public void SetSpeedBtn(GameSpeed speed)
	{
		if (speed == GameSpeed.Play)
		{
			this.SpeedPlay();
		}
		else if (speed == GameSpeed.Fast)
		{
			this.SpeedFast();
		}
		else if (speed == GameSpeed.Faster)
		{
			this.SpeedFaster();
		}
		else if (speed == GameSpeed.Paused)
		{
			this.SpeedPause();
		}
	}

	public void ShowArmedHumans(bool show)
	{
		if (show)
		{
			GameCreatures.ShowArmedHumans();
		}
		else
		{
			GameCreatures.HideShineOnHumans();
		}
		// Using the toggle removes the pin tip whether residents are shown or hidden.
		GamePinTip.Remove("armed_resident_btn", false);
	}

	private void AdjustAudio()
	{
		// Effect pitch follows the time scale: 2 gives double pitch, and pause gives near-zero
		// pitch.
		DarkTonic.MasterAudio.MasterAudio.ChangeBusPitch("Effect", UnityEngine.Time.timeScale);
	}

	public UIInput cityNameInput;

	public UILabel res1Label;

	public UILabel res2Label;

	public UILabel res3Label;

	public UILabel res4Label;

	public UILabel res5Label;

	public UILabel res6Label;

	public UILabel res7Label;

	public UILabel res8Label;

	public UILabel res9Label;

	public UIToggle pauseToggle;

	public UIToggle playToggle;

	public UIToggle forwardToggle;

	public UIToggle fastforwardToggle;

	public UnityEngine.GameObject armedResidentsBtn;

	public UIToggle armedResToggle;

	private float timer;

	/// <summary>
	/// Awake sets this, so the last instance to wake is the one the static methods use.
	/// </summary>
	public static TopOverview Instance;
}
