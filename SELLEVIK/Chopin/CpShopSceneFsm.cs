/*
 * Runs the shop scene as a state machine. Initialize creates the shop UI and title panel, and
 * GetShopData fetches the shop list behind a loading overlay. Idle then shows the UI and turns its
 * click events into state events, sometimes carrying a parameter that BuyGem or BuyShopItem read
 * back to set up a pushed sub-scene. Their completion callbacks send Finished and return to Idle,
 * while a return from the user name edit fetches the data again first. CharaEdit and ExitScene
 * fade out and start another scene. The states share ShopUI, ShopDataList and
 * IsInitialShopTransition through the owning object.
 */
using UnityEngine;
using CpStateBase = SELLEVIK.Chopin.Core.CpStateMachineBehaviour<SELLEVIK.Chopin.CpSceneBaseFsm>.StateBase;

namespace SELLEVIK.Chopin
{
    public class CpShopSceneFsm : CpSceneBaseWithTitlePanelFsm
    {
        /// <summary>
        /// Prefab that Initialize instantiates only while ShopUI is still null.
        /// </summary>
        [Tooltip("ショップ一覧UI")]
        [SerializeField]
        private CpShop shop_prefab_ = null;

        /// <summary>
        /// ショップ一覧UIの実体
        /// </summary>
        public CpShop ShopUI { get; set; }
        /// <summary>
        /// 予め、ショップ画面を表示するか
        /// </summary>
        public bool IsInitialShopTransition { get; set; }

        /// <summary>
        /// Replaced by each successful fetch; Idle passes it to ShopUI.SetUp on every entry.
        /// </summary>
        public System.Collections.Generic.List<ShopData> ShopDataList { get; set; }

