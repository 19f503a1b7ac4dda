/*
 * Destroys the assigned object when an animation event calls AnimDestroy.
 */
using UnityEngine;

// Anitetion内でオブジェクトを消すスクリプト
public class AnimetionDestroy : MonoBehaviour
{
    [SerializeField] private GameObject gameObj;

    public void AnimDestroy()
    {
        if(gameObj != null)
        {
            Destroy(gameObj);
        }

    }
}
