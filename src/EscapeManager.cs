/*
 * Calls every action registered on escapeAction when the Escape key is pressed. Awake publishes
 * this component through a static field so other scripts can register.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Escapeキーの入力で登録された処理を呼び出すスクリプト
/// </summary>
public class EscapeManager : MonoBehaviour
{
    public static EscapeManager instance;   // インスタンス
    public System.Action escapeAction;      // 呼び出す関数

    // インスタンス生成
    void Awake()
    {
        // If several EscapeManagers exist, the one whose Awake ran last is stored.
        instance = this;
    }

    void Update()
    {
        // 指定キーを押してから演出をする
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (escapeAction != null)
            {
                escapeAction();
            }
            
        }
    }
}
