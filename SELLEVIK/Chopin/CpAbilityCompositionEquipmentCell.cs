/*
 * Displays one equipment entry for ability inheritance: name, level, icon, two ability slots and
 * an optional highlighted slot for a new ability. SetUp stores the master data and equipment, then
 * either fills the fields from the equipment or resets them to the dash placeholder, and hides the
 * new-ability area when it is assigned. Every ability slot goes through SetAbilityInfo, which
 * resolves an ability status ID to a name, level and icon through the master data. For that reason
 * pMaster must be set by SetUp before any ID above zero is shown. Owning screens then call
 * AddAbility, RemoveAbility and SetAbilityColor to highlight slots, and use ThumbBgBtn to attach
 * tap and long-press handlers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// チョピン仕様に合わせたアビリティ継承画面表示用クラス.
    /// </summary>
    public class CpAbilityCompositionEquipmentCell : CpApplicationUIBase
    {
        #region 定数
        /// <summary>
        /// Placeholder for the name and level texts when there is no equipment or a slot holds no
        /// ability.
        /// </summary>
        private const string Empty = "-";
        #endregion

        #region メンバ変数
        [SerializeField] private Text mName;
        [SerializeField] private Text mLv;

        /// <summary>
        /// アビリティ1の名前のテキスト.
        /// </summary>
        [SerializeField] private Text mAbilityName1;

        /// <summary>
        /// アビリティ1の現在のレベルテキスト.
        /// </summary>
        [SerializeField] private Text mAbilityLevel1;

        /// <summary>
        /// アビリティ2の名前のテキスト.
        /// </summary>
        [SerializeField] private Text mAbilityName2;

        /// <summary>
        /// アビリティ2の現在のレベルテキスト.
        /// </summary>
        [SerializeField] private Text mAbilityLevel2;

        /// <summary>
        /// 装備アイコン.
        /// </summary>
        [SerializeField] private Image mThumEquip;

        /// <summary>
        /// アビリティ1のアイコン.
        /// </summary>
        [SerializeField] private Image mThumAbiIcon1;

        /// <summary>
        /// アビリティ2のアイコン.
        /// </summary>
        [SerializeField] private Image mThumAbiIcon2;

        /// <summary>
        /// 装備アイコンボタン.
        /// </summary>
        [SerializeField] private Button mThumBtn;

        /// <summary>
        /// 強化アビリティの名前.
        /// </summary>
        [SerializeField] private Text mNewAbilityName;

        /// <summary>
        /// 強化アビリティのレベル.
        /// </summary>
        [SerializeField] private Text mNewAbilityLevel;

        /// <summary>
        /// 強化アビリティのサムネ.
        /// </summary>
        [SerializeField] private Image mNewThumAbiIcon;

        /// <summary>
        /// アビリティ2領域.
        /// </summary>
        [SerializeField] private GameObject mAbility2;

        /// <summary>
        /// 強化アビリティ領域.
        /// </summary>
        [SerializeField] private GameObject mNewAbility;

        private CpMasterData pMaster;
        private CpEquipmentStatusInfo pEquip;
        #endregion
		/// <summary>
		/// Exposes the icon button so owning screens can attach click listeners and LongTapHandler
		/// components to it.
		/// </summary>
		public Button ThumbBgBtn{ get { return mThumBtn; }}

        #region メンバ関数
        /// <summary>
        /// セットアップ.
        /// </summary>
        /// <param name="_equip">装備.</param>
        public void SetUp(CpEquipmentStatusInfo _equip, CpMasterData _master) 
        {
            pMaster = _master;
            pEquip = _equip;

            // A null equipment clears every field instead of reading from it.
            if (pEquip != null) {
                SetEquipInfo();
            }else {
                this.RemoveEquip();
            }

            // The new-ability area is optional. When it is assigned it starts hidden, and only
            // AddAbility shows it again.
            if(mNewAbility != null){
                mNewAbility.SetActive(false);
            }
        }

        /// <summary>
        /// Replaces the equipment without touching pMaster or the new-ability area. _equip must be
        /// non-null because SetEquipInfo reads from it directly.
        /// </summary>
        public void SetEquip(CpEquipmentStatusInfo _equip)
        {
            this.pEquip = _equip;
            SetEquipInfo();
        }

        /// <summary>
        /// 装備情報をセットする
        /// </summary>
        private void SetEquipInfo(){
            mName.text = pEquip.EquipmentData.Name;
            mLv.text = pEquip.Level.ToString();

            // AbilityStatusIdList needs at least two entries. An ID of 0 leaves that slot showing
            // dashes with its icon hidden.
            SetAbilityInfo(pEquip.AbilityStatusIdList[0] ,mAbilityName1 ,mAbilityLevel1, mThumAbiIcon1);
            SetAbilityInfo(pEquip.AbilityStatusIdList[1] ,mAbilityName2 ,mAbilityLevel2, mThumAbiIcon2);
            // The sprite arrives through a callback. A null or empty result clears the icon
            // instead of keeping the previous one.
            this.LoadSprite(pEquip.ThumbnailPath , (sps) => {
                if(sps != null && sps.Length > 0) {
                    mThumEquip.sprite = sps[0];
                }else{
                    mThumEquip.sprite = null;
                }
            });

            mThumEquip.gameObject.SetActive(true);
        }

        /// <summary>
        /// 装備情報をなしにする
        /// </summary>
        public void RemoveEquip(){
            // Clears the fields and forgets the equipment, but leaves the new-ability area as it
            // is.
            mName.text = Empty;
            mLv.text = Empty;
            
            SetAbilityInfo(0 , mAbilityName1 ,mAbilityLevel1, mThumAbiIcon1);
            SetAbilityInfo(0 , mAbilityName2 ,mAbilityLevel2, mThumAbiIcon2);
            mThumEquip.sprite = null;
            mThumEquip.gameObject.SetActive(false);
            this.pEquip = null;
        }

        /// <summary>
        /// アビリティを追加
        /// </summary>
        public void AddAbility(int _id , Color _color){
            // Does nothing when the new-ability area is not assigned, so the texts and icon are
            // not touched.
            if(mNewAbility == null){
                return;
            }

            SetAbilityInfo(_id ,mNewAbilityName ,mNewAbilityLevel, mNewThumAbiIcon , _color);
            mNewAbility.SetActive(true);
        }

        /// <summary>
        /// Hides the new-ability area, shows the second ability area again, and resets the
        /// new-ability texts to dashes in white.
        /// </summary>
        public void RemoveAbility(){
            mAbility2.SetActive(true);
            mNewAbility.SetActive(false);
            SetAbilityInfo(0 , mNewAbilityName ,mNewAbilityLevel, mNewThumAbiIcon);
        }

        /// <summary>
        /// Only indexes 0 and 1 are recognised; any other value changes nothing. Only the name and
        /// level texts are recoloured, not the icons.
        /// </summary>
        public void SetAbilityColor(int _index , Color _color) {
            if (_index == 0) {
                mAbilityName1.color = _color;
                mAbilityLevel1.color = _color;
            } else if(_index == 1){
                mAbilityName2.color = _color;
                mAbilityLevel2.color = _color;
            }
        }

        /// <summary>
        /// アビリティ情報をセットする
        /// </summary>
        private void SetAbilityInfo(int _id , Text _name , Text _lv, Image _thumb ) {
            this.SetAbilityInfo(_id ,_name ,_lv, _thumb , Color.white);
        }

        /// <summary>
        /// アビリティ情報をセットする
        /// </summary>
        private void SetAbilityInfo(int _id , Text _name , Text _lv, Image _thumb , Color _color) {
            // IDs of 0 or below mean an empty slot.
            if (_id > 0) {
                // The status entry supplies the level and the ability ID. The ability entry
                // supplies the name and icon path.
                AbilityStatusTable.AbilityStatusData status = pMaster.GetAbilityStatusInfoAtAbilityId(_id);
                AbilityTable.AbilityData ability = pMaster.GetAbilityInfoAtAbilityId(status.AbilityId);
                _name.text = ability.Name;
                _lv.text = status.Level.ToString();
                var max = CpAbilityTableAccessor.GetLevelMaxAbilityStatusInfo(ability.AbilityId);
                // At the top level the number is replaced by CpDefine.MaxString. For example, if
                // the highest status level for this ability is 5 and this status is level 5, the
                // max text appears instead of 5.
                if (max.Level == status.Level) {
                    _lv.text = CpDefine.MaxString;
                }
                // Loads asynchronously through a callback. A failed or empty load clears the icon,
                // so it never keeps the previous ability's sprite.
                this.LoadSprite(ability.ThumbPass, (sps) => {
                    if(sps != null && sps.Length > 0) {
                        _thumb.sprite = sps[0];
                    } else {
                        _thumb.sprite = null;
                    }
                });

                _thumb.gameObject.SetActive(true);
            } else {
                _name.text = Empty;
                _lv.text = Empty;
                _thumb.sprite = null;
                _thumb.gameObject.SetActive(false);
            }

            // The color applies in both branches, so an empty slot also takes it. The
            // four-argument overload passes white, which resets any earlier highlight.
            _name.color = _color;
            _lv.color = _color;
        }
        #endregion
    }
}
