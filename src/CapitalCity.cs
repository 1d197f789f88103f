/*
 * A Building subclass that holds a CapitalStorage reference.
 */
using UnityEngine;

public class CapitalCity : Building {
	public CapitalStorage Storage;

}
