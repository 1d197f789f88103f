/*
 * Hands out values, added with repeat counts, in random order without replacement: GetValue reads
 * from the end of the list downward and reshuffles the whole bag once every value has been drawn.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShuffleBag<T>
{
    private List<T> bag = new List<T>();
    private int currentPosition = -1;

    public bool IsEmpty
    {
        get
        {
            if (bag.Count == 0)
            {
                return true;
            }
            return false;
        }
    }

    public void AddValue(T value, int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            bag.Add(value);
        }
    }

    public void ShuffleTheBag(int amount = 1)
    {
        for (int a = 0; a < amount; a++)
        {
            for (int i = 0; i < bag.Count; i++)
            {
                // Store the current one.
                T temp = bag[i];
                // Pick a rand.
                int r = Random.Range(i, bag.Count);
                // Swap.
                bag[i] = bag[r];
                bag[r] = temp;
            }
        }
    }

    /// <summary>
    /// Makes the next round draw in reverse insertion order without shuffling.
    /// </summary>
    public void DontShuffle()
    {
        currentPosition = bag.Count - 1;
    }

    /// <summary>
    /// On an empty bag the index stays -1 after the reshuffle and the list indexer throws, so check
    /// IsEmpty first.
    /// </summary>
    public T GetValue()
    {
        if (currentPosition == -1)
        {
            ShuffleTheBag();
            currentPosition = bag.Count - 1;
        }
        T returnValue = bag[currentPosition];
        currentPosition--;
        return returnValue;
    }

    public void EmptyTheBag()
    {
        bag.Clear();
        currentPosition = -1;
    }
}
