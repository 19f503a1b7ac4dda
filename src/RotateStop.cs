/*
 * Pins the world rotation to its angle at Start, or to zero when zero is set, by reapplying it in
 * Update, FixedUpdate and LateUpdate.
 */
using UnityEngine;

public class RotateStop : MonoBehaviour
{
    [SerializeField]
    private bool zero = false;
    Vector3 vec = new Vector3();
    
    void Start()
    {
        if(zero == false)
        {
            vec = this.transform.eulerAngles;
        }
        else
        {
            vec = Vector3.zero;
        }
        this.transform.eulerAngles = vec;
    }
    
    void Update()
    {
        this.transform.eulerAngles = vec;
    }

    void FixedUpdate ()
    {
        this.transform.eulerAngles = vec;
    }

    void LateUpdate()
    {
        this.transform.eulerAngles = vec;
    }

    /// <summary>
    /// Takes effect at the next reapply.
    /// </summary>
    public void SetZero()
    {
        zero = true;
        vec = Vector3.zero;
    }

}
