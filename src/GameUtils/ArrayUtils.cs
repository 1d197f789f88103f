namespace GameUtils {
public static class ArrayUtils {

	/// <summary>
	/// True when index is a valid position in the array; false for a null array.
	/// </summary>
	public static bool IsIndex<T>(this T[] array, int index) {
		return array != null && index >= 0 && index < array.Length;
	}
}
}
