/*
 * Jitters the object's local position in X and Y for a short time, using the strength chosen by
 * SetShakeType. When the time runs out, it puts the object back where it started.
 */
using UnityEngine;

/// <summary>
/// カメラを揺らす（0:弱 アイテム、1:強 ギミック）
/// </summary>
public class ShakeCamera : MonoBehaviour
{
    [SerializeField] float[] shakePower = { 0.05f, 0.1f };
    [SerializeField] float shakeTime = 0.2f;

    int shakeType;
    float timer;
    Vector3 basePosition;

    public void SetShakeType(int type)
    {
        shakeType = type;
    }

    public void Shake()
    {
        // 揺れている最中なら元の位置はそのまま
        if (timer <= 0)
        {
            // Only captured when idle, so a shake during a shake does not record the jittered
            // position as home.
            basePosition = transform.localPosition;
        }
        timer = shakeTime;
    }

    void Update()
    {
        if (timer <= 0)
        {
            return;
        }
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            transform.localPosition = basePosition;
            return;
        }
        // shakeType indexes shakePower, so with the default two entries it must be 0 or 1.
        float power = shakePower[shakeType];
        transform.localPosition = basePosition + new Vector3(Random.Range(-power, power), Random.Range(-power, power), 0f);
    }
}
