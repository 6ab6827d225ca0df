/*
 * Runs the user-name entry screen as a state machine whose states are nested classes driven by
 * integer events. Initialize builds the input popup once and fetches shop data for name edits.
 * Idle then shows the popup and routes the entry to an empty-name notice, confirmation, gem
 * shortage or registration. RegistName sends the name to the server and copies the returned name
 * and gem count into the shared user info. InputClose and ExitScene then close the popup, pop the
 * scene and run the caller's callback. The Back transitions are registered only in CHANGE mode.
 */
namespace SELLEVIK.Chopin {
  using System.Collections;

  public class CpInputUserNameSceneFsm : CpSceneBaseWithTitlePanelFsm {
    /// <summary>
    /// Prefab template that Initialize clones once into InputPopup. The clone is the instance that
    /// is shown, filled and read.
    /// </summary>
    [UnityEngine.SerializeField]
    private CpInputUserNamePopup input_ui_base_ = null;


    /// <summary>
    /// パラメータ
    /// </summary>
    public class CpInputUserNameSceneParam
    {
      /// <summary>
      /// 画面タイプ
      /// </summary>
      public enum VIEW_TYPE {
        /// <summary>
        /// 初期登録
        /// </summary>
        INIT,
        /// <summary>
        /// ユーザ名設定からの変更
        /// </summary>
        CHANGE,
      }

      /// <summary>
      /// 画面タイプ
      /// </summary>
      public VIEW_TYPE ViewType { get; set; }
      /// <summary>
      /// 完了コールバック
      /// </summary>
      public System.Action CompleteCallback { get; set; }

      /// <summary>
      /// パラメータなしの場合はCreateして全部デフォルトで突っ込む
      /// </summary>
      public CpInputUserNameSceneParam() {
        // Defaults let a scene started without a parameter behave as first-time registration. The
        // dummy callback lets ExitScene invoke CompleteCallback without a null check.
        ViewType = VIEW_TYPE.INIT;
        CompleteCallback = CpChopinGameUtility.DummyFunction;
      }
    }

    /// <summary>
    /// Reads through Param, so it is usable only after InitStateTableImpl_ has assigned Param.
    /// </summary>
    public CpInputUserNameSceneParam.VIEW_TYPE ViewType {
      get {
        return Param.ViewType;
      }
    }

    public CpInputUserNameSceneParam Param { get; set; }

    /// <summary>
    /// ユーザー名確認ポップアップ
    /// </summary>
    public CpCommonPopS2Btn InputUserNameConfirmPopup { get; set; }

    /// <summary>
    /// ジェムの不足
    /// </summary>
    public CpCommonPopS2Btn JemLackPopup { get; set; }

    /// <summary>
    /// 入力カードのポップアップベース
    /// </summary>
    public CpInputUserNamePopup InputPopup { get; set; }

    /// <summary>
    /// ショップデータ保存アイテム
    /// </summary>
    public ShopData InpuUserNameShopData { get; set; }


