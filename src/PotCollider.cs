/*
 * When a collider tagged Bubble hits this pot, the bubble is destroyed and the pot's PotManager is
 * credited with one point.
 */
using UnityEngine;
using UnityEngine.UI;

public class PotCollider : MonoBehaviour
{
    [SerializeField]
    private PotManager manager = null;

    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Bubble")
        {
            Destroy(col.gameObject);
            manager.BubbleGet();
        }
    }
}
