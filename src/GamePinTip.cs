/*
 * Keeps a list of on-screen pin tips spawned from the "Gui" pool under uiAnchor. The static Add
 * and Remove methods go through the Instance set in Awake. A showOnce tip, once removed, is
 * remembered in PlayerPrefs under "pintips." plus its id, and Add then skips that id for good.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class GamePinTip : MonoBehaviour {
	
	public List<PinTip> pintips = new List<PinTip>();
	public Transform uiAnchor;
	public AnimationCurve bounceCurve;
	
	public static GamePinTip Instance;

	void Awake() {
		Instance = this;
	}
	
	public static void Add(string id, GameObject anchor, string text, Vector3 offset, UIWidget.Pivot pivot = UIWidget.Pivot.Center, bool showOnce = false, bool oneAtTime = false) {
		// A showOnce tip that was already dismissed is never spawned again.
		if(showOnce && PlayerPrefs.GetInt("pintips." + id) == 1) return;
		// With oneAtTime, a tip whose id is already open is not duplicated.
		if(oneAtTime) {
			foreach(PinTip pinTip in Instance.pintips)
				if(pinTip.id == id) return;
		}
		
		var tipObject = PoolManager.Pools["Gui"].Spawn("PinTip", Instance.uiAnchor);
		tipObject.localScale = Vector3.one;
		var tip = tipObject.GetComponent<PinTip>();
		
		tip.Set(id, anchor, text, offset, pivot, showOnce);

		Instance.pintips.Add(tip);
	}

	public static void Remove(string id, bool ignoreShowOnce = false) {
		foreach(PinTip tip in Instance.pintips) {
			if(tip.id == id) {
				if(!ignoreShowOnce && tip.showOnce)
					PlayerPrefs.SetInt("pintips." + id, 1);

				// Returns right after removing, because Remove(tip) changes the list this foreach
				// is iterating.
				Remove(tip);
				return;
			}
		}
	}
	
	public static bool IsOpen(string id) {
		for(int i=0; i<Instance.pintips.Count; i++) {
			if(Instance.pintips[i].id == id)
				return true;
		}
		return false;
	}

	public static void Remove(PinTip tip) {
		// Returns the tip to the pool instead of destroying it, then drops it from the list.
		PoolManager.Pools["Gui"].Despawn(tip.transform, "", true, true);
		
		Instance.pintips.Remove(tip);
	}
}
