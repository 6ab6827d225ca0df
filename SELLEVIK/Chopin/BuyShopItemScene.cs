/*
 * Runs the shop purchase screen as a state machine. It creates the popup, fetches shop data for
 * the requested purchase type, and then loops in the buy state while the user picks quantities. An
 * OK press is checked locally against the hold limit and the gem balance before a purchase request
 * is sent. The response updates the gems and BuyShopItemInfo.PossessionCount, which in turn
 * refreshes the user info and the buy limits. A lack of gems can detour through the crystal
 * purchase scene, while cancel or back closes the popup and pops the scene.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ショップアイテム購入画面
    /// </summary>
    public class BuyShopItemScene : CpSceneBaseWithTitlePanelFsm
    {
        /// <summary>
        /// ステータス遷移イベント
        /// </summary>
        private enum StateEvent
        {
            Finished,                       // 完了
            GetShopData,                    // ショップデータの取得
            PossessionLimitOver,            // 保有数上限オーバー
            JemLack,                        // 青の結晶が足りない
            BuyShopItemRequest,             // ショップアイテムの購入リクエスト
            BuyGem,                         // 青の結晶の購入
            ExitScene,                      // 画面を閉じる
            ApiError,                       // API終了後のエラーポップ
        }

        /// <summary>
        /// シーンパラメータ
        /// </summary>
        public class SceneParam
        {
            /// <summary>
            /// The callbacks default to CpChopinGameUtility.DummyFunction, so ExitScene can invoke
            /// CompleteCallback even when the caller set none.
            /// </summary>
            public SceneParam()
            {
                BuyType = EnumDefine.SHOP_BUY_ITEM_TYPE.NONE;
                InitializedCallback = CpChopinGameUtility.DummyFunction;
                CompleteCallback = CpChopinGameUtility.DummyFunction;
            }
            public EnumDefine.SHOP_BUY_ITEM_TYPE BuyType { get; set; }        // 購入アイテム種別
            public System.Action InitializedCallback { get; set; }            // 初期化完了コールバック
            public System.Action CompleteCallback { get; set; }               // 購入完了コールバック
        }

        /// <summary>
        /// Created once in Initialize and kept for the whole buy loop; BuyShopItem opens it only
        /// when it is not already open.
        /// </summary>
        public CpCommonShopBuyPopup CommonShopBuyPopup { get; set; }
        /// <summary>
        /// Set while the gem shortage popup is shown and cleared once it is closed, so JemLackClose
        /// can tell whether anything is left to close.
        /// </summary>
        public CpCommonPopS2Btn JemLackPopup { get; set; }
        public SceneParam Param { get; set; }
        public EnumDefine.SHOP_BUY_ITEM_TYPE BuyType { get; set; }
        public BuyShopItemInfo BuyShopItemInfo { get; set; }
        /// <summary>
        /// The quantity for the next request. It starts at ShopData.sales_unit, is set from the
        /// popup on OK, and goes back to sales_unit after each completed purchase.
        /// </summary>
        public int BuyNumber { get; set; }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void InitStateTableImpl_()
        {
            // BuyShopItem is the hub: every side state returns to it, and only BuyShopItemClose or
            // a failed shop data fetch lead to ExitScene.
            AddTransition<Initialize, GetShopData>((int)StateEvent.Finished);
            AddTransition<GetShopData, BuyShopItem>((int)StateEvent.Finished);

            AddTransition<GetShopData, ExitScene>((int)StateEvent.ApiError);
            AddTransition<BuyShopItem, ExecuteBuyShopItem>((int)StateEvent.BuyShopItemRequest);
            AddTransition<BuyShopItem, PossessionLimitOver>((int)StateEvent.PossessionLimitOver);
            AddTransition<BuyShopItem, JemLack>((int)StateEvent.JemLack);
            AddTransition<BuyShopItem, BuyShopItemClose>((int)StateEvent.Finished);

            AddTransition<ExecuteBuyShopItem, CompleteBuyShopItem>((int)StateEvent.Finished);
            AddTransition<ExecuteBuyShopItem, BuyShopItem>((int)StateEvent.ApiError);
            AddTransition<CompleteBuyShopItem, BuyShopItem>((int)StateEvent.Finished);

            AddTransition<PossessionLimitOver, BuyShopItem>((int)StateEvent.Finished);

            AddTransition<JemLack, BuyGem>((int)StateEvent.BuyGem);
            AddTransition<JemLack, JemLackClose>((int)StateEvent.Finished);
            AddTransition<JemLackClose, BuyShopItem>((int)StateEvent.Finished);

            AddTransition<BuyGem, BuyShopItem>((int)StateEvent.Finished);

            AddTransition<BuyShopItemClose, ExitScene>((int)StateEvent.Finished);
            // The base scene's Back event leads to the same close states as the cancel buttons.
            // From JemLack the popup is still set, so JemLackClose closes and destroys it.
            AddTransition<BuyShopItem, BuyShopItemClose>((int)CpSceneBaseFsm.StateEvent.Back);
            AddTransition<JemLack, JemLackClose>((int)CpSceneBaseFsm.StateEvent.Back);

            SetStartState<Initialize>();
        }

        protected override float GetCanvasDepth()
        {
            return 5.0f;
        }

        /// <summary>
        /// 初期化ステート 
        /// </summary>
        protected class Initialize : CpSceneBaseFsm.StateBase
        {
            public override void Enter()
            {
                var fsm = Owner as BuyShopItemScene;
                // The start parameter is read once and then cleared; without one, a default
                // SceneParam with BuyType NONE is used.
                fsm.Param = fsm.StartParameter as SceneParam ?? new SceneParam();
                fsm.StartParameter = null;
                fsm.BuyType = fsm.Param.BuyType;

                // ショップ購入ポップアップの初期化
                if (fsm.CommonShopBuyPopup == null)
                {
                    // Loaded from Resources and placed on the foreground canvas, then put in its
                    // closed state so that BuyShopItem decides when it opens.
                    fsm.CommonShopBuyPopup = GameObject.Instantiate(Resources.Load<CpCommonShopBuyPopup>("UI/Common/CommonShopBuyPopup"));
                    fsm.AddForeGroundCanvas(fsm.CommonShopBuyPopup);
                    fsm.CommonShopBuyPopup.Closed();
                }

                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }

        /// <summary>
        /// ショップデータ取得ステート
        /// </summary>
        protected class GetShopData : CpSceneBaseFsm.StateBase
        {
            public override void Enter()
            {
                var fsm = Owner as BuyShopItemScene;
                fsm.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                var function_key = string.Empty;
                // Each handled purchase type maps to a shop function key; any other type leaves
                // the key empty.
                switch (fsm.BuyType)
                {
                    case EnumDefine.SHOP_BUY_ITEM_TYPE.STAMINA_RECOVERY_ITEM:
                        function_key = CpGetShopDataClient.kFunctionKeyRecoveryMedicine;
                        break;
                    case EnumDefine.SHOP_BUY_ITEM_TYPE.EQUIPMENT_LIMIT_ADD: 
                        function_key = CpGetShopDataClient.kFunctionKeyExtendEquipmentBox;
                        break;
                    case EnumDefine.SHOP_BUY_ITEM_TYPE.FOLLOW_LIMIT_ADD: 
                        function_key = CpGetShopDataClient.kFunctionKeyExtendFollow;
                        break;
                }

                new CpGetShopDataClient().DoRequest(function_key, (response) =>
                {
                    fsm.GetCommonLoading().Hide();
                    if (response.result != 0)
                    {
                        // On an error result the message is shown, and its button leads to
                        // ExitScene.
                        fsm.ShowCommonPopS1Btn(response.detail,
                            () => { Fsm.SendEvent((int)StateEvent.ApiError);
                        });
                    }
                    else
                    {
                        // If no entry matches the key, a placeholder with an empty name and key is
                        // used so the info can still be built.
                        var shop_data = response.shopList.Find(data => data.function_key == function_key) ?? new ShopData { name = string.Empty, function_key = string.Empty };
                        fsm.BuyShopItemInfo = new BuyShopItemInfo(fsm.BuyType, fsm.GetGameMain().UserInfo, shop_data);
                        // The first quantity offered is one sales unit.
                        fsm.BuyNumber = fsm.BuyShopItemInfo.ShopData.sales_unit;
                        Fsm.SendEvent((int)StateEvent.Finished);
                    }
                });
            }
        }

        /// <summary>
        /// ショップアイテム購入ステート
        /// </summary>
        protected class BuyShopItem : CpSceneBaseFsm.StateBase
        {
            private BuyShopItemScene fsm_;
            private IDisposable disposable_OnClickOkEvent_;
            private IDisposable disposable_OnClickCancelEvent_;
            public override void Enter()
            {
                fsm_ = Owner as BuyShopItemScene;
                // The subscriptions are made on every Enter and disposed in Exit, so returning
                // from side states does not stack handlers on the shared popup.
                disposable_OnClickOkEvent_ = fsm_.CommonShopBuyPopup.OnClickOkEvent.Subscribe(buy_number =>
                {
                    OnClick_OkBtn(buy_number);
                });
                disposable_OnClickCancelEvent_ = fsm_.CommonShopBuyPopup.OnClickCancelEvent.Subscribe(_ =>
                {
                    OnClick_CancelBtn();
                });

                // When returning from other states the popup is still open and keeps its content;
                // it is set up and opened only the first time.
                if (!fsm_.CommonShopBuyPopup.IsOpened)
                {
                    fsm_.CommonShopBuyPopup.SetUp(fsm_, fsm_.BuyShopItemInfo);
                    fsm_.CommonShopBuyPopup.Open();
                }
            }
            public override void Exit()
            {
                disposable_OnClickOkEvent_.Dispose();
                disposable_OnClickCancelEvent_.Dispose();
            }
            private void OnClick_CancelBtn()
            {
                Fsm.SendEvent((int)StateEvent.Finished);
            }
            private void OnClick_OkBtn(int buy_number)
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                // Refuses the purchase if the holding is already at the limit or would pass it:
                // with a limit of 99 and 95 held, buying 5 would give 100 and is refused.
                if (fsm_.BuyShopItemInfo.PossessionCount.Value >= fsm_.BuyShopItemInfo.PossessionLimitCount ||
                    fsm_.BuyShopItemInfo.PossessionCount.Value + buy_number > fsm_.BuyShopItemInfo.PossessionLimitCount)
                {
                    Fsm.SendEvent((int)StateEvent.PossessionLimitOver);
                    return;
                }

                // The cost is the quantity times the price of one unit: a price of 100 per sales
                // unit of 10 at a quantity of 20 needs 200 gems.
                if (fsm_.GetGameMain().UserInfo.UserGem.Value < buy_number * (fsm_.BuyShopItemInfo.ShopData.price / fsm_.BuyShopItemInfo.ShopData.sales_unit))
                {
                    Fsm.SendEvent((int)StateEvent.JemLack);
                    return;
                }

                // Only a quantity that passed both checks is stored for ExecuteBuyShopItem.
                fsm_.BuyNumber = buy_number;
                Fsm.SendEvent((int)StateEvent.BuyShopItemRequest);
            }
        }

        /// <summary>
        /// ショップアイテム購入ステートを閉じて画面遷移ステートに移行する
        /// </summary>
        protected class BuyShopItemClose : CpSceneBaseFsm.StateBase
        {
            public override void Enter()
            {
                var fsm = Owner as BuyShopItemScene;
                fsm.PlaySE(CpSoundEnum.kCancelSoundId);
                // The state moves on only after the close has finished.
                fsm.CommonShopBuyPopup.Close(() => { Fsm.SendEvent((int)StateEvent.Finished); });
            }
        }

        /// <summary>
        /// 購入実行ステート
        /// </summary>
        protected class ExecuteBuyShopItem : CpSceneBaseFsm.StateBase
        {
            /// <summary>
            /// リクエスト結果種別
            /// </summary>
            public enum RESULT_TYPE
            {
                /// <summary>
                /// The result value 0 means success.
                /// </summary>
                SUCCESS,
            }
            public override void Enter()
            {
                var fsm = Owner as BuyShopItemScene;
                GenericClient<BuyShopItemRequest, BuyShopItemResponse>.DoRequest((request) =>
                {
                    // リクエスト値をセット
                    request.function_key = fsm.BuyShopItemInfo.ShopData.function_key;
                    request.buy_number = fsm.BuyNumber;
                    Debug.LogFormat("<color=cyan>[ {0} ] ショップアイテム購入 function_key : {1} / buy_number : {2}</color>"
                        , this
                        , request.function_key
                        , request.buy_number);
                },
                (response) =>
                {
                    fsm.GetCommonLoading().Hide();
                    // On failure the message is shown, and the machine returns to BuyShopItem with
                    // the popup still open.
                    if (response.result != (int)RESULT_TYPE.SUCCESS)
                    {
                        fsm.ShowCommonPopS1Btn(response.detail, () => { Fsm.SendEvent((int)StateEvent.ApiError); });
                        return;
                    }

                    if (response.result == (int)RESULT_TYPE.SUCCESS)
                    {
                        // The server's gem balance and item count replace the local values.
                        // Setting PossessionCount fires the BuyShopItemInfo handler, which writes
                        // a higher count to the user info and recomputes the buy limits.
                        fsm.GetGameMain().UserInfo.UserGem.Value = response.gem_number;
                        fsm.BuyShopItemInfo.PossessionCount.Value = response.num;
                        Fsm.SendEvent((int)StateEvent.Finished);
                    }
                },
                true);
            }
        }

        /// <summary>
        /// 購入完了ステート
        /// </summary>
        protected class CompleteBuyShopItem : CpSceneBaseFsm.StateBase
        {
            public override void Enter()
            {
                var fsm = Owner as BuyShopItemScene;

                // The text takes the item name, the quantity bought, the name again, the count
                // before and the count after: with 15 held after buying 5, it shows 10 and 15.
                fsm.ShowCommonPopS1Btn(
                    string.Format(
                                TextTablePeer.GetText(TextTablePeer.KEY.SHOP_ITEM_BUY_COMPLETE_TEXT),
                                fsm.BuyShopItemInfo.ShopData.name,
                                fsm.BuyNumber,
                                fsm.BuyShopItemInfo.ShopData.name,
                                fsm.BuyShopItemInfo.PossessionCount.Value - fsm.BuyNumber,
                                fsm.BuyShopItemInfo.PossessionCount.Value
                                ),
                    () =>
                    {
                        // Resets the quantity and sets up the popup again so that it shows the new
                        // count and limits before BuyShopItem is re-entered.
                        fsm.BuyNumber = fsm.BuyShopItemInfo.ShopData.sales_unit;
                        fsm.CommonShopBuyPopup.SetUp(fsm, fsm.BuyShopItemInfo);
                        Fsm.SendEvent((int)StateEvent.Finished);
                    },
                    "ＯＫ");
            }
        }

        /// <summary>
        /// 保有数オーバーステート
        /// </summary>
        protected class PossessionLimitOver : CpSceneBaseFsm.StateBase
        {
            public override void Enter()
            {
                var fsm = Owner as BuyShopItemScene;

                fsm.ShowCommonPopS1Btn(
                    string.Format(
                                TextTablePeer.GetText(TextTablePeer.KEY.SHOP_ITEM_BUY_LIMIT_OVER),
                                fsm.BuyShopItemInfo.ShopData.name,
                                fsm.BuyShopItemInfo.PossessionLimitCount
                                ),
                    () => { Fsm.SendEvent((int)StateEvent.Finished); },
                    "ＯＫ");
            }
        }

        /// <summary>
        /// 青の結晶が足りない
        /// </summary>
        protected class JemLack : CpSceneBaseFsm.StateBase
        {
            public override void Enter()
            {
                var fsm = Owner as BuyShopItemScene;

                // OK goes to BuyGem. Cancel clears JemLackPopup first, so JemLackClose sees null
                // and moves on at once.
                fsm.JemLackPopup = fsm.ShowCommonPopS2Btn(
                    TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10008),
                    string.Format("{0}\n{1}", TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51015), TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51016)),
                    () => { Fsm.SendEvent((int)StateEvent.BuyGem);},
                    () =>  { fsm.JemLackPopup = null; Fsm.SendEvent((int)StateEvent.Finished); },
                     TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51017),
                     "キャンセル",
                     false);
            }
        }

        /// <summary>
        /// JemLackポップを閉じるステート
        /// </summary>
        protected class JemLackClose : CpSceneBaseFsm.StateBase
        {
            public override void Enter()
            {
                var fsm = Owner as BuyShopItemScene;
                // Non-null only when reached through Back, where the popup is still on screen and
                // must be closed and destroyed here.
                if (fsm.JemLackPopup != null)
                {
                    fsm.PlaySE(CpSoundEnum.kCancelSoundId);
                    fsm.JemLackPopup.Close(() =>
                    {
                        GameObject.DestroyObject(fsm.JemLackPopup.gameObject);
                        fsm.JemLackPopup = null;
                        Fsm.SendEvent((int)StateEvent.Finished);
                    });
                    return;
                }
                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }


        protected class BuyGem : CpSceneBaseFsm.StateBase
        {
            public override void Enter()
            {
                var fsm = Owner as BuyShopItemScene;

                // The crystal purchase scene is pushed over this one. Its completion callback
                // returns the machine to BuyShopItem, where the gem check runs again on the next
                // OK.
                var param = new CpCrystalBuySceneFsm.SceneParam()
                {
                    CompleteCallback = () => { Fsm.SendEvent((int)StateEvent.Finished); }
                };
                fsm.PushScene("CrystalBuy", param, false);
            }
        }

        protected class ExitScene : CpSceneBaseFsm.StateBase
        {
            private BuyShopItemScene fsm_;

            public override void Enter()
            {
                fsm_ = Owner as BuyShopItemScene;
                fsm_.StartCoroutineCall(PopSceneCoroutine());
            }

            private IEnumerator PopSceneCoroutine()
            {
                // Waits frame by frame until a BuyShopItemScene is on top again, so that PopScene
                // removes this scene rather than one pushed above it.
                while( !(fsm_.GetGameMain().TopScene is BuyShopItemScene))
                {
                    yield return null;
                }
                fsm_.PopScene();

                // CompleteCallback is invoked after the pop and then set to null.
                fsm_.Param.CompleteCallback();
                fsm_.Param.CompleteCallback = null;
            }
        }
    }

}
