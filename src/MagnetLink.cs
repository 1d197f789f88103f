/*
 * A serializable pair linking a magnet identified by a string to a Magnet component.
 */
using UnityEngine;

/// <summary>
/// Magnet link.
/// </summary>
[System.Serializable]
public class MagnetLink
{
	public string fromMagnet;
	public Magnet toMagnet;

	public MagnetLink(string fromMagnet, Magnet toMagnet)
	{
		this.fromMagnet = fromMagnet;
		this.toMagnet = toMagnet;
	}
}
