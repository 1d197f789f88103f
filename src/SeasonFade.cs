using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows its objects only in the seasons it lists, e.g. snow-covered props in winter. Fade, which
/// the game calls on starting and while a season change blends in, sets every SeasonFade in the
/// scene to the given season; one created later takes the last season given.
/// </summary>
public class SeasonFade : MonoBehaviour
{
	/// <summary>
	/// The seasons in which the objects are shown.
	/// </summary>
	public GameWeather.Season[] seasons = new GameWeather.Season[0];

	/// <summary>
	/// Shown in those seasons and hidden in the others. They are other objects than this one (e.g.
	/// its children), so that this component stays active and keeps following the seasons.
	/// </summary>
	public GameObject[] objects = new GameObject[0];

	static readonly List<SeasonFade> fades = new List<SeasonFade>();
	static bool faded;
	static GameWeather.Season fadedSeason;

	void Awake()
	{
		fades.Add(this);
		if (faded)
		{
			Show(fadedSeason);
		}
	}

	void OnDestroy()
	{
		fades.Remove(this);
	}

	/// <summary>
	/// Calling it again with the same season changes nothing, so it may be called every frame.
	/// </summary>
	public static void Fade(GameWeather.Season season)
	{
		faded = true;
		fadedSeason = season;
		for (int i = 0; i < fades.Count; i++)
		{
			fades[i].Show(season);
		}
	}

	void Show(GameWeather.Season season)
	{
		bool show = Array.IndexOf(seasons, season) >= 0;
		for (int i = 0; i < objects.Length; i++)
		{
			if (objects[i] != null && objects[i].activeSelf != show)
			{
				objects[i].SetActive(show);
			}
		}
	}
}
