using System.Collections.Generic;

namespace GameUtils.ObjectPool {
/// <summary>
/// A pool of plain objects of one type, kept in a list: Claim hands back a released instance or
/// makes a new one, Release clears an instance (OnEnterPool) and keeps it for the next Claim.
/// </summary>
public static class ListObjectPool<T> where T : class, IPooledObject, new() {
	private static readonly List<T> pool = new List<T>();

	/// <summary>
	/// The most recently released instance, or a new one; either way marked as in use.
	/// </summary>
	public static T Claim() {
		T obj;
		if (pool.Count > 0) {
			obj = pool[pool.Count - 1];
			pool.RemoveAt(pool.Count - 1);
		} else {
			obj = new T();
		}
		obj.IsReleased = false;
		return obj;
	}

	/// <summary>
	/// Null and already released instances are ignored, so releasing twice never lets two claims
	/// share one instance.
	/// </summary>
	public static void Release(T obj) {
		if (obj == null || obj.IsReleased) {
			return;
		}
		obj.OnEnterPool();
		obj.IsReleased = true;
		pool.Add(obj);
	}
}
}
