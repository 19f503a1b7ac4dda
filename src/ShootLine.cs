/*
 * One segment of the aiming line. It counts its timer down each frame, and when it touches a
 * Bubble that is not being deleted, or a TopBubble on Fall stages, it hides itself and sets the
 * timer to 0.06.
 */
using UnityEngine;

public class ShootLine : MonoBehaviour
{
    public float timer;
    public SpriteRenderer spriteRenderer;

    /*
     * 寿命処理
     */
    void Update()
    {
        timer -= Time.deltaTime;
    }

    /*
     * 当たり判定
     */
    private void OnTriggerStay(Collider collision)
    {
        //バブルに衝突したら消去
        if (collision.gameObject.tag == "Bubble")
        {
            Bubble bubble = collision.gameObject.GetComponent<Bubble>(); 
            if (bubble == null)
            {
                return;
            }
            //消去中なら関係がない
            if (bubble.deleteCheckFlg)
            {
                return;
            }

            // OnTriggerStay repeats every frame of contact, so the timer is held at 0.06 while the
            // overlap lasts.
            timer = 0.06f;
            spriteRenderer.enabled = false;
        }
        //ステージの種類が逆さまなら
        if (GameController.StageType == (int)GameController.StageName.Fall &&
            collision.gameObject.tag == "TopBubble")
        {
            timer = 0.06f;
            spriteRenderer.enabled = false;
        }
    }
}
