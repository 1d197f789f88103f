/*
 * Ground quality is 0 in winter and otherwise clamped to 1..10.
 */
using UnityEngine;

public class Cornfarm : Farm {

    public override int GroundQuality
    {
        get
        {
            return GameWeather.Instance.season == GameWeather.Season.Winter ? 0 : Mathf.Clamp(groundQuality, 1, 10);
        }
    }

}
