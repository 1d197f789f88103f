/*
 * Data for one in-game message: icon name and text, plus an optional item, entity and position.
 */
using UnityEngine;

public class GameMessage
{
	public string icon;
	public string message;
	public bool shown;
	public MessageItem item;
	public GameEntity entity;
	public Vector3 position;

	public GameMessage ( string ico , string text )
	{
		icon = ico;
		message = text;
	}
}
