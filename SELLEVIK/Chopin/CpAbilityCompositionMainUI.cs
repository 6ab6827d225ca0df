/*
 * Drives the main ability inheritance screen: a base item cell, a material item cell, the
 * required-item area, a cost label and a confirm button. SetUp stores its inputs, fills both cells
 * and looks up the inheritance entry for the base item's attribute and rarity. The material area
 * then reports whether every requirement is owned, and SetUp decides whether the confirm button is
 * enabled and which label it shows. Listeners are cleared before they are added again, so SetUp
 * can run repeatedly on the same instance. Taps and long presses are forwarded to the public
 * Action fields, each only when set, and OpenedFlg tracks the open state through the Open, Opened,
 * Close and Closed overrides.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// アビリティ継承UI.
    /// </summary>
    public class CpAbilityCompositionMainUI : CpApplicationAnimatorUIBase
    {
        #region メンバ変数
        /// <summary>
        /// 必要ギル.
        /// </summary>
        [Tooltip("必要ギル")][SerializeField] private Text txt_cost_var = null ;

        /// <summary>
        /// 決定ボタン.
        /// </summary>
        [Tooltip("決定ボタン")][SerializeField] private Button btn_ok_var = null;

        /// <summary>
        /// 決定ボタンのテキスト.
        /// </summary>
        [SerializeField] private Text txt_btn_ok_var = null;
        /// <summary>
        /// 基礎装備.
        /// </summary>
        [Tooltip("基礎装備")] [SerializeField] private CpAbilityCompositionEquipmentCell mBaseCell;
        /// <summary>
        /// 素材装備.
        /// </summary>
        [Tooltip("素材装備")] [SerializeField] private CpAbilityCompositionEquipmentCell mMaterialCell;

        /// <summary>
        /// アニメーター.
        /// </summary>
        [SerializeField] private Animator mAnimator;

        /// <summary>
        /// マテリアエリア.
        /// </summary>
        [SerializeField] private CpAbilityCompositionMaterialArea mMaterialArea;

        /// <summary>
        /// ヘルプボタン.
        /// </summary>
        [SerializeField] private Button mHelpBtn;

        #region コールバック
        /// <summary>
        /// 決定ボタン押下時処理用コールバック変数.
        /// </summary>
        public Action OnClickOkEvent;

        /// <summary>
        /// 継承装備必要タップ.
        /// </summary>
        public Action OnClickSelectEvent;

        /// <summary>
        /// 基礎装備の画像が選択されたかどうか.
        /// </summary>
        public Action OnClickBaseIconCallback;
        
        /// <summary>
        /// 基礎装備画像が長押しされたかどうか.
        /// </summary>
        public Action<GameObject> OnLongTapBaseIconEvent;

        /// <summary>
        /// 素材装備が長押しされたかどうか.
        /// </summary>
        public Action<GameObject> OnLongTapMaterialIconEvent;

        /// <summary>
        /// 素材が長押しされたかどうか.
        /// </summary>
        public Action<EnumDefine.ITEM_TYPE , int> OnLongTapMateria;

        /// <summary>
        /// ヘルプ押下.
        /// </summary>
        public Action OnTapHelp;
        #endregion
        #endregion

        #region メンバ変数
        /// <summary>
        /// Kept from the last SetUp. SetAnimation and AddEvent read pBase and pMaterial again
        /// later.
        /// </summary>
        private CpEquipmentStatusInfo pBase ;
        private CpEquipmentStatusInfo pMaterial ;
        private CpUserInfo pUserInfo;
        private CpMasterData pMasterData;

        /// <summary>
        /// 開いているかどうか.
        /// </summary>
        public bool OpenedFlg = false ;

        /// <summary>
        /// Color for the ability the material would pass on, used both in the base cell's new slot
        /// and on the material cell's first ability.
        /// </summary>
        [Tooltip("星文字増加時のカラー")] [SerializeField] private Color add_ability_color = Color.white;
        #endregion

        #region メンバ関数
        /// <summary>
        /// 呼び出しセットアップ.
        /// </summary>
        public void SetUp(CpMasterData _masterData, CpEquipmentStatusInfo _base, CpEquipmentStatusInfo _material, CpUserInfo _userInfo, ItemContainer _itemContainer, CpEquipmentContainer _equipContainer)
        {
            pMasterData = _masterData;
            pBase = _base;
            pMaterial = _material;
            pUserInfo = _userInfo;

            // 基礎装備セットアップ
            mBaseCell.SetUp(pBase, pMasterData);
            
            // 素材装備セットアップ
            mMaterialCell.SetUp(pMaterial,pMasterData);

            // 属性情報を求める
            _base.SetAttribute();
            // The lookup is keyed on attribute and rarity, so SetAttribute must run first. A null
            // result means no inheritance entry, which leaves is_ok_ false and the cost at 0.
            AbilityInheritanceTable.AbilityInheritanceData data = AbilityInheritanceTablePeer.GetByParam((int)_base.Attribute, _base.RarityId);
            
            bool is_ok_ = false;
            if (data != null) {
                // 素材配置
                is_ok_ = mMaterialArea.SetUp(pBase, data, pUserInfo, _itemContainer , _equipContainer);
            }

            //得られるアビリティがあるかどうか
            bool is_get_ability_ = false;
            if (this.pMaterial != null) {
                // The material's first ability is previewed on the base cell as the ability it
                // would receive.
                mBaseCell.AddAbility(pMaterial.AbilityStatusIdList[0], this.add_ability_color);

                // Whether the material's ability can be inherited comes from the material item
                // itself, and this gates the confirm button.
                is_get_ability_ = pMaterial.IsAvailableAbilityCompositeMaterial;

                this.mMaterialCell.SetAbilityColor(0, this.add_ability_color);
            }

            int need_ = 0;
            // 消費ギルを設定
            if (data != null) {
                need_ = data.NeedPoint;
            }

            // Shows the entry's NeedPoint, or 0 when no entry was found.
            txt_cost_var.text = need_.ToString();

            // コストを満たしているか判定（ギルの満たして且つ、アビリティ継承ツリーが完成していてかつ、アビリティを得られるかどうか
            if ((pUserInfo.UserGil.Value >= need_) && pMaterial != null && is_ok_ && is_get_ability_) {
                // Enabled only when gil covers the cost, a material is set, every required item is
                // owned and the material's ability is available.
                txt_btn_ok_var.text = "継承する";
                btn_ok_var.interactable = true;
            } else {
                // The label is chosen in this order: no material, unavailable ability, both gil
                // and items short, gil short, items short. For example, with 300 gil against a
                // cost of 500 and one required item missing, the both-short text is shown. Because
                // a material is set and its ability is available whenever the later checks run,
                // one of the last three always applies.
                if(this.pMaterial == null){
                    txt_btn_ok_var.text = "継承する";
                }else if(!is_get_ability_){
                    txt_btn_ok_var.text = "素材のアビリティ\nレベル不足です";
                }else if((pUserInfo.UserGil.Value < need_) && !is_ok_) {
                    txt_btn_ok_var.text = "マテリア、ギルが\n不足しています";
                }else if(pUserInfo.UserGil.Value < need_) {
                    txt_btn_ok_var.text = "ギルが不足\nしています";
                }else if(!is_ok_){
                    txt_btn_ok_var.text = "マテリアが\n不足しています";
                }
                btn_ok_var.interactable = false;
            }

            //コールバックの初期化
            ClearEvent();

            //コールバックの登録
            AddEvent();
        }

        /// <summary>
        /// イベント登録
        /// </summary>
        private void AddEvent() {
            //ボタン側のイベント命令登録
            mMaterialCell.ThumbBgBtn.onClick.AddListener(OnClickSelect);
            mHelpBtn.onClick.AddListener(OnClickHelp);
            // A tap on the material icon goes to OnClickSelectEvent, and a tap on the base icon
            // goes to OnClickBaseIconCallback.
            btn_ok_var.onClick.AddListener(OnClickOk);
            mBaseCell.ThumbBgBtn.onClick.AddListener(OnClickBase);

            // ClearEvent has just run in SetUp, so a new handler is added and configured on every
            // SetUp.
            LongTapHandler component = mBaseCell.ThumbBgBtn.gameObject.AddComponent<LongTapHandler>();
            component.SetUp(OnLongClickBase, 0.5f, false);

            //素材が装備されている場合
            if (pMaterial != null) {
                // The material icon gets a long-press handler only while a material is set.
                component = mMaterialCell.ThumbBgBtn.gameObject.AddComponent<LongTapHandler>();
                component.SetUp(OnLongClickMaterialEquip, 0.5f, false);
            }

            // Assigning rather than adding keeps a single material long-press target. ClearEvent
            // resets it to null.
            mMaterialArea.OnLongTapMateria = OnLongClickMaterial;
        }

        /// <summary>
        /// 素材に合わせたアニメーションをセットする
        /// </summary>
        public void SetAnimation() {
            // With no material the trigger is ability_def. Otherwise it is ability1 when the base
            // item's second ability slot is filled and ability0 when that slot is 0. It must
            // follow SetUp, since pMaterial and pBase are read here.
            if(this.pMaterial != null){
                if (pBase.AbilityStatusIdList[1] != 0) {
                    this.mAnimator.SetTrigger("ability1");
                } else {
                    this.mAnimator.SetTrigger("ability0");
                }
            }else{
                this.mAnimator.SetTrigger("ability_def");
            }
        }
        /// <summary>
        /// コールバックイベントのクリア.
        /// </summary>
        private void ClearEvent()
        {
            //コールバックイベントを初期化する
            //ボタン側のイベント命令解除
            mMaterialCell.ThumbBgBtn.onClick.RemoveAllListeners();
            mHelpBtn.onClick.RemoveAllListeners();
            btn_ok_var.onClick.RemoveAllListeners();
            mBaseCell.ThumbBgBtn.onClick.RemoveAllListeners();

            // The handlers on both icons are removed so that AddEvent attaches fresh ones instead
            // of configuring existing ones.
            LongTapHandler component = mBaseCell.ThumbBgBtn.GetComponent<LongTapHandler>();
            if (component != null) {
                DestroyObject(component);
            }
            
            component = mMaterialCell.ThumbBgBtn.GetComponent<LongTapHandler>();
            if (component != null) {
                DestroyObject(component);
            }

            mMaterialArea.OnLongTapMateria = null;
        }

        /// <summary>
        /// 素材リストを空にする
        /// </summary>
        public void RemoveMaterialCell(){
            // Clears only the material cell and disables confirm. pMaterial, the base cell's
            // new-ability preview and the material long-press handler stay until the next SetUp.
            mMaterialCell.RemoveEquip();
            btn_ok_var.interactable = false;
            txt_btn_ok_var.text = "継承する";
        }

        /// <summary>
        /// 決定ボタン押下時処理用.
        /// </summary>
        private void OnClickOk() {
            // Confirm taps do nothing while OnClickOkEvent is unset. The forwarders below apply
            // the same null check to their own fields.
            if(this.OnClickOkEvent != null){
                this.OnClickOkEvent();
            }
        }

        /// <summary>
        /// 継承装備必要タップ時処理用.
        /// </summary>
        private void OnClickSelect() {
            if(this.OnClickSelectEvent != null){
                this.OnClickSelectEvent();
            }
        }

        /// <summary>
        /// ヘルプ押下時処理用.
        /// </summary>
        private void OnClickHelp() {
            if(this.OnTapHelp != null) {
                OnTapHelp();
            }
        }

        /// <summary>
        /// 基礎装備画像長押し時処理用.
        /// </summary>
        private void OnLongClickBase(GameObject _obj) {
            if(this.OnLongTapBaseIconEvent != null) {
                this.OnLongTapBaseIconEvent(_obj);
            }
        }

        /// <summary>
        /// 素材装備長押し時処理用.
        /// </summary>
        /// <param name="_obj">素材装備.</param>
        private void OnLongClickMaterialEquip(GameObject _obj) {
            if(this.OnLongTapMaterialIconEvent != null) {
                this.OnLongTapMaterialIconEvent(_obj);
            }
        }

        /// <summary>
        /// 素材長押し時処理用.
        /// </summary>
        /// <param name="_item">素材.</param>
        /// <param name="_id">素材.</param>
        private void OnLongClickMaterial(EnumDefine.ITEM_TYPE _item, int _id) {
            if (this.OnLongTapMateria != null) {
                this.OnLongTapMateria(_item, _id);
            }
        }

        /// <summary>
        /// 基礎装備の画像が抑された時の処理
        /// </summary>
        private void OnClickBase()
        {
            if (OnClickBaseIconCallback != null)
            {
                OnClickBaseIconCallback();
            }
        }

        /// <summary>
        /// OPEN
        /// </summary>
        public override void Open()
        {
            // The flag is set when opening starts as well as when it completes, so it already
            // reads true during the opening transition. Close and Closed mirror this with false.
            this.OpenedFlg = true;
            base.Open();
        }

        /// <summary>
        /// OPENED
        /// </summary>
        public override void Opened()
        {
            this.OpenedFlg = true;
            base.Opened();
        }

        /// <summary>
        /// CLOSE
        /// </summary>
        public override void Close()
        {
            this.OpenedFlg = false;
            base.Close();
        }

        /// <summary>
        /// CLOSED
        /// </summary>
        public override void Closed()
        {
            this.OpenedFlg = false;
            base.Closed();
        }

        protected override void OnDestroy()
        {
            // Removes the listeners, the long-press handlers and the material-area target before
            // the base class tears down.
            ClearEvent();
            base.OnDestroy();
        }
        #endregion
    }
}
