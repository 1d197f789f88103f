/*
 * Drives one build-menu slot for a building type. It shows a curtain while the type is locked or
 * at its town limit, glows once when the type becomes available, builds a rich tooltip with cost
 * and requirements, and starts placement on click.
 */
using System;
using I2.Loc;
using UnityEngine;

public class BuildBuildingItem : BaseClass
{
	public BuildingType buildingType;

	public WoodenSlotItem slotItem;

	public BuildingTabItemGUI tabItem;

	public GameObject glowParticle;

	/// <summary>
	/// Seconds the glow has run, counted while this slot is active.
	/// </summary>
	private float glowTimeStart;

	private bool glow;

	public bool IsGlowing
	{
		get
		{
			return glow;
		}
	}

	/// <summary>
	/// Only the first call while already glowing does anything. The availability message is also
	/// limited by a shared cooldown of 5, so several slots glowing together post one message.
	/// </summary>
	public void Glow()
	{
		if (glow)
		{
			return;
		}
		glow = true;
		glowTimeStart = 0f;
		glowParticle.SetActive(true);
		tabItem.Glow();
		if (!GameMessages.OnCooldown("buildingAvailable"))
		{
			GameMessages.AddMessage(ScriptLocalization.Get("buildings/messages/building_available"), null, "icon_new_building");
			GameMessages.SetCooldown("buildingAvailable", 5f);
		}
	}

	public void Render()
	{
		slotItem.RenderBlankWood(buildingType.SpriteIcon);
		slotItem.curtain.SetActive(true);
		glowParticle.SetActive(false);
	}

	/// <summary>
	/// The curtain set by Render lifts once the type is unlocked and drops again when the current
	/// town reaches maxBuildingsInTown; -1 means no limit.
	/// </summary>
	public void Update()
	{
		if (buildingType.isUnlocked())
		{
			slotItem.curtain.SetActive(false);
		}
		if (GameBuildings.CurrentCity != null && buildingType.maxBuildingsInTown != -1 && GameBuildings.CountBuildingTypeInTown(buildingType.entityType, GameBuildings.CurrentCity.EntityId, false) >= buildingType.maxBuildingsInTown)
		{
			slotItem.curtain.SetActive(true);
		}
		// While this slot is visible, it clears the tab's glow and ends its own after 10 seconds
		// of accumulated frame time. For example, at 60 fps that is about 600 frames.
		if (glow && base.isActiveAndEnabled)
		{
			tabItem.StopGlow();
			if (glowTimeStart >= 10f)
			{
				StopGlow();
				glowTimeStart = 0f;
			}
			glowTimeStart += Time.deltaTime;
		}
	}

	/// <summary>
	/// Setting glowedOnce on the type records that this type has already glowed.
	/// </summary>
	private void StopGlow()
	{
		if (glow)
		{
			buildingType.glowedOnce = true;
			glowParticle.SetActive(false);
			glow = false;
		}
	}

