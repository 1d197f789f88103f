/*
 * Admits a human only to a finished doctor that is not full, and only when the human is injured or
 * diseased. A healthy visitor has its pending action and target cleared.
 */
using UnityEngine;
using GameUtils;
using I2.Loc;
using PathologicalGames;

public class Doctor : Building {
	public override bool HumanCanEnter(Human human)
	{
		if( !Unfinished && !IsFull )
		{
			if( human.Injured || human.disease != HumanDiseaseType.None )
				return true;
			
			human.actionToDo = PlayerAction.None;
			human.targetEntity = null;
		}
		return false;
	}
}