        /// <summary>
        /// シーンのステート遷移を追加
        /// </summary>
        protected override void InitStateTableImpl_()
        {
            //データ取得開始
            AddTransition<Initialize, GetShopData>((int)StateEvent.Finished);
            //待機状態へ遷移
            AddTransition<GetShopData, Idle>((int)StateEvent.Finished);
            //APIエラー時
            AddTransition<GetShopData, ExitScene>((int)StateEvent.ApiError);
            //ジェム購入
            AddTransition<Idle, BuyGem>((int)StateEvent.BuyGem);
            //ショップアイテム購入
            AddTransition<Idle, BuyShopItem>((int)StateEvent.BuyShopItem);
            //キャラクター編集
            AddTransition<Idle, CharaEdit>((int)StateEvent.CharaEdit);
            //ユーザーネーム変更
            AddTransition<Idle, EditUserName>((int)StateEvent.EditUserName);
            //このシーンから抜ける
            AddTransition<Idle, ExitScene>((int)StateEvent.ExitScene);
            //ジェム購入シーンから戻る時
            AddTransition<BuyGem, Idle>((int)StateEvent.Finished);
            //ショップアイテム購入シーンから戻る時
            AddTransition<BuyShopItem, Idle>((int)StateEvent.Finished);
            //キャラクター編集シーンから戻る時
            AddTransition<CharaEdit, Idle>((int)StateEvent.Finished);
            //ユーザーネーム変更シーンから戻る時
            AddTransition<EditUserName, GetShopData>((int)StateEvent.Finished);
            //シーンから抜ける共通遷移
            AddTransition<Idle, ExitScene>((int)CpSceneBaseFsm.StateEvent.Back);
            //開始ステート
            SetStartState<Initialize>(); 
        }
        /// <summary>
        /// このシーンのCanvasの深度を返す
        /// </summary>
        /// <returns></returns>
        protected override float GetCanvasDepth()
        {
            return 5;
        }
        /// <summary>
        /// Pushes the crystal purchase scene on top of this one; its completion callback sends
        /// Finished, which leads back to Idle.
        /// </summary>
        protected class BuyGem : CpStateBase
        {
            public override void Enter()
            {
                var fsm = Owner as CpShopSceneFsm;
                var scene_param = new CpCrystalBuySceneFsm.SceneParam();
                // The parameter is the display type sent by Idle's click handler. A null
                // parameter, as on Idle's first-entry jump, means NORMAL.
                scene_param.DisplayType = (fsm.state_machine_.TransitionParameter == null) ? (CpCrystalBuySceneFsm.SceneParam.DISPLAY_TYPE.NORMAL) : (CpCrystalBuySceneFsm.SceneParam.DISPLAY_TYPE)fsm.state_machine_.TransitionParameter;
                scene_param.CompleteCallback = () => { Fsm.SendEvent((int)StateEvent.Finished); };
                // ジェム購入へ
                fsm.PushScene("CrystalBuy", scene_param, false);
            }
        }
        protected class BuyShopItem : CpStateBase
        {
            public override void Enter()
            {
                var fsm = Owner as CpShopSceneFsm;
                var scene_param = new BuyShopItemScene.SceneParam();
                // A null parameter gives NONE; otherwise it is the item type Idle chose, for
                // example STAMINA_RECOVERY_ITEM for the recovery button.
                scene_param.BuyType = (fsm.state_machine_.TransitionParameter == null) ? (EnumDefine.SHOP_BUY_ITEM_TYPE.NONE) : (EnumDefine.SHOP_BUY_ITEM_TYPE)fsm.state_machine_.TransitionParameter;
                scene_param.CompleteCallback = () => { Fsm.SendEvent((int)StateEvent.Finished); };
                fsm.PushScene("BuyShopItem", scene_param, false);
            }
        }
        /// <summary>
        /// キャラクター編集遷移
        /// </summary>
        protected class CharaEdit : CpStateBase
        {
            /// <summary>
            /// Starts the character creation scene once the fade out ends, instead of pushing it
            /// over this one.
            /// </summary>
            public override void Enter()
            {
                var fsm = Owner as CpShopSceneFsm;
                // キャラクター編集シーンへ遷移
                fsm.FadeOut(()=> {
                    fsm.StartScene("CharacterMake", null);
                    },false);
            }
        }
        /// <summary>
        /// ユーザーネーム変更
        /// </summary>
        protected class EditUserName : CpStateBase
        {
            public override void Enter()
            {
                var fsm = Owner as CpShopSceneFsm;
                // Opens the name input in CHANGE mode; on completion the machine goes to
                // GetShopData rather than Idle, so the list is fetched again before Idle shows it.
                var parameter = new CpInputUserNameSceneFsm.CpInputUserNameSceneParam()
                {
                    ViewType = CpInputUserNameSceneFsm.CpInputUserNameSceneParam.VIEW_TYPE.CHANGE,
                    CompleteCallback = () => { Fsm.SendEvent((int)StateEvent.Finished); }
                };
                fsm.PushScene("InputUserName", parameter, false);
            }
        }
        protected class ExitScene : CpStateBase
        {
            /// <summary>
            /// Plays the cancel sound, then after the fade out releases this scene's canvas before
            /// starting Home.
            /// </summary>
            public override void Enter()
            {
                var fsm = Owner as CpShopSceneFsm;
                fsm.PlaySE(CpSoundEnum.kCancelSoundId);
                fsm.FadeOut(() => {
                    fsm.ReleaseCanvas();
                    fsm.StartScene("Home", null);
                }, false);
            }
        }
        /// <summary>
        /// ショップデータ取得
        /// </summary>
        protected class GetShopData : CpStateBase
        {
            public override void Enter()
            {
                var fsm = Owner as CpShopSceneFsm;
                fsm.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                var req = new CpGetShopDataClient();
                req.DoRequest((response) =>
                {
                    // The overlay is hidden first in the callback, on both the error path and the
                    // success path.
                    fsm.GetCommonLoading().Hide();
                    // Any non-zero result counts as an error: the server's detail text appears in
                    // a one-button popup, and ApiError, which leads to ExitScene, is sent only
                    // once the popup is dismissed.
                    if (response.result != 0)
                    {
                        fsm.ShowCommonPopS1Btn(response.detail, () => 
                        {
                            Fsm.SendEvent((int)StateEvent.ApiError);
                        },"ＯＫ");
                        return;
                    }
                    // A null shopList is stored as an empty list, so SetUp never receives null
                    // from here.
                    fsm.ShopDataList = response.shopList ?? new System.Collections.Generic.List<ShopData>();
                    Fsm.SendEvent((int)StateEvent.Finished);
                });
            }
        }
        protected class Idle : CpStateBase
        {
            /// <summary>
            /// Set on Enter and kept until Exit, so the click handlers and Exit work on the same
            /// owner.
            /// </summary>
            CpShopSceneFsm fsm_;
            readonly string kTitleName = "ショップ";
            public override void Enter()
            {
                //現在のOwnerを変数にする
                fsm_ = Owner as CpShopSceneFsm;

                //タイトルの設定
                fsm_.ChangeTitlePanel(kTitleName);

                //タイトルを開く
                if( !fsm_.SceneTitleBinderScript.IsOpened )
                {
                    // Opened only when closed, since Idle is entered again after each sub-scene
                    // returns.
                    fsm_.SceneTitleBinderScript.Open();
                }

                //ショップ一覧の初期化
                fsm_.ShopUI.SetUp(fsm_.ShopDataList);
                // The ticket button is visible only while the restriction table marks the
                // shop-ticket function active.
                fsm_.ShopUI.SetTicketBuyEnable(RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.SHOP_TICKET));

