/*
 * Picks the head, hair and hat tiles of a shared portrait texture for a human by moving the UV
 * rectangle of each of three UITextures. The horizontal tile comes from the human's profile
 * positions, each tile being 1/maxpicture wide, and the row comes from the human's sex.
 */
using UnityEngine;

public class ProfileGenerator : MonoBehaviour
{
    public bool isfemale = false;

    public int headnumber = 0;
    public int hairnumber = 0;
    public int hatnumber = 0;
    private Rect tempheaduvrect;
    private Rect temphairuvrect;
    private Rect temphatuvrect;

    public int maxpicture = 0;
    private float dividedvalue;

    public UITexture headobject;
    public UITexture hairobject;
    public UITexture hatobject;

    // Use this for initialization
    void Start()
    {
        // maxpicture must be above zero; with 0 the float division gives infinity and every tile
        // offset becomes unusable.
        dividedvalue = 1f / maxpicture;
    }

    public void SetHuman(Human h)
    {
        if (null == h)
        {
            return;
        }
        // Recomputed here as well, so a SetHuman call made before Start still uses the current
        // maxpicture.
        dividedvalue = 1f / maxpicture;
        // The head position is shifted down by one while hair and hat positions are used as they
        // are.
        headnumber = h.headProfilePosition-1;
        hairnumber = h.hairProfilePosition;
        hatnumber = h.hatProfilePosition;

        isfemale = h.sex == HumanSex.Female ? true : false;;

        tempheaduvrect = headobject.uvRect;
        // With maxpicture 8 each tile is 0.125 wide, so headProfilePosition 3 gives headnumber 2
        // and an x offset of 0.25.
        tempheaduvrect.x = dividedvalue * headnumber;
        if (isfemale)
        {
            tempheaduvrect.y = 0.643f;
        }
        else if (!isfemale)
        {
            tempheaduvrect.y = 0.810f;
        }
        // The rect is copied out, changed and assigned back because Rect is a struct and uvRect
        // returns a copy.
        headobject.uvRect = tempheaduvrect;

        temphairuvrect = hairobject.uvRect;
        temphairuvrect.x = dividedvalue * hairnumber;
        if (isfemale)
        {
            temphairuvrect.y = 0.332f;
        }
        else if (!isfemale)
        {
            temphairuvrect.y = 0.505f; ;
        }
        hairobject.uvRect = temphairuvrect;

        temphatuvrect = hatobject.uvRect;
        temphatuvrect.x = dividedvalue * hatnumber;
        if (isfemale)
        {
            temphatuvrect.y = -0.010f;
        }
        else if (!isfemale)
        {
            temphatuvrect.y = 0.163f;
        }
        hatobject.uvRect = temphatuvrect;


    }
}
