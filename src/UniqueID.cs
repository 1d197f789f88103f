/*
 * Hands out integer IDs from one static counter shared by all instances, with -1 meaning no ID;
 * SetId raises the counter so later generated IDs exceed any ID set by hand.
 */
using System.Collections.Generic;
using UnityEngine;

public class UniqueID : MonoBehaviour {
    private static List<UniqueID> uniqueIDList = new List<UniqueID>();

    public bool generateOnAwake = false;

    public int id = -1;
    private static int lastId = 0;

    private void Awake() {
        if (generateOnAwake) {
            id = GenerateUniqueID();
            uniqueIDList.Add(this);
        } else {
            id = -1;
        }
    }

    public void Despawn() {
        id = -1;
    }

    public void OnDestroy() {
        id = -1;
    }

    public void GenerateId() {
        id = GenerateUniqueID();
    }

    public void SetId(int id) {
        this.id = id;

        // With lastId at 3, SetId(10) makes the next GenerateUniqueID return 11.
        if (lastId < id) {
            lastId = id;
        }
    }

    public static int GenerateUniqueID() {
        lastId++;

        return lastId;
    }

    /// <summary>
    /// The next generated ID becomes 1 again.
    /// </summary>
    public static void Reset() {
        lastId = 0;
    }
}
