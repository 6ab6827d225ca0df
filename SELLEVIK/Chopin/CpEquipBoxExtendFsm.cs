/*
 * Drives the equipment-box extension screen as a state machine. It fetches the extension shop
 * entry, then shows a shared shop purchase popup in Idle. Confirming there leads to one of three
 * outcomes: a popup saying the box is already at its limit, a gem-shortage prompt, or an extend
 * request to the server. A successful extension updates the cached user info and the header, shows
 * a before/after popup and returns to Idle, and the purchase popup stays open throughout. Errors
 * show a network popup whose OK sends the event handed over with the error. Leaving the screen
 * runs the caller's completion callback and then pops the scene.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;
using static SELLEVIK.Chopin.Context;
using System;
using UniRx;

namespace SELLEVIK.Chopin
{
  /// <summary>
  /// The nested states reach this owner by casting Owner and keep shared data on it (Param,
  /// ExtendShopData, the popup instances), so those values outlive any single state entry.
  /// </summary>
  public class CpEquipBoxExtendFsm : CpSceneBaseWithTitlePanelFsm
  {
    #region StateMachine

    /** 汎用ショップボックスポップアップ */
    [SerializeField] [Tooltip("汎用ショップ購入ポップアップ")]
    CpCommonShopBuyPopup common_shop_buy_popup_base_;

    /**
     * 装備箱拡張取るイベント
     */
    enum StateEvent
    {
      /// <summary>
      /// Values are sent to the state machine as plain ints and matched against the transition
      /// table, so the same number, such as Finished, leads to a different state depending on the
      /// current one.
      /// </summary>
      Finished = 0,
      GetShopData = 1,
      Idle = 2,
      MaxEquipBoxOver = 3,
      CrystalLack = 4,
      ExtendRequest = 5,
      Confirm = 6,
      BuyGem = 7,
      ExitScene = 8,
      ApiError = 9,
    }

    /** 共通の任意キーイベント */
    const int kCommonAnyKey = -100;

    // ステートマシン初期化処理
    protected override void InitStateTableImpl_()
    {
      // 遷移先テーブルに状態遷移を登録する
      state_machine_.AddTransition<Initialize, GetShopData>((int)StateEvent.Finished);
      
      // 0: 画面遷移時に情報取得成功OKボタンが押下された時の遷移
      state_machine_.AddTransition<GetShopData, Idle>((int)StateEvent.Finished);

      // 9: 画面遷移時に情報取得失敗失敗した時の遷移
      state_machine_.AddTransition<GetShopData, ApiError>((int)StateEvent.ApiError);

      // Idle's OK handler sends one of ExtendRequest, MaxEquipBoxOver or CrystalLack, while its
      // cancel handler sends Finished.
      state_machine_.AddTransition<Idle, ExtendRequest>((int)StateEvent.ExtendRequest);

      // 3: MAX装備箱を押下時の遷移
      state_machine_.AddTransition<Idle, MaxEquipBoxOver>((int)StateEvent.MaxEquipBoxOver);

      // 4: ジェム不足を押下時の遷移
      state_machine_.AddTransition<Idle, CrystalLack>((int)StateEvent.CrystalLack);

      // 0: 購入する画面遷移でキャンセルボタン押下時の遷移
      state_machine_.AddTransition<Idle, ExtendPopupClose>((int)StateEvent.Finished);
      //=========================================================
      // 0: 拡張処理完了したら遷移
      state_machine_.AddTransition<ExtendRequest, Confirm>((int)StateEvent.Finished);
      // 4: ジェム不足時の遷移
      state_machine_.AddTransition<ExtendRequest, CrystalLack>((int)StateEvent.CrystalLack);
      // 9: システムエラー時の遷移
      state_machine_.AddTransition<ExtendRequest, ApiError>((int)StateEvent.ApiError);
      // 拡張完了でのOkクリック
      state_machine_.AddTransition<Confirm, Idle>((int)StateEvent.Finished);
      //=========================================================
      // 0: 所持枠最大ポップアップのOKボタンをクリックした時の遷移
      state_machine_.AddTransition<MaxEquipBoxOver, ExtendPopupClose>((int)StateEvent.Finished);
      // 7: ジェム購入ボタンを押した時の遷移
      state_machine_.AddTransition<CrystalLack, BuyGem>((int)StateEvent.BuyGem);
      // 0: キャンセルボタンを押した時の遷移
      state_machine_.AddTransition<CrystalLack, CrystalLackClose>((int)StateEvent.Finished);
      // 0: ポップアップを閉じた後の初期遷移
      state_machine_.AddTransition<CrystalLackClose, Idle>((int)StateEvent.Finished);
      //=========================================================
      // 0: ジェムの購入画面を閉じた後の初期遷移
      state_machine_.AddTransition<BuyGem, Idle>((int)StateEvent.Finished);
      //=========================================================
      // 0: シーンを終了
      state_machine_.AddTransition<ExtendPopupClose, ExitScene>((int)StateEvent.Finished);
      //====================================================
      // 8: 通信エラーのOkボタン押下で終了遷移
      state_machine_.AddTransition<ApiError, ExitScene>((int)StateEvent.ExitScene);
      // ApiError leaves through whichever of these two events it was given: a failed shop fetch
      // passes ExitScene, and a failed extend request passes Idle, so only the latter returns the
      // user to the purchase popup.
      state_machine_.AddTransition<ApiError, Idle>((int)StateEvent.Idle);
      // -100遷移
      state_machine_.AddTransition<Idle, ExtendPopupClose>(kCommonAnyKey);
      // The shared any-key event reuses the cancel paths: from Idle it closes the purchase popup
      // and leaves the scene, and from CrystalLack it closes the gem popup and returns to Idle.
      state_machine_.AddTransition<CrystalLack, CrystalLackClose>(kCommonAnyKey);
      //遷移先テーブルの状態遷移を開始する
      state_machine_.SetStartState<Initialize>();
    }
    #endregion

    /** 装備箱拡張引数 */
    public class CpSceneStartParameter
    {
      public CpSceneStartParameter() {}
      /// <summary>
      /// ExitScene invokes this before popping the scene, and only when both the parameter object
      /// and the callback are set.
      /// </summary>
      public Action CompleteCallback { get; set; }
    }
    /** 装備箱拡張引数 */
    public CpSceneStartParameter Param { get; set; }

    /** 拡張ショップデータ */
    public ShopData ExtendShopData { get; set; }
    

    /** ジェム不足ポップアップ */
    public CpCommonPopS2Btn CrystalLackPopup { get; set; }

    /** 汎用ショップ購入ポップアップのインスタンス */
    public CpCommonShopBuyPopup CommonShopBuyPopup { get; set; }

    /** 汎用ショップ購入ポップアップ */
    public CpCommonShopBuyPopup CommonShopBuyPopupBase { get { return common_shop_buy_popup_base_; } }

    /// <summary>
    /// シーンを破棄する前に呼び出されます。
    /// </summary>
    protected override void OnDestroy() {
      base.OnDestroy();
      // Dropped after the base cleanup so the destroyed scene no longer holds the prefab
      // reference.
      common_shop_buy_popup_base_ = null;
    }

    /// <summary>
    /// Canvasのデフォルトの深度を取得する.
    /// </summary>
    /// <returns>Canvasのデフォルトの深度.</returns>
    protected override float GetCanvasDepth()
    {
      // Overrides the base depth with a fixed 5 for this scene's canvas.
      return 5f;
    }


    #region State

    protected class Initialize : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
      public override void Enter()
      {
        CpEquipBoxExtendFsm fsm = Owner as CpEquipBoxExtendFsm;
        // An explicit cast, so a start parameter of another type throws, while a null one leaves
        // Param null and ExitScene then skips the callback.
        fsm.Param = (CpSceneStartParameter)fsm.StartParameter;
        fsm.StartParameter = null;
        // The purchase popup is instantiated only once per scene and kept on the owner; later
        // states reuse it rather than creating their own.
        if (fsm.CommonShopBuyPopup == null)
        {
          fsm.CommonShopBuyPopup = GameObject.Instantiate( fsm.CommonShopBuyPopupBase );
          fsm.AddForeGroundCanvas( fsm.CommonShopBuyPopup );
          fsm.CommonShopBuyPopup.Closed();
        }
        // Goes straight on to GetShopData, since Initialize has no waiting step.
        Fsm.SendEvent((int)StateEvent.Finished);
      }
      public override void Exit()
      {
      }
    }

    protected class BuyGem : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
      public override void Enter()
      {
        CpEquipBoxExtendFsm fsm = Owner as CpEquipBoxExtendFsm;
        CpCrystalBuySceneFsm.SceneParam sceneParam = new CpCrystalBuySceneFsm.SceneParam();
        // The crystal purchase scene calls back when it finishes, and the resulting Finished event
        // returns this machine to Idle, which rebuilds the purchase popup with the refreshed user
        // info.
        sceneParam.CompleteCallback = OnFinishCrystalBuy;
        sceneParam.ExecuteType = CpCrystalBuySceneFsm.SceneParam.EXECUTE_TYPE.LIST;
        sceneParam.DisplayType = CpCrystalBuySceneFsm.SceneParam.DISPLAY_TYPE.NORMAL;
        fsm.PushScene("CrystalBuy", sceneParam, false);
      }
      public override void Exit()
      {
      }

      private void OnFinishCrystalBuy()
      {
        Fsm.SendEvent((int)StateEvent.Finished);
      }
    }

    /** 拡張ショップ情報取得 */
    protected class GetShopData : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
      private CpEquipBoxExtendFsm fsm_;
      private CpGetShopDataClient api_client_;


      public override void Enter()
      {
        fsm_ = Owner as CpEquipBoxExtendFsm;
        // The loading overlay stays up until OnComplete_Request hides it, whichever branch the
        // response takes.
        fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);
        api_client_ = new CpGetShopDataClient();
        api_client_.DoRequest(CpGetShopDataClient.kFunctionKeyExtendEquipmentBox, OnComplete_Request);
      }

      public override void Exit()
      {
      }

      /// <summary>
      /// 拡張ショップ情報APIの実行結果を扱います.
      /// </summary>
      /// <param name="response"> 受取APIのレスポンス. </param>
      private void OnComplete_Request(GetShopDataResponse response)
      {
        fsm_.GetCommonLoading().Hide();
        if ( response != null && response.result == 0 )
        {
          // The matched entry supplies the price and sales_unit that Idle, ExtendRequest and
          // Confirm read later.
          fsm_.ExtendShopData = response.shopList.Find(data => data.function_key == CpGetShopDataClient.kFunctionKeyExtendEquipmentBox);
          Fsm.SendEvent((int)StateEvent.Finished);
        }
        else      
        {
          // The second argument becomes the transition parameter, which ApiError reads to decide
          // where its OK button leads, here out of the scene.
          Fsm.SendEvent((int)StateEvent.ApiError, StateEvent.ExitScene);
        }
      }
    }

    protected class Confirm : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
      readonly string kExtendCompleteText = "装備品所持枠を拡張しました\n"+
      "装備品所持枠:{0}→{1}";
      private CpEquipBoxExtendFsm fsm_;
      private CpCommonPopS1Btn popup_;
      
      public override void Enter()
      {
        fsm_ = Owner as CpEquipBoxExtendFsm;
        CpUserInfo userInfo = fsm_.GetGameMain().UserInfo;
        // Exit clears popup_, so each entry instantiates a fresh single-button popup.
        if (popup_ == null)
        {
          popup_ = GameObject.Instantiate( fsm_.GetCommonPopS1Btn() );
          fsm_.AddForeGroundCanvas( popup_ );
        }
        // The old size is the current maximum minus the storage amount just added. For example,
        // with a maximum of 120 and sales_unit of 5 the text shows 115→120. This relies
        // on ExtendRequest having already recalculated MaxEquipmentCount.
        popup_.SetUp(String.Format(kExtendCompleteText,
          userInfo.MaxEquipmentCount - Convert.ToInt32(fsm_.ExtendShopData.sales_unit),
          userInfo.MaxEquipmentCount), "ＯＫ");
        // The handler is removed in Exit, so repeated visits to this state do not stack
        // subscriptions.
        popup_.OnClickOkEvent += OnClick_PopupOkBtn;
        popup_.Open();
      }
      public override void Exit()
      {
        if (popup_ != null)
        {
          popup_.OnClickOkEvent -= OnClick_PopupOkBtn;
          popup_ = null;
        }
      }

      private void OnClick_PopupOkBtn()
      {
        fsm_.PlaySE(CpSoundEnum.kOkSoundId);
        popup_.Close();
        // Finished returns to Idle, where the still-open purchase popup is set up again with the
        // updated maximum.
        Fsm.SendEvent((int)StateEvent.Finished);
      }
    }



    protected class CrystalLack : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
      readonly string kTitle = "ジェム購入の確認";
      readonly string kBodyText = "ジェムが足りません\nジェムを購入しますか？";
      readonly string kBtnLabel = "はい";
      private CpEquipBoxExtendFsm fsm_;

      public override void Enter()
      {
        fsm_ = Owner as CpEquipBoxExtendFsm;
        // This popup is created again only after CrystalLackClose has nulled it; the OK path
        // closes it but keeps the instance for reuse.
        if (fsm_.CrystalLackPopup == null)
        {
          fsm_.CrystalLackPopup = GameObject.Instantiate( fsm_.GetCommonPopS2Btn() );
          fsm_.CrystalLackPopup.gameObject.name = "CrystalLackPopup";
          fsm_.AddForeGroundCanvas( fsm_.CrystalLackPopup );
        }
        fsm_.CrystalLackPopup.SetUp(kTitle, kBodyText, kBtnLabel, "キャンセル");
        fsm_.CrystalLackPopup.OnClickCancelEvent += OnClick_PopupCancelBtn;
        // Both handlers are removed in Exit, so re-entering this state subscribes each of them
        // exactly once.
        fsm_.CrystalLackPopup.OnClickOkEvent += OnClick_PopupOkBtn;
        fsm_.CrystalLackPopup.Open();
      }
      public override void Exit()
      {
        if (fsm_.CrystalLackPopup != null)
        {
          fsm_.CrystalLackPopup.OnClickCancelEvent -= OnClick_PopupCancelBtn;
          fsm_.CrystalLackPopup.OnClickOkEvent -= OnClick_PopupOkBtn;
        }
      }

      private void OnClick_PopupCancelBtn()
      {
        fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
        // Cancel leaves the popup open here; CrystalLackClose performs the close and then goes
        // back to Idle.
        Fsm.SendEvent((int)StateEvent.Finished);
      }

      private void OnClick_PopupOkBtn()
      {
        fsm_.PlaySE(CpSoundEnum.kOkSoundId);
        fsm_.CrystalLackPopup.Close();
        Fsm.SendEvent((int)StateEvent.BuyGem);
      }
    }

    protected class CrystalLackClose : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
      private CpEquipBoxExtendFsm fsm_;

      public override void Enter()
      {
        fsm_ = Owner as CpEquipBoxExtendFsm;

        // The Finished event is sent only from the close-completion callback, so Idle starts after
        // the popup has fully closed.
        fsm_.CrystalLackPopup.Close(OnCompleteClose_CrystalLackPopup);
      }
      private void OnCompleteClose_CrystalLackPopup()
      {
        // Clearing the owner's reference makes the next CrystalLack entry instantiate a new popup.
        fsm_.CrystalLackPopup = null;
        Fsm.SendEvent((int)StateEvent.Finished);
      }
    }

    /** 装備箱拡張Request中の処理 */
    protected class ExtendRequest : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
      private CpEquipBoxExtendFsm fsm_;

      private CpReleaseEquipmentContainerClient api_client_;

      public override void Enter()
      {
        fsm_ = Owner as CpEquipBoxExtendFsm;
        fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);
        api_client_ = new CpReleaseEquipmentContainerClient();
        api_client_.DoRequest(OnReleaseEquipmentContainerResponse);
      }

      public override void Exit()
      {
        if (api_client_ != null)
        {
          // Runs on every exit, including after the response has already been handled, so the
          // client never outlives this state.
          api_client_.Destruct();
          api_client_ = null;
        }
      }
      /// <summary>
      /// OnReleaseEquipmentContainerResponse.
      /// </summary>
      /// <param name="response">Response.</param>
      public void OnReleaseEquipmentContainerResponse(ReleaseEquipmentContainerResponse response)
      {
        fsm_.GetCommonLoading().Hide();
        if (response == null)
        {
          // A missing response is handled like a generic failure and, through ApiError, returns to
          // Idle.
          Fsm.SendEvent((int)StateEvent.ApiError, StateEvent.Idle);
          return;
        }
        if ( response.result == 0 )
        {
          CpUserInfo userInfo = fsm_.GetGameMain().UserInfo;
          // The server's result is mirrored locally: for example, with 300 crystals and a price of
          // 100, the user is left with 200, and the possession number grows by sales_unit before
          // the maximum is recalculated.
          userInfo.CurrentCrystal -= fsm_.ExtendShopData.price;
          userInfo.UserEquipmentPossessionNumber += Convert.ToInt32(fsm_.ExtendShopData.sales_unit);
          userInfo.RecalcMaxEquipmentCount();
          // The header is refreshed before Confirm reads the new MaxEquipmentCount for its
          // before/after text.
          fsm_.GetHeader().UpdateParam(userInfo);
          Fsm.SendEvent((int)StateEvent.Finished);
        }
        else if (response.result == 500)
        {
          // Result 500 goes to the same gem-shortage prompt that Idle's local balance check uses.
          Fsm.SendEvent((int)StateEvent.CrystalLack);
        }
        else
        {
          Fsm.SendEvent((int)StateEvent.ApiError, StateEvent.Idle);
        }
      }
    }

    protected class ExitScene : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
      public override void Enter()
      {
        CpEquipBoxExtendFsm fsm = Owner as CpEquipBoxExtendFsm;
        if (fsm.Param != null)
        {
          if (fsm.Param.CompleteCallback != null)
          {
            // Param is cleared only after the callback has run, and only when a callback was
            // present.
            fsm.Param.CompleteCallback();
            fsm.Param = null;
          }
        }
        // Popping happens on every path into this state, whether from a normal close or from an
        // API error.
        fsm.PopScene();
      }
    }

    protected class ExtendPopupClose : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
      public override void Enter()
      {
        CpEquipBoxExtendFsm fsm = Owner as CpEquipBoxExtendFsm;
        // The scene-exit event waits for the close animation's callback, so ExitScene never pops
        // while the popup is still closing.
        fsm.CommonShopBuyPopup.Close( () => 
        {
          Fsm.SendEvent((int)StateEvent.Finished);
        });

      }
      private void OnClick_EquipmentExtendBoxPopupClose()
      {
        Fsm.SendEvent((int)StateEvent.Finished);
      }
    }

    protected class Idle : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
      private CpEquipBoxExtendFsm fsm_;
      private CpUserInfo user_info_;
      private int game_equopment_box_count_;
      private IDisposable ok_event_;
      private IDisposable cancel_event_;

      readonly string kPopupTitleFormat = "装備品所持枠の拡張";
      readonly string kPopupDescriptionFormat = "ジェムｘ{0}を消費して\n装備品所持枠を{1}個拡張しますか？";
      readonly string kPopupPossessionNote = "現在の装備品所持枠";

      readonly string kPopupOkButtonLabel = "拡張する";


      // 所持個数上限:5
      readonly int kEquipmentBoxLimitCountId = 5;

      public override void Enter()
      {
        fsm_ = Owner as CpEquipBoxExtendFsm;
        user_info_ = fsm_.GetGameMain().UserInfo;
        // The limit is read from the constant number table on every entry, keyed by the id above.
        game_equopment_box_count_ = (int)(ConstantNumberTablePeer.GetByPk (kEquipmentBoxLimitCountId).Value);

        // SetUp runs on every entry, so returning from Confirm, BuyGem, CrystalLackClose or
        // ApiError redraws the popup with the current user info and shop entry.
        fsm_.CommonShopBuyPopup.SetUp(fsm_, new BuyShopItemInfo(EnumDefine.SHOP_BUY_ITEM_TYPE.EQUIPMENT_LIMIT_ADD, user_info_, fsm_.ExtendShopData));

        ok_event_ = fsm_.CommonShopBuyPopup.OnClickOkEvent.Subscribe(_ => OnClick_OkBtn());
        cancel_event_ = fsm_.CommonShopBuyPopup.OnClickCancelEvent.Subscribe(_ => OnClick_CancelBtn());
        // The popup is opened only on the first visit; on later returns it is already open, and
        // only its contents and subscriptions are renewed.
        if (!fsm_.CommonShopBuyPopup.IsOpened)
        {
          fsm_.CommonShopBuyPopup.Open();
        }
      }
      public override void Exit()
      {
        if (fsm_.CommonShopBuyPopup != null)
        {
          // Disposing the UniRx subscriptions in Exit keeps a second Idle entry from firing each
          // handler twice.
          ok_event_.Dispose();
          cancel_event_.Dispose();
        }
      }

      private void OnClick_CancelBtn()
      {
        fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
        // Finished from Idle leads to ExtendPopupClose and then to ExitScene.
        Fsm.SendEvent((int)StateEvent.Finished);
      }
      private void OnClick_OkBtn()
      {
        fsm_.PlaySE(CpSoundEnum.kOkSoundId);
        // The capacity check comes first, so a user at the limit sees the maximum message even
        // when they also lack gems. For example, with a limit of 120 and a current maximum of 120,
        // the capacity branch is taken.
        if (user_info_.MaxEquipmentCount >= game_equopment_box_count_)
        {
          Fsm.SendEvent((int)StateEvent.MaxEquipBoxOver);
        }
        else if (user_info_.CurrentCrystal < fsm_.ExtendShopData.price)
        {
          Fsm.SendEvent((int)StateEvent.CrystalLack);
        }
        else
        {
          Fsm.SendEvent((int)StateEvent.ExtendRequest);
        }
      }
    }
    protected class MaxEquipBoxOver : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
      readonly string kEquipBoxLimitText = "既に装備品所持枠が最大です";
      private CpEquipBoxExtendFsm fsm_;
      private CpCommonPopS1Btn popup_;

      public override void Enter()
      {
        fsm_ = Owner as CpEquipBoxExtendFsm;
        if (popup_ == null)
        {
          popup_ = GameObject.Instantiate( fsm_.GetCommonPopS1Btn() );
          fsm_.AddForeGroundCanvas( popup_ );
        }
        popup_.SetUp(kEquipBoxLimitText, "ＯＫ");
        popup_.OnClickOkEvent += OnClick_PopupOkBtn;
        popup_.Open();
      }
      public override void Exit()
      {
        if (popup_ != null)
        {
          popup_.OnClickOkEvent -= OnClick_PopupOkBtn;
          popup_ = null;
        }
      }

      private void OnClick_PopupOkBtn()
      {
        fsm_.PlaySE(CpSoundEnum.kOkSoundId);
        popup_.Close();
        // Finished from here goes to ExtendPopupClose, so reaching the limit ends the scene rather
        // than returning to Idle.
        Fsm.SendEvent((int)StateEvent.Finished);
      }
    }
    /**
     * api通信エラー時のポップアップ
     */
    protected class ApiError : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
      private CpEquipBoxExtendFsm fsm_;
      private CpCommonPopS1Btn popup_;
      
      private StateEvent next_state_event_;
      
      public override void Enter()
      {
        fsm_ = Owner as CpEquipBoxExtendFsm;
        // The event stored here is the second argument that GetShopData or ExtendRequest passed
        // with ApiError.
        next_state_event_ = (StateEvent)Fsm.TransitionParameter;
        if (popup_ == null)
        {
          popup_ = GameObject.Instantiate( fsm_.GetCommonPopS1Btn() );
          fsm_.AddForeGroundCanvas( popup_ );
        }
        // The message text comes from the owner's shared network error text rather than from the
        // specific response.
        popup_.SetUp(fsm_.GetNetworkErrMsg(), "ＯＫ");
        popup_.OnClickOkEvent += OnClick_PopupOkBtn;
        popup_.Open();
      }
      public override void Exit()
      {
        if (popup_ != null)
        {
          popup_.OnClickOkEvent -= OnClick_PopupOkBtn;
          popup_ = null;
        }
      }
      private void OnClick_PopupOkBtn()
      {
        fsm_.PlaySE(CpSoundEnum.kOkSoundId);
        // The stored event is sent only after the close has completed, so the next state never
        // opens over a popup that is still closing.
        popup_.Close(() =>
          {
            var retryState = next_state_event_;
            Fsm.SendEvent((int)retryState);
          }
        );
      }
    }
    #endregion
  }
}
