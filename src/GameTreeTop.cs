/*
 * Puts the tree top on layer 27 and reports its tree as fallen on any collision with a layer 8
 * object.
 */
using UnityEngine;

public class GameTreeTop : MonoBehaviour
{
    public GameTree tree;

    void Awake()
    {
        gameObject.layer = 27;
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.layer == 8)
        {
            tree.IsFallen();
        }
    }
}
