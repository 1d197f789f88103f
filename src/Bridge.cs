/*
 * Keeps a static list of placed bridges and switches pathfinding graph modifiers as a bridge goes
 * from construction to finished. When the build finishes, it turns off the build-up cutter and its
 * graph updater and turns on the final cutters. One second later it reapplies the river's graph
 * update and then the inner updater of every registered bridge, which writes tag 0. On despawn the
 * bridge hides its objects and leaves the list.
 */
using Pathfinding;
using System.Collections.Generic;
using UnityEngine;

public class Bridge : Building {
	public static List<Bridge> bridges = new List<Bridge>();
	public NMeshCut buildUpCutter;
	public GraphUpdateScene buildUpGus;
	public GameObject cuttersGo;
	public GameObject gus;
	public GraphUpdateScene innerGus;
	public override void OnPlaced() {
		base.OnPlaced();
		Bridge.bridges.Add(this);
	}

	public override void OnBuildFinished() {
		base.OnBuildFinished();
		this.buildUpCutter.Off();
		this.buildUpGus.gameObject.SetActive(false);
		this.cuttersGo.SetActive(true);
		foreach (NMeshCut current in this.cuttersGo.GetComponentsInChildren<NMeshCut>()) {
			current.On();
		}
		// The one-second delay runs ShowGus, which applies the river update first and then the
		// bridge updates, so the bridge tags are written last.
		base.Invoke("ShowGus", 1f);
	}

	/// <summary>
	/// Reapplies every registered bridge, not only the one that just finished.
	/// </summary>
	private static void UpdateAllBridges() {
		for (int i = 0; i < Bridge.bridges.Count; i++) {
			Bridge.bridges[i].UpdateGUOs();
		}
	}

	private void ShowBuildupGus() {
		this.buildUpGus.gameObject.SetActive(true);
		this.buildUpGus.Apply();
	}

	private void ShowGus() {
		RiverGenerator.instance.guo.Apply();
		Bridge.UpdateAllBridges();
	}

	public void UpdateGUOs() {
		this.innerGus.modifyTag = true;
		// With modifyTag on, applying writes tag 0 onto the graph nodes inside the inner area.
		this.innerGus.setTag = 0;
		this.innerGus.gameObject.SetActive(true);
		this.innerGus.Apply();
	}

	protected override void OnDespawned() {
		this.gus.SetActive(false);
		this.cuttersGo.SetActive(false);
		Bridge.bridges.Remove(this);
		base.OnDespawned();
	}
}
