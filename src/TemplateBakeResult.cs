/*
 * Serializable settings that pair a texture bake result with color baking, a render type and a
 * per-mesh vertex limit that defaults to 60000.
 */
using DigitalOpus.MB.Core;
using System;
using UnityEngine;

[Serializable]
public class TemplateBakeResult
{
	[Tooltip("Result file for the cluster manager")]
	public MB2_TextureBakeResults bakeResultFile;
	public bool bakeColors;
	public MB_RenderType renderType;
	public int maxVertsPerMesh = 60000;

	public TemplateBakeResult()
	{
	}

	public TemplateBakeResult(MB2_TextureBakeResults result, bool colors)
	{
		bakeResultFile = result;
		bakeColors = colors;
	}
}
