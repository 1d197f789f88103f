/*
 * Tags its object as a UI window; closing switches off every listed toggle, then deactivates the
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindowCloser : MonoBehaviour
{
	public List<GameObject> onChange = new List<GameObject>();
	
	void Awake()
	{
		tag = "UIWindow";
	}
	
	public void Close()
	{
		foreach(GameObject go in onChange)
		{
			UIToggle ut = go.GetComponent<UIToggle>();
			if(ut != null)
			{
				ut.value = false;
			}
		}
		
		gameObject.SetActive(false);
	}
}
