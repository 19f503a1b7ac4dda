/*
 * Shows a server-provided incentive dialog at most once per app run and grants the promised item
 * when the player accepts. Start registers DefaultSet with Incentive. Once called, DefaultSet sets
 * the static Shown flag, which blocks any later call, and opens the dialog only if Judge()
 * approves. Yes runs the base class's OpenUrl and Last, closes the dialog, then credits the
 * reward; No only closes it.
 */
using UnityEngine;
using JALNEDOR;
using UnityEngine.UI;

public class IncentiveManager2 : IncentiveController
{
  /// <summary>
  /// Static, so it persists across scene loads; it is set before Judge runs, so a rejected check is
  /// not retried in the same run.
  /// </summary>
  public static bool Shown = false;

  [SerializeField]
  GameObject incentiveDialog = null;
  [SerializeField]
  Text titleText = null;
  [SerializeField]
  Text messageText = null;
  [SerializeField]
  Text yesButtonText = null;
  [SerializeField]
  Text noButtonText = null;

  void Start()
  {
    Incentive.SetDefaultIncentive(this.DefaultSet);
  }

  private void DefaultSet( IncentiveJson ij)
  {
      if( Shown == true )
      {
          return;
      }
	  Shown = true;

    if(Judge() == true)
    {
      this.ShowDilog(this);
    }
  }

  private void ShowDilog(IncentiveController ic)
  {
    var dto = ic.IncentiveDto;
    titleText.text = dto.title;
    messageText.text = dto.message;
    yesButtonText.text = dto.textOk;
    noButtonText.text = dto.textNg;

    incentiveDialog.gameObject.SetActive(true);
  }

  public void Yes()
  {
    OpenUrl();
    Last();
    incentiveDialog.gameObject.SetActive(false);

    GiftItem();
  }

  public void No()
  {
    incentiveDialog.gameObject.SetActive(false);
  }

  void GiftItem()
  {
    if(IncentiveDto == null)
    {
      return;
    }

    var itemName = string.Empty;
    // Types 1–4 add incentiveVolume to diamonds, penetration, almighty or color-change items
    // respectively; any other type grants nothing and logs an empty item name.
    switch (IncentiveDto.incentiveType)
    {
        case 1:
            SaveData.Diamond += IncentiveDto.incentiveVolume;
            itemName = "ダイヤ";
            break;
        case 2:
            SaveData.ItemPenetrationHave += IncentiveDto.incentiveVolume;
            itemName = "貫通";
            break;
        case 3:
            SaveData.ItemAlmightyHave += IncentiveDto.incentiveVolume;
            itemName = "オール";
            break;
        case 4:
            SaveData.ItemColorChangeHave += IncentiveDto.incentiveVolume;
            itemName = "色変更";
            break;
    }

    Debug.Log("付与:" + itemName + " +" + IncentiveDto.incentiveVolume);
  }
}
