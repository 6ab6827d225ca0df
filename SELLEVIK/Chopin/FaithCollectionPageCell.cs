/*
 * Shows one page button in the collection's page strip: up to five numbered markers for the
 * entries on that page, plus a frame marking the selected page. Awake binds the child components
 * and the Button on the same object. Setup must follow Awake. It records the page index, clears
 * the selection, shows faith_count markers numbered from start_index, and wires the button so a
 * click passes the page index to the callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {

    public class FaithCollectionPageCell : MonoBehaviour {
        
        #region UI操作用

        /// <summary>
        /// 各UIコンポーネント
        /// </summary>
        class Components :
        ITransformToClassBinder {
            public Transform no_slot_1;
            public Transform no_slot_2;
            public Transform no_slot_3;
            public Transform no_slot_4;
            public Transform no_slot_5;
            public Text no_slot_1_text;
            public Text no_slot_2_text;
            public Text no_slot_3_text;
            public Text no_slot_4_text;
            public Text no_slot_5_text;
            public Transform select_frame;
        }
        Components components_;
        #endregion

        // 参照用のやつ
        Button button_;

        //----------------------------

        /// <summary>
        /// ページのキャッシュ
        /// </summary>
        int page_;


        /// <summary>
        /// Set by Setup; receives page_ when the button is clicked.
        /// </summary>
        System.Action<int> OnClickCallback;



        public void Awake() {
            components_ = new Components();
            components_.Bind(transform);

            // 話はそれからだ
            button_ = transform.GetComponent<Button>();
        }
        
        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="page"></param>
        /// <param name="start_index"></param>
        /// <param name="faith_count"></param>
        /// <param name="click_callback"></param>
        public void Setup(int page, int start_index, int faith_count, System.Action<int> click_callback) {
            page_ = page;
            OnClickCallback = click_callback;

            // セレクト外す
            SetSelect(false);

            // Markers and texts are listed in matching order, so position i shows entry
            // start_index + i.
            var mark_array = new Transform[] { components_.no_slot_1, components_.no_slot_2, components_.no_slot_3, components_.no_slot_4, components_.no_slot_5 };
            var text_array = new Text[] { components_.no_slot_1_text, components_.no_slot_2_text, components_.no_slot_3_text, components_.no_slot_4_text, components_.no_slot_5_text };
            
            // 全部消す
            for (int i = 0; i < mark_array.Length; i++) {
                mark_array[i].gameObject.SetActive(false);
            }

            // 数分見せる
            for (int i = 0; i < faith_count; i++) {
                mark_array[i].gameObject.SetActive(true);
                text_array[i].text = (start_index + i).ToString();
            }

            // ボタン押しにも反映させましょー
            button_.onClick.RemoveAllListeners();
            button_.onClick.AddListener(OnClick);
            
        }

        /// <summary>
        /// 選択状態をセットアップ
        /// </summary>
        public void SetSelect(bool select) {
            components_.select_frame.gameObject.SetActive(select);
        }
        
        /// <summary>
        /// ボタンクリック時の処理
        /// </summary>
        public void OnClick() {
            if (OnClickCallback != null) {
                OnClickCallback(page_);
            }

        }
    }
}
