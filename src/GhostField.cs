using UnityEngine;
using Pathfinding;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// Ghost field.
/// </summary>
public class GhostField : GhostBuilding
{
	/// <summary>
	/// The is draging.
	/// </summary>
	public bool isDraging;
	/// <summary>
	/// The field set.
	/// </summary>
	public bool fieldSet;
	/// <summary>
	/// The start position.
	/// </summary>
	public Vector3 startPosition;
	/// <summary>
	/// The arrow animation.
	/// </summary>
	public Animation arrowAnimation;
	/// <summary>
	/// The arrows root.
	/// </summary>
	public GameObject arrowsRoot;

	/// <summary>
	/// The width of the field.
	/// </summary>
	public int fieldWidth = 2;
	/// <summary>
	/// The height of the field.
	/// </summary>
	public int fieldHeight = 2;

	/// <summary>
	/// The size of the tile.
	/// </summary>
	public Vector2 tileSize = new Vector2(4, 4);
	/// <summary>
	/// The tiles.
	/// </summary>
	private List<Transform> tiles = new List<Transform>();

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	protected override void OnEnable()
	{
		// The drag arrows start visible because every new preview begins at the minimum 2x2 size.
		SetAnimation(true);
	}

	/// <summary>
	/// Determines whether this instance can build.
	/// </summary>
	/// <returns><c>true</c> if this instance can build; otherwise, <c>false</c>.</returns>
	protected override bool CanBuild()
	{
		// A field must be at least 2 tiles on each side; Update clamps drags to 2..6, so this
		// guards values set from elsewhere.
		if (fieldWidth < 2)
		{
			return false;
		}
		if (fieldHeight < 2)
		{
			return false;
		}
		// Cost scales with tile count: a 3x4 field costs twelve times costsforBuildUp and must not
		// push money below gameOverMoney.
		if (GameManager.Money - BuildingType.costsforBuildUp * (fieldWidth * fieldHeight) < GameManager.Instance.gameOverMoney)
		{
			return false;
		}
		return base.CanBuild();
	}

	/// <summary>
	/// Determines whether this instance can rotate.
	/// </summary>
	/// <returns><c>true</c> if this instance can rotate; otherwise, <c>false</c>.</returns>
	public override bool CanRotate()
	{
		return true;
	}

