/*
 * Shows one required inheritance item with its name, icon, required count and owned count, and
 * greys out the icon and owned count when the user has too few. SetUp hides the part for item type
 * 0. Otherwise it takes the name, owned count and thumbnail for the item type from the user info,
 * the item container, the equipment container or the master tables. For the three materia types it
 * also attaches a LongTapHandler carrying the looked-up record, so a long press reaches the parent
 * area, which identifies the item from that record. The shared is_ok_ flag is only ever cleared
 * here, never set to true.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// チョピン仕様に合わせた継承パーツ表示用クラス
    /// </summary>
    public class CpAbilityCompositionMaterialParts : CpApplicationUIBase
    {
        #region メンバ変数
        [SerializeField] private Image mThumb ;
        [SerializeField] private Text mName;
        [SerializeField] private Text mNecNumber;
        [SerializeField] private Text mOwnNumber;
        private CpAbilityCompositionMaterialArea pParent;
        #endregion

        #region メンバ関数
        /// <summary>
        /// セットアップ.
        /// </summary>
        /// <param name="item_type">必要アイテムタイプ.</param>
        /// <param name="item_id">必要素材か装備ID.</param>
        /// <param name="item_num">必要素材か装備個数かギル量.</param>
        /// <param name="base_equip_">セットされた基礎装備.</param>
        /// <param name="user_info_">ユーザ情報.</param>
        /// <param name="item_container_">ユーザ持ち素材.</param>
        /// <param name="equipment_container_">ユーザ持ち装備.</param>
        /// <param name="is_ok_">セットされた結果か形成に成功していればtrue</param>
        public void SetUp(CpAbilityCompositionMaterialArea _parent, int item_type, int item_id, int item_num, CpEquipmentStatusInfo base_equip_ , CpUserInfo user_info_, ItemContainer item_container_, CpEquipmentContainer equipment_container_, ref bool is_ok_) {
            // These defaults remain when a lookup returns null or the type matches no case: an
            // empty name, no thumbnail and 0 owned.
            int own_num = 0;
            int nec_num = item_num;
            string _name = string.Empty;
            string _thumb_path = string.Empty;
            Color col;
            // Stored before the early return, so the long-press route to the parent works whenever
            // a handler exists.
            this.pParent = _parent;

            //0なら表示しない
            if (item_type == 0) {
                // Type 0 marks an unused slot. It is hidden and skipped, so it never affects
                // is_ok_.
                gameObject.SetActive(false);
                return;
            } else {
                gameObject.SetActive(true);
            }

            // アイテム別に必要素材名、所持素材数を、素材情報より取得します。
            switch ((EnumDefine.ITEM_TYPE)item_type) {
                case EnumDefine.ITEM_TYPE.CRYSTAL:
                    _name = CpDefine.GemName;
                    own_num = user_info_.CurrentCrystal;
                    break;
                case EnumDefine.ITEM_TYPE.GIL:
                    _name = CpDefine.GilName;
                    // Gil is cast to int so it can be compared with the required count.
                    own_num = (int)user_info_.UserGil.Value;
                    break;
                case EnumDefine.ITEM_TYPE.EQUIP:
                    EquipmentTable.EquipmentData eq_ = EquipmentTablePeer.GetByPk(item_id);
                    _name = eq_.Name;
                    // The owned count comes from the equipment container, which is also given the
                    // base item.
                    own_num = equipment_container_.CountByEquipId(item_id, true, true, base_equip_);
                    
                    _thumb_path = eq_.ThumbSmallPath;
                    break;
                case EnumDefine.ITEM_TYPE.MATERIA:
                    MaterialTable.MaterialData ma_ = MaterialTablePeer.GetByPk(item_id);
                    // An unknown ID leaves the defaults. The part then shows 0 owned and, if any
                    // are required, clears is_ok_.
                    if (ma_ == null) {
                        break;
                    }
                    _name = ma_.MaterialName;
                    own_num = item_container_.CountByItemId(item_id, EnumDefine.ITEM_TYPE.MATERIA);
                    _thumb_path = ma_.ThumbPass;

                    LongTapHandler materia_handler = gameObject.GetComponent<LongTapHandler>();
                    // The handler is reused across SetUp calls. Only SetData updates it, so the
                    // attached record always matches the current item.
                    if (materia_handler == null) {
                        materia_handler = gameObject.AddComponent<LongTapHandler>();
                        materia_handler.SetUp(this.OnLongTapMateriaIcon, 0.5f, false);
                    }
                    materia_handler.SetData(ma_);
                    break;
                case EnumDefine.ITEM_TYPE.MATERIA_EVOLUTION:
                    EquipmentEvolutionItemTable.EquipmentEvolutionItemData mae = EquipmentEvolutionItemTablePeer.GetByPk(item_id);
                    if (mae == null) {
                        break;
                    }
                    _name = mae.EvolutionItemName;
                    own_num = item_container_.CountByItemId(item_id, EnumDefine.ITEM_TYPE.MATERIA_EVOLUTION);
                    _thumb_path = mae.ThumbPath;

                    LongTapHandler evolution_item_handler = gameObject.GetComponent<LongTapHandler>();
                    // Same reuse pattern as for materia. The parent tells the record types apart
                    // when a long press arrives.
                    if (evolution_item_handler == null) {
                        evolution_item_handler = gameObject.AddComponent<LongTapHandler>();
                        evolution_item_handler.SetUp(this.OnLongTapMateriaIcon, 0.5f, false);
                    }
                    evolution_item_handler.SetData(mae);
                    break;
                case EnumDefine.ITEM_TYPE.MATERIA_EXCHANGE:
                    ItemExchangeMaterialTable.ItemExchangeMaterialData met = ItemExchangeMaterialTablePeer.GetByPk(item_id);
                    if (met == null) {
                        break;
                    }
                    _name = met.ExchangeMaterialName;
                    own_num = item_container_.CountByItemId(item_id, EnumDefine.ITEM_TYPE.MATERIA_EXCHANGE);
                    _thumb_path = met.ThumbPath;

                    LongTapHandler exchange_material_handler = gameObject.GetComponent<LongTapHandler>();
                    // Same reuse pattern again. The record type decides which item type the parent
                    // reports.
                    if (exchange_material_handler == null) {
                        exchange_material_handler = gameObject.AddComponent<LongTapHandler>();
                        exchange_material_handler.SetUp(this.OnLongTapMateriaIcon, 0.5f, false);
                    }
                    exchange_material_handler.SetData(met);
                    break;
            }

            // A failed or empty load keeps whatever sprite the part had before. An empty path is
            // passed as it is.
            this.LoadSprite(_thumb_path , (sps) =>{
                if(sps != null && sps.Length > 0){
                    mThumb.sprite = sps[0];
                }
            });
            mName.text = _name;
            mOwnNumber.text = own_num.ToString();
            mNecNumber.text = nec_num.ToString();

            // For example, 3 required and 2 owned clears is_ok_ and greys the icon and owned count
            // to 0.66, while 3 owned keeps them white. The name and required count keep their
            // color.
            if (nec_num > own_num) {
                is_ok_ = false;
                col = new Color(0.66f, 0.66f, 0.66f, 1);
            } else {
                col = Color.white;
            }
            
            mThumb.color = col;
            mOwnNumber.color = col;
        }

        /// <summary>
        /// 素材アイコン長押し.
        /// </summary>
        /// <param name="_object"></param>
        private void OnLongTapMateriaIcon(GameObject _object) {
        	// Forwards to the parent stored in SetUp, which maps the handler's record to an item
        	// type and ID.
        	this.pParent.OnLongTapMateriaIcon (_object);
        }
        #endregion
    }
}
