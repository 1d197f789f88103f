/*
 * Tints a placement ghost green-style or red-style each frame according to whether it may be
 * built. It counts overlapping colliders and optionally requires a snap target. Its materials are
 * gathered once at start, and it takes part in snapping through the world event handler.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GhostEntity : BaseClass
{
	public EntityType entityType;

	public bool buildOnlyIfSnapped;

	public bool ignoreCellObjectTrigger;

	public EntityType[] ignoreCellObjectTypes;

	public int obstacleCount;

	/// <summary>
	/// Per-renderer instanced materials, which is why the name checks below include the "
	/// (Instance)" suffix.
	/// </summary>
	protected Material[] mats;

	protected override void Start()
	{
		List<Material> list = new List<Material>();
		Renderer[] componentsInChildren = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			for (int j = 0; j < componentsInChildren[i].materials.Length; j++)
			{
				list.Add(componentsInChildren[i].materials[j]);
			}
		}
		mats = list.ToArray();
	}

	protected virtual void Update()
	{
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
	/// Stripe background, stripes and arrow materials take their own area colours, with the arrow
	/// set through _TintColor. Every other material gets the model colour.
	/// </summary>
	protected void ToGrantColors()
	{
		for (int i = 0; i < mats.Length; i++)
		{
			if (mats[i].name == "ghoststripesbg (Instance)")
			{
				mats[i].SetColor("_Color", GameManager.Instance.areaBgGrantColor);
			}
			else if (mats[i].name == "ghoststripes (Instance)")
			{
				mats[i].SetColor("_Color", GameManager.Instance.areaStripeGrantColor);
			}
			else if (mats[i].name == "ghostarrow (Instance)")
			{
				mats[i].SetColor("_TintColor", GameManager.Instance.areaArrowGrantColor);
			}
			else
			{
				mats[i].color = GameManager.Instance.modelGrantColor;
			}
		}
	}

	protected void ToDenyColors()
	{
		for (int i = 0; i < mats.Length; i++)
		{
			if (mats[i].name == "ghoststripesbg (Instance)")
			{
				mats[i].SetColor("_Color", GameManager.Instance.areaBgDenyColor);
			}
			else if (mats[i].name == "ghoststripes (Instance)")
			{
				mats[i].SetColor("_Color", GameManager.Instance.areaStripeDenyColor);
			}
			else if (mats[i].name == "ghostarrow (Instance)")
			{
				mats[i].SetColor("_TintColor", GameManager.Instance.areaArrowDenyColor);
			}
			else
			{
				mats[i].color = GameManager.Instance.modelDenyColor;
			}
		}
	}

	/// <summary>
	/// Blocked by any counted obstacle. When buildOnlyIfSnapped is set, building is also blocked
	/// while nothing is snapped.
	/// </summary>
	protected virtual bool CanBuild()
	{
		if (obstacleCount > 0)
		{
			return false;
		}
		if (buildOnlyIfSnapped && WorldEventHandler.EntitySnaped.Get() == null)
		{
			return false;
		}
		return true;
	}

	protected virtual void OnStart_Build()
	{
		WorldEventHandler.CanEntitySnaped.Set(false);
	}

	protected virtual void OnStop_Build()
	{
		WorldEventHandler.CanEntitySnaped.Set(true);
	}

	/// <summary>
	/// Empty on purpose: it skips the base enable logic, and handler registration happens only
	/// through RegisterMethods.
	/// </summary>
	protected override void OnEnable()
	{
	}

	public void RegisterMethods()
	{
		if (WorldEventHandler != null)
		{
			WorldEventHandler.Register(this);
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Resetting the count here means a re-enabled ghost does not start with leftover
		// obstacles.
		obstacleCount = 0;
	}

	/// <summary>
	/// Colliders on layers 9, 8 and 11 are ignored. The same filter in OnTriggerExit keeps enter
	/// and exit counts balanced.
	/// </summary>
	protected virtual void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.layer == 9)
		{
			return;
		}
		if (col.gameObject.layer == 8)
		{
			return;
		}
		if (col.gameObject.layer == 11)
		{
			return;
		}
		obstacleCount++;
	}

	protected virtual void OnTriggerExit(Collider col)
	{
		if (col.gameObject.layer == 9)
		{
			return;
		}
		if (col.gameObject.layer == 8)
		{
			return;
		}
		if (col.gameObject.layer == 11)
		{
			return;
		}
		obstacleCount--;
	}
}
