/*
 * Animates a dialog opening and closing on its "Frame" and "Back Filter" children, then hides the
 * dialog. OnEnable finds the children, adds an Animator to any child without one, and loads open
 * and close controllers from Resources. It then applies the open controllers and plays the open
 * sound. Close runs End, which swaps in the close controllers and starts a timer; Update counts
 * that timer down and deactivates the dialog. tapedFlg allows only one close per activation, and
 * OnEnable clears it again.
 */
using UnityEngine;


public class DialogOpenClose : MonoBehaviour
{
    private GameObject frame;
    private GameObject backFilter;

    private Animator frameAnim;
    private Animator backFilterAnim;

    private Animator dialogFrameOpenAnim;
    private Animator dialogFrameCloseAnim;
    private Animator dialogFilterOpenAnim;
    private Animator dialogFilterCloseAnim;

    private bool closeFlg;
    private bool tapedFlg;

    [SerializeField] private bool fast = false;

    private float closeTimer = 1;

    private void OnEnable()
    {
        tapedFlg = false;
        closeFlg = false;
        
        // Both children must exist with these exact names; if one is missing, Find returns null
        // and the .gameObject access throws.
        frame = transform.Find("Frame").gameObject;
        frameAnim = frame.GetComponent<Animator>();
        if(frameAnim == null)
        {
            frameAnim = frame.AddComponent<Animator>();
        }

        backFilter = transform.Find("Back Filter").gameObject;
        backFilterAnim = backFilter.GetComponent<Animator>();
        if (backFilterAnim == null)
        {
            backFilterAnim = backFilter.AddComponent<Animator>();
        }

        // Openを入れる
        // Only the runtimeAnimatorController of each loaded Resources object is used.
        dialogFrameOpenAnim = Resources.Load<Animator>("Animation/DialogFrameOpenAnimation");
        dialogFilterOpenAnim = Resources.Load<Animator>("Animation/DialogFilterOpenAnimation");

        // Closeを入れる
        dialogFrameCloseAnim = Resources.Load<Animator>("Animation/DialogFrameCloseAnimation");
        dialogFilterCloseAnim = Resources.Load<Animator>("Animation/DialogFilterCloseAnimation");

        frameAnim.runtimeAnimatorController = dialogFrameOpenAnim.runtimeAnimatorController;
        backFilterAnim.runtimeAnimatorController = dialogFilterOpenAnim.runtimeAnimatorController;

        if(fast)
        {
            // The 1.5× speed is matched in End, which divides the close timer by the same 1.5.
            frameAnim.speed = 1.5f;
            backFilterAnim.speed = 1.5f;
        }

        // Seを鳴らす
        SoundManager.PlaySe(SoundName.Se.SE_DialogOpen);
    }

    // ダイアログを開く
    public void Open()
    {
        // All setup happens in OnEnable, so calling this on a dialog that is already active
        // replays nothing.
        gameObject.SetActive(true);

    }

    // ダイアログを閉じる
    public void Close()
    {
        // Repeat calls while closing play no second close sound.
        if (tapedFlg == true)
        {
            return;
        }
        End();
        // Seを鳴らす
        SoundManager.PlaySe(SoundName.Se.SE_DialogClose);
    }

    // 演出を終わらせる
    private void End()
    {
        // 既に画面をタップしていたら
        if (tapedFlg == true)
        {
            return;
        }

        // 表アニメのスロットを空にしてからCloseにそれぞれのスロットを入れる
        frameAnim.runtimeAnimatorController = null;
        frameAnim.runtimeAnimatorController = dialogFrameCloseAnim.runtimeAnimatorController;
        // The children are reactivated in case something hid them, so the close animation can
        // play.
        frameAnim.gameObject.SetActive(true);
        backFilterAnim.runtimeAnimatorController = null;
        backFilterAnim.runtimeAnimatorController = dialogFilterCloseAnim.runtimeAnimatorController;
        backFilterAnim.gameObject.SetActive(true);

        // 静的な演出フラグオン
        closeFlg = true;

        // 演出を終了するまでのタイマー
        closeTimer = 0.5f;
        // With fast set, 0.5 / 1.5 gives about 0.333 s before the dialog hides.
        if (fast)
        {
            closeTimer /= 1.5f;
        }

        // 画面をタップしたフラグオン
        tapedFlg = true;
    }

    private void Update()
    {
        // 静的な演出中
        if (closeFlg)
        {
            // When deltaTime is 0, for example while timeScale is 0, a fixed 0.015 is subtracted
            // per frame so the dialog still closes. 0.5 s takes 34 such frames.
            if (Time.deltaTime == 0)
            {
                closeTimer -= 0.015f;
            }
            else
            {
                closeTimer -= Time.deltaTime;
            }

            // タイマーが演出を終わる値まで来たら
            if (closeTimer < 0)
            {
                // tapedFlg stays true until the next OnEnable, so Close does nothing on a hidden
                // dialog.
                gameObject.SetActive(false);
                // フラグを下ろす
                closeFlg = false;
            }
        }

    }

}
