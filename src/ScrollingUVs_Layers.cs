/*
 * Scrolls the shared material's main texture horizontally, wrapping the x offset at scrollSpeed
 * cycles per second while y stays fixed.
 */
using UnityEngine;

public class ScrollingUVs_Layers : MonoBehaviour
{

    public float scrollSpeed;
    private Vector2 savedOffset = new Vector2();
    public float y;

    void Update()
    {
        float x = Mathf.Repeat(Time.time * scrollSpeed, 1);

        Vector2 offset = new Vector2(x, y);
        GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", offset);
    }
}
