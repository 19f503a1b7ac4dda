/*
 * Sends MoveStart and MoveEnd to every ProductChangeWorld in child and reports whether all of them
 * have finished that phase, so a caller can poll until the group is done. With an empty array both
 * checks return true.
 */
using UnityEngine;

public class ProductChangeWorldManager : MonoBehaviour
{
    [SerializeField]
    ProductChangeWorld[] child;


    public void MoveStart()
    {
        foreach(var c in child)
        {
            c.MoveStart();
        }
    }

    public void MoveEnd()
    {
        foreach (var c in child)
        {
            c.MoveEnd();
        }

    }

    public bool ChackIsStartFinish()
    {
        // Starts true and is cleared by any unfinished child; scanning continues through the rest.
        bool result = true;

        foreach (var c in child)
        {
            if(!c.IsStartEnd)
            {
                result = false;
            }
        }

        return result;
    }

    public bool ChackIsEndFinish()
    {
        bool result = true;

        foreach (var c in child)
        {
            if (!c.IsEndEnd)
            {
                result = false;
            }
        }

        return result;
    }
}
