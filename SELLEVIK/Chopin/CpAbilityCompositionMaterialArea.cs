/*
 * Lays out up to five required inheritance items and reports whether the user owns enough of each.
 * SetUp hands each slot of the inheritance entry to one part in order and passes a single success
 * flag through all of them by reference. Any part that is short sets the flag to false, and no
 * part sets it back. Long presses on a part come back through OnLongTapMateriaIcon, which reads
 * the record attached to the part's LongTapHandler and forwards its item type and ID to
 * OnLongTapMateria.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// チョピン仕様に合わせた継承パーツ表示用クラス
    /// </summary>
    public class CpAbilityCompositionMaterialArea : CpApplicationUIBase
    {
        #region メンバ変数
        [SerializeField] private List<CpAbilityCompositionMaterialParts> mMaterialPartsList;
        #region コールバック
        /// <summary>
        /// 素材表示長押し.
        /// </summary>
        public Action<EnumDefine.ITEM_TYPE, int> OnLongTapMateria;
        #endregion
        #endregion

        #region メンバ関数
        /// <summary>
        /// セットアップ.
        /// </summary>
        /// <returns>セットアップ情報ならtrue.</returns>
        public bool SetUp(CpEquipmentStatusInfo _equip, AbilityInheritanceTable.AbilityInheritanceData _data, CpUserInfo _userInfo , ItemContainer _itemContainer , CpEquipmentContainer _equipContainer) {
            // Starts true, so the result is false only if some part reports a shortfall. Slots
            // with type 0 hide themselves and leave it unchanged.
            bool ret = true;

            // mMaterialPartsList must hold at least five parts. Entry slots 1 to 5 map to indexes
            // 0 to 4.
            mMaterialPartsList[0].SetUp(this, _data.ItemType1, _data.ItemId1, _data.ItemNum1, _equip, _userInfo, _itemContainer, _equipContainer, ref ret);
            mMaterialPartsList[1].SetUp(this, _data.ItemType2, _data.ItemId2, _data.ItemNum2, _equip, _userInfo, _itemContainer, _equipContainer, ref ret);
            mMaterialPartsList[2].SetUp(this, _data.ItemType3, _data.ItemId3, _data.ItemNum3, _equip, _userInfo, _itemContainer, _equipContainer, ref ret);
            mMaterialPartsList[3].SetUp(this, _data.ItemType4, _data.ItemId4, _data.ItemNum4, _equip, _userInfo, _itemContainer, _equipContainer, ref ret);
            mMaterialPartsList[4].SetUp(this, _data.ItemType5, _data.ItemId5, _data.ItemNum5, _equip, _userInfo, _itemContainer, _equipContainer, ref ret);

            return ret;
        }

        /// <summary>
        /// 素材アイコン長押し.
        /// </summary>
        /// <param name="_object"></param>
        public void OnLongTapMateriaIcon(GameObject _object) {
            // Nothing is forwarded when the object has no handler, no listener is set, or the
            // attached data is of none of the three types.
            LongTapHandler lth =  _object.GetComponent<LongTapHandler>();
            if (lth != null && this.OnLongTapMateria != null) {
                if (lth.Data is MaterialTable.MaterialData) {
                    this.OnLongTapMateria(EnumDefine.ITEM_TYPE.MATERIA, (lth.Data as MaterialTable.MaterialData).MaterialId);
                } else if(lth.Data is EquipmentEvolutionItemTable.EquipmentEvolutionItemData){
                    this.OnLongTapMateria(EnumDefine.ITEM_TYPE.MATERIA_EVOLUTION, (lth.Data as EquipmentEvolutionItemTable.EquipmentEvolutionItemData).EquipmentEvolutionItemId);
                } else if(lth.Data is ItemExchangeMaterialTable.ItemExchangeMaterialData){
                    this.OnLongTapMateria(EnumDefine.ITEM_TYPE.MATERIA_EXCHANGE, (lth.Data as ItemExchangeMaterialTable.ItemExchangeMaterialData).ItemExchangeMaterialId);
                }
            }
        }
        #endregion
    }
}
