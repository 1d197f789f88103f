/*
 * Shows how many living humans of one population belong to the current city, refreshed once a
 * second while enabled, and offers a tooltip with homeless and laborer counts; without a current
 * city the label shows "-".
 */
using UnityEngine;

public class HumanCounter : MonoBehaviour {
	
	public UILabel humansLabel;

	public Population forPopulation;
	
	///////////////
	// METHODS!
	/////////////
	
#region METHODS

	// Human Counter
	void OnEnable() {
		// The repeating call is looked up by method name, so renaming UpdateHumanCount breaks it;
		// OnDisable cancels it so that re-enabling does not stack calls.
		InvokeRepeating("UpdateHumanCount", 0f, 1f);
	}
	
	void OnDisable() {
		CancelInvoke("UpdateHumanCount");
	}
	
	void UpdateHumanCount() {
		if (GameBuildings.CurrentCity != null) {
			humansLabel.text = GameCreatures.gc.HumansByTownId(
				GameBuildings.CurrentCity.EntityId).FindAll(h => !h.IsDead && h.Population == forPopulation).Count.ToString();
		}
		else {
			humansLabel.text = "-";
		}
	}

	public void OnTooltip (bool show) {
		if (show) {
			if (GameBuildings.CurrentCity != null) {
				GameTooltip.Show(gameObject, 
				                 forPopulation.TranslatedNamePlural,
				                 string.Format(I2.Loc.ScriptLocalization.Get("menu/homeless_residents"),
				              	               GameBuildings.CurrentCity.GetHomelessAmount(forPopulation.type)) + "\n" +
				                 I2.Loc.ScriptLocalization.Get("human/professions/laborer_pl")+ ": " +
				                 GameBuildings.CurrentCity.GetLaborersAmount(forPopulation.type));
			}
			else {
				GameTooltip.Show(gameObject, 
				                 forPopulation.TranslatedNamePlural,
				                 string.Empty);
			}
		} else {
			GameTooltip.Hide();
		}
	}

#endregion

}
