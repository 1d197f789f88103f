/*
 * DigUp goes ahead only when at least one work position has loadStep 3. It then resets every work
 * position and subtracts moneyForDigUpCemetery from the funds.
 */
using UnityEngine;

public class Cemetery : Building {
	public bool CanDigUp() {
		foreach (BuildingWorkPosition p in this.workPositions) {
			if (p.loadStep == 3)
				return true;
		}
		return false;
	}

	public void DigUp() {


		if (!CanDigUp()) {
			return;
		}



		foreach (BuildingWorkPosition p in this.workPositions) {
			p.Reset();
		}


		GameManager.Money -= GameManager.Instance.moneyForDigUpCemetery;
	}

}