    /// <summary>
    /// デフォルトのステート遷移を生成
    /// </summary>
    protected override void InitStateTableImpl_() {
      // Falls back to a default parameter when StartParameter is null or of another type, so Param
      // is never null after this line.
      Param = StartParameter as CpInputUserNameSceneParam ?? new CpInputUserNameSceneParam();

      // Every state returns to Idle or moves forward on Finished. Idle's own Finished leads
      // through InputClose to ExitScene, which ends the scene.
      AddTransition<Initialize, Idle>((int)StateEvent.Finished);
      AddTransition<Idle, RegistName>((int)StateEvent.RegistName); //初回設定
      AddTransition<Idle, EmptyName>((int)StateEvent.EmptyName);
      AddTransition<Idle, JemLack>((int)StateEvent.JemLack);
      AddTransition<Idle, Confirm>((int)StateEvent.Confirm);
      // Idle raises Finished on Cancel and when the entered name equals the current one, so both
      // close the popup and leave the scene.
      AddTransition<Idle, InputClose>((int)StateEvent.Finished);

      // OK in the confirmation goes straight to registration. Cancel passes through ConfirmClose
      // back to Idle.
      AddTransition<Confirm, RegistName>((int)StateEvent.RegistName);
      AddTransition<Confirm, ConfirmClose>((int)StateEvent.Finished);
      AddTransition<ConfirmClose, Idle>((int)StateEvent.Finished);
      AddTransition<EmptyName, Idle>((int)StateEvent.Finished);
      // Buying gems is offered only from the shortage popup. It returns to Idle once the purchase
      // scene completes.
      AddTransition<JemLack, BuyGem>((int)StateEvent.BuyGem);
      AddTransition<JemLack, JemLackClose>((int)StateEvent.Finished);
      AddTransition<JemLackClose, Idle>((int)StateEvent.Finished);

      AddTransition<BuyGem, Idle>((int)StateEvent.Finished);
      AddTransition<RegistName, Idle>((int)StateEvent.Finished);
      // Registration returns to Idle on a server error and closes the input popup on success.
      AddTransition<RegistName, InputClose>((int)StateEvent.InputClose);

      AddTransition<InputClose, ExitScene>((int)StateEvent.Finished);

      // Back can dismiss the screen or its popups only when changing an existing name. First-time
      // registration cannot be backed out of.
      if (ViewType == CpInputUserNameSceneParam.VIEW_TYPE.CHANGE) {
        AddTransition<Idle, InputClose>((int)CpSceneBaseFsm.StateEvent.Back);
        AddTransition<JemLack, JemLackClose>((int)CpSceneBaseFsm.StateEvent.Back);
        AddTransition<Confirm, ConfirmClose>((int)CpSceneBaseFsm.StateEvent.Back);
      }

      SetStartState<Initialize>();
    }

    protected override float GetCanvasDepth() {
      return 5f;
    }

    protected class BuyGem : StateBase {
      public override void Enter()
      {
        var owner = Owner as CpInputUserNameSceneFsm;

        // The purchase scene's completion callback sends Finished, which leads to Idle. Idle then
        // re-reads the user info and re-subscribes the popup buttons.
        CpCrystalBuySceneFsm.SceneParam param = new CpCrystalBuySceneFsm.SceneParam() {
          CompleteCallback   = delegate() { 
            Fsm.SendEvent((int)CpInputUserNameSceneFsm.StateEvent.Finished);
          }
        };

        owner.PushScene("CrystalBuy", param);
      }
    }

    /// <summary>
    /// ユーザー名変更の確認
    /// </summary>
    protected class Confirm : StateBase {
      public override void Enter() {
        var fsm = Owner as CpInputUserNameSceneFsm;
        // A flag value of 1 makes the change free and selects the text without a price. Any other
        // value formats the shop price into the confirmation text.
        bool is_free = fsm.InpuUserNameShopData.first_time_flag == 1;

        fsm.InputUserNameConfirmPopup = fsm.ShowCommonPopS2Btn(
                                          TextTablePeer.GetText(TextTablePeer.KEY.SET_USER_NAME_CONFIRM_TITLE),
                                          is_free ? TextTablePeer.GetText(TextTablePeer.KEY.SET_USER_NAME_CONFIRM_FREE_TEXT)
                                                  : string.Format(TextTablePeer.GetText(TextTablePeer.KEY.SET_USER_NAME_CONFIRM_TEXT), fsm.InpuUserNameShopData.price),
                                          delegate {
                                            Fsm.SendEvent((int)CpInputUserNameSceneFsm.StateEvent.RegistName);
                                          },
                                          delegate {
                                            // Clearing the reference makes ConfirmClose skip
                                            // closing and only send Finished. The Back path leaves
                                            // it set, so ConfirmClose plays the cancel sound,
                                            // closes the popup and destroys it.
                                            fsm.InputUserNameConfirmPopup = null;
                                            Fsm.SendEvent((int)CpInputUserNameSceneFsm.StateEvent.Finished);
                                          },
                                          TextTablePeer.GetText(TextTablePeer.KEY.SET_USER_NAME_CONFIRM_OK_LABEL),
                                          "キャンセル");
      }
    }

