/*
 * A robbery moves money from the global funds into the robber's cash and returns the amount taken.
 */
using UnityEngine;

public class Bank : Building {

	public int StealMoney(Human human)
	{
		int money = 5;
		// With funds of 1000 or less, a flat 5 is taken; above that, Money/100 times
		// maxMoneyRobberyPercentage, so 2500 gives 25 times the percentage.
		if (GameManager.Money > 1000)
		{
			money = (int)((GameManager.Money / 100) * GameManager.Instance.maxMoneyRobberyPercentage);
		}

		GameManager.Money -= money;
		human.cash += money;
		return money;
	}
}
