/*
 * Row view for the ability list. It fills name, level and description text from CellInfo, asks its
 * listeners for a thumbnail, and turns presses into tap or long-tap events carrying the row's
 * AbilityStatusId. A LongTapHandler added to the icon calls OnLongTapIcon, which raises
 * OnLongTapCell. Separately, OnDown and OnClick use a timed Invoke to suppress a tap once the
 * press has lasted kLongTapJudgeTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace SELLEVIK.Chopin.Unity5
{
  public class CpEvolutionAbilityLotterylistTableViewCell : CpTableViewCell
  {
    const float kLongTapJudgeTime = 0.5f;

    [SerializeField]
    UnityEngine.UI.Text ability_name;
    [SerializeField]
    UnityEngine.UI.Text ability_level;
    [SerializeField]
    UnityEngine.UI.Text ability_description;
    [SerializeField]
    UnityEngine.UI.Image ability_icon;

    public CpEvolutionAbilityLotterylist.CellInfo CellInfo;
    public event Action<CpEvolutionAbilityLotterylistTableViewCell, CpEvolutionAbilityLotterylist.CellInfo> OnChangeThumbnail;

    public event Action<int> OnTapCell;
    public event Action<int> OnLongTapCell;

    protected CpApplicationUIBase.LongTapHandler long_tap = null;
    
    int cell_index_ = 0;
    public int CellIndex
    {
      get
      {
        return cell_index_;
      }
      set
      {
        cell_index_ = value;
      }
    }

    public static CpEvolutionAbilityLotterylistTableViewCell AddComponentTo(GameObject target)
    {
      var bc = target.GetComponent<CpEvolutionAbilityLotterylistTableViewCell>();
      
      if (bc == null)
      {
        bc = target.AddComponent<CpEvolutionAbilityLotterylistTableViewCell>();
      }
      return bc;
    }

    //! 再レイアウト
    public override void Layout()
    {
      // The handler is added to the icon only on the first layout, so a reused cell does not get a
      // second one.
      if(long_tap == null)
      {
        long_tap = ability_icon.gameObject.AddComponent<CpApplicationUIBase.LongTapHandler>();
        long_tap.SetUp(OnLongTapIcon, kLongTapJudgeTime);
      }

      ability_name.text = CellInfo.AbilityName;
      ability_level.text = CellInfo.AbilityLevel.ToString();
      ability_description.text = CellInfo.AbilityDescription;

      // Raising OnChangeThumbnail lets the controller, and through it the popup, load and set the
      // icon for the current CellInfo.
      if (OnChangeThumbnail != null)
      {
        OnChangeThumbnail(this, CellInfo);
      }
    }

    public void SetThumbnail(Sprite image)
    {
      ability_icon.sprite = image;
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// After 0.5 seconds of holding, OnLongTap marks the press as long and the later OnClick raises
    /// nothing. A release before then cancels the pending call and raises OnTapCell.
    /// </summary>
    public void OnDown()
    {
      is_long_tap_ = false;
      Invoke("OnLongTap", kLongTapJudgeTime);
    }

    void OnLongTapIcon(GameObject go)
    {
      if (OnLongTapCell != null)
      {
        OnLongTapCell(CellInfo.AbilityStatusId);
      }
    }

    public void OnClick()
    {
      if (is_long_tap_ == false)
      {
        // CancelInvoke stops every pending Invoke on this component, including the OnLongTap
        // timer.
        CancelInvoke();
        if (OnTapCell != null)
        {
          OnTapCell(CellInfo.AbilityStatusId);
        }
      }
    }

    bool is_long_tap_ = false;
    public void OnLongTap()
    {
      is_long_tap_ = true;
    }

  }
}