    /// <summary>
    /// 確認カードを閉じる
    /// </summary>
    protected class ConfirmClose : StateBase {
      public override void Enter() {
        var fsm = Owner as CpInputUserNameSceneFsm;

        // Close is asynchronous, so destruction and the Finished event wait for its callback.
        if (fsm.InputUserNameConfirmPopup != null) {
          fsm.PlaySE(CpSoundEnum.kCancelSoundId);
          fsm.InputUserNameConfirmPopup.Close(delegate {
            UnityEngine.Object.DestroyObject(fsm.InputUserNameConfirmPopup.gameObject);
            fsm.InputUserNameConfirmPopup = null;
            Fsm.SendEvent((int)CpInputUserNameSceneFsm.StateEvent.Finished);
          });
        } else {
          Fsm.SendEvent((int)CpInputUserNameSceneFsm.StateEvent.Finished);
        }
      }
    }

    /// <summary>
    /// Shows a single-button notice and returns to Idle when it is dismissed.
    /// </summary>
    protected class EmptyName : StateBase {
      public override void Enter() {
        var fsm = Owner as CpInputUserNameSceneFsm;
        fsm.ShowCommonPopS1Btn(TextTablePeer.GetText(TextTablePeer.KEY.SET_USER_NAME_EMPTY_NAME), delegate {
          Fsm.SendEvent((int)CpInputUserNameSceneFsm.StateEvent.Finished);
        }
        );
      }
    }

    protected class ExitScene : StateBase {
      CpInputUserNameSceneFsm fsm_;

      public override void Enter() {
        fsm_ = Owner as CpInputUserNameSceneFsm;
        // Popping is deferred to a coroutine so that it runs only when this kind of scene is on
        // top of the stack.
        fsm_.StartCoroutineCall(PopSceneCoroutine());
      }

      private IEnumerator PopSceneCoroutine() {
        // Yields one frame at a time while the top scene is not a CpInputUserNameSceneFsm.
        for(; (fsm_.GetGameMain().TopScene as CpInputUserNameSceneFsm) == null; ) {
          yield return null;
        }
        fsm_.PopScene();
        // The callback runs after the pop. The property is then cleared, so a second call would
        // hit null.
        fsm_.Param.CompleteCallback();
        fsm_.Param.CompleteCallback = null;
      }
    }

    protected class Idle : StateBase {
      CpInputUserNameSceneFsm fsm_;
      CpUserInfo user_info_;
      public override void Enter() {
        fsm_ = Owner as CpInputUserNameSceneFsm;
        // Cached so OnClick_OkBtn can compare against the current name and gem count.
        user_info_ = fsm_.GetGameMain().UserInfo;

        //カードの初期化とユーザー名の反映
        if(fsm_.ViewType == CpInputUserNameSceneParam.VIEW_TYPE.INIT)
        fsm_.InputPopup.SetUp(user_info_.UserName.Value, false);
        else if (fsm_.ViewType == CpInputUserNameSceneParam.VIEW_TYPE.CHANGE) {
          // Only CHANGE mode passes true and subscribes a Cancel handler.
          fsm_.InputPopup.SetUp(user_info_.UserName.Value, true);
          fsm_.InputPopup.OnClickCalcelEvent += OnClick_CancelBtn;
        }
        // Handlers are added on Enter and removed in Exit, so re-entering Idle never stacks
        // duplicate handlers. In INIT mode, Exit's removal of the Cancel handler does nothing.
        fsm_.InputPopup.OnClickCloseEvent += OnClick_OkBtn;

        //カード表示
        if (!fsm_.InputPopup.IsOpened) {
          // After a round trip through a popup state the input popup is still open, so it is
          // reopened only after Initialize or a close.
          fsm_.InputPopup.Open();
        }

        fsm_.FadeIn();
      }

      public override void Exit()
      {
        fsm_.InputPopup.OnClickCalcelEvent -= OnClick_CancelBtn;
        fsm_.InputPopup.OnClickCloseEvent -= OnClick_OkBtn;
      }

      /// <summary>
      /// キャンセルボタンが押された時
      /// </summary>
      private void OnClick_CancelBtn()
      {
        fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
        Fsm.SendEvent((int)CpInputUserNameSceneFsm.StateEvent.Finished);
      }

