/*
 * Formats a seconds timer as two-digit minutes and seconds, so 125.7 gives 02:05 and any negative
 * value gives 00:00.
 */
using UnityEngine;

namespace GameUtils {
public class TimeUtils {

	public TimeUtils(){ }

	public static string SecondsToCountdown(float timer){
		if (timer < 0)
			return "00:00";

		int minute = Mathf.FloorToInt(timer / 60);
		int second = Mathf.FloorToInt(timer - minute * 60);

		return string.Format("{0:00}:{1:00}", minute, second);
	}
}
}
