/*
 * Builds a horizontally flicked set of gacha pages, one CpGachaTopPanelDetail per GachaData, and
 * relays each page's button, long-tap and sprite-load requests to scene-level delegates. Setup
 * must run first, because every accessor reads gacha_list_ or detail_list_, which only Setup
 * fills. A drag flag is raised when a page change begins and cleared when it ends. Taps arriving
 * in between are dropped, so a flick cannot also start a draw.
 */
using UnityEngine;

using System.Collections.Generic;

using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ガチャパネルビュー
    /// </summary>
    public class CpGachaTopPanel : CpFlickSelector
    {
        [SerializeField, Header("■■■■■■ ここからCpBlacksmithStatusView ■■■■■■"), Tooltip("Nextボタン")]
        private CpGachaTopPanelDetail detail_base_;

        [SerializeField,Tooltip("Backボタン")]
        private Button arrow_l_var;
        [SerializeField,Tooltip("Nextボタン")]
        private Button arrow_r_var;

        GachaTable.GachaData[] gacha_list_;

        //シーンへのイベント
        public System.Action<GachaThemeTable.GachaThemeData> OnExecute;
        public System.Action<GachaThemeTable.GachaThemeData[]> OnTicketExecute;
        public System.Action<GachaTable.GachaData> OnPiclupDetail;
        public System.Action<GachaTable.GachaData> OnClicSitekLink;
        public System.Action<GachaTable.GachaData> OnClicSitekList;
        public System.Action<GachaTable.GachaData> OnChangePanel;
        public System.Action<CpEquipmentStatusInfo> OnLongTapIcon;
        public System.Action OnBeginChangePanel;


        List<CpGachaTopPanelDetail> detail_list_;

        // True from the start of a page drag until the page settles.
        bool now_draging_;

        public System.Action<string, System.Action<Sprite[]>> SpriteLoadRequest;

        void Start()
        {

        }

        /// <summary>
        /// 構成する
        /// </summary>
        public void Setup(GachaTable.GachaData[] gacha_list,List<CpGachaSceneFsm.GachaPickupData> pickup_list)
        {
            // Kept so OnChangeIndex and CurrentGachaData can map a page index back to its data;
            // page i is built from gacha_list_[i], so indices line up.
            gacha_list_ = gacha_list;

            // Pages from an earlier Setup call are destroyed so that repeated calls replace the
            // page set instead of stacking new pages on top of the old ones.
            if (content_rects != null && content_rects.Count > 0)
            {
                foreach (var content in content_rects)
                {
                    GameObject.Destroy(content.gameObject);
                }
            }

            List<RectTransform> rect_transform_list = new List<RectTransform>();
            detail_list_ = new List<CpGachaTopPanelDetail>();

            CpGachaTopPanelDetail detail;
            foreach (var gacha in gacha_list_)
            {
                detail = Instantiate(detail_base_);
                // Handing the detail this method rather than the delegate's current value means
                // the scene's SpriteLoadRequest is read at request time. It must still be set
                // before Setup, because detail.Setup issues its first loads right away, and those
                // are dropped if it is null.
                detail.SpriteLoadRequest = OnSpriteLoadRequest;
                detail.Setup((GachaDataExt)gacha, pickup_list);
                detail.OnClickExecuteEvent = OnClickExecute;
                detail.OnClickTicketExecuteEvent = OnClickTicketExecute;
                detail.OnClickPickupDetailEvent = OnClickPickupDetail;
                detail.OnClickLinkEvent = OnClickLink;
                detail.OnClickListEvent = OnClickList;
                detail.OnLongTapIconEvent = OnLongTapPickup;

                //モデルは未使用
                detail.ModelLocator.Closed();

                rect_transform_list.Add(detail.GetComponent<RectTransform>());
                detail_list_.Add(detail);
            }
            // The new page list replaces content_rects before base.Setup() runs.
            content_rects = rect_transform_list;

            base.Setup();

            // Listeners are cleared first so that calling Setup again does not make one arrow tap
            // move several pages.
            arrow_l_var.onClick.RemoveAllListeners();
            arrow_r_var.onClick.RemoveAllListeners();
            arrow_l_var.onClick.AddListener(OnClickPrev);
            arrow_r_var.onClick.AddListener(OnClickNext);

            // With zero or one gacha there is nothing to flick to, so both arrows are hidden.
            arrow_l_var.gameObject.SetActive(gacha_list.Length > 1);
            arrow_r_var.gameObject.SetActive(gacha_list.Length > 1);
        }

        /// <summary>
        /// Forwards a page's load request unchanged; when no scene handler is set the request is
        /// silently dropped and the callback never fires.
        /// </summary>
        void OnSpriteLoadRequest(string path, System.Action<Sprite[]> callback)
        {
            if (this.SpriteLoadRequest != null)
            {
                this.SpriteLoadRequest(path, callback);
            }
        }

        /// <summary>
        /// ページスクロール開始時
        /// </summary>
        protected override void OnBeginChange()
        {
            // This flag is what the click relays below check, so taps are ignored from here until
            // OnChangeIndex clears it.
            now_draging_ = true;
            if (this.OnBeginChangePanel != null)
            {
                this.OnBeginChangePanel();
            }
        }

        /// <summary>
        /// ページスクロール終了時
        /// </summary>
        protected override void OnChangeIndex(int index)
        {
            // The index is used directly on gacha_list_, so it must lie within the number of pages
            // built in Setup.
            now_draging_ = false;
            if (this.OnChangePanel != null)
            {
                this.OnChangePanel(gacha_list_[index]);
            }
        }

        /// <summary>
        /// 実行ボタン押下時
        /// </summary>
        void OnClickExecute(GachaThemeTable.GachaThemeData theme)
        {
            // Taps during a page change are swallowed here rather than forwarded; the other click
            // relays below use the same guard.
            if (!now_draging_)
            {
                if (this.OnExecute != null)
                {
                    this.OnExecute(theme);
                }
            }
        }

        /// <summary>
        /// チケットで実行ボタン押下時
        /// </summary>
        void OnClickTicketExecute(GachaThemeTable.GachaThemeData[] themes)
        {
            if (!now_draging_)
            {
                if (this.OnTicketExecute != null)
                {
                    this.OnTicketExecute(themes);
                }
            }
        }


        /// <summary>
        /// ピックアップ詳細押下時
        /// </summary>
        void OnClickPickupDetail(GachaTable.GachaData g)
        {
            if (!now_draging_)
            {
                if (this.OnPiclupDetail != null)
                {
                    this.OnPiclupDetail(g);
                }
            }
        }

        /// <summary>
        /// リンク押下時
        /// </summary>
        void OnClickLink(GachaTable.GachaData g)
        {
            if (!now_draging_)
            {
                if (this.OnClicSitekLink != null)
                {
                    this.OnClicSitekLink(g);
                }
            }
        }

        /// <summary>
        /// リスト押下時
        /// </summary>
        void OnClickList(GachaTable.GachaData g)
        {
            if (!now_draging_)
            {
                if (this.OnClicSitekList != null)
                {
                    this.OnClicSitekList(g);
                }
            }
        }

        /// <summary>
        /// ロングタップピックアップアイコン
        /// </summary>
        void OnLongTapPickup(CpEquipmentStatusInfo esi)
        {
            if (!now_draging_)
            {
                if (this.OnLongTapIcon != null)
                {
                    this.OnLongTapIcon(esi);
                }
            }
        }

        void OnClickPrev()
        {
            // Calling OnBeginChange by hand raises the drag flag and notifies the scene just as a
            // swipe would, so button-driven moves block taps the same way. SetIndex receives
            // CurrentIndex - 1 even on the first page.
            OnBeginChange();
            SetIndex(this.CurrentIndex - 1);
        }

        void OnClickNext()
        {
            OnBeginChange();
            SetIndex(this.CurrentIndex + 1);
        }



        /// <summary>
        /// 現在選択されているガチャデータ
        /// </summary>
        public GachaTable.GachaData CurrentGachaData
        {
            get
            {
                // Indexes the array that Setup stored, so it is only valid after Setup.
                return gacha_list_[this.CurrentIndex];
            }
        }

        /// <summary>
        /// ガチャデータ
        /// </summary>
        public GachaTable.GachaData[] GachaDatas
        {
            get
            {
                return gacha_list_;
            }
        }

        /// <summary>
        /// 現在のModelLocator
        /// </summary>
        public CpGachaTopModelLocator CurrentModelLocator
        {
            get
            {
                return GetModelLocator(this.CurrentIndex);
            }
        }
        public CpGachaTopModelLocator GetModelLocator(int index)
        {
            // The model locator lives on the page object, and page i belongs to gacha_list_[i].
            return detail_list_[index].ModelLocator;
        }

        /// <summary>
        /// 現在の詳細パネル取得
        /// </summary>
        public CpGachaTopPanelDetail GetPanelDetail()
        {
            return detail_list_[this.CurrentIndex];
        }


        /// <summary>
        /// ガチャ出現イベント有効化
        /// </summary>
        public void EnableGachaEvent(bool active)
        {
            // Applies the flag to every page, not only the visible one, so pages flicked to later
            // already show the same state.
            foreach (var item in detail_list_)
            {
                item.EnableGachaEvent(active);
            }
        }

        /// <summary>
        /// ボタンラベル表示
        /// </summary>
        public void ViewBtnLabels()
        {
            foreach (var item in detail_list_)
            {
                item.ViewBtnLabels();
            }
        }


    }
}
