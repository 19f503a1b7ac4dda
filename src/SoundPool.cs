/*
 * ScriptableObject asset holding the BGM and SE clip arrays that SoundManager loads from Resources
 * and exposes read-only.
 */
using UnityEngine;

/// <summary>
/// 音の情報をオブジェクトに入れるクラス。
/// </summary>
public class SoundPool : ScriptableObject
{
    //BGMの情報
    [SerializeField]
    private AudioClip[] _bgm;
    //SEの情報
    [SerializeField]
    private AudioClip[] _se;

    public AudioClip[] Bgm
    {
        get { return _bgm; }
    }

    public AudioClip[] Se
    {
        get { return _se; }
    }
}
