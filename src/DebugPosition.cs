/*
 * Logs this object's name and world position every frame.
 */
using UnityEngine;

public class DebugPosition : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        Debug.Log(gameObject.name + " : " + transform.position);
    }
}
