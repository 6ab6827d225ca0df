/*
 * Fills a tutorial popup with a title, an optional description and an OK button, and hands
 * OK-button taps and background taps to whoever subscribes to OnClickOkEvent. Callers are expected
 * to call SetUp first, which turns the loading marker on, and SetImage later, which turns it off
 * again when the sprite is assigned. SetIcon works on its own and chooses which child of the
 * thumbnail container is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Graphic;
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// チュートリアル用ポップアップフレーム
    /// </summary>
    public class CpTutorialPopup : CpApplicationPopupUIBase
    {
        /// <summary>
        /// Raised by OnClickOk for both the OK button and background taps; with no subscriber a tap
        /// does nothing.
        /// </summary>
        public event System.Action OnClickOkEvent = null;
        #region usable struct
        #endregion
        #region parameter           
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private UnityEngine.UI.Image image_var = null;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text detail_txt_var = null;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text title_txt_var = null;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Button ok_btn_var = null;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text ok_btn_txt_var;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject npc_thum_container_var;

        [Tooltip("チュートリアル画像ロード中表示")]
        [SerializeField]
        private GameObject sprite_loading = null;

        private CpApplicationUIBase.LoadSpriteQueInfo queinfo_;
        #endregion

        #region mono callback
        void Awake()
        {
            SetBackgroundButtonEvent(() =>
            {
                // Background taps are ignored while the popup is not open, so a tap in the closed
                // state cannot raise OnClickOkEvent.
                if (IsOpened == false) return;
                OnClickOk();
            });
        }
        #endregion

        protected override void OnDestroy()
        {
            base.OnDestroy();
            image_var = null;
            detail_txt_var = null;
            title_txt_var = null;
            if (ok_btn_var != null) ok_btn_var.onClick.RemoveAllListeners();
            ok_btn_var = null;
            ok_btn_txt_var = null;
            npc_thum_container_var = null;
            sprite_loading = null;
            // The pending sprite-load entry is flagged as canceled before the reference is
            // dropped.
            if (queinfo_ != null)
            {
                queinfo_.canceled = true;
                queinfo_ = null;
            }
        }
        #region public method 

        /// <summary>
        /// テキストデータを設定
        /// </summary>
        /// <param name="data">タイトル文言と解説文</param>
        /// <param name="btn_label">ボタン文言</param>
        public void SetUp(TutorialPopupTable.TutorialPopupData data, string btn_label = null)
        {
            title_txt_var.text = data.TutorialPopupTitle;
            detail_txt_var.text = data.TutorialPopupDescription;
            // A null label keeps whatever text the button already shows, while an empty string
            // clears it.
            if (btn_label != null) ok_btn_txt_var.text = btn_label;
            // A null or empty description hides the detail text object rather than leaving a blank
            // area.
            detail_txt_var.gameObject.SetActive(!string.IsNullOrEmpty(data.TutorialPopupDescription));
            // Runtime listeners are cleared before adding, so calling SetUp again does not stack
            // OnClickOk handlers.
            ok_btn_var.onClick.RemoveAllListeners();
            ok_btn_var.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClickOk));
            // The loading marker stays visible until SetImage supplies the tutorial sprite.
            sprite_loading.SetActive(true);
        }

        /// <summary>
        /// チュートリアル画像をセット
        /// </summary>
        public void SetImage(Sprite sprite)
        {
            sprite_loading.SetActive(false);
            image_var.sprite = sprite;
        }
        #endregion

        #region private method 
        private void OnClickOk()
        {
            if (OnClickOkEvent != null)
            {
                OnClickOkEvent();
            }
        }
        public void SetIcon(string icon_name)
        {
            // Every child is hidden first, so at most one icon shows afterwards, and an unknown
            // name leaves all of them hidden.
            foreach (Transform icon_transform in this.npc_thum_container_var.transform)
            {
                icon_transform.gameObject.SetActive(false);
            }

            var target_transform = this.npc_thum_container_var.transform.Find(icon_name);
            if (target_transform != null)
            {
                target_transform.gameObject.SetActive(true);
            }
        }
        #endregion

    }
}