	/// <summary>
	/// Determines whether this instance can start build.
	/// </summary>
	/// <returns><c>true</c> if this instance can start build; otherwise, <c>false</c>.</returns>
	protected virtual bool CanStart_Build()
	{
		if (!CanBuild())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected override void Update()
	{
		// Releasing the button locks in the current size and clears the drag origin so the next
		// drag picks a fresh start.
		if (Input.GetMouseButtonUp(0))
		{
			startPosition = Vector3.zero;
			fieldSet = true;
		}

		Vector3 pos = WorldEventHandler.InputSurfaceVector.Get();

		//鼠标按下拖拽过程中
		if (InputController.IsDragging)
		{
			// Vector3.zero marks "no drag origin yet"; the first dragged frame stores the surface
			// point under the cursor.
			if (startPosition == Vector3.zero)
			{
				//当没有起点时设为起点
				startPosition = WorldEventHandler.InputSurfaceVector.Get();
			}
			fieldSet = false;

			//计算新尺寸：偏移量加半个格子后除以格子尺寸，限制在2到6格之间
			fieldWidth = Mathf.Clamp(Mathf.CeilToInt((Mathf.Abs(pos.x - startPosition.x) + (tileSize.x / 2f)) / tileSize.x), 2, 6);
			fieldHeight = Mathf.Clamp(Mathf.CeilToInt((Mathf.Abs(startPosition.z - pos.z) + (tileSize.y / 2f)) / tileSize.y), 2, 6);

			//尺寸大于2约束箭头滚动动画
			if (fieldWidth > 2 || fieldHeight > 2)
			{
				// The resize arrows show only while the field is still at its minimum 2x2 size.
				SetAnimation(false);
			}
			else
			{
				SetAnimation(true);
			}
		}

		// The size and position follow the cursor only until the button is released; after that
		// the field keeps its last shape.
		if (!fieldSet)
		{
			if (!InputController.IsDragging)
			{
                // Without an active drag an unset field falls back to the 2x2 default.
                fieldWidth = 2;
                fieldHeight = 2;
			}

            //计算新尺寸
            CachedTransform.localScale = new Vector3(
				fieldWidth * tileSize.x,
				CachedTransform.localScale.y,
				fieldHeight * tileSize.y
			);

            //计算新位置
            if (InputController.IsDragging)
            {
                // The centre shifts half the extra tiles toward the drag direction: start x 10,
                // width 3, dragging right gives 10 + 4*2/2 = 14.
                float newX = pos.x - startPosition.x > 0 ? startPosition.x + ((tileSize.x * (fieldWidth - 1)) / 2f) : startPosition.x - ((tileSize.x * (fieldWidth - 1)) / 2f);
                float newZ = startPosition.z - pos.z > 0 ? startPosition.z - ((tileSize.y * (fieldHeight - 1)) / 2f) : startPosition.z + ((tileSize.y * (fieldHeight - 1)) / 2f);

                CachedTransform.position = new Vector3(newX, CachedTransform.position.y, newZ);
            }
		}

		//按格子数量增减地块
		int tileCount = fieldWidth * fieldHeight;
		// Tiles come from the "Objects" pool and are spawned or despawned so the list always holds
		// exactly width*height entries.
		if (tileCount != tiles.Count)
		{
			int diff = (tileCount - tiles.Count);
			if(diff > 0) {
				for (int i = 0; i < diff; i++)
				{
					Transform tile = PathologicalGames.PoolManager.Pools["Objects"].Spawn("GhostCropTile");
					tiles.Add(tile);
				}
			} else {
				for (int i = 0; i < Mathf.Abs(diff); i++)
				{
					// Surplus tiles are removed from the front; every tile is repositioned below,
					// so which ones go does not matter.
					PathologicalGames.PoolManager.Pools["Objects"].Despawn(tiles[0], string.Empty, true, true);
					tiles.RemoveAt(0);
				}
			}
		}

		//摆放地块
		int index = 0;
		// The tile index runs column by column, matching the list filled above.
		for (int w = 0; w < fieldWidth; w++)
		{
			for (int h = 0; h < fieldHeight; h++)
			{
				// Tiles are centred on the preview: width 3 gives x offsets -4, 0, 4, and they are
				// lifted 0.01 to avoid z-fighting with the ground.
				tiles[index].position = CachedTransform.position + new Vector3((tileSize.x * w), 0, (tileSize.y * h)) + new Vector3(0, 0.01f, 0) - new Vector3(tileSize.x / 2, 0f, 0f) * (fieldWidth - 1) - new Vector3(0, 0, tileSize.y / 2) * (fieldHeight - 1);
				tiles[index].rotation = CachedTransform.rotation;
				// After laying out the grid unrotated, each tile is turned around the preview
				// centre to follow its rotation.
				tiles[index].position = GameUtils.VectorUtils.RotatePointAroundPivot(tiles[index].position, CachedTransform.position, CachedTransform.eulerAngles);
				index++;
			}
		}

		// Size is refreshed before base.Update so the base checks use the current footprint.
		UpdateSize();
		base.Update();


		// Colours are set after base.Update so they reflect this frame's size and cost.
		if (CanBuild())
		{
			ToGrantColors();
		}
		else
		{
			ToDenyColors();
		}
	}

	/// <summary>
	/// Raises the start build event.
	/// </summary>
	/// <param name="newBuilding">New building.</param>
	public override void OnStartBuild(Building newBuilding)
	{
		// The chosen dimensions are copied to the new field; the cast assumes this preview always
		// spawns a CropField.
		base.OnStartBuild(newBuilding);
		CropField newField = (CropField)newBuilding;
		newField.fieldWidth = fieldWidth;
		newField.fieldHeight = fieldHeight;
	}

	/// <summary>
	/// Gets the ground quality scan step.
	/// </summary>
	/// <returns>The ground quality scan step.</returns>
	protected override float GetGroundQualityScanStep()
	{
		return 2;
	}

	/// <summary>
	/// Gets the tooltip text.
	/// </summary>
	/// <returns>The tooltip text.</returns>
	protected override string GetTooltipText()
	{
		string costsText = string.Empty;
		// The cost is shown in red markup when paying it would drop money below gameOverMoney.
		if (GameManager.Money - BuildingType.costsforBuildUp * (fieldWidth * fieldHeight) < GameManager.Instance.gameOverMoney)
		{
			costsText = "[FF0000]$" + BuildingType.costsforBuildUp * (fieldWidth * fieldHeight) + "[-]";
		}
		else
		{
			costsText = "$" + BuildingType.costsforBuildUp * (fieldWidth * fieldHeight);
		}

		// Soil quality is multiplied by 10 for display, so 6.5 shows as 65.
		return string.Format(I2.Loc.ScriptLocalization.Get("menu/buildings/soil_quality") + " " + GetGroundQualityText(), groundQuality * 10f) + ", " + fieldWidth + "x" + fieldHeight + " (" + (fieldWidth * fieldHeight) + "), " + costsText;
	}

	/// <summary>
	/// Gets the tooltip desc text.
	/// </summary>
	/// <returns>The tooltip desc text.</returns>
	protected override string GetTooltipDescText()
	{
		// Until the size is locked in, the tooltip explains how to resize the field.
		if (!fieldSet)
		{
			return I2.Loc.ScriptLocalization.Get("buildings/messages/build_tip_resize");
		}
		return I2.Loc.ScriptLocalization.Get("buildings/messages/build_tip");
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	protected override void OnDisable()
	{
		base.OnDisable();
		// The state is reset so a reused pooled preview starts unsized and unrotated.
		isDraging = false;
		fieldSet = false;
		CachedTransform.rotation = Quaternion.identity;

		// Every spawned tile goes back to the pool; otherwise tiles would stay in the scene after
		// the preview closes.
		for (int i = 0; i < tiles.Count; i++)
		{
			PathologicalGames.PoolManager.Pools["Objects"].Despawn(tiles[i], string.Empty, true, true);
		}
		tiles.Clear();
	}

	/// <summary>
	/// Sets the animation.
	/// </summary>
	/// <param name="show">If set to <c>true</c> show.</param>
	private void SetAnimation(bool show)
	{
		arrowAnimation.enabled = show;
		arrowsRoot.SetActive(show);
	}
}
