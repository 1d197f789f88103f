/*
 * When F1 toggles it on, rotates the house about its Y axis every frame. F2 and F3 slow or speed
 * the rotation by 0.1 degrees per frame.
 */
using UnityEngine;

public class GifMaker : MonoBehaviour
{
	public Transform house;

	private bool isOff;

	private float speed = 1f;

	private void Start()
	{
		// Starts disabled, so nothing turns until F1 is released.
		isOff = true;
	}

	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.F1))
		{
			isOff = !isOff;
		}
		if (isOff)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.F2))
		{
			speed -= 0.1f;
		}
		else if (Input.GetKeyDown(KeyCode.F3))
		{
			speed += 0.1f;
		}
		if (house == null)
		{
			return;
		}
		house.Rotate(0f, speed, 0f);
	}
}
