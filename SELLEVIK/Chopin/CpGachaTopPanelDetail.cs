/*
 * Fills one gacha page from a GachaDataExt: draw buttons and their price labels, optional
 * background, character and front images, a label, and a row of pickup equipment icons. The
 * gacha's themes are looked up by asset category; themes with LotTimes 1 drive the single-draw
 * button and any others drive the multi-draw button. Images come in asynchronously through
 * SpriteLoadRequest, and each is shown only once at least one sprite arrives. Button taps and icon
 * long-taps are raised as events carrying the stored gacha data, theme or equipment info.
 * EnableGachaEvent and ViewBtnLabels both write to the same two overlay images, so whichever
 * writes last decides what is shown.
 */
using UnityEngine;

using System.Collections.Generic;

using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ガチャパネル詳細ビュー
    /// </summary>
    public class CpGachaTopPanelDetail : CpApplicationUIBase
    {
        [SerializeField,Tooltip("TIPS_STRING")]
        private Text eq_name_var;
        [SerializeField, Tooltip("TIPS_STRING")]
        private Image bg_image_var;
        [SerializeField, Tooltip("TIPS_STRING")]
        private Image front_image_var;
        [SerializeField, Tooltip("TIPS_STRING")]
        private Button btn_exec_ten_var;
        [SerializeField, Tooltip("TIPS_STRING")]
        private Button btn_exec_single_var;
        [SerializeField, Tooltip("TIPS_STRING")]
        private Button btn_exec_ticket_var;
        [SerializeField]
        private RectTransform cost_gacha_btn_container_var;
        [SerializeField]
        private RectTransform ticket_gacha_btn_container_var;
        [SerializeField, Tooltip("TIPS_STRING")]
        private Image model_area_image_var;
        [SerializeField, Tooltip("TIPS_STRING")]
        private Text exec_single_jem_txt_var;
        [SerializeField, Tooltip("TIPS_STRING")]
        private Text exec_ten_jem_txt_var;
        [SerializeField, Tooltip("TIPS_STRING")]
        private Button btn_detail_var;
        [SerializeField, Tooltip("TIPS_STRING")]
        private Button btn_link_var;
        [SerializeField, Tooltip("TIPS_STRING")]
        private Button btn_list_var;
        [SerializeField, Tooltip("TIPS_STRING")]
        private CpGachaTopModelLocator model_locator_var;
        [SerializeField , Tooltip("TIPS_STRING")]
        private GameObject loading_go_;
        [SerializeField, Tooltip("TIPS_STRING")]
        private Image gacha_event_images_single_;
        [SerializeField, Tooltip("TIPS_STRING")]
        private Image gacha_event_images_ten_;
        [SerializeField,Tooltip("TIPS_STRING")]
        private CpItemIcon pickup_icon_base_;
        [SerializeField, Tooltip("TIPS_STRING")]
        private ScrollRect pickup_scroll_var;
        [SerializeField, Tooltip("TIPS_STRING")]
        private RectTransform pickup_icon_container_var;
        [SerializeField, Tooltip("TIPS_STRING")]
        private RectTransform pickup_icon_root_container_var;
        [SerializeField, Tooltip("TIPS_STRING")]
        private RectTransform pickup_icon_arrow_l_var;
        [SerializeField, Tooltip("TIPS_STRING")]
        private RectTransform pickup_icon_arrow_r_var;

        [SerializeField]
        private RectTransform gtp_eqwin_label_container;
        [SerializeField]
        private Text gtp_eqwin_label_txt;


        /// <summary>
        /// Pooled pickup icons, kept across Setup calls; Setup closes them all and reopens only as
        /// many as the new pickup list needs.
        /// </summary>
        List<CpItemIcon> icons_;


        /// <summary>
        /// Used both as each icon's minimum layout size and as the per-icon width in CalcScroll, so
        /// changing it changes both together.
        /// </summary>
        float item_icon_size = 100;

        List<CpGachaSceneFsm.GachaPickupData> pickup_datas_;
        GachaTable.GachaData gacha_data_;
        GachaThemeTable.GachaThemeData[] ticket_theme_datas_;

        /// <summary>
        /// TIPS_STRING
        /// </summary>
        public System.Action<GachaThemeTable.GachaThemeData> OnClickExecuteEvent;

        /// <summary>
        /// TIPS_STRING
        /// </summary>
        public System.Action<GachaThemeTable.GachaThemeData[]> OnClickTicketExecuteEvent;

        /// <summary>
        /// TIPS_STRING
        /// </summary>
        public System.Action<GachaTable.GachaData> OnClickPickupDetailEvent;

        /// <summary>
        /// TIPS_STRING
        /// </summary>
        public System.Action<GachaTable.GachaData> OnClickLinkEvent;

        /// <summary>
        /// TIPS_STRING
        /// </summary>
        public System.Action<GachaTable.GachaData> OnClickListEvent;

        /// <summary>
        /// TIPS_STRING
        /// </summary>
        public System.Action<CpEquipmentStatusInfo> OnLongTapIconEvent;


        /// <summary>
        /// Chosen in Setup from the fetched themes; a null value means that button stays hidden and
        /// gets no price label.
        /// </summary>
        GachaThemeTable.GachaThemeData single_theme;
        GachaThemeTable.GachaThemeData ten_theme;

        //サプリエンジン経由でのロード要求
        public System.Action<string, System.Action<Sprite[]>> SpriteLoadRequest;

        /// <summary>
        /// Sprite name looked up through the sprite manager in EnableGachaEvent.
        /// </summary>
        string s_rank_label = "sash_gacha2";

        /// <summary>
        /// Builds a display-ready equipment entry for a pickup. Only positive skill ids are kept,
        /// so a1=5 and a2=0 give the list [5]. Limit-break rank and experience are raised to their
        /// maximums before RecalculateAllParameter, so the derived stats reflect a fully grown
        /// item.
        /// </summary>
        private CpEquipmentStatusInfo GetEsi(CpGachaSceneFsm.GachaPickupData pedata)
        {
            List<int> passive_skill_ids = new List<int>();
            if (pedata.a1 > 0)
            {
                passive_skill_ids.Add(pedata.a1);
            }
            if (pedata.a2 > 0)
            {
                passive_skill_ids.Add(pedata.a2);
            }
            CpEquipmentStatusInfo esi = new CpEquipmentStatusInfo(pedata.equipment_id, -1, passive_skill_ids);
            esi.LimitBreakRank.Value = esi.MaxLimitBrakeRank;
            esi.Exp.Value = esi.GetExpByLevel(esi.LevelMax);
            esi.RecalculateAllParameter();

            return esi;
        }


        /// <summary>
        /// TIPS_STRING
        /// </summary>
        public void Setup(GachaDataExt gacha,List<CpGachaSceneFsm.GachaPickupData> pickup_list)
        {
            this.gacha_data_ = gacha;


            //テーマ情報取得 //ガチャ基礎情報
            var th_ids = new List<int>();
            th_ids.Add(1);
            th_ids.Add(2);
            // Themes in asset categories 1 and 2 feed the single and multi draw buttons.
            GachaThemeTable.GachaThemeData[] themes = GachaThemeTablePeer.GetByGachaIdAndAssetCategory(gacha_data_.GachaId, th_ids);

            //テーマ情報取得 //ガチャチケットテーマ
            th_ids = new List<int>();
            th_ids.Add(13);
            // Category 13 themes are kept as one array and passed together when the ticket button
            // is tapped.
            ticket_theme_datas_ = GachaThemeTablePeer.GetByGachaIdAndAssetCategory(gacha_data_.GachaId, th_ids);

            btn_detail_var.onClick.RemoveAllListeners();
            btn_detail_var.onClick.AddListener(OnClickDetail);

            btn_link_var.onClick.RemoveAllListeners();
            btn_link_var.onClick.AddListener(OnClickLink);
            // The link button appears only when the gacha has a non-empty LinkUrl.
            if (!string.IsNullOrEmpty(gacha.LinkUrl))
            {
                this.btn_link_var.gameObject.SetActive(true);
            }
            else
            {
                this.btn_link_var.gameObject.SetActive(false);
            }

            btn_list_var.onClick.RemoveAllListeners();
            btn_list_var.onClick.AddListener(OnClickList);

            btn_exec_ten_var.onClick.RemoveAllListeners();
            btn_exec_single_var.onClick.RemoveAllListeners();
            btn_exec_ten_var.onClick.AddListener(OnClickTen);
            btn_exec_single_var.onClick.AddListener(OnClickSingle);

            btn_exec_ticket_var.onClick.RemoveAllListeners();
            btn_exec_ticket_var.onClick.AddListener(OnClickTicket);

            // All three draw buttons start hidden so that only themes actually found below
            // re-enable them; this matters when a page is set up again with different data.
            this.btn_exec_single_var.gameObject.SetActive(false);
            this.btn_exec_ten_var.gameObject.SetActive(false);
            this.btn_exec_ticket_var.gameObject.SetActive(false);

            single_theme = null;
            ten_theme = null;

            // LotTimes 1 selects the single button; any other value, say 10, selects the multi
            // button. When two themes fall in the same group, the later one in the array wins.
            foreach (var theme in themes)
            {
                if (theme.LotTimes == 1)
                {
                    single_theme = theme;
                    this.btn_exec_single_var.gameObject.SetActive(true);
                }
                else
                {
                    ten_theme = theme;
                    this.btn_exec_ten_var.gameObject.SetActive(true);
                }
            }

            if (ticket_theme_datas_.Length > 0)
            {
                this.btn_exec_ticket_var.gameObject.SetActive(true);
            }
            else
            {
                this.btn_exec_ticket_var.gameObject.SetActive(false);
            }

            // The cost button row shows if either draw button is active, and the ticket row
            // follows the ticket button.
            cost_gacha_btn_container_var.gameObject.SetActive(btn_exec_single_var.gameObject.activeSelf || btn_exec_ten_var.gameObject.activeSelf == true);
            ticket_gacha_btn_container_var.gameObject.SetActive(btn_exec_ticket_var.gameObject.activeSelf);

            //オリジナルデータがあれば表示
            if (!string.IsNullOrEmpty(gacha_data_.PanelBgImagePath))
            {
                // The first returned sprite is used at its native size. If the path is set but
                // nothing loads, or no loader is assigned, the image's active state is left
                // unchanged.
                if (this.SpriteLoadRequest != null) this.SpriteLoadRequest(gacha_data_.PanelBgImagePath, (Sprite[] sps) =>
                {
                    //サイズに注意する
                    if (sps != null && sps.Length > 0)
                    {
                        this.bg_image_var.sprite = sps[0];
                        this.bg_image_var.SetNativeSize();
                        this.bg_image_var.gameObject.SetActive(true);
                    }
                });
            }
            else
            {
                this.bg_image_var.gameObject.SetActive(false);
            }

            // When a model is used, loading_go_ is left as it was for SetLoadingEnable to control.
            if (gacha_data_.ModelEnable == false)
            {
                loading_go_.gameObject.SetActive(false);
            }


            // A still character image replaces the model area only when the model is disabled and
            // an image path exists; otherwise the model locator is shown and the still image is
            // hidden.
            if (gacha_data_.ModelEnable == false && !string.IsNullOrEmpty(gacha_data_.PanelCharaImagePath))
            {
                this.model_locator_var.gameObject.SetActive(false);
                if (this.SpriteLoadRequest != null) this.SpriteLoadRequest(gacha_data_.PanelCharaImagePath, (Sprite[] sps) =>
                {
                    //サイズに注意する
                    if (sps != null && sps.Length > 0)
                    {
                        this.model_area_image_var.sprite = sps[0];
                        this.model_area_image_var.gameObject.SetActive(true);
                    }
                });

            }
            else
            {
                this.model_locator_var.gameObject.SetActive(true);
                this.model_area_image_var.gameObject.SetActive(false);
            }


            if (!string.IsNullOrEmpty(gacha_data_.PanelFrontImagePath))
            {
                if (this.SpriteLoadRequest != null) this.SpriteLoadRequest(gacha_data_.PanelFrontImagePath, (Sprite[] sps) =>
                {
                    //サイズに注意する
                    if (sps != null && sps.Length > 0)
                    {
                        this.front_image_var.sprite = sps[0];
                        this.front_image_var.SetNativeSize();
                        this.front_image_var.gameObject.SetActive(true);
                    }
                });
            }
            else
            {
                this.front_image_var.gameObject.SetActive(false);
            }

            //1回ボタン表示
            string single_btn_str = string.Empty;
            string ten_btn_str = string.Empty;
            // Prices of 0 or below show the free label. Otherwise the text depends on the
            // currency: a single GEM theme at 300 gives "1回300ジェム". Any other category leaves the
            // empty string.
            if (single_theme != null)
            {
                if (single_theme.AssetPrice <= 0)
                {
                    single_btn_str = "無料";
                }
                else
                {
                    if (single_theme.AssetCategoryId == (int)EnumDefine.ASSET_CATEGORY.GIL)
                    {
                        single_btn_str = "1回" + single_theme.AssetPrice + "ギル";
                    }
                    else if (single_theme.AssetCategoryId == (int)EnumDefine.ASSET_CATEGORY.GEM)
                    {
                        single_btn_str = "1回" + single_theme.AssetPrice + "ジェム";
                    }
                }

                // Only written when the theme exists, so a missing theme keeps whatever text the
                // label already had.
                exec_single_jem_txt_var.text = single_btn_str;
            }

            if (ten_theme != null)
            {
                if (ten_theme.AssetPrice <= 0)
                {
                    ten_btn_str = "無料";
                }
                else
                {
                    if (ten_theme.AssetCategoryId == (int)EnumDefine.ASSET_CATEGORY.GIL)
                    {
                        // The count comes from LotTimes, so a GIL theme with LotTimes 10 and price
                        // 5000 reads "10回5000ギル".
                        ten_btn_str = ten_theme.LotTimes + "回" + ten_theme.AssetPrice + "ギル";
                    }
                    else if (ten_theme.AssetCategoryId == (int)EnumDefine.ASSET_CATEGORY.GEM)
                    {
                        ten_btn_str = ten_theme.LotTimes + "回" + ten_theme.AssetPrice + "ジェム";
                    }
                }
                exec_ten_jem_txt_var.text = ten_btn_str;
            }

            //ガチャ用ラベル表示
            if (!string.IsNullOrEmpty(gacha.ThumbText))
            {
                // The label container's width is set to the text's preferred width while its
                // height is kept, so the background hugs the text.
                gtp_eqwin_label_txt.text = gacha.ThumbText;
                Vector2 size = gtp_eqwin_label_container.GetComponent<RectTransform>().sizeDelta;
                size.x = gtp_eqwin_label_txt.preferredWidth;
                gtp_eqwin_label_container.GetComponent<RectTransform>().sizeDelta = size;
                gtp_eqwin_label_container.gameObject.SetActive(true);
            }
            else
            {
                gtp_eqwin_label_container.gameObject.SetActive(false);
            }

            //このスクリプトに紐付くピックアップリストのみ抽出する
            pickup_datas_ = new List<CpGachaSceneFsm.GachaPickupData>();
            for (int i = 0; i < pickup_list.Count; i++)
            {
                // The shared list covers all gachas; only entries whose gacha_id matches this page
                // are kept.
                if (pickup_list[i].gacha_id == gacha.GachaId)
                {
                    pickup_datas_.Add(pickup_list[i]);
                }
            }

            // Every pooled icon is closed first; the loop below reopens only the first
            // pickup_datas_.Count of them, so surplus icons from an earlier setup stay hidden.
            if (icons_ != null)
            {
                foreach (var icon in icons_)
                {
                    icon.Close();
                }
            }

            //アイテムアイコンを展開する
            CpGachaSceneFsm.GachaPickupData pedata;
            CpEquipmentStatusInfo esi;
            for (int i = 0; i < pickup_datas_.Count; i++)
            {
                pedata = pickup_datas_[i];
                // peicon is declared inside the loop, so each load callback captures its own icon.
                // The thumbnail path is read immediately, so the shared esi variable is not
                // captured.
                CpItemIcon peicon = GetPickUpItemIcon(i);

                //スキル含めた初期装備の取得
                esi = GetEsi(pedata);
                // The equipment info is stored on the icon's long-tap handler, and OnLongTapIcon
                // reads it back from there.
                peicon.GetComponent<LongTapHandler>().SetData(esi);

                //BG
                if (this.SpriteLoadRequest != null) this.SpriteLoadRequest(esi.EquipmentData.ThumbSmallPath, (Sprite[] sps) =>
                {
                    //サイズ調整要注意
                    if (sps != null && sps.Length > 0)
                    {
                        peicon.SetItemImage(sps[0]);
                    }
                });

                peicon.SetAttribute(esi.Attribute);

                peicon.Open();

            }
            // Sizing runs after all icons are opened, based on the filtered pickup count.
            CalcScroll();

            //ピックアップが無い場合
            if (pickup_datas_.Count < 1)
            {
                this.pickup_icon_root_container_var.gameObject.SetActive(false);
            }
            else
            {
                this.pickup_icon_root_container_var.gameObject.SetActive(true);
            }

        }

        /// <summary>
        /// Content width is (item_icon_size + spacing) × count. With spacing 10 and 6 icons it is
        /// 660, which is over the 536 view width, so the view is clamped to 536, scrolling and
        /// arrows are turned on, and the container is widened to 660. With 4 icons, 440 fits, so
        /// scrolling and arrows are off and the view shrinks to 440. It reads pickup_datas_, so
        /// Setup must have run.
        /// </summary>
        public void CalcScroll()
        {
            //コンテンツ幅計算
            float content_width = item_icon_size * pickup_datas_.Count + pickup_icon_container_var.GetComponent<HorizontalLayoutGroup>().spacing * pickup_datas_.Count;

            //ビュー幅
            float view_width = 536;

            //一旦常に
            Vector2 size = pickup_scroll_var.GetComponent<RectTransform>().sizeDelta;
            size.x = content_width;
            if (size.x > view_width)
            {
                size.x = view_width;

                pickup_scroll_var.enabled = true;

                Vector2 container_size = pickup_icon_container_var.sizeDelta;
                container_size.x = content_width;
                pickup_icon_container_var.sizeDelta = container_size;

                // Resets the scroll to its left end each time the row is rebuilt.
                pickup_scroll_var.horizontalNormalizedPosition = 0.0f;

                pickup_icon_arrow_l_var.gameObject.SetActive(true);
                pickup_icon_arrow_r_var.gameObject.SetActive(true);
            }
            else
            {
                pickup_scroll_var.enabled = false;

                pickup_icon_arrow_l_var.gameObject.SetActive(false);
                pickup_icon_arrow_r_var.gameObject.SetActive(false);
            }



            // The root container takes the same size as the scroll view so its frame matches the
            // visible row.
            pickup_scroll_var.GetComponent<RectTransform>().sizeDelta = size;
            pickup_icon_root_container_var.GetComponent<RectTransform>().sizeDelta = size;

        }
        /// <summary>
        /// インデックス指定でのアイテムCLを提供する
        /// </summary>
        CpItemIcon GetPickUpItemIcon(int index)
        {
            //新規生成
            if (icons_ == null)
            {
                // Created lazily on first use, so icons_ stays null until a gacha has at least one
                // pickup.
                icons_ = new List<CpItemIcon>();
            }

            //すでにあればそれを返却
            if (icons_.Count > index)
            {
                // Reuses a pooled icon. New icons are appended at the end of the list rather than
                // placed at index, so callers must ask for indices in order 0, 1, 2 as Setup does.
                return icons_[index];
            }

            //CL準備
            CpItemIcon icon = GameObject.Instantiate(pickup_icon_base_);
            // Parenting with worldPositionStays false lets the icon take on the container's layout
            // instead of keeping the prefab's world position.
            icon.GetComponent<RectTransform>().SetParent(pickup_icon_container_var, false);

            //ロングタップ
            LongTapHandler ltap = icon.gameObject.AddComponent<LongTapHandler>();
            // Each new icon gets its own long-tap handler, which reports back here with the icon's
            // GameObject.
            ltap.SetUp(OnLongTapIcon);

            //共通
            LayoutElement le = icon.gameObject.AddComponent<LayoutElement>();
            // The minimum sizes make the horizontal layout give each icon item_icon_size, which
            // CalcScroll assumes.
            le.minHeight = item_icon_size;
            le.minWidth = item_icon_size;

            icons_.Add(icon);
            return icon;

        }

        void OnLongTapIcon(GameObject target)
        {
            LongTapHandler ltap = target.GetComponent<LongTapHandler>();
            if (this.OnLongTapIconEvent != null)
            {
                // The stored data is cast with as, so anything other than a CpEquipmentStatusInfo
                // reaches the event as null.
                this.OnLongTapIconEvent(ltap.Data as CpEquipmentStatusInfo);
            }


        }

        /// <summary>
        /// TIPS_STRING
        /// </summary>
        void OnClickList()
        {
            if (this.OnClickListEvent != null)
            {
                this.OnClickListEvent(gacha_data_);
            }
        }

        /// <summary>
        /// TIPS_STRING
        /// </summary>
        void OnClickSingle()
        {
            if (this.OnClickExecuteEvent != null)
            {
                // Passes the theme chosen in Setup; the button is only active when that theme was
                // found.
                this.OnClickExecuteEvent(this.single_theme);
            }
        }

        /// <summary>
        /// TIPS_STRING
        /// </summary>
        void OnClickTen()
        {
            if (this.OnClickExecuteEvent != null)
            {
                this.OnClickExecuteEvent(this.ten_theme);
            }
        }

        /// <summary>
        /// TIPS_STRING
        /// </summary>
        void OnClickTicket()
        {
            if (this.OnClickTicketExecuteEvent != null)
            {
                // Passes every category 13 theme at once; the receiver picks among them.
                this.OnClickTicketExecuteEvent(ticket_theme_datas_);
            }
        }

        /// <summary>
        /// TIPS_STRING
        /// </summary>
        void OnClickDetail()
        {
            if (this.OnClickPickupDetailEvent != null)
            {
                this.OnClickPickupDetailEvent(gacha_data_);
            }
        }

        /// <summary>
        /// TIPS_STRING
        /// </summary>
        void OnClickLink()
        {
            if (this.OnClickLinkEvent != null)
            {
                this.OnClickLinkEvent(gacha_data_);
            }
        }


        /// <summary>
        /// モデルclへのアクセスアクセッサ
        /// </summary>
        public CpGachaTopModelLocator ModelLocator
        {
            get
            {
                return model_locator_var;
            }
        }

        /// <summary>
        /// ローディング表示有効化
        /// </summary>
        public void SetLoadingEnable(bool active)
        {
            loading_go_.SetActive(active);
        }

        /// <summary>
        /// ガチャ出現イベント有効化
        /// </summary>
        public void EnableGachaEvent(bool active)
        {
            // The overlay applies only to GEM-priced themes. Activating it loads the s_rank_label
            // sprite at native size, and deactivating it just hides the image. Non-GEM or missing
            // themes always keep it hidden.
            if (single_theme != null && single_theme.AssetCategoryId == (int)EnumDefine.ASSET_CATEGORY.GEM)
            {
                if (active)
                {
                    gacha_event_images_single_.sprite = GetSpriteManager().GetSprite(s_rank_label);
                    gacha_event_images_single_.SetNativeSize();
                }
                gacha_event_images_single_.gameObject.SetActive(active);
            }
            else
            {
                gacha_event_images_single_.gameObject.SetActive(false);
            }

            if (ten_theme != null && ten_theme.AssetCategoryId == (int)EnumDefine.ASSET_CATEGORY.GEM)
            {
                if (active)
                {
                    gacha_event_images_ten_.sprite = GetSpriteManager().GetSprite(s_rank_label);
                    gacha_event_images_ten_.SetNativeSize();
                }
                gacha_event_images_ten_.gameObject.SetActive(active);
            }
            else
            {
                gacha_event_images_ten_.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// ボタンラベル演出用
        /// </summary>
        public void ViewBtnLabels()
        {
            // Both overlays are hidden first, so a theme without ButtonPath ends with its image
            // hidden. These are the same images EnableGachaEvent uses, so a load that finishes
            // late overrides that call.
            gacha_event_images_single_.gameObject.SetActive(false);
            gacha_event_images_ten_.gameObject.SetActive(false);

            if (single_theme != null && !string.IsNullOrEmpty(single_theme.ButtonPath))
            {
                // If a ButtonPath is set, a successful load shows the first sprite at native size;
                // an empty or null result hides the image again.
                if (this.SpriteLoadRequest != null) this.SpriteLoadRequest(single_theme.ButtonPath, (Sprite[] sps) =>
                {
                    //サイズに注意する
                    if (sps != null && sps.Length > 0)
                    {
                        this.gacha_event_images_single_.sprite = sps[0];
                        this.gacha_event_images_single_.gameObject.SetActive(true);
                        this.gacha_event_images_single_.SetNativeSize();
                    }
                    else
                    {
                        this.gacha_event_images_single_.gameObject.SetActive(false);
                    }
                });
            }

            if (ten_theme != null && !string.IsNullOrEmpty(ten_theme.ButtonPath))
            {
                // Same steps as the single button, using the multi-draw theme's ButtonPath and
                // image.
                if (this.SpriteLoadRequest != null) this.SpriteLoadRequest(ten_theme.ButtonPath, (Sprite[] sps) =>
                {
                    //サイズに注意する
                    if (sps != null && sps.Length > 0)
                    {
                        this.gacha_event_images_ten_.sprite = sps[0];
                        this.gacha_event_images_ten_.gameObject.SetActive(true);
                        this.gacha_event_images_ten_.SetNativeSize();
                    }
                    else
                    {
                        this.gacha_event_images_ten_.gameObject.SetActive(false);
                    }
                });
            }

        }

    }

}
