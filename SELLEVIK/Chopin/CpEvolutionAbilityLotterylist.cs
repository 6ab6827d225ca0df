/*
 * Popup that lists ability entries in a table view and forwards cell taps and the close button to
 * its owner through TapCellEvent and CloseEvent. SetUp hands the rows to the table controller,
 * which builds cells and asks back for each thumbnail. The popup then loads the icon sprite by
 * path and puts it on that cell. Scrolling is switched off while the open or close animation runs
 * and back on once opening completes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

using SELLEVIK.Chopin.Unity5;

namespace SELLEVIK.Chopin
{
  public class CpEvolutionAbilityLotterylist : CpApplicationPopupUIBase
  {
    /// <summary>
    /// Display data for one row. AbilityStatusId is the value raised by TapCellEvent when the row
    /// is tapped.
    /// </summary>
    public class CellInfo
    {
      public int AbilityStatusId;
      public string AbilityName;
      public int AbilityLevel;
      public string AbilityDescription;
      public string AbilityIconPath;
    }
    
    [SerializeField]
    [Tooltip("下部の閉じるボタン")]
    private Button btn_close_var;

    [SerializeField]
    [Tooltip("テーブルビューオブジェクト")]
    private GameObject table_view;

    [Tooltip("スクロールレクトを指定")]
    [SerializeField]
    UnityEngine.UI.ScrollRect scroll_rect_;

    List<CellInfo> abstat_list_;
    CpEvolutionAbilityLotterylistTableViewController table_controller;

    public event Action<int> TapCellEvent;
    public event Action CloseEvent;

    void Awake()
    {
    }

    public void SetUp(List<CellInfo> abstat_list)
    {
      // The controller is looked up once on the table view object and cached, so later SetUp calls
      // reuse it.
      if (table_controller == null)
      {
        table_controller = table_view.GetComponent<CpEvolutionAbilityLotterylistTableViewController>();
      }

      abstat_list_ = abstat_list;

      // On the first call this sets the table up; later calls re-lay it out with the new rows.
      table_controller.SetRecord(abstat_list_);

      // Removes before adding so repeated SetUp calls keep exactly one subscription. Taps arrive
      // from the controller's tap and long-tap events.
      table_controller.OnTapCell -= OnTapCell;
      table_controller.OnTapCell += OnTapCell;
      table_controller.OnLongTapCell -= OnTapCell;
      table_controller.OnLongTapCell += OnTapCell;

      table_controller.OnChangeThumbnailEvent -= OnChangeThumbnail;
      table_controller.OnChangeThumbnailEvent += OnChangeThumbnail;

      btn_close_var.onClick.RemoveAllListeners();
      btn_close_var.onClick.AddListener(OnClickClose);
    }

    private void OnClickClose()
    {
      if (CloseEvent != null)
      {
        CloseEvent();
      }
    }

    public override void Open()
    {
      // Disabled before base.Open so the list cannot be dragged during the opening animation.
      // CompleteOpenAnimation turns it back on.
      scroll_rect_.enabled = false;
      base.Open();
    }

    public override void CompleteOpenAnimation()
    {
      base.CompleteOpenAnimation();
      scroll_rect_.enabled = true;
    }

    public override void Close()
    {
      scroll_rect_.enabled = false;
      base.Close();
    }

    void OnChangeThumbnail(CpEvolutionAbilityLotterylistTableViewCell cell, CellInfo info)
    {
      // On an empty or failed load the thumbnail is cleared so a reused cell shows no previous icon.
      LoadSprite(info.AbilityIconPath, (sps) =>
      {
        if (sps != null && sps.Length > 0)
        {
          cell.SetThumbnail(sps[0]);
        }
        else
        {
          cell.SetThumbnail(null);
        }
      });
    }

    void OnTapCell(int abstatid)
    {
      if (null != TapCellEvent)
      {
        TapCellEvent(abstatid);
      }
    }

    /// <summary>
    /// Pending sprite loads are cancelled before the handlers are detached from the controller and
    /// the close button.
    /// </summary>
    void OnDestroy()
    {
      CancelLoadSpriteAll();
      table_controller.OnTapCell -= OnTapCell;
      table_controller.OnLongTapCell -= OnTapCell;

      table_controller.OnChangeThumbnailEvent -= OnChangeThumbnail;
      btn_close_var.onClick.RemoveAllListeners();
    }
  }
}
