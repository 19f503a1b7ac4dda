/*
 * After a short wait, this object shrinks every frame and is pulled toward targetObject. On
 * arrival it increments four clear counters on the GameController and destroys itself. Update
 * drives only OldMove, which moves by Lerp with a factor that grows over time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ClearGimmickEffect : MonoBehaviour
{
    [SerializeField] private GameObject targetObject;
    [SerializeField] private GameController gameController;
    /// <summary>
    /// Lerp factor; it grows by deltaTime × moMoveSpeed × moveSpeed each frame, and once it reaches
    /// 1 the object lands exactly on the target.
    /// </summary>
    private float moMoveTime = 0;  
    private float moMoveSpeed = 1;
    [SerializeField] private bool scaleFlg;
    [Header("----- Opsions -----")]
    [SerializeField] private float moveSpeed = 1.0f;
    [SerializeField] private float firstWaitTime = 0.5f;
    [SerializeField] private float scaleSpeed = 0.99f;
    // Update is called once per frame
    void Update()
    {
        OldMove();
    }
    private void NewMove()
    {
        //待機時間が経ってから開始
        firstWaitTime -= Time.deltaTime;
        if(firstWaitTime > 0)
        {
            return;
        }
               
        transform.localScale *= scaleSpeed;              
        moMoveTime += Time.deltaTime * moMoveSpeed;
        
        //距離が近づいたら消滅
        if (Vector3.Distance(transform.position,targetObject.transform.position) <= 0.1f)
        {
            moMoveTime = 1;
            gameController.clearColorNow++;
            gameController.clearDropNow++;
            gameController.clearRotateNow++;
            gameController.clearGrowthNow++;
            Destroy(gameObject);
        }
        // Here the step is a fixed 0.5 × moveSpeed units per frame.
        transform.position = Vector3.MoveTowards(transform.position, targetObject.transform.position, 0.5f *moveSpeed);
    }
    void OldMove()
    {
        //待機時間が経ってから開始
        firstWaitTime -= Time.deltaTime;
        if(firstWaitTime > 0)
        {
            return;
        }
               
        // Scale is multiplied once per frame, so the shrink rate depends on frame rate: at 0.99
        // and 60 frames per second the object is about 55% of its size after one second.
        transform.localScale *= scaleSpeed;              
        moMoveTime += Time.deltaTime * moMoveSpeed * moveSpeed;
        
        //距離が近づいたら消滅
        if (Vector3.Distance(transform.position,targetObject.transform.position) <= 0.08f)
        {
            moMoveTime = 1;
            gameController.clearColorNow++;
            gameController.clearDropNow++;
            gameController.clearRotateNow++;
            gameController.clearGrowthNow++;
            Destroy(gameObject);
        }
        // Lerp from the current position with a rising factor closes more of the remaining gap
        // each frame; with moveSpeed 1 at 60 fps the factor is about 0.017 on the first moving
        // frame and reaches 1 after one second.
        transform.position = Vector3.Lerp(transform.position, targetObject.transform.position, moMoveTime);
    }
}
