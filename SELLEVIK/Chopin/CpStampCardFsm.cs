/*
 * Runs the stamp card scene as a state machine. It reads the start parameter, loads two stamp
 * sound effects, and fetches the card from the server unless one was passed in. It then builds the
 * card UI, may animate the stamp just pressed and the card's completion, and waits in Idle for
 * taps that open a reward detail or close the scene. StampCardData is the card that every later
 * state reads. SceneStartParam.PressedNo ties together the display, the press animation and the
 * completion check, and ExitState destroys the UI, pops the scene when the top scene is a
 * CpStampCardFsm and runs the completion callback.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpStampCardFsm : CpSceneBaseWithTitlePanelFsm
    {
        /// <summary>
        /// Input handed in through StartParameter; the constructor supplies an empty card and no-op
        /// callbacks, so the states can call the callbacks without checking for null on first use.
        /// </summary>
        public class SceneStartParameter
        {
            public StampCard StampCardData { get; set; }
            public int WorldDungeonId { get; set; }
            /// <summary>
            /// Comes from the caller and is not computed here; ExecState reads it after the press
            /// animation to decide whether the completion animation plays.
            /// </summary>
            public bool IsComplete { get; set; }
            /// <summary>
            /// stamp_no of the stamp pressed before this scene opened; a value of 0 or less skips
            /// both the scroll-to-stamp step and the press animation.
            /// </summary>
            public int PressedNo { get; set; }

            public Action InitializedCallback { get; set; }

            public Action CompleteCallback { get; set; }

            public SceneStartParameter()
            {
                StampCardData = new StampCard();
                InitializedCallback = () => { };
                CompleteCallback = () => { };
            }
        }

        private enum StateEvent
        {
            Finished = 0,
            StampDetail,
            Exit,
        }

        [SerializeField] private CpStampCardItem ui_stampcard_prefab_;
        public CpStampCardItem UIStampCard { get; set; }
        public SceneStartParameter SceneStartParam { get; set; }
        // Dungeonに送るスタンプカードデータ
        public StampCard StampCardData { get; set; }

        /// <summary>
        /// Main flow is InitializeState, GetStampCardData, InitializeUi, ExecState, Idle, with Idle
        /// and StampDetail looping; ExitState is reached from GetStampCardData (error or already
        /// complete) or from Idle (close).
        /// </summary>
        protected override void InitStateTableImpl_()
        {
            AddTransition<InitializeState, GetStampCardData>((int)StateEvent.Finished);
            AddTransition<GetStampCardData, InitializeUi>((int)StateEvent.Finished);
            AddTransition<GetStampCardData, ExitState>((int)StateEvent.Exit);
            AddTransition<InitializeUi, ExecState>((int)StateEvent.Finished);
            AddTransition<ExecState, Idle>((int)StateEvent.Finished);
            AddTransition<Idle, StampDetail>((int)StateEvent.StampDetail);
            AddTransition<Idle, ExitState>((int)StateEvent.Exit);
            AddTransition<StampDetail, Idle>((int)StateEvent.Finished);
            //上記以降のStateで削除される
            AddAnyTransition<SceneDestroy>((int)CpGameMain.StateEvent.Destroy);

            state_machine_.SetStartState<InitializeState>();
        }

        protected class InitializeState : StateBase
        {
            public override void Enter()
            {
                CpStampCardFsm owner_as_fsm = Owner as CpStampCardFsm;

                CpMasterData master_data = owner_as_fsm.GetMasterData();
                // A missing or wrongly typed start parameter falls back to the defaults: the new
                // empty card and no-op callbacks.
                owner_as_fsm.SceneStartParam = owner_as_fsm.StartParameter as SceneStartParameter ?? new SceneStartParameter();
                owner_as_fsm.StampCardData = owner_as_fsm.SceneStartParam.StampCardData;
                // 音をキューにつめて順次ロードする
                Queue<string> audio_file_queue = new Queue<string>();
                audio_file_queue.Enqueue(master_data.GetSeUriPath(CpSoundEnum.kSePushStamp));
                audio_file_queue.Enqueue(master_data.GetSeUriPath(CpSoundEnum.kSeCompStamp));
                // Finished is sent only from the load-completion callback, so fetching the card
                // waits until both sounds have loaded.
                owner_as_fsm.LoadAudio(audio_file_queue, () => { Fsm.SendEvent((int)StateEvent.Finished); });
                // The initialized callback runs at once, before the audio has finished loading,
                // and is cleared afterwards so it fires just this once.
                owner_as_fsm.SceneStartParam.InitializedCallback();
                owner_as_fsm.SceneStartParam.InitializedCallback = null;
            }
        }

        protected class GetStampCardData : StateBase
        {
            public override void Enter()
            {
                CpStampCardFsm fsm = Owner as CpStampCardFsm;

                // A card passed in with a positive id is used as it is with no server call;
                // otherwise the card for WorldDungeonId is requested.
                if (fsm.StampCardData.stamp_card_id > 0)
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                    return;
                }

                fsm.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                GenericClient<StampCardRequest, StampCardResponse>.DoRequest(
                    (StampCardRequest request) =>
                    {
                        request.did = fsm.SceneStartParam.WorldDungeonId;
                    },
                    (StampCardResponse response) =>
                    {
                        fsm.GetCommonLoading().Hide();

                        if (response.result != 0)
                        {
                            // On a nonzero result the server's detail text is shown and OK exits;
                            // no UI exists yet, so ExitState's null check skips destroying it.
                            fsm.ShowCommonPopS1Btn(response.detail, () => Fsm.SendEvent((int)StateEvent.Exit), "ＯＫ");
                            return;
                        }

                        // A null card in a successful response keeps the StampCardData already
                        // held.
                        if (response.stampCard != null)
                        {
                            fsm.StampCardData = response.stampCard;
                        }

                        // A card that CheckComplete reports as complete exits without ever
                        // building the UI.
                        if (fsm.CheckComplete())
                        {
                            Fsm.SendEvent((int)StateEvent.Exit);
                        }
                        else
                        {
                            Fsm.SendEvent((int)StateEvent.Finished);
                        }
                    },
                    true);
            }
        }

        protected class InitializeUi : StateBase
        {
            CpStampCardFsm fsm_;

            public override void Enter()
            {
                fsm_ = Owner as CpStampCardFsm;

                // UI Prefab作成
                fsm_.UIStampCard = GameObject.Instantiate(fsm_.ui_stampcard_prefab_);
                fsm_.AddForeGroundCanvas(fsm_.UIStampCard.gameObject);

                Setup(fsm_.StampCardData.stamp_thumbnail);
                // Close is called before Open so the popup opens from its closed state; scrolling
                // is enabled and Finished sent only from Open's callback.
                fsm_.UIStampCard.Close();
                fsm_.UIStampCard.Open(() =>
                {
                    fsm_.UIStampCard.UseScrollRect();
                    Fsm.SendEvent((int)StateEvent.Finished);
                });
            }

            private void Setup(string satmp_image_path)
            {
                // Stamps are laid out five per row: stamp index i goes to row i / 5, column i % 5.
                // This needs each cell row to have at least five thumbnails and fewer than 100
                // stamps, since CreateList builds 20 rows and row count / 5 is indexed below.
                fsm_.UIStampCard.CreateList();
                fsm_.UIStampCard.HideAllCell();
                fsm_.UIStampCard.SetUp(fsm_.StampCardData);
                fsm_.UIStampCard.IsComplete(fsm_.CheckComplete());
                int x = 0, y = 0;
                // Row just past the full rows: 12 stamps give 2, the partly filled third row
                // holding stamps 10 and 11; 10 stamps also give 2, a row with no stamps.
                y = fsm_.StampCardData.stamp_detail.Count / 5;
                // Cellの数を変更する
                fsm_.UIStampCard.Resize(y);

                // 無駄に表示しないように、1回すべてのCellを非アクティブにする
                for (int j = 0; j < fsm_.UIStampCard.CellList[y].ThumbnailItem.Count; j++)
                {
                    // Only row y's thumbnails are hidden here; the loop below reactivates those
                    // that receive a stamp, so unused slots in the last row stay hidden.
                    fsm_.UIStampCard.CellList[y].ThumbnailItem[j].gameObject.SetActive(false);
                }

                for (int i = 0; i < fsm_.StampCardData.stamp_detail.Count; i++)
                {
                    // Example: i = 7 gives row 1, column 2.
                    x = i % 5;
                    y = i / 5;

                    // Cellの数が足りていないので、追加
                    if (!fsm_.UIStampCard.CellList[y].activeSelf)
                    {
                        fsm_.UIStampCard.CellList[y].SetActive(true);
                    }

                    // Each stamp shows only its first reward, so every stamp_detail entry needs at
                    // least one reward.
                    EnumDefine.ASSET_CATEGORY AssetCategory = (EnumDefine.ASSET_CATEGORY)fsm_.StampCardData.stamp_detail[i].reward[0].acid;
                    CpResultThumbnailItem ThumbnailItem = fsm_.UIStampCard.CellList[y].ThumbnailItem[x];
                    ThumbnailItem.gameObject.SetActive(true);
                    ThumbnailItem.SetItemImage(AssetCategory, fsm_.StampCardData.stamp_detail[i].reward[0].aid);

                    // 押下済み かつ 今回の押下でない　なら スタンプ済み表示
                    bool is_pressed = fsm_.StampCardData.stamp_detail[i].pressed == 1 && fsm_.StampCardData.stamp_detail[i].stamp_no != fsm_.SceneStartParam.PressedNo;
                    // The stamp pressed this time is drawn without its stamped mark so that
                    // ExecState's press animation can stamp it in place.
                    ThumbnailItem.SetStampClearIcon(is_pressed, satmp_image_path);
                    ThumbnailItem.SetStampNum(fsm_.StampCardData.stamp_detail[i].stamp_no);
                    ThumbnailItem.SetItemCount(AssetCategory, fsm_.StampCardData.stamp_detail[i].reward[0].num);

                    // Element only applies to equipment rewards; other categories skip it.
                    if (AssetCategory == EnumDefine.ASSET_CATEGORY.EQUIP)
                    {
                        ThumbnailItem.SetElement((EnumDefine.Element)fsm_.StampCardData.stamp_detail[i].reward[0].equipment.el);
                    }
                }

                // Dungeonから渡されたスタンプNoと同じ場所までスクロールさせる
                if (fsm_.SceneStartParam.PressedNo > 0)
                {
                    // If several stamps share PressedNo the last match wins. If none matches, y
                    // keeps the value from the loop above: the last stamp's row (count - 1) / 5,
                    // or 0 for an empty card.
                    for (var i = 0; i < fsm_.StampCardData.stamp_detail.Count; i++)
                    {
                        if (fsm_.StampCardData.stamp_detail[i].stamp_no == fsm_.SceneStartParam.PressedNo)
                        {
                            y = i / 5;
                        }
                    }
                    fsm_.UIStampCard.RePosition(y);
                }
            }
        }

        protected class ExecState : StateBase
        {
            CpStampCardFsm fsm_;

            public override void Enter()
            {
                fsm_ = Owner as CpStampCardFsm;

                if (fsm_.SceneStartParam.PressedNo > 0)
                {
                    Presse();
                }
                else
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                }
            }

            private void Presse()
            {
                int PressX = 0, PressY = 0;
                // Only the first stamp whose stamp_no equals PressedNo is animated.
                for (int i = 0; i < fsm_.StampCardData.stamp_detail.Count; i++)
                {
                    if (fsm_.StampCardData.stamp_detail[i].stamp_no == fsm_.SceneStartParam.PressedNo)
                    {
                        // Same mapping as in InitializeUi; index 12 gives row 2, column 2.
                        PressX = i % 5;
                        PressY = i / 5;
                        fsm_.PlaySE(CpSoundEnum.kSePushStamp);
                        // OnStampEnd runs from CpStampCardItem.Update once the press animator has
                        // played its StampEnd state through.
                        fsm_.UIStampCard.PlayStampPressAnimation(PressY, PressX, () => OnStampEnd());
                        break;
                    }
                }
            }

            private void OnStampEnd()
            {
                // Completion is taken from the start parameter's IsComplete, not from
                // CheckComplete, so the caller decides whether the completion animation plays.
                if (fsm_.SceneStartParam.IsComplete)
                {
                    StampComplete();
                }
                else
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                }
            }

            private void StampComplete()
            {
                fsm_.PlaySE(CpSoundEnum.kSeCompStamp);
                fsm_.UIStampCard.PlayStampCompleteAnimation(() => Fsm.SendEvent((int)StateEvent.Finished));
            }
        }

        // タップした項目によってイベントを分ける
        protected class Idle : StateBase
        {
            CpStampCardFsm fsm_;

            public override void Enter()
            {
                fsm_ = Owner as CpStampCardFsm;
                // Idle is entered again after every StampDetail; both callbacks are plain
                // assignments, so re-entering replaces them rather than stacking them.
                fsm_.UIStampCard.OnSelectedStamp = (StampCardDetailData stamp_card_detail_data) => OnSelected_Stamp(stamp_card_detail_data);
                fsm_.UIStampCard.SetCloseBtnCallback(Close);
            }

            // スタンプをタップしたら詳細表示の状態に遷移
            private void OnSelected_Stamp(StampCardDetailData stamp_card_detail_data)
            {
                // The tapped stamp's data travels as the transition parameter, and StampDetail
                // reads it back from TransitionParameter.
                Fsm.SendEvent((int)StateEvent.StampDetail, stamp_card_detail_data);
            }

            // 閉じる　
            private void Close()
            {
                fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

                // Exit is sent only from the close animation's callback, after scrolling is
                // disabled.
                fsm_.UIStampCard.Close(() =>
                {
                    fsm_.UIStampCard.UnuseScrollRect();
                    Fsm.SendEvent((int)StateEvent.Exit);
                });
            }
        }

        protected class StampDetail : StateBase
        {
            public override void Enter()
            {
                CpStampCardFsm fsm_ = Owner as CpStampCardFsm;
                // A parameter of another type falls back to a new StampCardDetailData; reward[0]
                // is read in either case.
                StampCardDetailData stamp_card_detail_data = fsm_.state_machine_.TransitionParameter as StampCardDetailData ?? new StampCardDetailData();
                EnumDefine.ASSET_CATEGORY asset_category = (EnumDefine.ASSET_CATEGORY)stamp_card_detail_data.reward[0].acid;
                // Non-equipment rewards pass the enum's default element.
                EnumDefine.Element element = asset_category == EnumDefine.ASSET_CATEGORY.EQUIP ? (EnumDefine.Element)stamp_card_detail_data.reward[0].equipment.el : default(EnumDefine.Element);
                // The detail view's close callback sends Finished, which returns to Idle.
                fsm_.ShowAssetDetail(asset_category, stamp_card_detail_data.reward[0].aid, stamp_card_detail_data.reward[0].num, () => Fsm.SendEvent((int)StateEvent.Finished), element);
            }
        }

        protected class ExitState : StateBase
        {
            public override void Enter()
            {
                CpStampCardFsm fsm_ = Owner as CpStampCardFsm;

                // UIStampCard is still null when exiting from GetStampCardData, because
                // InitializeUi has not run yet.
                if (fsm_.UIStampCard != null)
                {
                    GameObject.Destroy(fsm_.UIStampCard.gameObject);
                }

                ICpScene top_scene = fsm_.GetGameMain().TopScene;
                // The scene is popped only when the top scene is a CpStampCardFsm.
                if (top_scene as CpStampCardFsm != null)
                {
                    fsm_.PopScene();
                }

                // Cleared after its single call.
                fsm_.SceneStartParam.CompleteCallback();
                fsm_.SceneStartParam.CompleteCallback = null;
            }
        }

        private class SceneDestroy : StateBase
        {
            readonly string akb_file_name_format_ = "{0}.akb";
            public override void Enter()
            {
                CpStampCardFsm owner_as_fsm = Owner as CpStampCardFsm;
                // Unloads the banks named from the same two sound keys loaded in InitializeState,
                // each formatted as the key followed by ".akb".
                owner_as_fsm.GetAudioManager().Unload(string.Format(akb_file_name_format_, CpSoundEnum.kSePushStamp));
                owner_as_fsm.GetAudioManager().Unload(string.Format(akb_file_name_format_, CpSoundEnum.kSeCompStamp));
            }
        }

        // とりあえず一つのスタンプしか見れないので、クリアしたら強制的に消える
        private bool CheckComplete()
        {
            // Starts true and ANDs two tests per stamp, so the result is true only when every
            // stamp is pressed and no stamp_no equals PressedNo. Three pressed stamps with
            // PressedNo 2 give false, so the card still opens to animate stamp 2. PressedNo 0
            // gives true unless a stamp_no is 0, and an empty card gives true.
            bool complete = true;
            StampCardData.stamp_detail.ForEach(stamp_card_data_detail =>
            {
                complete &= !(stamp_card_data_detail.pressed == 0);
                complete &= !(stamp_card_data_detail.stamp_no == SceneStartParam.PressedNo);
            });

            return complete;
        }
    }
}
