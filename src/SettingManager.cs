/*
 * Drives the settings screen. Each option is a list of GameObjects, and only the one at the saved
 * index is active. The Switch methods store the new value in SaveData and rerun Initialize.
 * Initialize refreshes every option's indicator, applies sound settings through
 * SoundManager.ConfigSet and saves PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

public class SettingManager : MonoBehaviour
{

	[SerializeField]
	List<GameObject> configBGMList;
	[SerializeField]
	List<GameObject> configSEList;
	[SerializeField]
	List<GameObject> configLaserList;
	[SerializeField]
	List<GameObject> configNoticeList;
	[SerializeField]
	List<GameObject> configLanguageList;


	/// <summary>
	/// Initializes the scene.
	/// </summary>
	void Start ()
	{
		Initialize();
	}

	/// <summary>
	/// Initializes this instance.
	/// </summary>
	private void Initialize()
	{
		// -1 means no language has been picked yet; it is filled from Language.NowLanguage so the
		// indicator matches.
		if( SaveData.LanguageKey == -1 )
		{
			SaveData.LanguageKey = (int)Language.NowLanguage;

		}

		ConfigValueSet( configBGMList , SaveData.ConfigBGM );
		ConfigValueSet( configSEList , SaveData.ConfigSE );
		ConfigValueSet( configNoticeList , SaveData.ConfigNotice );
		ConfigValueSet( configLanguageList , SaveData.LanguageKey );
		ConfigValueSet( configLaserList , SaveData.LaserType );

		SoundManager.ConfigSet();

		PlayerPrefs.Save();
	}

	private void ConfigValueSet( List<GameObject> list , int value )
	{
		// Index match: value 2 shows list[2] only, and a negative or too-large value hides every
		// entry.
		for( int i = 0; i < list.Count; i++ )
		{
			if( i == value )
			{
				list[ i ].gameObject.SetActive( true );
			}
			else
			{
				list[ i ].gameObject.SetActive( false );
			}
		}
	}

	public void SwitchBGM( int value )
	{
		SaveData.ConfigBGM = value;
		Initialize();
	}

	public void SwitchSE( int value )
	{
		SaveData.ConfigSE = value;
		Initialize();
	}

	public void SwitchNotice( int value )
	{
		SaveData.ConfigNotice = value;
		Initialize();
	}

	public void SwitchLanguage( int value )
	{
		SaveData.LanguageKey = value;
        // The key is stored before Language.SetLanguage runs and before the indicators are
        // refreshed.
        Language.SetLanguage();
        Initialize();
	}

	public void SwitchLaser( int value )
	{
		SaveData.LaserType = value;
        Initialize();
	}
}
