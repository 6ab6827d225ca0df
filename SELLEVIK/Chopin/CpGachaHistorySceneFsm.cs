/*
 * Runs the gacha history scene as a two-state machine. Initialize requests the history and
 * converts each entry into a CpGachaHistoryListInfo, then Main shows the list popup and pops the
 * scene when it closes. The converted list passes between the states through the public InfoList
 * field. The caller's optional callback comes in through StartParameter and is kept in Parameter.
 * A null or failed response still moves on to Main with an empty list, so the popup shows its
 * empty text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Audio;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using Debug = SELLEVIK.Chopin.Core.CpDebug;

namespace SELLEVIK.Chopin
{
    public class CpGachaHistorySceneFsm : CpSceneBaseWithTitlePanelFsm
    {
        public class CpGachaHistoryParam
        {
            public System.Action callback;
        }
        private enum StateEvent
        {
            Finished,
            Back,
        }
        public static bool NowOpened = false;
        private CpGachaHistorySceneFsm.CpGachaHistoryParam param_; 
        /// <summary> パラメータ </summary>
        public CpGachaHistorySceneFsm.CpGachaHistoryParam Parameter { get { return param_; } set { param_ = value; } }
        
        [SerializeField]
        private CpGachaHistoryList history_list_base_;
        public CpGachaHistoryList ListUIBase { 
            get { return history_list_base_; }
        }

        private CpGachaHistoryList history_list_;
        public CpGachaHistoryList ListUI {
            get { return history_list_; }
            set { history_list_ = value;}
        }
        
        /// <summary> ステートの初期化を行う </summary>
        protected override void InitStateTableImpl_()
        {
            // Initialize moves to Main only on the Finished event, and no transition is registered
            // for Back.
            this.state_machine_.AddTransition<Initialize, Main>((int)CpGachaHistorySceneFsm.StateEvent.Finished);
            this.state_machine_.SetStartState<CpGachaHistorySceneFsm.Initialize>();
        }
        protected override float GetCanvasDepth()
        {
            return 5;
        }
        protected class Initialize : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            private CpGachaHistorySceneFsm scene;
            public override void Enter()
            {
                scene = this.Owner as CpGachaHistorySceneFsm;
                // A StartParameter of another type makes this cast throw. A null StartParameter
                // gives a null Parameter, which OnCompleteClose checks for.
                var param = (CpGachaHistoryParam)this.Owner.StartParameter;
                scene.Parameter = param;

                // The client is created once per state instance and released in Exit.
                if (client_ == null)
                    client_ = new CpGachaHistoryClient();

                // The loading overlay stays up until OnCompleteRequest hides it, whatever the
                // result.
                scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                client_.DoRequest(OnCompleteRequest);
            }

            CpGachaHistoryClient client_;

            private void OnCompleteRequest(GachaHistoryResponse res)
            {
                scene.GetCommonLoading().Hide();
                var list = new List<CpGachaHistoryListInfo>();
                // A null response or a nonzero result code leaves the list empty instead of
                // stopping the scene.
                if (res == null || res.result != 0) { }
                else
                {
                    for (int i = 0; i < res.historyList.Count; i++)
                    {
                        var h = res.historyList[i];
                        var info = new CpGachaHistoryListInfo();
                        info.time = h.time;
                        info.GachaName = h.gachaName;

                        // Equipment, faith and faith limit breaks are named from their own tables;
                        // only equipment gives a rarity, the other two leave it blank.
                        if (h.acid == (int)EnumDefine.ASSET_CATEGORY.EQUIP)
                        {
                            var equip = new CpEquipmentStatusInfo(h.aid, EnumDefine.Element.INVALID);
                            info.assetName = equip.EquipmentData.Name;
                            // The rarity text is the name of the EnumDefine.RARITY member for the
                            // id. An id with no matching member becomes its number as text.
                            info.assetRarity = ((EnumDefine.RARITY)equip.RarityId).ToString();
                        }
                        else if (h.acid == (int)EnumDefine.ASSET_CATEGORY.FAITH)
                        {
                            info.assetName = FaithTablePeer.GetData(h.aid).Name;
                            info.assetRarity = string.Empty;
                        }
                        else if (h.acid == (int)EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK)
                        {
                            info.assetName = FaithLimitbreakTablePeer.GetData(h.aid).Name;
                            info.assetRarity = string.Empty;
                        }
                        else
                        {
                            // Any other category is read as an ability of that category, built
                            // with AbilityInfo.kInitialExp, for its name and rarity.
                            AbilityInfo aInfo = new AbilityInfo(h.aid, (EnumDefine.ASSET_CATEGORY)h.acid, AbilityInfo.kInitialExp);
                            info.assetName = aInfo.AbilityData.Name;
                            info.assetRarity = ((EnumDefine.RARITY)aInfo.AbilityData.RarityId).ToString();
                        }
                        list.Add(info);
                    }
                }
                // InfoList is filled before Finished is sent, because Main.Enter passes it
                // straight to the popup.
                scene.InfoList = list;
                this.Fsm.SendEvent((int)StateEvent.Finished);
            }
            public override void Exit()
            {
                if (client_ != null)
                {
                    client_.Destruct();
                    client_ = null;
                }
            }
        }
        protected class Main : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            private CpGachaHistorySceneFsm scene;
            public override void Enter()
            {
                scene = this.Owner as CpGachaHistorySceneFsm;
                // The popup is instantiated from the ListUIBase template only on the first entry
                // into Main and reused afterwards. It is added to the foreground canvas and
                // Closed() is called on it before SetUp and Open.
                if (scene.ListUI == null)
                {
                    scene.ListUI = Instantiate<GameObject>(scene.ListUIBase.gameObject).GetComponent<CpGachaHistoryList>();
                    scene.AddForeGroundCanvas(scene.ListUI);
                    scene.ListUI.Closed();
                }
                scene.ListUI.SetUp(scene.InfoList, OnClickClose);
                // The back key and the popup's close button both go through OnClickClose.
                scene.SetOnPressBackKeyCallback(this.OnClickClose);
                scene.ListUI.Open();
            }
            private void OnClickClose()
            {
                // Presses arriving while the popup is not open are ignored. The back key handler
                // is also cleared before closing starts.
                if (scene.ListUI.IsOpened == false) return;
                scene.SetOnPressBackKeyCallback();
                scene.PlaySE(CpSoundEnum.kCancelSoundId);
                scene.ListUI.Close(this.OnCompleteClose);
            }
            private void OnCompleteClose()
            {
                // The caller's callback runs at most once, because it is cleared after the call.
                // It runs before the scene is popped.
                if (scene.Parameter != null && scene.Parameter.callback != null)
                {
                    scene.Parameter.callback();
                    scene.Parameter.callback = null;
                }
                scene.PopScene();
            }
            public override void Exit()
            {
                // Leaving Main by any route clears the back key handler.
                scene.SetOnPressBackKeyCallback();
            }
        }
        public List<CpGachaHistoryListInfo> InfoList;
    }
    
}
