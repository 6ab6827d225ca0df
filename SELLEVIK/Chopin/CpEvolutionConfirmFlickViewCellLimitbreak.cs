/*
 * Fills one limit-break confirmation panel for a piece of equipment. SetUp stores the table row
 * and the user's containers, builds a current-rank preview copy and a raised-rank preview copy of
 * the equipment, fills up to five asset slots through SetThumb, and then draws the level and rank
 * comparison with CalcView. SetThumb lowers a shared shortage flag passed by reference, and SetUp
 * combines that flag with the currency check to enable or disable the OK button. Icons and
 * long-press handlers are created once and reused on later SetUp calls. Clicks and long presses
 * are forwarded as events to the owning screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 限界突破確認画面
    /// </summary>
    public class CpEvolutionConfirmFlickViewCellLimitbreak : CpApplicationUIBase
    {
        #region EditorValues
        [SerializeField]
        private Text payment_txt_coin_var = default;

        [SerializeField]
        private Image base_img_var = default;

        [SerializeField]
        private Text base_name_var = default;

        [SerializeField]
        private Text current_base_txt_lv_var = default;

        [SerializeField]
        private Text btn_ok_txt_var = default;

        [SerializeField]
        private Text label_short_var = default;

        [SerializeField]
        private Button base_thum_btn_var = default;

        [SerializeField]
        private GameObject arrow_up_var = default;

        [SerializeField]
        private Text next_base_txt_lv_var = default;

        [SerializeField]
        private GameObject limit_lv_max_var = default;

        [SerializeField]
        private Image limit_lv_var = default;
        [SerializeField]
        private Text txt_limit_var = default;

        [SerializeField]
        private Image limit_lv_next_var = default;
        [SerializeField]
        private Text txt_limit_next_var = default;

        [SerializeField]
        private Button btn_ok_var = default;

        [SerializeField]
        private Button ec_btn_material_var = default;

        /// <summary>
        /// Slot objects for the required assets. SetUp reads indexes 0 to 4, so at least five are
        /// needed, and each must carry an Image and the named child Text objects that SetThumb
        /// looks up.
        /// </summary>
        [SerializeField]
        private GameObject[] thumails = default;

        [SerializeField]
        private CpItemIcon item_icon_base_ = default;

        [SerializeField]
        private GameObject ec_arrow_btn_ev_var = default;

        /// <summary>
        /// Created on the first SetUp that gets past the early returns and reused afterwards, so
        /// the base long-press handler is added only once.
        /// </summary>
        private CpItemIcon base_item_icon_ = null;
        /// <summary>
        /// One icon per asset slot, matching the five asset columns of the limit-break row; entries
        /// are created on first use and kept across SetUp calls.
        /// </summary>
        private CpItemIcon[] thum_item_icons_ = new CpItemIcon[5];
        #endregion

        private CpEquipmentStatusInfo base_equip_;

        /// <summary>
        /// Preview copies built in SetUp. The first keeps the current rank with experience filled
        /// to MaxExp; the second has the rank raised by one and is also at MaxExp. CalcView
        /// compares the two.
        /// </summary>
        private CpEquipmentStatusInfo current_level_max_;
        private CpEquipmentStatusInfo limitbreaked_;
        private EquipmentLimitbreakTable.EquipmentLimitbreakData limit_break_data_;
        private CpUserInfo user_info_;
        private CpEquipmentContainer equipment_container_;
        private ItemContainer item_container_;

        #region Params
        [SerializeField]
        private Color param_up_color = Color.white;//If upper level.
        [SerializeField]
        private Color param_down_color = Color.white;//If lower level.
        [SerializeField]
        private Color param_default_color = Color.white;//If no change level.

        #endregion

        #region Delegates
        //-------------------------------------------------------------------------------------
        public event Action OnClickOkEvent;
        public event Action OnClickSelectEvent;
        public event Action OnClickCancelEvent;
        public event Action OnClickBaseThumImageEvent;
        public event Action<EnumDefine.ASSET_CATEGORY, int> OnLongTapMateriaEvent;
        public event Action<CpEquipmentStatusInfo> OnLongTapBaseThumImageEvent;

        public event Action OnClickMateriaListEvent;
        #endregion Delegates

        #region PublicMethod
        /// <summary>
        /// Fills the panel for base_target. If the row is null, or its rarity or element differs
        /// from the equipment's, it returns after updating only the base-thumbnail listener, the
        /// stored row and the containers, leaving everything else from any earlier call in place.
        /// </summary>
        public void SetUp(CpEquipmentStatusInfo base_target,
                          EquipmentLimitbreakTable.EquipmentLimitbreakData limit_break_data,
                          CpUserInfo user_info)
        {
            // Removing all listeners before adding keeps a single click handler even when SetUp
            // runs repeatedly.
            base_thum_btn_var.onClick.RemoveAllListeners();
            base_thum_btn_var.onClick.AddListener(OnClickBaseThumImage);

            limit_break_data_ = limit_break_data;
            equipment_container_ = user_info.EquipmentContainer;
            item_container_ = user_info.ItemContainer;
            //限界突破のデータが存在しないということは限界突破不可能なためreturn
            if(limit_break_data_ == null)
            {
                return;
            }
            
            //----------------------ここから入る場合、限界突破が可能 -------------------------
            
            //限界突破可能な場合は、レアリティ、属性の情報が入るため、限界突破中に画面遷移した際はreturn
            if (base_target.EquipmentData.RarityId != limit_break_data.RarityId 
                || (int)base_target.Element != limit_break_data.ElementId)
            {
                return;
            } 

            // The rank and experience edits go through the objects returned by Clone. base_equip_
            // and user_info_ are set only after both checks pass, so a rejected call keeps the
            // previous values.
            current_level_max_ = base_target.Clone();
            current_level_max_.Exp.Value = current_level_max_.MaxExp;
            limitbreaked_ = base_target.Clone();
            limitbreaked_.LimitBreakRank.Value += 1;
            // Exp is set after the rank bump, so it takes the MaxExp reported once the rank has
            // risen.
            limitbreaked_.Exp.Value = limitbreaked_.MaxExp;
            user_info_ = user_info;
            base_equip_ = base_target;
            //-------------------------------------------------------------------

            btn_ok_var.onClick.RemoveListener(OnClickOk);
            ec_btn_material_var.onClick.RemoveListener(OnClickMateria);

            // Paired with the removals just above, so repeated SetUp calls do not stack extra
            // copies of these handlers on the buttons.
            btn_ok_var.onClick.AddListener(OnClickOk);
            ec_btn_material_var.onClick.AddListener(OnClickMateria);

            // The amount shown here is the same NeedPoint that is later compared against UserGil
            // to decide whether OK is enabled.
            payment_txt_coin_var.text = limit_break_data_.NeedPoint.ToString();

            if(base_item_icon_ == null)
            {
                // Instantiated without a parent and then parented under the base image with
                // worldPositionStays false, so it takes its layout from the new parent instead of
                // keeping its world position.
                base_item_icon_ = Instantiate<CpItemIcon>(item_icon_base_);
                base_item_icon_.RectTransform.SetParent(base_img_var.transform, false);

                // The long-press handler goes on the base thumbnail button, not on the icon, and
                // sits inside the null check so it is attached only once.
                var handler = base_thum_btn_var.gameObject.AddComponent<LongPressHandler>();
                handler.SetUp(OnLongTapEquip, 0.5f);
            }

            base_item_icon_.SetElement(base_target.Element);
            base_item_icon_.SetItemImage(EnumDefine.ASSET_CATEGORY.EQUIP, base_target.ThumbnailPath);

            // Loops over the icon array length, five, so thumails must have at least that many
            // entries or the index throws.
            for(int i=0; i<thum_item_icons_.Length; i++)
            {
                var thum = thumails[i];
                if ( thum_item_icons_[i] == null )
                {
                    thum_item_icons_[i] = Instantiate<CpItemIcon>( item_icon_base_ );
                    thum_item_icons_[i].RectTransform.SetParent( thum.transform, false );
                    thum_item_icons_[i].Width = thum.GetComponent<RectTransform>().sizeDelta.x;
                    thum_item_icons_[i].Height = thum.GetComponent<RectTransform>().sizeDelta.y;

                    // Sibling index 0 puts the icon first among the slot's children, so Unity UI
                    // draws it behind the slot's other children.
                    thum_item_icons_[i].RectTransform.SetSiblingIndex( 0 );
                }
            }

            // Starts true and is passed by reference into every SetThumb call. Any slot whose
            // owned count falls short sets it false, and nothing sets it back to true.
            var success_condition = true;

            SetThumb(thumails[0], thum_item_icons_[0], limit_break_data_.AssetCategoryId1, limit_break_data_.AssetId1, limit_break_data_.AssetNumber1, ref success_condition);
            SetThumb(thumails[1], thum_item_icons_[1], limit_break_data_.AssetCategoryId2, limit_break_data_.AssetId2, limit_break_data_.AssetNumber2, ref success_condition);
            SetThumb(thumails[2], thum_item_icons_[2], limit_break_data_.AssetCategoryId3, limit_break_data_.AssetId3, limit_break_data_.AssetNumber3, ref success_condition);
            SetThumb(thumails[3], thum_item_icons_[3], limit_break_data_.AssetCategoryId4, limit_break_data_.AssetId4, limit_break_data_.AssetNumber4, ref success_condition);
            SetThumb(thumails[4], thum_item_icons_[4], limit_break_data_.AssetCategoryId5, limit_break_data_.AssetId5, limit_break_data_.AssetNumber5, ref success_condition);

            CalcView();

            // The material check comes first, so when materials and currency are both short, only
            // the material message is shown. Example: with NeedPoint 1000, UserGil 800 and every
            // material owned, the second message appears and OK is disabled.
            if (user_info_.UserGil.Value < limit_break_data_.NeedPoint || !success_condition)
            {
                string sliteral = string.Empty;

                if(!success_condition)
                {
                    sliteral = "必要素材が\n不足しています";
                }
                else if (user_info_.UserGil.Value < limit_break_data_.NeedPoint)
                {
                    sliteral = "ギルが不足\nしています";
                }

                label_short_var.text =sliteral;
                btn_ok_var.interactable = false;
                btn_ok_txt_var.gameObject.SetActive(false);
                label_short_var.gameObject.SetActive(true);

            }
            else
            {
                // The enabled case shows the OK caption and hides the shortage label; both
                // branches toggle these two as a pair.
                btn_ok_var.interactable = true;
                btn_ok_txt_var.gameObject.SetActive(true);
                label_short_var.gameObject.SetActive(false);
            }
        }

        public void EnableEvolutionArrow(bool active)
        {
            ec_arrow_btn_ev_var.gameObject.SetActive(active);
        }
        #endregion

        #region PrivateMethod
        private void OnClickBaseThumImage()
        {
            if (OnClickBaseThumImageEvent != null)
            {
                OnClickBaseThumImageEvent();
            }
        }

        /// <summary>
        /// Passes the stored base equipment, not a clone, and does nothing until a SetUp has passed
        /// its rarity and element checks and set base_equip_.
        /// </summary>
        private void OnLongTapEquip(GameObject target)
        {
            if (OnLongTapBaseThumImageEvent != null && base_equip_ != null)
            {
                OnLongTapBaseThumImageEvent(this.base_equip_);
            }
        }

        /// <summary>
        /// Fills one asset slot and sets is_ok to false when the owned count is below item_num. It
        /// never sets is_ok to true, so all five calls share one result.
        /// </summary>
        private void SetThumb(GameObject parent_go, CpItemIcon target, int item_type, int item_id, int item_num, ref bool is_ok)
        {

            var total_num = 0L;
            var required_num = item_num;
            var name_literal = string.Empty;
            var thum_path = string.Empty;
            var category = (EnumDefine.ASSET_CATEGORY)item_type;

            // A category of 0 hides the slot and leaves is_ok untouched, so an unused column never
            // blocks the OK button.
            if (item_type == 0)
            {
                parent_go.gameObject.SetActive(false);
                return;
            }

            parent_go.gameObject.SetActive(true);
            switch(category)
            {
                case EnumDefine.ASSET_CATEGORY.GEM:
                    name_literal = "ジェム";
                    total_num = user_info_.UserGem.Value;
                    break;
                case EnumDefine.ASSET_CATEGORY.GIL:
                    name_literal = "ギル";
                    total_num = user_info_.UserGil.Value;
                    break;
                case EnumDefine.ASSET_CATEGORY.EQUIP:
                    var equip = EquipmentTablePeer.GetByPk(item_id);
                    name_literal = equip.Name;
                    total_num = equipment_container_.CountByEquipId(item_id, true, true, base_equip_);
                    thum_path = equip.ThumbPath;
                    break;
                case EnumDefine.ASSET_CATEGORY.MATERIA:
                    var materia = MaterialTablePeer.GetByPk(item_id);
                    // With no table row, the count stays 0 and the name and path keep their
                    // initial values, so any positive required amount marks this slot short.
                    if (materia == null)
                        break;

                    name_literal = materia.Name;
                    total_num = item_container_.CountByItemId(item_id, EnumDefine.ASSET_CATEGORY.MATERIA);
                    thum_path = materia.ThumbPath;

                    // The handler is added and bound once per icon, but SetData runs on every
                    // call, so a reused icon reports the asset from the current row when
                    // long-pressed.
                    var handler = target.gameObject.GetComponent<LongPressHandler>();
                    if ( handler == null )
                    {
                        handler = target.gameObject.AddComponent<LongPressHandler>();
                        handler.SetUp( OnLongTapMateriaIcon, 0.5f ); 
                    }
                    handler.SetData( materia );

                    break;
                case EnumDefine.ASSET_CATEGORY.MATERIA_EXCHANGE:
                    var exchange = ItemExchangeMaterialTablePeer.GetByPk(item_id);
                    if (exchange == null)
                        break;

                    name_literal = exchange.Name;
                    total_num = item_container_.CountByItemId(item_id,
                                                              EnumDefine.ASSET_CATEGORY.MATERIA_EXCHANGE);
                    thum_path = exchange.ThumbPath;

                    var ex_handler = target.gameObject.GetComponent<LongPressHandler>();
                    if ( ex_handler == null )
                    {
                        ex_handler = target.gameObject.AddComponent<LongPressHandler>();
                        ex_handler.SetUp( OnLongTapMateriaIcon, 0.5f ); 
                    }
                    ex_handler.SetData( exchange );

                    break;
            }

            //サムネのセット
            target.SetItemImage(category, thum_path);

            //成功に使うかどうかの判定
            if (required_num > total_num)
            {
                // Example: item_num 3 with 2 owned gives 3 > 2, so the flag drops and the icon and
                // slot frame turn gray; with 3 owned the slot stays white.
                is_ok = false;

                //サムネ、ボーダー部分を黒枠に
                target.Color = Color.gray;
                parent_go.GetComponent<Image>().color = Color.gray;

            }
            else
            {
                target.Color = Color.white;
                parent_go.GetComponent<Image>().color = Color.white;
            }

            //名前、所持数、必要素材数をセット
            parent_go.transform.Find("thum_item_name_text").GetComponent<Text>().text = name_literal;
            // Shows the owned count in parentheses and the required amount after a multiplication
            // sign, for example (2) and × 3. Find needs children with these exact names.
            parent_go.transform.Find("user_item_count_text").GetComponent<Text>().text = "(" + total_num + ")";
            parent_go.transform.Find("thum_count_text").GetComponent<Text>().text = "× " + required_num;
        }

        /// <summary>
        /// Recovers the asset from the data stored on the long-pressed icon's handler and raises
        /// the event with the matching category and id; data of any other type raises nothing.
        /// </summary>
        private void OnLongTapMateriaIcon(GameObject target)
        {
            var handler = target.GetComponent<LongPressHandler>();
            if ( handler != null && OnLongTapMateriaEvent != null )
            {
                if ( handler.Data is MaterialTable.MaterialData )
                {
                    OnLongTapMateriaEvent( EnumDefine.ASSET_CATEGORY.MATERIA,
                                           (handler.Data as MaterialTable.MaterialData).MaterialId );
                }
                else if ( handler.Data is ItemExchangeMaterialTable.ItemExchangeMaterialData )
                {
                    OnLongTapMateriaEvent( EnumDefine.ASSET_CATEGORY.MATERIA_EXCHANGE,
                                           (handler.Data as ItemExchangeMaterialTable.ItemExchangeMaterialData).ItemExchangeMaterialId );
                }
            }
        }

        /// <summary>
        /// Requires both preview clones from a SetUp that passed its checks. Colors the next level
        /// by comparing the MaxLevel of the current and raised-rank copies, showing the up arrow
        /// only on an increase. It then shows both ranks, white at the maximum rank and blue
        /// otherwise.
        /// </summary>
        public void CalcView()
        {
            if (base_name_var != null)
            {
                base_name_var.text = this.current_level_max_.EquipmentData.Name;
            }

            current_base_txt_lv_var.text = this.current_level_max_.MaxLevel.ToString();
            arrow_up_var.SetActive(false);

            // Example: MaxLevel 50 now and 60 after the raise gives the up color and the arrow;
            // equal values give the default color with the arrow left hidden.
            if (this.limitbreaked_.MaxLevel > this.current_level_max_.MaxLevel)
            {
                next_base_txt_lv_var.color = param_up_color;
                arrow_up_var.SetActive(true);
            }//After Evo parameter iup   
            else if (this.limitbreaked_.MaxLevel < this.current_level_max_.MaxLevel)
            {
                next_base_txt_lv_var.color = param_down_color;
            }
            else
            {
                next_base_txt_lv_var.color = param_default_color;
            }
            next_base_txt_lv_var.text = this.limitbreaked_.MaxLevel.ToString();

            bool isRankMax = this.current_level_max_.IsLimitBrakeRankMax;
            limit_lv_var.gameObject.SetActive(true);
            txt_limit_var.gameObject.SetActive(true);
            txt_limit_var.SetColor((isRankMax) ? EnumDefine.TEXT_COLOR_TYPE.WHITE : EnumDefine.TEXT_COLOR_TYPE.BLUE);
            txt_limit_var.text = this.current_level_max_.LimitBreakRank.Value.ToString();

            bool isRankNextMax = this.limitbreaked_.IsLimitBrakeRankMax;// AFter Evo is Max
            limit_lv_next_var.gameObject.SetActive(true);
            txt_limit_next_var.gameObject.SetActive(true);
            txt_limit_next_var.SetColor((isRankNextMax) ? EnumDefine.TEXT_COLOR_TYPE.WHITE : EnumDefine.TEXT_COLOR_TYPE.BLUE);
            txt_limit_next_var.text = this.limitbreaked_.LimitBreakRank.Value.ToString();

            // The max marker follows the raised-rank copy, so it appears when this limit break
            // reaches the maximum rank.
            limit_lv_max_var.SetActive(isRankNextMax);
        }

        //-------------------------------------------------------------------
        private void OnClickSelect()
        {
            if (OnClickSelectEvent != null)
            {
                OnClickSelectEvent();
            }
        }

        //-------------------------------------------------------------------
        private void OnClickOk()
        {
            if (OnClickOkEvent != null)
            {
                OnClickOkEvent();
            }
        }

        //-------------------------------------------------------------------
        private void OnClickCancel()
        {
            if (OnClickCancelEvent != null)
            {
                OnClickCancelEvent();
            }
        }

        private void OnClickMateria()
        {
            if (OnClickMateriaListEvent != null)
            {
                OnClickMateriaListEvent();
            }
        }

        //-------------------------------------------------------------------
        protected override void OnDestroy()
        {
            // Clears the base thumbnail listeners added in SetUp before the base class cleanup
            // runs.
            base_thum_btn_var.onClick.RemoveAllListeners();
            base.OnDestroy();
        }
        #endregion
    }

}
