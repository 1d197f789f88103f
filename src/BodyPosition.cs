/// <summary>
/// Body places: right hand, left hand, spine, or the full body.
/// </summary>
public enum BodyPosition
{
    RightHand,
    LeftHand,
    Spine,
    FullBody
}
