/*
 * Shows warning icons in a grid. The Add methods spawn a new item from the "Gui" pool and play a
 * sound only when no matching item exists: one crime warning, one job warning per job type, one
 * resource warning per resource type. Otherwise they attach the hall to the existing item,
 * ignoring a hall it already holds. The item list is static, while spawning goes through Instance,
 * so Awake must have run first. Every five seconds Update processes each item and despawns those
 * that report they can be removed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PathologicalGames;

public class WarningItem : MonoBehaviour
{
	public UISprite icon;
	
	/// <summary>
	/// The base item does nothing when processed and never reports itself removable, so it stays
	/// until Reset.
	/// </summary>
	virtual public void Process()
	{
	}
	
	virtual public bool CanRemoved()
	{
		return false;
	}
}
public class WarningItemManager : MonoBehaviour
{
	public static List<WarningItem> warningItems = new List<WarningItem>();
	public UIGrid warningGrid;
	
	public static WarningItemManager Instance;
	
	private float timer;
	
	private void Awake()
	{
		Instance = this;
	}
	
	void Update()
	{
		// Uses real time, not game time: items are processed at most once per five seconds.
		if(Time.time < timer + 5f) return;
		
		timer = Time.time;
		// Iterates a copy because removable items are taken out of warningItems during the loop.
		List<WarningItem> copy = new List<WarningItem>(warningItems);
		for(int i =0;i < copy.Count;i++)
		{
			copy[i].Process();
			
			if(copy[i].CanRemoved()) 
			{
				PoolManager.Pools["Gui"].Despawn(copy[i].transform, String.Empty, true, true);
				warningGrid.repositionNow = true;
				warningItems.Remove(copy[i]);
			}
		}
	}
	
	public static void Reset()
	{
		// Without an instance the list is left untouched.
		if(Instance == null) return;
		
		for(int i =0;i < warningItems.Count;i++)
		{
			PoolManager.Pools["Gui"].Despawn(warningItems[i].transform, String.Empty, true, true);
		}
		Instance.warningGrid.repositionNow = true;
		warningItems.Clear();
	}
	
	public static void AddCrimeWarning(Hall forHall)
	{
		// Only the crime warning ignores a null hall; the job and resource paths pass it on.
		if(forHall == null) return;
		
		CrimeWarningItem crimeWarning = GetExistingCrimeWarning();
		if(crimeWarning == null)
		{
			Transform inst = PoolManager.Pools["Gui"].Spawn("CrimeWarning", Instance.warningGrid.transform);
			inst.localScale = Vector3.one;
			inst.localPosition = Vector3.zero;
			crimeWarning = inst.GetComponent<CrimeWarningItem>();
			crimeWarning.SetWarning(forHall);
			warningItems.Add(crimeWarning);
			Instance.warningGrid.Reposition();
			DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("WarningItem", 1, null, 0);
		} 
		else 
		{
			// A hall already listed is ignored, so repeated calls neither duplicate it nor play a
			// sound.
			if(crimeWarning.halls.Contains(forHall)) return;
			crimeWarning.AddHall(forHall);
		}
	}
	
	public static void AddJobWarning(Hall forHall, EntityType forType, string spriteIcon, string tooltip)
	{
		JobWarningItem jobWarning = GetExistingJobWarning(forType);
		if(jobWarning == null)
		{
			Transform inst = PoolManager.Pools["Gui"].Spawn("JobWarning", Instance.warningGrid.transform);
			inst.localScale = Vector3.one;
			inst.localPosition = Vector3.zero;
			jobWarning = inst.GetComponent<JobWarningItem>();
			jobWarning.SetWarning(forHall, forType, spriteIcon, tooltip);
			warningItems.Add(jobWarning);
			Instance.warningGrid.Reposition();
			DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("WarningItem", 1, null, 0);
		} 
		else 
		{
			if(jobWarning.halls.Contains(forHall)) return;
			jobWarning.AddHall(forHall);
		}
	}
	
	public static void AddResWarning(Hall forHall, ResourceType resType)
	{
		ResWarningItem resWarning = GetExistingResWarning(resType);
		if(resWarning == null)
		{
			Transform inst = PoolManager.Pools["Gui"].Spawn("ResWarning", Instance.warningGrid.transform);
			inst.localScale = Vector3.one;
			inst.localPosition = Vector3.zero;
			resWarning = inst.GetComponent<ResWarningItem>();
			resWarning.SetWarning(forHall, resType);
			warningItems.Add(resWarning);
			Instance.warningGrid.Reposition();
			DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("WarningItem", 1, null, 0);
		} 
		else 
		{
			if(resWarning.halls.Contains(forHall)) return;
			resWarning.AddHall(forHall);
		}
	}
	
	private static ResWarningItem GetExistingResWarning(ResourceType resType)
	{
		for(int i =0;i < warningItems.Count;i++)
		{
			// Other warning kinds are skipped; the match is by resource type reference.
			if(!(warningItems[i] is ResWarningItem)) continue;
			
			ResWarningItem rw = (ResWarningItem)warningItems[i];
			if(rw.resType == resType)
			{
				return rw;
			}
		}
		return null;
	}
	
	private static JobWarningItem GetExistingJobWarning(EntityType jobType)
	{
		for(int i =0;i < warningItems.Count;i++)
		{
			if(!(warningItems[i] is JobWarningItem)) continue;
			
			JobWarningItem jw = (JobWarningItem)warningItems[i];
			if(jw.jobType == jobType)
			{
				return jw;
			}
		}
		return null;
	}
	
	private static CrimeWarningItem GetExistingCrimeWarning()
	{
		for(int i =0;i < warningItems.Count;i++)
		{
			if(warningItems[i] is CrimeWarningItem) return (CrimeWarningItem)warningItems[i];
		}
		return null;
	}
}
