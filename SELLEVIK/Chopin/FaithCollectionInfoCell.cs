/*
 * Shows one faith slot in the collection view. Awake binds the child components and hides the new
 * badge and the not-obtained image. Setup fills in the slot index and name text, or shows the
 * not-obtained image and "???" when the entry is null or has FaithId 0. Setup writes through
 * components_, so it must run after Awake. Both buttons forward to the callbacks given to Setup
 * only while a real faith is held: the info button passes the FaithInfo, and the model button
 * passes the slot id.
 */
using UnityEngine;

namespace SELLEVIK.Chopin {
    public class FaithCollectionInfoCell : MonoBehaviour {

        // 信仰情報
        FaithInfo faith_info_;

        #region UI操作用

        /// <summary>
        /// 各UIコンポーネント
        /// </summary>
        class Components :
        ITransformToClassBinder {
            public Transform new_badge;
            public Transform nogetimg;
            public UnityEngine.UI.Button info_button;  
            public UnityEngine.UI.Button model_button;
            public UnityEngine.UI.Text slot_index_text;
            public UnityEngine.UI.Text faith_name_text;
        }

        Components components_;
        #endregion
        
        /// <summary>
        /// スロットIDのキャッシュ
        /// </summary>
        int slot_id_ = -1;

        // 信仰情報選択時のコールバック
        System.Action<FaithInfo> ClickCallback;
        // 信仰情報選択時のコールバック
        System.Action<int> ModelClickCallback;        

        public void Awake() {
            components_ = new Components();
            components_.Bind(transform);

            // 新バッヂをはちみつ
            components_.new_badge.gameObject.SetActive(false);

            // 未取得画像をはちみつ
            components_.nogetimg.gameObject.SetActive(false);
            
        }


        public void Setup(int slot_id, FaithInfo faith_info, System.Action<FaithInfo> click_callback, System.Action<int> model_click_callback) {

            slot_id_ = slot_id;
            faith_info_ = faith_info;
            ClickCallback = click_callback;
            ModelClickCallback = model_click_callback;
            
            // FaithId 0 is treated the same as a missing entry, here and in both click handlers,
            // so an empty slot shows as not obtained and ignores clicks.
            if (faith_info != null && faith_info.FaithId != 0) {
                // 信仰情報あり
                // 未取得画像をはちみつ
                components_.nogetimg.gameObject.SetActive(false);

                components_.slot_index_text.text = faith_info.FaithId.ToString();
                components_.faith_name_text.text = faith_info.FaithData.Name;               

            } else {
                // 信仰情報なし
                // 未取得画像を表示
                components_.nogetimg.gameObject.SetActive(true);

                // nullの場合、空白を設定する
                components_.slot_index_text.NotSettingString();
                components_.faith_name_text.text = "???";

            }

            // ボタン押しにも反映させましょー
            components_.info_button.onClick.RemoveAllListeners();
            components_.info_button.onClick.AddListener(OnInfoClick);

            components_.model_button.onClick.RemoveAllListeners();
            components_.model_button.onClick.AddListener(OnModelClick);

        }
        
        public void SetActive(bool active) {
            this.gameObject.SetActive(active);
        }

        private void OnInfoClick() {

            if (faith_info_ == null || faith_info_.FaithId == 0) {
                return;
            }

            if (ClickCallback != null) {
                ClickCallback(faith_info_);
            }
        }
        private void OnModelClick() {
            if (faith_info_ == null || faith_info_.FaithId == 0) {
                return;
            }

            if (ModelClickCallback != null) {
                ModelClickCallback(slot_id_);
            }
        }


    }

}
