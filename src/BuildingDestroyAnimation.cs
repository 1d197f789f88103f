/*
 * Makes the object shake along X around its starting X and drives its Y from GameManager's
 * buildingDestroyYCurve, using the time since Start. The component removes itself once Y reaches
 * the value of the curve's last key, leaving the object where it stopped.
 */
using UnityEngine;
using PathologicalGames;

public class BuildingDestroyAnimation : MonoBehaviour
{
    private float startX;
    public float shakeSpeed = 60.0f;
    public float shakeAmount = 0.02f;
    private float startTime;

    private void Start()
    {
        startX = transform.position.x;
        startTime = Time.time;
    }

    private void Update()
    {
        var pos = transform.position;
        // A sine shake of amplitude shakeAmount with angular speed shakeSpeed, so 60 gives a
        // period of about 0.105 seconds.
        pos.x = startX + Mathf.Sin(Time.time * shakeSpeed) * shakeAmount;

        pos.y = GameManager.Instance.buildingDestroyYCurve.Evaluate(Time.time - startTime);
        if (pos.y <= GameManager.Instance.buildingDestroyYCurve.keys
            [GameManager.Instance.buildingDestroyYCurve.keys.Length - 1].value)
        {
            // Removes only this component; the position below is still written this frame.
            Destroy(this);
        }
        transform.position = pos;
    }
}
