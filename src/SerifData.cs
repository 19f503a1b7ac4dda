using UnityEngine;

//ネコのセリフデータ
public class SerifData
{
    public int worldnum;
    public int minOpen;
    public int maxOpen;
    public string text = string.Empty;
    public string textEn = string.Empty;

    public SerifData()
    {

    }
}
