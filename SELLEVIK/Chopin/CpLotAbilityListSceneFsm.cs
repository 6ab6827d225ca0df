/*
 * Scene state machine that opens the ability list popup for a given set of ability status ids.
 * Initialize turns each id into a display row through CpAbilityTableAccessor, stores the rows and
 * the caller's close callback on the scene, then moves straight to Detail. Detail shows the popup
 * and opens an ability detail view on a cell tap. On close it plays a sound, runs the callback
 * once and pops the scene. The static Opened flag is true from entering Initialize until the close
 * animation finishes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
  public class CpLotAbilityListSceneFsm : CpSceneBaseWithTitlePanelFsm
  {
    public class CpLotAbilityListSceneParam
    {
      public List<int> ability_status_ids;
      public Action closed_callback;
    }

    /// <summary>
    /// Static, so it is shared by every instance and readable from other code without a reference
    /// to the scene.
    /// </summary>
    public static bool Opened = false;

    #region StateEvent
    private enum StateEvent
    {
      Finished,
      Init,
      Detail,
    }
    #endregion

    protected override void InitStateTableImpl_()
    {
      // This is the only transition. Initialize sends it at the end of Enter, so the scene does
      // not wait in Initialize.
      state_machine_.AddTransition<Initialize, Detail>((int)StateEvent.Detail);
      state_machine_.SetStartState<Initialize>();
    }
    
    protected override float GetCanvasDepth()
    {
      return 5.0f;
    }

    protected class Initialize : CpLotAbilityListSceneFsm.StateBase
    {
      CpLotAbilityListSceneFsm scene;
      public override void Enter()
      {
        Opened = true;
        scene = Owner as CpLotAbilityListSceneFsm;
        var p = Owner.StartParameter as CpLotAbilityListSceneParam;

        var cells = new List<CpEvolutionAbilityLotterylist.CellInfo>();

        CpEvolutionAbilityLotterylist.CellInfo info;
        AbilityTable.AbilityData ability_data;
        AbilityStatusTable.AbilityStatusData status_data;
        // Builds one row per id, in the given order. The same id is passed to both lookups: name
        // and icon come from the ability record, while id, level and description come from the
        // status record.
        foreach (var asid in p.ability_status_ids)
        {
          ability_data = CpAbilityTableAccessor.GetAbilityInfoAtAbilityStatusId(asid);
          status_data = CpAbilityTableAccessor.GetAbilityStatusInfoAtAbilityId(asid);
          info = new CpEvolutionAbilityLotterylist.CellInfo();
          info.AbilityStatusId = status_data.AbilityStatusId;
          info.AbilityLevel = status_data.Level;
          info.AbilityName = ability_data.Name;
          info.AbilityIconPath = ability_data.ThumbPass;
          info.AbilityDescription = status_data.Description;

          cells.Add(info);
        }

        scene.Cells = cells;
        scene.ClosedCallback = p.closed_callback;

        Fsm.SendEvent((int)StateEvent.Detail);
      }

      public override void Exit()
      {
      }
    }

    protected class Detail : CpLotAbilityListSceneFsm.StateBase
    {
      CpLotAbilityListSceneFsm scene;

      public override void Enter()
      {
        scene = Owner as CpLotAbilityListSceneFsm;

        // The popup is instantiated from the prefab only on first entry, kept inactive and
        // attached to the foreground canvas. Later entries reuse that instance and only refresh
        // its rows.
        if (scene.DetailPopup == null)
        {
          scene.DetailPopup = Instantiate(scene.DetailPopupBase);
          scene.DetailPopup.gameObject.SetActive(false);
          scene.AddForeGroundCanvas(scene.DetailPopup);
        }

        scene.DetailPopup.SetUp(scene.Cells);

        scene.DetailPopup.CloseEvent += HandleOnClickCloseEvent;

        scene.DetailPopup.TapCellEvent += HandleTapAbilityEvent;

        scene.DetailPopup.Open();
        scene.SetOnPressBackKeyCallback(HandleOnClickCloseEvent);
      }

      private void HandleTapAbilityEvent(int ability_satatus_id)
      {
        // Ignores taps while an ability detail view is already open.
        if (CpAbilityDetailSceneFsm.Opened) return;

        // Close, tap and back-key handling are detached while the detail view is shown, so the
        // list cannot be closed and a second detail cannot be opened underneath it. The callback
        // passed to ShowAbilityDetail reattaches all three when that view finishes.
        scene.DetailPopup.CloseEvent -= HandleOnClickCloseEvent;
        scene.DetailPopup.TapCellEvent -= HandleTapAbilityEvent;
        scene.SetOnPressBackKeyCallback(null);

        scene.PlaySE(CpSoundEnum.kOkSoundId);
        
        var status = CpAbilityTableAccessor.GetAbilityStatusInfoAtAbilityId(ability_satatus_id);
        scene.ShowAbilityDetail(status.AbilityId, status.AssetCategory, () => { 
            scene.DetailPopup.CloseEvent += HandleOnClickCloseEvent;

            scene.DetailPopup.TapCellEvent += HandleTapAbilityEvent;

            scene.SetOnPressBackKeyCallback(HandleOnClickCloseEvent);
        });
      }

      private void HandleOnClickCloseEvent()
      {
        // Returns early if the popup is not open, so a second close request, such as the button
        // and the back key together, does nothing.
        if (!scene.DetailPopup.IsOpened) return;

        scene.PlaySE(CpSoundEnum.kCancelSoundId);

        scene.DetailPopup.CloseEvent -= HandleOnClickCloseEvent;

        scene.DetailPopup.TapCellEvent -= HandleTapAbilityEvent;
        scene.SetOnPressBackKeyCallback(null);
        // The close callback is called once and then cleared. Opened is reset and the scene popped
        // only after the close animation completes.
        scene.DetailPopup.Close(() =>
        {
          if (scene.ClosedCallback != null)
          {
            scene.ClosedCallback();
            scene.ClosedCallback = null;
          }
          Opened = false;
          scene.PopScene();
        });
      }

      public override void Exit() 
      {
        // Resets the detail view's flag and detaches the handlers, so a later entry into Detail
        // starts with one subscription each.
        CpAbilityDetailSceneFsm.Opened = false;
        scene.DetailPopup.CloseEvent -= HandleOnClickCloseEvent;

        scene.DetailPopup.TapCellEvent -= HandleTapAbilityEvent;
        scene.SetOnPressBackKeyCallback(null);
      }
    }

    System.Action closed_callback_;
    public Action ClosedCallback
    {
      get
      {
        return closed_callback_;
      }
      set
      {
        closed_callback_ = value;
      }
    }
    
    /// <summary>
    /// Rows built in Initialize and handed to the popup in Detail.
    /// </summary>
    List<CpEvolutionAbilityLotterylist.CellInfo> cells;
    public List<CpEvolutionAbilityLotterylist.CellInfo> Cells
    {
      get
      {
        return cells;
      }
      set
      {
        cells = value;
      }
    }

    [SerializeField]
    private CpEvolutionAbilityLotterylist ab_detail_popup_base_;
    public CpEvolutionAbilityLotterylist DetailPopupBase
    {
      get
      {
        return ab_detail_popup_base_;
      }
    }

    /// <summary>
    /// Runtime instance created from DetailPopupBase on the first entry into Detail; null until
    /// then.
    /// </summary>
    private CpEvolutionAbilityLotterylist ab_detail_popup_;
    public CpEvolutionAbilityLotterylist DetailPopup
    {
      get
      {
        return ab_detail_popup_;
      }

      set
      {
        ab_detail_popup_ = value;
      }
    }

    [SerializeField]
    private CpCommonPopS2Btn common_popup_ui_base_;
    public CpCommonPopS2Btn CommonPopupS2UIBase
    {
      get
      {
        return common_popup_ui_base_;
      }
    }

    private CpCommonPopS2Btn common_popup_ui_;
    public CpCommonPopS2Btn CommonPopupS2UI
    {
      get
      {
        return common_popup_ui_;
      }

      set
      {
        common_popup_ui_ = value;
      }
    }
  }
}
