/*
 * Fills the InputField with a random line from the serialized name list for the current language:
 * the Japanese list, or the English list for any other language. RandomInput picks again, and
 * ChangeLanguage rebuilds the list.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomNameInput : MonoBehaviour
{
    [SerializeField,Multiline(3)]
    private string nameList;
    [SerializeField, Multiline(3)]
    private string nameListEn;


    private string[] list;

    [SerializeField]
    private UnityEngine.UI.InputField inputField;

    private void Start()
    {
        if(Language.NowLanguage == Language.LANGUAGE.Japanese)
        {
            // Splitting on '\n' gives one entry per line; a trailing newline adds an empty entry
            // that can be picked.
            list = nameList.Split('\n');
        }
        else
        {
            list = nameListEn.Split('\n');
        }
        
        if(list.Length == 0) return;

        RandomInput();
    }

    public void RandomInput()
    {
        // Integer Random.Range excludes the upper bound, so the index stays within 0 to Length-1.
        inputField.text = list[Random.Range(0, list.Length)];
    }

    public void ChangeLanguage()
    {
        Start();
    }
}
