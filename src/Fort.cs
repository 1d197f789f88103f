/*
 * Fort that admits any human while not full, unless the human is a soldier or has criminal
 * activity. Its tooltip shows the localized enter-building action, formatted with the building
 * title, when that is the hover action, and the plain title otherwise. Both cases use the fort
 * conversion text as the description, and OnTooltipUpdate repeats the same choice.
 */
using UnityEngine;
using I2.Loc;
using PathologicalGames;

public class Fort : Building {
	public override bool HumanCanEnter(Human human)
	{
		if(!IsFull && human.Job != JobType.Soldier && human.criminalActivity == CriminalActivity.None){
			return true;
		}

		return false;
	}
	
	public override void OnTooltip(bool show)
	{
		if (show)
		{
			if(InputController.HoverAction == PlayerAction.EnterBuilding){
				GameTooltip.Show(gameObject, string.Format(ScriptLocalization.Get("playeraction/"+ InputController.HoverAction.ToString().ToLower()), BuildingType.TranslatedTitle ), ScriptLocalization.Get("menu/buildings/fort_convert_desc") );
			}else{
				GameTooltip.Show(gameObject, BuildingType.TranslatedTitle, ScriptLocalization.Get("menu/buildings/fort_convert_desc") );
			}
		}else{
			GameTooltip.Hide(false);
		}
	}
	
	protected virtual void OnTooltipUpdate()
	{
		if(InputController.HoverAction == PlayerAction.EnterBuilding){
			GameTooltip.Show(gameObject, string.Format(ScriptLocalization.Get("playeraction/"+ InputController.HoverAction.ToString().ToLower()), BuildingType.TranslatedTitle ), ScriptLocalization.Get("menu/buildings/fort_convert_desc") );
		}else{
			GameTooltip.Show(gameObject, BuildingType.TranslatedTitle, ScriptLocalization.Get("menu/buildings/fort_convert_desc") );
		}
	}
}