	/// <summary>
	/// Unbuilt requirements, an unaffordable cost and missing population are wrapped in the
	/// [FF0000]...[-] colour tags. The requirements block gets a leading newline only when it has
	/// entries.
	/// </summary>
	private void OnTooltip(bool show)
	{
		if (show)
		{
			string requirements = string.Empty;
			for (int i = 0; i < buildingType.requiredBuildings.Length; i++)
			{
				if (i == 0)
				{
					requirements += "\n";
				}
				bool built = GameBuildings.BuildingAlreadyBuilt(buildingType.requiredBuildings[i]);
				requirements += ((!built) ? "[FF0000]" : string.Empty) + buildingType.requiredBuildings[i].TranslatedTitle + ((!built) ? "[-]" : string.Empty) + ((i < buildingType.requiredBuildings.Length - 1) ? "\n" : string.Empty);
			}
			string resources = string.Empty;
			for (int j = 0; j < buildingType.buildResources.Length; j++)
			{
				resources += buildingType.buildResources[j].Amount + " " + buildingType.buildResources[j].ResourceType.TranslatedNamePlural + ((j + 1 >= buildingType.buildResources.Length) ? string.Empty : "\n");
			}
			string description = string.Empty;
			// With a nonzero tenant rent, the localized description is a format string and the
			// rent fills {0}.
			if (buildingType.dRentTenant.Get() != 0)
			{
				string format = ScriptLocalization.Get(buildingType.titleLocFile.ToString().ToLower() + "_desc");
				int rent = buildingType.dRentTenant.Get();
				description = string.Format(format, rent.ToString());
			}
			else
			{
				description = ScriptLocalization.Get(buildingType.titleLocFile.ToString().ToLower() + "_desc");
			}
			// Crop fields show four times the base cost; for example, 50 becomes $200.
			int cost = (buildingType.entityType != EntityType.CropField) ? buildingType.costsforBuildUp : (buildingType.costsforBuildUp * 4);
			GameTooltip.Show(base.gameObject, buildingType.TranslatedTitle + " (" + ((!buildingType.IsAffordable) ? ("[FF0000]$" + cost + "[-]") : ("$" + cost)) + ((!buildingType.HasRequiredPopulation) ? (",[FF0000]" + buildingType.PopulationString + "[-]") : string.Empty) + ")", (!string.IsNullOrEmpty(description)) ? (description + "\n" + resources + requirements + "\n" + buildingType.CostIncomeString) : (resources + requirements + "\n" + buildingType.CostIncomeString));
			// Showing the tooltip counts as the player noticing the building, so the glow ends.
			StopGlow();
		}
		else
		{
			GameTooltip.Hide(false);
		}
	}

	/// <summary>
	/// Rebuilds the same tooltip text as OnTooltip, so cost and requirement colours follow live
	/// changes.
	/// </summary>
	private void OnTooltipUpdate()
	{
		string requirements = string.Empty;
		for (int i = 0; i < buildingType.requiredBuildings.Length; i++)
		{
			if (i == 0)
			{
				requirements += "\n";
			}
			bool built = GameBuildings.BuildingAlreadyBuilt(buildingType.requiredBuildings[i]);
			requirements += ((!built) ? "[FF0000]" : string.Empty) + buildingType.requiredBuildings[i].TranslatedTitle + ((!built) ? "[-]" : string.Empty) + ((i < buildingType.requiredBuildings.Length - 1) ? "\n" : string.Empty);
		}
		string resources = string.Empty;
		for (int j = 0; j < buildingType.buildResources.Length; j++)
		{
			resources += buildingType.buildResources[j].Amount + " " + buildingType.buildResources[j].ResourceType.TranslatedNamePlural + ((j + 1 >= buildingType.buildResources.Length) ? string.Empty : "\n");
		}
		string description = string.Empty;
		if (buildingType.dRentTenant.Get() != 0)
		{
			string format = ScriptLocalization.Get(buildingType.titleLocFile.ToString().ToLower() + "_desc");
			int rent = buildingType.dRentTenant.Get();
			description = string.Format(format, rent.ToString());
		}
		else
		{
			description = ScriptLocalization.Get(buildingType.titleLocFile.ToString().ToLower() + "_desc");
		}
		int cost = (buildingType.entityType != EntityType.CropField) ? buildingType.costsforBuildUp : (buildingType.costsforBuildUp * 4);
		GameTooltip.Show(base.gameObject, buildingType.TranslatedTitle + " (" + ((!buildingType.IsAffordable) ? ("[FF0000]$" + cost + "[-]") : ("$" + cost)) + ((!buildingType.HasRequiredPopulation) ? (",[FF0000]" + buildingType.PopulationString + "[-]") : string.Empty) + ")", (!string.IsNullOrEmpty(description)) ? (description + "\n" + resources + requirements + "\n" + buildingType.CostIncomeString) : (resources + requirements + "\n" + buildingType.CostIncomeString));
		StopGlow();
	}

	/// <summary>
	/// Any active choose-entity session ends first, so a click always restarts placement with this
	/// type.
	/// </summary>
	private void OnClick()
	{
		if (WorldEventHandler.ChooseEntity.Active)
		{
			WorldEventHandler.ChooseEntity.Stop(0f);
		}
		WorldEventHandler.ChooseEntity.TryStart(buildingType);
	}
}
