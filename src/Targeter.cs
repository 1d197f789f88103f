/*
 * Debug buttons that send the assigned train to one of two fixed world positions.
 */
using UnityEngine;

public class Targeter : MonoBehaviour
{
	public TrainController train;

	void OnGUI()
	{
		if (GUI.Button(new Rect(10f, 60f, 50f, 50f), "Top"))
		{
			train.MoveTo(new Vector3(-4.543428f, 1.5f, -38.55666f));
		}
		if (GUI.Button(new Rect(10f, 110f, 50f, 50f), "Down"))
		{
			train.MoveTo(new Vector3(-4.543428f, 1.5f, 22.31f));
		}
	}
}