      /// <summary>
      /// OKボタンが押された時
      /// </summary>
      private void OnClick_OkBtn()
      {
        fsm_.PlaySE(CpSoundEnum.kOkSoundId);

        //Trim, strtrim的な挙動
        string trimmed_input_user_name = fsm_.InputPopup.InputedUserName.Replace(" ", string.Empty).Replace("　", string.Empty);
        if (string.IsNullOrEmpty(trimmed_input_user_name)) {
          //NULLか空白
#region ニックネームがEmptyなのは許さない
          Fsm.SendEvent((int)CpInputUserNameSceneFsm.StateEvent.EmptyName);
#endregion
        } else if (user_info_.UserName.Value == fsm_.InputPopup.InputedUserName) {
          //同じユーザ名を入力した場合。
          Fsm.SendEvent((int)CpInputUserNameSceneFsm.StateEvent.Finished);
        } else if (fsm_.ViewType == CpInputUserNameSceneParam.VIEW_TYPE.CHANGE) {
          //ユーザ名変更の場合
          #region firstが1でない、有料なのに宝石足りないケース
          if(fsm_.InpuUserNameShopData.first_time_flag != 1 && user_info_.UserGem.Value < fsm_.InpuUserNameShopData.price) {
            // Example: flag 0, price 100 and 80 gems gives 80 < 100, so JemLack is sent. With flag
            // 1 the gem count is not checked.
            Fsm.SendEvent((int)CpInputUserNameSceneFsm.StateEvent.JemLack);
          }
          #endregion
          // Sent after the shortage check in CHANGE mode. INIT mode registers the name directly
          // below without a confirmation.
          Fsm.SendEvent((int)CpInputUserNameSceneFsm.StateEvent.Confirm);
        } else if (fsm_.ViewType == CpInputUserNameSceneParam.VIEW_TYPE.INIT) {
          //初回設定
          Fsm.SendEvent((int)CpInputUserNameSceneFsm.StateEvent.RegistName);
        }
      }
    }

    protected class Initialize : StateBase {
      CpInputUserNameSceneFsm fsm_;

      public override void Enter() {
        fsm_ = Owner as CpInputUserNameSceneFsm;
        if (fsm_.InputPopup == null) {
          // The popup is built only once per scene, since Initialize runs only as the start state.
          fsm_.InputPopup = UnityEngine.Object.Instantiate<CpInputUserNamePopup>(fsm_.input_ui_base_);
          fsm_.AddForeGroundCanvas(fsm_.InputPopup);
          // Puts the new popup into its closed state, so Idle's IsOpened check opens it.
          fsm_.InputPopup.Closed();
        }
        ShopDataRequest();
      }

      private void ShopDataRequest() {
        // The loading overlay stays visible until the response arrives and is hidden on both
        // success and error.
        fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

        new CpGetShopDataClient().DoRequest(CpGetShopDataClient.kFunctionKeyEditUserName,
                                            delegate (GetShopDataResponse response) {
                                              fsm_.GetCommonLoading().Hide();

                                              if (response.result != 0) {
                                                // On an error the server's detail text is shown.
                                                // Dismissing it calls ShopDataRequest again, so the
                                                // state retries until it succeeds.
                                                fsm_.ShowCommonPopS1Btn(response.detail, ShopDataRequest);
                                              } else {
                                                // When no entry matches the edit-name key, a
                                                // placeholder with empty name and key is stored, so
                                                // Confirm and Idle never read a null ShopData.
                                                fsm_.InpuUserNameShopData = response.shopList.Find(data => data.function_key == CpGetShopDataClient.kFunctionKeyEditUserName)??new ShopData(){name  = string.Empty, function_key = string.Empty};
                                                Fsm.SendEvent((int)StateEvent.Finished);
                                              }
                                            });
      }
    }

    protected class InputClose : StateBase {
      public override void Enter() {
        var fsm = Owner as CpInputUserNameSceneFsm;
        // Finished is sent only after the close completes, which moves to ExitScene.
        fsm.InputPopup.Close(delegate {
          Fsm.SendEvent((int)CpInputUserNameSceneFsm.StateEvent.Finished);
        });
      }
    }