                // メイン一覧画面を開く
                fsm_.ShopUI.Open();

                //ボタンのリスナーの設定
                fsm_.ButtonEventBinderTitle.onclick_delegater_ += OnClickBackScene;
                // Handlers are added on every Enter and removed in Exit. Without that removal they
                // would pile up, and after returning from a sub-scene one click would send its
                // event several times.
                fsm_.ShopUI.OnClickJemBuyEvent += OnClickCrystalBuyBtn;
                fsm_.ShopUI.OnClickRecoveryMedicineBuyEvent += OnClick_RecoveryMedicineBuyEvent;
                fsm_.ShopUI.OnClickEquipBoxExEvent += OnClickEquipmentExBtn;
                fsm_.ShopUI.OnClickFollowLimitExtendEvent += OnClickFollowLimitExpandBtn;
                fsm_.ShopUI.OnClickCharaEditEvent += OnClickCharaEditBtn;
                fsm_.ShopUI.OnClickEditNickNameEvent += OnClickEditNickNameBtn;

                //フェードイン
                fsm_.FadeIn(null, false);
                // 購入割引チェック
                CheckBargainData();
                
                //初回表示時はジェム購入へ遷移
                if( fsm_.IsInitialShopTransition )
                {
                    // Cleared before the event is sent, so coming back from the gem scene does not
                    // redirect again. Initialize sets it to true, so after Initialize the first
                    // Idle entry moves on to gem purchase.
                    fsm_.IsInitialShopTransition = false;
                    // No parameter is passed, so BuyGem falls back to NORMAL.
                    Fsm.SendEvent((int)StateEvent.BuyGem);
                }
            }
            public override void Exit()
            {
                //ボタンのリスナーの解除
                fsm_.ButtonEventBinderTitle.onclick_delegater_ -= OnClickBackScene;
                fsm_.ShopUI.OnClickJemBuyEvent -= OnClickCrystalBuyBtn;
                fsm_.ShopUI.OnClickRecoveryMedicineBuyEvent -= OnClick_RecoveryMedicineBuyEvent;
                fsm_.ShopUI.OnClickEquipBoxExEvent -= OnClickEquipmentExBtn;
                fsm_.ShopUI.OnClickFollowLimitExtendEvent -= OnClickFollowLimitExpandBtn;
                fsm_.ShopUI.OnClickCharaEditEvent -= OnClickCharaEditBtn;
                fsm_.ShopUI.OnClickEditNickNameEvent -= OnClickEditNickNameBtn;
            }
            //戻るボタン
            void OnClickBackScene( GameObject item )
            {
                // Goes to the same ExitScene state that the shared Back event reaches.
                Fsm.SendEvent( (int)StateEvent.ExitScene );
            }
            // クリスタル購入クリック
            private void OnClickCrystalBuyBtn(CpCrystalBuySceneFsm.SceneParam.DISPLAY_TYPE display_type) 
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                // The display type travels as the transition parameter that BuyGem.Enter reads.
                Fsm.SendEvent((int)StateEvent.BuyGem, display_type);
            }
            //回復アイテム購入
            private void OnClick_RecoveryMedicineBuyEvent() 
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                // The item type is the parameter BuyShopItem reads; the equipment and follow
                // buttons below differ only in the type they send.
                Fsm.SendEvent((int)StateEvent.BuyShopItem, EnumDefine.SHOP_BUY_ITEM_TYPE.STAMINA_RECOVERY_ITEM);
            }
            //装備枠拡張
            private void OnClickEquipmentExBtn() 
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                Fsm.SendEvent((int)StateEvent.BuyShopItem, EnumDefine.SHOP_BUY_ITEM_TYPE.EQUIPMENT_LIMIT_ADD);
            }
            //フォロワー枠拡張
            private void OnClickFollowLimitExpandBtn() 
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                Fsm.SendEvent((int)StateEvent.BuyShopItem, EnumDefine.SHOP_BUY_ITEM_TYPE.FOLLOW_LIMIT_ADD);
            }
            //ユーザーネーム編集
            private void OnClickEditNickNameBtn() 
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                Fsm.SendEvent((int)StateEvent.EditUserName);
            }
            //自キャラ編集へ遷移
            private void OnClickCharaEditBtn() 
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                Fsm.SendEvent((int)StateEvent.CharaEdit);
            }
            /// <summary>
            /// Asks the server for discount data. On an error, missing data or a purchase_id of 0
            /// or less, the balloon gets an empty title, a zero time and a do-nothing close
            /// callback. Otherwise it shows the text and close time, with this method as its close
            /// callback, so closing it asks for discount data again.
            /// </summary>
            void CheckBargainData()
            {
                var request    = new PurchaseBalloonClient();
                request.DoRequest((r) => 
                {
                    if (r.result != 0 || r.purchaseBalloonData == null || r.purchaseBalloonData.purchase_id <= 0) 
                    {
                        // 割引情報なし
                        fsm_.ShopUI.SetShopBargainBalloon(string.Empty, 0, false, () => { });
                        return;
                    }
                    // 割引情報があった
                    fsm_.ShopUI.SetShopBargainBalloon(r.purchaseBalloonData.balloon_text, r.purchaseBalloonData.close_date_time, false, CheckBargainData);
                });
            }
        }
        /// <summary>
        /// 初期化
        /// </summary>
        protected class Initialize : CpStateBase
        {
            public override void Enter()
            {
                var fsm = Owner as CpShopSceneFsm;
                // The UI is created and added to the canvas only once; a later entry keeps the
                // existing instance.
                if( fsm.ShopUI == null )
                {
                    fsm.ShopUI = Instantiate(fsm.shop_prefab_);
                    fsm.Canvas.AddUI(fsm.ShopUI.gameObject);
                }

                //タイトルのインスタンス化
                fsm.InstantiateTitlePanel();

                //クローズ状態で呼ぶ
                fsm.SceneTitleBinderScript.Closed();

                //BGM
                fsm.ChangeBGM(CpSoundEnum.kHomeBgmId, fade_out_sec: 0f, fade_in_sec: 1f);
                // Resets the list and sets the first-entry flag before GetShopData runs.
                fsm.ShopDataList = new System.Collections.Generic.List<ShopData>();
                fsm.IsInitialShopTransition = true;
                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }
        /// <summary>
        /// このシーンのステートイベント
        /// </summary>
        enum StateEvent
        {
            Finished            //  0:遷移完了
            ,
            Initialize          //  1:初期化
            ,
             Idle               //  2:選択待ち
            ,
            ApiError            //  3:API実行エラー
            ,
            BuyGem              //  4:ジェム購入
            ,
            BuyShopItem         //  5:アイテム購入
            ,
            CharaEdit           //  6:自キャラ編集へ遷移
            ,
            EditUserName        //  7:ユーザーネーム変更へ遷移
            ,
            ExitScene           //  8:シーン終了
        }  
    }
}
