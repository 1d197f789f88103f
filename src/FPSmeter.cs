using UnityEngine;

/// <summary>
/// Counts the frames per second of real time, over updateInterval seconds, and shows them in its
/// label while showFPS is on (F5 switches it).
/// </summary>
public class FPSmeter : MonoBehaviour
{
	public bool showFPS;

	public UILabel label;

	public float updateInterval = 0.5f;

	/// <summary>
	/// The last count, e.g. 30 frames in 0.5 seconds give 60.
	/// </summary>
	public float fps;

	int frames;
	float intervalStart;

	void Update()
	{
		frames++;
		float now = Time.realtimeSinceStartup;
		if (now - intervalStart >= updateInterval)
		{
			fps = frames / (now - intervalStart);
			frames = 0;
			intervalStart = now;
			if (label != null && showFPS)
			{
				label.text = fps.ToString("F0") + " FPS";
			}
		}
		if (label != null && label.enabled != showFPS)
		{
			label.enabled = showFPS;
		}
	}
}
