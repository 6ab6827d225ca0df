/*
 * Fills a result popup. SetUp writes the quest name, reward label and element sprite, then binds
 * the popup's own five long-tap buttons; SetUpButton shows or hides the retry button. The drop
 * list is built from CpResultUiCellItem rows: CreateDropList clones the row template twenty times
 * into the list, and SetUpDropList hands every row the long-tap callback and stacks the rows below
 * the drop title. ReBindButtonEvent unhooks both the popup's own buttons and every row's. Close,
 * next and long-tap callbacks are stored by setters and run by the click and hold handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
    public class CpResultUiItem : CpApplicationPopupUIBase
    {
        [Tooltip("属性")]
        [SerializeField]
        private Image win_p2;
        [Tooltip("クエスト名")]
        [SerializeField]
        private Text qd3901_win_title_txt_var;

        [Tooltip("報酬タイプ")]
        [SerializeField]
        private Text qd3901_03_title_txt;

        [SerializeField]
        private Button button_blue;
        [SerializeField]
        private Text button_blue_text;

        [SerializeField]
        private RectTransform title_drop_;

        [SerializeField]
        private CpUIRenderOrder ui_render_order_;

        /// <summary>
        /// Serializable so the inspector can fill item_rarity_ with pairs of an image and an
        /// animator; this class only exposes the list through ItemRarity.
        /// </summary>
        [System.Serializable]
        public class RarityEffectData
        {
            public Image img_item_rarity_;
            public Animator anim_item_rarity_;
        }

        /// <summary>
        /// Slot index stored by OnTapCell and read by OnLongTap when the delayed call fires.
        /// </summary>
        private int button_index_;
        public RectTransform TitleDrop {
            get{ return title_drop_; }
        }

        protected const float kLongTapJudgeTime = 0.5f;

        protected bool is_long_tap_ = false;

        System.Action next_btn_callback_;

        System.Action close_btn_callback_;

        /// <summary>
        /// Receives only a slot index, unlike the rows' callback, which also gets the cell id.
        /// </summary>
        System.Action<int> longtap_btn_callback_;

        [SerializeField]
        private List<CpResultThumbnailItem> tumbnail_item_;
        public List<CpResultThumbnailItem> TumbnailItem {
            get{ return tumbnail_item_; }
        }

        [SerializeField]
        private GameObject dropitem_cell_;
        public GameObject DropListCell{
            get;
            private set;
        }

        [SerializeField]
        private ScrollRect scroll_rect_;

        [SerializeField]
        private RectTransform cell_transform_;
        public RectTransform CellRectTransform {
            get{return cell_transform_;}
        }

        /// <summary>
        /// Can hold rows assigned in the inspector. CreateDropList appends its clones after them,
        /// and SetUpDropList positions and activates every entry.
        /// </summary>
        [SerializeField]
        private List<CpResultUiCellItem> dropitem_cells_;
        public List<CpResultUiCellItem> DropItemCells {
            get{ return dropitem_cells_; }
        }

        [SerializeField]
        protected CpLongTapHandler btn_item00_;
        [SerializeField]
        protected CpLongTapHandler btn_item01_;
        [SerializeField]
        protected CpLongTapHandler btn_item02_;
        [SerializeField]
        protected CpLongTapHandler btn_item03_;
        [SerializeField]
        protected CpLongTapHandler btn_item04_;

        [SerializeField]
        private List<RarityEffectData> item_rarity_;
        public List<RarityEffectData> ItemRarity {
            get { return item_rarity_; }
        }

        public void UseScrollRect()
        {
            // Turning the ScrollRect component on or off switches whether the list responds to
            // scrolling.
            scroll_rect_.enabled = true;
        }

        public void UnuseScrollRect()
        {
            scroll_rect_.enabled = false;
        }

        public void DestroyUIRenderOrder()
        {
            // Destroys only the CpUIRenderOrder component, not its GameObject; Unity carries out
            // the removal at the end of the current frame.
            Destroy(ui_render_order_);
        }

        [SerializeField]
        protected Transform follow_user_info_locator_;
        [SerializeField]
        protected Transform follow_user_info_;

        public void SetUp(string quest_name,string el_name,string label_name)
        {
            qd3901_win_title_txt_var.text = quest_name;
            qd3901_03_title_txt.text = label_name;

            // The element name is used directly as the sprite name looked up in this popup's
            // sprite manager.
            win_p2.sprite = this.GetSpriteManager().GetSprite(el_name);

            // Binds the five popup buttons; calling SetUp again without ReBindButtonEvent in
            // between subscribes them a second time.
            BindButtonEvent();
        }

        public void ShowFollowUserInfo(bool show)
        {
            follow_user_info_.gameObject.SetActive(show);
        }

        public void SetUpDropList(System.Action<int,int> call_back)
        {
            // Rows start 60 units below the title, and each row sits 130 below the previous one.
            // For example, a title at y = -100 puts the rows at -160, -290, -420 and so on.
            float top_line = title_drop_.anchoredPosition.y - 60.0f;
            for(int i = 0;i < dropitem_cells_.Count;i++)
            {
                // Every row shares the same long-tap callback and is told apart by its CellID.
                dropitem_cells_[i].SetLongtapCallback = call_back;
                dropitem_cells_[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0,top_line - 130 * i);
                // Every row in the list is activated; this method hides none of them.
                dropitem_cells_[i].SetActive(true);
            }
        }

        public void SetUpButton(bool use_retry)
        {
            if(! use_retry){
                button_blue.gameObject.SetActive(false);
            }else{
                // The label is rewritten each time the button is shown.
                button_blue_text.text = "再挑戦";
                button_blue.gameObject.SetActive(true);
            }
        }

        // ドロップリストセルを作る
        public void CreateDropList(CpCanvas canvas)
        {
            GameObject item = null;
            // Creates 20 rows per call; a second call appends 20 more, with CellIDs again starting
            // from 0.
            for(int i = 0;i < 20;i++)
            {
                item = Instantiate(dropitem_cell_);
                // The clone is registered with the canvas before it is moved under the template's
                // parent and reset to the local origin.
                canvas.AddUI(item);
                item.transform.SetParent(dropitem_cell_.transform.parent);
                item.transform.localPosition = Vector3.zero;
                // Clones start hidden until SetUpDropList activates them.
                item.SetActive(false);
                CpResultUiCellItem tumbnail = item.GetComponent<CpResultUiCellItem>();
                // Each row binds its own buttons here; this popup's ReBindButtonEvent later
                // unbinds them.
                tumbnail.BindButtonEvent();
                tumbnail.CellID = i;
                dropitem_cells_.Add(item.GetComponent<CpResultUiCellItem>());
            }
        }

        // ボタンのコールバックをバインドする
        public void BindButtonEvent()
        {
            if (null != btn_item00_)
            {
                btn_item00_.OnPointerDownDelegater += OnDown_Icon00;
            }
            if (null != btn_item01_)
            {
                btn_item01_.OnPointerDownDelegater += OnDown_Icon01;
            }
            if (null != btn_item02_)
            {
                btn_item02_.OnPointerDownDelegater += OnDown_Icon02;
            }
            if (null != btn_item03_)
            {
                btn_item03_.OnPointerDownDelegater += OnDown_Icon03;
            }
            if (null != btn_item04_)
            {
                btn_item04_.OnPointerDownDelegater += OnDown_Icon04;
            }
        }

        // ボタンのコールバックのバインドを解除する
        public void ReBindButtonEvent()
        {
            if (null != btn_item00_)
            {
                btn_item00_.OnPointerDownDelegater -= OnDown_Icon00;
            }
            if (null != btn_item01_)
            {
                btn_item01_.OnPointerDownDelegater -= OnDown_Icon01;
            }
            if (null != btn_item02_)
            {
                btn_item02_.OnPointerDownDelegater -= OnDown_Icon02;
            }
            if (null != btn_item03_)
            {
                btn_item03_.OnPointerDownDelegater -= OnDown_Icon03;
            }
            if (null != btn_item04_)
            {
                btn_item04_.OnPointerDownDelegater -= OnDown_Icon04;
            }
            // Also unbinds every drop row, so one call here releases the subscriptions made by
            // both SetUp and CreateDropList.
            if (dropitem_cells_ != null)
            {
                for (int iTileCount = 0; iTileCount < dropitem_cells_.Count; ++iTileCount)
                {
                    dropitem_cells_[iTileCount].ReBindButtonEvent();
                }
            }
        }

        protected void OnDown_Icon00(UnityEngine.EventSystems.PointerEventData event_data)
        {
            is_long_tap_ = false;
            // Pressing any slot cancels the pending waits of all five, so only the latest press
            // can be reported.
            StopLongTapCoroutine();
            StartCoroutine("OnLongTap_Icon00");
        }

        public void OnClick_Icon00()
        {
            is_long_tap_ = false;
            StopCoroutine("OnLongTap_Icon00");
        }

        public IEnumerator OnLongTap_Icon00()
        {
            yield return new WaitForSeconds(kLongTapJudgeTime);

            is_long_tap_ = true;

            if (this.longtap_btn_callback_ != null)
            {
                // After 0.5 s without a release through OnClick_Icon00, slot 0 is passed to the
                // long-tap callback.
                longtap_btn_callback_(0);
            }
        }

        protected void OnDown_Icon01(UnityEngine.EventSystems.PointerEventData event_data)
        {
            is_long_tap_ = false;
            StopLongTapCoroutine();
            StartCoroutine("OnLongTap_Icon01");
        }

        public void OnClick_Icon01()
        {
            is_long_tap_ = false;
            StopCoroutine("OnLongTap_Icon01");
        }

        public IEnumerator OnLongTap_Icon01()
        {
            yield return new WaitForSeconds(kLongTapJudgeTime);

            is_long_tap_ = true;

            if (this.longtap_btn_callback_ != null)
            {
                longtap_btn_callback_(1);
            }
        }

        protected void OnDown_Icon02(UnityEngine.EventSystems.PointerEventData event_data)
        {
            is_long_tap_ = false;
            StopLongTapCoroutine();
            StartCoroutine("OnLongTap_Icon02");
        }

        public void OnClick_Icon02()
        {
            is_long_tap_ = false;
            StopCoroutine("OnLongTap_Icon02");
        }

        public IEnumerator OnLongTap_Icon02()
        {
            yield return new WaitForSeconds(kLongTapJudgeTime);

            is_long_tap_ = true;

            if (this.longtap_btn_callback_ != null)
            {
                longtap_btn_callback_(2);
            }
        }

        protected void OnDown_Icon03(UnityEngine.EventSystems.PointerEventData event_data)
        {
            is_long_tap_ = false;
            StopLongTapCoroutine();
            StartCoroutine("OnLongTap_Icon03");
        }

        public void OnClick_Icon03()
        {
            is_long_tap_ = false;
            StopCoroutine("OnLongTap_Icon03");
        }

        public IEnumerator OnLongTap_Icon03()
        {
            yield return new WaitForSeconds(kLongTapJudgeTime);

            is_long_tap_ = true;

            if (this.longtap_btn_callback_ != null)
            {
                longtap_btn_callback_(3);
            }
        }

        protected void OnDown_Icon04(UnityEngine.EventSystems.PointerEventData event_data)
        {
            is_long_tap_ = false;
            StopLongTapCoroutine();
            StartCoroutine("OnLongTap_Icon04");
        }

        public void OnClick_Icon04()
        {
            is_long_tap_ = false;
            StopCoroutine("OnLongTap_Icon04");
        }

        public IEnumerator OnLongTap_Icon04()
        {
            yield return new WaitForSeconds(kLongTapJudgeTime);

            is_long_tap_ = true;

            if (this.longtap_btn_callback_ != null)
            {
                longtap_btn_callback_(4);
            }
        }

        protected void StopLongTapCoroutine()
        {
            StopCoroutine("OnLongTap_Icon00");
            StopCoroutine("OnLongTap_Icon01");
            StopCoroutine("OnLongTap_Icon02");
            StopCoroutine("OnLongTap_Icon03");
            StopCoroutine("OnLongTap_Icon04");
        }

        public void OnClickCloseBtn()
        {
            // Without a callback set, the button does nothing.
            if(this.close_btn_callback_!=null){
                close_btn_callback_();
            }
        }

        public void OnClickNextBtn()
        {
            if(this.next_btn_callback_!=null){
                next_btn_callback_();
            }
        }

        public void OnTapCell(int id)
        {
            button_index_ = id;

            // Schedules OnLongTap by name after 0.5 s, and each call schedules another run. The
            // index is read only when a run fires, so two taps within 0.5 s, for example on 1 then
            // 3, both report 3.
            Invoke("OnLongTap",kLongTapJudgeTime);
        }

        public void OnLongTap()
        {
            if(this.longtap_btn_callback_!=null){
                longtap_btn_callback_(button_index_);
            }
        }

        public void SetCloseBtnCallback(System.Action callback)
        {
            close_btn_callback_ = callback;
        }

        public void SetNextBtnCallback(System.Action callback)
        {
            next_btn_callback_ = callback;
        }

        /// <summary>
        /// Replaces any earlier callback; both the five hold coroutines and OnLongTap use it.
        /// </summary>
        public void SetLongTapBtnCallback(System.Action<int> callback)
        {
            longtap_btn_callback_ = callback;
        }

        /// <summary>
        /// Returns the anchor transform; follow_user_info_ itself is only shown or hidden through
        /// ShowFollowUserInfo.
        /// </summary>
        public Transform FollowUserInfoLocator()
        {
            return follow_user_info_locator_;
        }
    }
}
