/*
 * Prepares the exit dialog, with an optional link button configured from server values. OnEnable
 * splits the Japanese titles, English titles and URLs held in ServerSave on '●' and picks one
 * random index shared by all three. It shows the title for the current language. The link button
 * appears only when ServerUrlButtonUse is 1, the three lists have the same non-zero length and the
 * title is non-empty. Otherwise the button is hidden and the two side buttons keep their wider
 * default layout. UrlButtonOpen opens the chosen URL, and GameEscape quits.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ExitDialog : MonoBehaviour
{
    [SerializeField]
    private Text buttonText;
    [SerializeField]
    private GameObject urlButton;
    [SerializeField]
    private Image leftButton;
    [SerializeField]
    private Image rightButton;

    public static string ServerButtonTitleString = string.Empty;    //urlボタンのテキスト
    public static string ServerButtonTitleStringEN = string.Empty;    //urlボタンのテキスト
    public static string ServerButtonUrlString = string.Empty;      //urlボタンのurl
    public static int ServerUrlButtonUse = 0;

    private const float SideNormalPosition = 90f;
    private const float SideUsePosition = 130f;
    private const float SideNormalSize = 145f;
    private const float SideUseSize = 115f;

    private void OnEnable()
    {

        bool buttonSettingMissing = false;                          //ボタン設定が取れなかったか

        ServerUrlButtonUse = ServerSave.ServerUrlButtonUse2;

        // If the lists do not match, this unsplit value stays in ServerButtonUrlString.
        ServerButtonUrlString = ServerSave.ServerButtonUrlString2;

        char div = '●';
        string[] titleArray = new string[0];
        string[] titleArrayEN = new string[0];
        string[] urlArray = new string[0];
        //サーバー取得したボタンのテキスト群を区切り文字で分解
        if (!string.IsNullOrEmpty(ServerSave.ServerButtonTitleString2))
        {
            titleArray = ServerSave.ServerButtonTitleString2.Split(div);
        }
        if (!string.IsNullOrEmpty(ServerSave.ServerButtonTitleStringEN2))
        {
            titleArrayEN = ServerSave.ServerButtonTitleStringEN2.Split(div);
        }
        if (!string.IsNullOrEmpty(ServerSave.ServerButtonUrlString2))
        {
            //サーバー取得したボタンのurl郡を区切り文字で分解
            urlArray = ServerSave.ServerButtonUrlString2.Split(div);
        }

        //サーバー取得したボタンのテキストとurlとその英語テキストの数が違ったらエラー
        if (titleArray.Length != titleArrayEN.Length ||
            titleArray.Length != urlArray.Length ||
            titleArray.Length == 0)
        {
            buttonSettingMissing = true;
        }
        else
        {
            //配列からランダムで一つ取得
            int idx = Random.Range(0, titleArray.Length);
            ServerButtonTitleString = titleArray[idx].Replace("\\n", "\n");
            ServerButtonTitleStringEN = titleArrayEN[idx].Replace("\\n", "\n");
            // URLs also lose both literal "\r\n" text and real CRLF pairs before "\n" text becomes
            // a line break; titles only convert "\n".
            ServerButtonUrlString = urlArray[idx].Replace("\\r\\n", string.Empty).Replace("\r\n", string.Empty).Replace("\\n", "\n");
        }

        //ボタンのテキストが空だったら
        if ( string.IsNullOrEmpty(ServerButtonTitleString) )
        {
            buttonSettingMissing = true;
        }

        //日本語ならテキストを日本語に
        if(Language.NowLanguage == Language.LANGUAGE.Japanese)
        {
            buttonText.text = ServerButtonTitleString;
        }
        //日本語じゃないなら英語に
        else
        {
            buttonText.text = ServerButtonTitleStringEN;
        }

        //ServerUrlButtonUseが1かつ上の３つの条件が設定通りならばボタンを有効にする
        if(ServerUrlButtonUse == 1 && buttonSettingMissing == false)
        {
            urlButton.gameObject.SetActive(true);
            // With the link button shown, the side buttons sit at ±130 and are 115 wide, which
            // leaves room in the middle. The default is ±90 and 145 wide.
            leftButton.transform.localPosition = new Vector3(-SideUsePosition, leftButton.transform.localPosition.y, 0);
            rightButton.transform.localPosition = new Vector3(SideUsePosition, rightButton.transform.localPosition.y, 0);
            leftButton.rectTransform.sizeDelta = new Vector2(SideUseSize, leftButton.rectTransform.sizeDelta.y);
            rightButton.rectTransform.sizeDelta = new Vector2(SideUseSize, rightButton.rectTransform.sizeDelta.y);
        }
        else
        {
            urlButton.gameObject.SetActive(false);
            leftButton.transform.localPosition = new Vector3(-SideNormalPosition, leftButton.transform.localPosition.y, 0);
            rightButton.transform.localPosition = new Vector3(SideNormalPosition, rightButton.transform.localPosition.y, 0);
            leftButton.rectTransform.sizeDelta = new Vector2(SideNormalSize, leftButton.rectTransform.sizeDelta.y);
            rightButton.rectTransform.sizeDelta = new Vector2(SideNormalSize, rightButton.rectTransform.sizeDelta.y);
        }
    }

    //urlボタンを開く
    public void UrlButtonOpen()
    {
        // If the URL is empty, the tap does nothing.
        if(!string.IsNullOrEmpty(ServerButtonUrlString))
        {
            Application.OpenURL(ServerButtonUrlString);
        }
    }

    public void GameEscape()
    {
        // Quit has no effect in the Unity editor.
        Application.Quit();
    }
}
