/*
 * Debug IMGUI buttons that switch the UI between SD and HD sprite atlases. Each button points the
 * two reference atlases at the chosen pair, so every widget using them draws from it, then resizes
 * widgets under root and broadcasts UpdateAnchors to them.
 */
using UnityEngine;

public class ResolutionSwitch : MonoBehaviour
{
    public UIAtlas ReferenceAtlas;

    public UIAtlas ReferenceAtlasLoading;

    public UIAtlas SDAtlas;
    
    public UIAtlas HDAtlas;
    
    public UIAtlas SDAtlasLoading;
    
    public UIAtlas HDAtlasLoading;
    
    public Transform root;

    void OnGUI()
    {
        if (GUILayout.Button("SD"))
        {
            ReferenceAtlas.replacement = SDAtlas;
            ReferenceAtlasLoading.replacement = SDAtlasLoading;
            // Sprite sizes differ between atlases, so widgets are made pixel perfect again and
            // anchors rebuilt; DontRequireReceiver lets objects without UpdateAnchors ignore the
            // message.
            NGUITools.MakePixelPerfect(root);
            root.BroadcastMessage("UpdateAnchors", SendMessageOptions.DontRequireReceiver);
        }

        if (GUILayout.Button("HD"))
        {
            ReferenceAtlas.replacement = HDAtlas;
            ReferenceAtlasLoading.replacement = HDAtlasLoading;
            NGUITools.MakePixelPerfect(root);
            root.BroadcastMessage("UpdateAnchors", SendMessageOptions.DontRequireReceiver);
        }
    }
}
