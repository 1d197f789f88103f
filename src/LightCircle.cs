/*
 * Ring marker placed in the world. SetRadius picks a texture by index, scales the object from the
 * radius and tints the outer line for the empty or selected state. SetEmpty changes only that
 * tint.
 */
using UnityEngine;

public class LightCircle : MonoBehaviour {

    public Texture[] textureMaps;
    public Renderer outerLine;

    float size;

    public void SetRadius(float radius,int number = 0,bool empty = false) {
        Texture texture = textureMaps[number];

        // The scale is radius / 5, e.g. a radius of 25 gives a scale of 5 on every axis.
        size = (radius / 10f) * 2f;
        
        transform.localScale = new Vector3(size, size, size);

        //renderers of the same material
        outerLine.material.SetTexture("_MainTex", texture);
        outerLine.material.SetColor("_Color", empty ? GameManager.Instance.circleOuterEmptyColor : GameManager.Instance.circleOuterSelectColor);
    }

    public void SetPosition(Vector3 position) {
        transform.position = position;
    }

    public void SetEmpty(bool empty)
    {
        outerLine.material.SetColor("_Color", empty ? GameManager.Instance.circleOuterEmptyColor : GameManager.Instance.circleOuterSelectColor);
    }
}
