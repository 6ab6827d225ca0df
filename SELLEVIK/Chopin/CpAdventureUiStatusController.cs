/*
 * Loads status label prefabs for adventure effects through CpResourceManager and keeps one
 * instantiated, hidden label per effect id. It then shows, resets or hides those labels on
 * request. LoadUiStatus starts an async load only for effects in the status category. The resource
 * manager then calls OnResourceLoadSuccess or OnResourceLoadFailed with the UiStatusLoadInfo
 * passed as user data, and either callback raises OnAdventureStatusUiEvent. Show, Reset and Hide
 * look the label up by that same id, so its load must have succeeded first, and OnDestroy destroys
 * every instantiated label object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;

// アドベンチャー用のバトル表示ステータスの制御クラス　文字のUI
namespace SELLEVIK.Chopin
{
    public class CpAdventureUiStatusController : MonoBehaviour, ICpResourceEventListener
    {
        public delegate void AdventureStatusUiEvent();
        // アドベンチャーでのステータス表示の読み込みが完了したときの通知
        public event AdventureStatusUiEvent OnAdventureStatusUiEvent;

        // エフェクト種別：ステータス
        private const int ADV_EFFECT_CATEGORY_STATUS = 4;

        // リソースマネージャー
        private CpResourceManager resource_manager_ = null;

        /// <summary>
        /// Parent transform from the scene object named "Canvas_adv", looked up on the first
        /// LoadUiStatus and given to every loaded label as Root.
        /// </summary>
        private Transform trans_ = null;

        /// <summary>
        /// Carries the effect id and asset path through the async load as user data, then holds the
        /// instantiated object and its label component.
        /// </summary>
        private class UiStatusLoadInfo
        {
            private int asset_id_ = 0;
            private string asset_uri_ = string.Empty;
            private UnityEngine.GameObject game_obj_ = null;
            private CpBattleUIStatusLabel battle_ui_status_label_ = null;
            public UiStatusLoadInfo(int asset_id ,string asset_uri)
            {
                asset_id_ = asset_id;
                asset_uri_ = asset_uri;
            }

            public string AssetUri
            {
                get { return asset_uri_; }
            }

            public int AssetId
            {
                get { return asset_id_; }
            }
            public UnityEngine.GameObject GameObj
            {
                get { return game_obj_; }
                set { game_obj_ = value; }
            }

            public CpBattleUIStatusLabel BattleUiStatusLabel
            {
                get { return battle_ui_status_label_; }
                set { battle_ui_status_label_ = value; }
            }
        }

        /// <summary>
        /// Keyed by the effect id given to LoadUiStatus; entries are added only when a load
        /// succeeds.
        /// </summary>
        private Dictionary<int, UiStatusLoadInfo> ui_status_dic_ = new Dictionary<int, UiStatusLoadInfo>();

        /// <summary>
        /// Looks up the scene's CpResourceManager once; if none exists, LoadUiStatus returns
        /// without loading anything.
        /// </summary>
        void Awake()
        {
            if (resource_manager_ == null)
            {
                resource_manager_ = FindObjectOfType<CpResourceManager>();
            }
        }

        void Start()
        {

        }

        void Update()
        {

        }

        void OnDestroy()
        {
            foreach(var item in ui_status_dic_)
            {
                var uiState = item.Value;
                // These objects were created by Instantiate in OnResourceLoadSuccess, so this
                // component destroys them along with itself.
                Destroy(uiState.GameObj);
            }
            ui_status_dic_.Clear();
        }

        // 状態異常IDに対応する名前をidのステータスに表示させる（アイコン非表示のグループは表示しない）
        public void Show(int id, int statusid, Vector3 position)
        {
            // An ailment with no table entry, no group entry, or a group whose IconShow is 0 shows
            // no label.
            StatusAilmentTable.StatusAilmentData statusAilment = CpAilmentTableAccessor.GetStatusAilmentData(statusid);
            if (statusAilment == null)
            {
                return;
            }

            StatusAilmentGroupTable.StatusAilmentGroupData statusAilmentGroup =
                CpAilmentTableAccessor.GetStatusAilmentGroupData(statusAilment.status_ailment_group_id_);
            if(statusAilmentGroup == null || statusAilmentGroup.IconShow == 0)
            {
                return;
            }

            Show(id, statusAilment.Name , position);
        }

        // idのステータスにtextのテキストを表示させる
        public void Show(int id, string text, Vector3 position)
        {
            // The indexer throws KeyNotFoundException if id has not loaded successfully; Reset and
            // Hide look it up the same way.
            UiStatusLoadInfo uiStatus = ui_status_dic_[id];
            uiStatus.BattleUiStatusLabel.Open(text, position, false);
        }

        // idのステータスをリセットする
        public void Reset(int id)
        {
            UiStatusLoadInfo uiStatus = ui_status_dic_[id];
            uiStatus.BattleUiStatusLabel.Reset();
        }

        // idのステータスを閉じる
        public void Hide(int id)
        {
            UiStatusLoadInfo uiStatus = ui_status_dic_[id];
            uiStatus.BattleUiStatusLabel.Close();
        }

        // assetidのUIStatusの読み込みを開始する
        public void LoadUiStatus(int id)
        {
            if (resource_manager_ == null )
            {
                return;
            }

            if(trans_ == null)
            {
                trans_ = GameObject.Find("Canvas_adv").transform;
            }

            AdvEffectTable.AdvEffectData advEffectData = AdvEffectTablePeer.GetByPk(id);
            if (advEffectData == null)
            {
                return;
            }
            // エフェクト種別がステータスの場合に処理
            if (advEffectData.AdvEffectCategory == ADV_EFFECT_CATEGORY_STATUS)
            {
                string load_uri = advEffectData.AssetbundlePath;
                // The UiStatusLoadInfo passed as user data comes back in the callback, which is
                // how the result is filed under the right id.
                resource_manager_.LoadAsync<UnityEngine.GameObject>(load_uri, new UiStatusLoadInfo(id, load_uri), this);
            }
        }

        // リソース読み込み成功
        public void OnResourceLoadSuccess(System.Object resource, System.Object user_data)
        {
            // Instantiate makes a scene copy of the loaded prefab, and that copy is kept inactive
            // until the label is opened.
            GameObject gameObj = Instantiate((GameObject)resource);

            UiStatusLoadInfo load_info = (UiStatusLoadInfo)user_data;
            load_info.GameObj = gameObj;
            load_info.BattleUiStatusLabel = gameObj.GetComponent<CpBattleUIStatusLabel>();
            load_info.BattleUiStatusLabel.Root = trans_;
            gameObj.SetActive(false);
            // Add throws ArgumentException if this id already finished loading, for example when
            // LoadUiStatus ran twice for the same id.
            ui_status_dic_.Add(load_info.AssetId, load_info);

            // Raised once per completed load, not once after all loads have finished.
            if(OnAdventureStatusUiEvent != null)
            {
                OnAdventureStatusUiEvent();
            }
        }

        // リソース読み込み失敗
        public void OnResourceLoadFailed(string uri, System.Object user_data)
        {
            // Nothing is stored on failure, so a later Show, Reset or Hide for this id throws; the
            // event is still raised so a waiting listener hears back either way.
            UiStatusLoadInfo load_info = (UiStatusLoadInfo)user_data;
            if (OnAdventureStatusUiEvent != null)
            {
                OnAdventureStatusUiEvent();
            }
        }
    }
}
