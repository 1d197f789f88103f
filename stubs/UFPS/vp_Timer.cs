// Stand-in for UFPS's vp_Timer: callbacks run on the player loop after a delay in scaled time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class vp_Timer : MonoBehaviour
{
    public delegate void Callback();

    private struct Entry
    {
        public float due;
        public Callback callback;
    }

    private static vp_Timer instance;
    private List<Entry> entries = new List<Entry>();

    /// <summary>
    /// Runs the callback in the first frame at least delay seconds of Time.time from now.
    /// </summary>
    public static void In(float delay, Callback callback)
    {
        if (instance == null)
        {
            instance = new GameObject("vp_Timer").AddComponent<vp_Timer>();
        }
        instance.entries.Add(new Entry { due = Time.time + delay, callback = callback });
    }

    private void Update()
    {
        List<Entry> due = entries.FindAll(e => e.due <= Time.time);
        if (due.Count == 0)
        {
            return;
        }
        entries.RemoveAll(e => e.due <= Time.time);
        foreach (Entry e in due.OrderBy(x => x.due))
        {
            try
            {
                e.callback();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }
}
