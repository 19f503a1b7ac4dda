/*
 * Flies an object to a target after a 0.4 second pause, waits 0.4 seconds on arrival, then
 * destroys it. Initialize sets the target and the starting distance that scales the speed.
 */
using UnityEngine;

/// <summary>
/// ゲームクリア時のスターゲットオブジェクトに動かす
/// </summary>
public class StarGetAnimation : MonoBehaviour
{
    [SerializeField] GameObject targetObject;

    float maxDist;
    Vector3 firstVec = Vector3.zero;
    float moveSpeed = 6;
    float firstWaitTime = 0.4f;
    float lastWaitTime = 0.4f;

    float moveSpeedCorrect = 0.5f;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="targetObject"></param>
    public void Initialize(GameObject targetObject)
    {

        this.targetObject = targetObject;
        // The first call records the start position; later calls move the object back to it before
        // measuring, so a repeat starts from the same place.
        if (firstVec != Vector3.zero)
        {
            transform.position = firstVec;
        }
        firstVec = transform.position;

        Vector3 myvec = gameObject.transform.position;
        Vector3 target = targetObject.transform.position;

        maxDist = Vector3.Distance(myvec, target);

        firstWaitTime = 0.4f;
        lastWaitTime = 0.4f;

    }

    void Update()
    {
        NewMove();
    }

    void NewMove()
    {
        firstWaitTime -= Time.deltaTime;
        if(firstWaitTime > 0)
        {
            return;
        }

        // Being within 0.01 units counts as arrived, and the final wait then runs before the
        // object is destroyed.
        if (Vector3.Distance(transform.position,targetObject.transform.position) <= 0.01f)
        {
            lastWaitTime -= Time.deltaTime;
            if (lastWaitTime> 0)
            {
                return;
            }

            Destroy(gameObject);
        }

        // Speed is 3 times the initial distance per second, so the flight takes about a third of a
        // second whatever the distance; with maxDist 2 it moves 6 units per second.
        transform.position = Vector3.MoveTowards(transform.position, targetObject.transform.position, Time.deltaTime * moveSpeedCorrect * moveSpeed * maxDist);
    }
}