    /// <summary>
    /// ゲーム通貨が足りないときの処理
    /// </summary>
    protected class JemLack : StateBase {
      public override void Enter() {
        var fsm = Owner as CpInputUserNameSceneFsm;
        // Both Cancel and Back lead to JemLackClose. Cancel clears the reference first, just as in
        // Confirm.
        fsm.JemLackPopup = fsm.ShowCommonPopS2Btn(TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10008),
          string.Format("{0}\n{1}",
          TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51015),
          TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51016)),
            delegate {
              Fsm.SendEvent((int)CpInputUserNameSceneFsm.StateEvent.BuyGem);
            },
            delegate {
              fsm.JemLackPopup = null;
              Fsm.SendEvent((int)CpInputUserNameSceneFsm.StateEvent.Finished);
            },
            TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51017),
            "キャンセル"
            );
      }
    }

    /// <summary>
    /// ジェム不足ポップアップを閉じる
    /// </summary>
    protected class JemLackClose : StateBase {
      public override void Enter() {
        var fsm = Owner as CpInputUserNameSceneFsm;

        if (fsm.JemLackPopup != null) {
          fsm.PlaySE(CpSoundEnum.kCancelSoundId);
          fsm.JemLackPopup.Close(delegate {
            // The popup is destroyed only after its close finishes. The reference is then cleared
            // so a later pass does not reuse it.
            UnityEngine.Object.DestroyObject(fsm.JemLackPopup.gameObject);
            fsm.JemLackPopup = null;
            Fsm.SendEvent((int)CpInputUserNameSceneFsm.StateEvent.Finished);
          });
        } else {
          Fsm.SendEvent((int)CpInputUserNameSceneFsm.StateEvent.Finished);
        }
      }
    }

    protected class RegistName : StateBase {
      CpInputUserNameSceneFsm fsm_;
      public override void Enter() {
        fsm_ = Owner as CpInputUserNameSceneFsm;
        fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

        GenericClient<SetUserNameRequest, SetUserNameResponse>.DoRequest(
          delegate (SetUserNameRequest request) {
            // The untrimmed input text is sent as the nickname.
            request.nickname = fsm_.InputPopup.InputedUserName;
          },
          delegate (SetUserNameResponse response) {
            fsm_.GetCommonLoading().Hide();

            // A nonzero result is an error. The detail is shown, and dismissing it returns to Idle
            // so the user can edit the name again.
            if (response.result != 0) {
              fsm_.ShowCommonPopS1Btn(response.detail, delegate {
                Fsm.SendEvent((int)StateEvent.Finished);
              });
            } else if (fsm_.ViewType == CpInputUserNameSceneParam.VIEW_TYPE.CHANGE) {
              // In CHANGE mode the local update waits until the completion notice is dismissed.
              // INIT updates immediately.
              fsm_.ShowCommonPopS1Btn(TextTablePeer.GetText(TextTablePeer.KEY.SET_USER_NAME_COMPLETE), delegate {
                SetUserInfo(response.nickname, response.gem_number);
                Fsm.SendEvent((int)StateEvent.InputClose);
              });
            } else if (fsm_.ViewType == CpInputUserNameSceneParam.VIEW_TYPE.INIT) {
              SetUserInfo(response.nickname, response.gem_number);
              Fsm.SendEvent((int)StateEvent.InputClose);
            }
          },
        true);
      }

      /// <summary>
      /// ユーザー情報更新
      /// </summary>
      /// <param name="user_name"></param>
      /// <param name="user_gem"></param>
      private void SetUserInfo(string user_name, long user_gem) {
        // The server's returned nickname is written to both the user name and the current
        // character's name. The gem count is replaced rather than reduced locally.
        var user_info = fsm_.GetGameMain().UserInfo;
        user_info.UserName.Value = user_name;
        user_info.CurrentCharacter.Name = user_name;
        user_info.UserGem.Value = user_gem;
      }
    }

    /// <summary>
    /// These are cast to int for AddTransition and SendEvent. ConfirmClose is declared here but
    /// never raised.
    /// </summary>
    private enum StateEvent {
      /// <summary>
      /// 終了
      /// </summary>
      Finished = 0,
      /// <summary>
      /// 入力カードを閉じる
      /// </summary>
      InputClose = 1,
      /// <summary>
      /// 空
      /// </summary>
      EmptyName = 2,
      /// <summary>
      /// ジェムが足りない
      /// </summary>
      JemLack = 3,
      /// <summary>
      /// ジェムを買う
      /// </summary>
      BuyGem = 4,
      /// <summary>
      /// 確認
      /// </summary>
      Confirm = 5,
      /// <summary>
      /// 確認をキャンセル
      /// </summary>
      ConfirmClose = 6,
      /// <summary>
      /// 登録
      /// </summary>
      RegistName = 7,
    }
  }
}
