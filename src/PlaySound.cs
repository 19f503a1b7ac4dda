/*
 * Plays or stops one Inspector-chosen sound through the static SoundManager, either background
 * music or a sound effect, and can start it automatically when the object is enabled. The value
 * int.MinValue in either enum field means nothing is chosen.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
    [SerializeField]
    private bool _onEnable;

    [SerializeField]
    private bool _reset;

    [SerializeField]
    private SoundName.Bgm _bgm = (SoundName.Bgm)int.MinValue;

    [SerializeField]
    private SoundName.Se _se = (SoundName.Se)int.MinValue;

    void OnValidate()
    {
        // Inspector reset toggle: ticking it clears both choices and autoplay, then unticks
        // itself.
        if (_reset)
        {
            _reset = false;

            _bgm = (SoundName.Bgm)int.MinValue;
            _se  = (SoundName.Se)int.MinValue;

            _onEnable = false;
        }
    }

    void OnEnable()
    {
        if (_onEnable)
        {
            Play();
        }
    }

    public void Play()
    {
        // When both fields are set only the BGM plays, and Stop follows the same priority.
        if (_bgm != (SoundName.Bgm)int.MinValue)
        {
            SoundManager.PlayBgm(_bgm.ToString());
        }
        else if (_se != (SoundName.Se)int.MinValue)
        {
            SoundManager.PlaySe(_se.ToString());
        }
    }

    public void Stop()
    {
        if (_bgm != (SoundName.Bgm)int.MinValue)
        {
            SoundManager.StopBgm();
        }
        else if (_se != (SoundName.Se)int.MinValue)
        {
            SoundManager.StopSe(_se.ToString());
        }
    }
}
