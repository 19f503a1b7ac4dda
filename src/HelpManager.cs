/*
 * Pages through help screens in two tabs, a how-to list and a gimmick list, showing one GameObject
 * at a time with a counter such as "2/5". ChangeTab selects a list and returns to the first page.
 * HelpCountChange moves by an offset with wrap-around. HelpSet hides every page of both lists,
 * shows only the current one and updates the counter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HelpManager : MonoBehaviour
{
  int tabPage = 0;
  int helpPage = 0;

  [SerializeField]
  List<GameObject> helpHowToList;
  [SerializeField]
  List<GameObject> helpGimmickList;

  List<GameObject> helpGameObjectList = null;

  [SerializeField]
  Text pageText = null;

  void Start()
  {
    tabPage = 0;
    Initialize();
  }

  void Initialize()
  {
    helpPage = 0;

    // Tab numbers other than 0 and 1 keep whichever list was selected before, but still reset to
    // its first page.
    switch(tabPage)
    {
      case 0:
        helpGameObjectList = helpHowToList;
        break;
      case 1:
        helpGameObjectList = helpGimmickList;
        break;

    }

    HelpSet();
  }

  public void HelpCountChange(int move)
  {
    helpPage = helpPage + move;
    // Wraps rather than clamps: with 4 pages, -1 from page 0 goes to page 3 and +1 from page 3
    // goes to 0. A step of 5 from page 0 also lands on 0, not on a modular position.
    if( helpPage < 0 )
    {
      helpPage = helpGameObjectList.Count - 1;
    }
    if(helpPage >= helpGameObjectList.Count)
    {
      helpPage = 0;
    }
    HelpSet();
  }

  void HelpSet()
  {
    // Both lists are hidden first so that switching tabs leaves nothing from the other tab
    // visible.
    for(int i = 0, length = helpHowToList.Count; i < length; i++)
    {
      helpHowToList[i].SetActive(false);
    }
    for(int i = 0, length = helpGimmickList.Count; i < length; i++)
    {
      helpGimmickList[i].SetActive(false);
    }

    for(int i = 0, length = helpGameObjectList.Count; i < length; i++)
    {
        if( helpGameObjectList[i] == null )
        {
            continue;
        }
        if(i == helpPage)
        {
            if( helpGameObjectList[i].gameObject.activeSelf == false )
            {
            helpGameObjectList[i].gameObject.SetActive(true);                
            }
        }
        else
        {
            if( helpGameObjectList[i].gameObject.activeSelf == true )
            {
            helpGameObjectList[i].gameObject.SetActive(false);                
            }
        }
    }

    pageText.text = (helpPage + 1) + "/" + helpGameObjectList.Count;
  }

  public void ChangeTab( int num )
  {
    tabPage = num;
    Initialize();
  }
}
