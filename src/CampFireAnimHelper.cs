/*
 * Each frame, writes lightalpha, read as a 0–255 byte, into the alpha of this renderer's material
 * _TintColor while keeping its RGB.
 */
using UnityEngine;

public class CampFireAnimHelper : MonoBehaviour
{
    [HideInInspector]
    public float lightalpha;
    Material lightsource;

    void Awake()
    {
        lightsource = transform.GetComponent<Renderer>().material;
    }
    void Update()
    {
        Color lightcolor = lightsource.GetColor("_TintColor");
        Color32 rgbacolor = (Color32)lightcolor;
        rgbacolor.a = (byte)lightalpha;
        lightsource.SetColor("_TintColor", rgbacolor);
    }
}
