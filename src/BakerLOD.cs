/*
 * Decides which one of several LOD levels of an object is active; Awake links each BakerLODLevel
 * back to this component. SetLod hides every other level and shows the requested one. It hides
 * them all when the component is off, the LOD is switched off, or the object is night-only and the
 * daytime weather is clear or light rain. CheckLod applies the shared index from ClusterManager2.
 */
using UnityEngine;

public class BakerLOD : MonoBehaviour
{
	public MB2_TextureBakeResults forResult;
	public BakerLODLevel[] lodLevels;
	public bool showOnlyAtNight;
	public bool disableAtStart;
	public bool dontBake;
	public bool disabledLod;
	public bool isDisabled;

    public bool bakeAfterSpawn = true;

    void Awake()
	{
		enabled = !disableAtStart;

		for (int i = 0; i < lodLevels.Length; i++)
		{
			lodLevels[i].bakerLod = this;
		}
	}

	private int lodIdx = -1;
	public void SetLod(int lod)
	{
        // isDisabled freezes the current state, so nothing is shown or hidden.
        if (isDisabled)
        {
            return;
        }

		if (!enabled)
		{
			lod = -1;
		}

        if (disabledLod || lod == -1 || (GameWeather.Instance != null && !GameWeather.Instance.WeatherIsNight && showOnlyAtNight && (GameWeather.Instance.weather == GameWeather.WeatherType.LightRain || GameWeather.Instance.weather == GameWeather.WeatherType.Clear)))
		{
			for (int i = 0; i < lodLevels.Length; i++)
			{
				// Each level is given the requested level, or the last one when lod is past the
				// end, so a level sharing that GameObject keeps it active. With 3 levels and lod
				// 5, all three get level 2, and level 2 stays active.
				lodLevels[i].Hide(lod != -1 ? lodLevels.Length > lod ? lodLevels[lod] : lodLevels[lodLevels.Length-1] : null);
			}
			
			lodIdx = lod;
			return;
		}

		for (int i = 0; i < lodLevels.Length; i++)
		{
			if (lod != i)
			{
				lodLevels[i].Hide(lod != -1 ? lodLevels.Length > lod ? lodLevels[lod] : lodLevels[lodLevels.Length-1] : null);
			}
		}

	    for (int i = 0; i < lodLevels.Length; i++)
	    {
            if (lod == i)
            {
                // An index past the end matches no level, so nothing is shown.
                lodLevels[i].Show(bakeAfterSpawn, dontBake);
                break;
            }
        }

		lodIdx = lod;
	}

	public void CheckLod()
	{
		SetLod(ClusterManager2.currentLodIdx);
	}


	public void SetHidden(bool value)
	{
	    for (int i = 0; i < lodLevels.Length; i++)
	    {
            lodLevels[i].IsHidden = value;
        }
	}

    public void HideAllRenderer()
    {
        for (int i = 0; i < lodLevels.Length; i++)
        {
            lodLevels[i].HideRenderer();
        }
    }

    public void ShowAllRenderer()
    {
        for (int i = 0; i < lodLevels.Length; i++)
        {
            lodLevels[i].ShowRenderer();
        }
    }

	protected virtual void OnDespawned()
	{
		enabled = !disableAtStart;
	}

	protected virtual void OnSpawned()
	{
		enabled = !disableAtStart;
	}
}
