using UnityEngine;

/// <summary>
/// The click sound of a button; the screens switch it off (enabled = false) while the button can't
/// be used.
/// </summary>
public class ButtonClicker : MonoBehaviour
{
}
