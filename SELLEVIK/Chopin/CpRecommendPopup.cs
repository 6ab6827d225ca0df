/*
 * Lets the user pick one status index and one attribute index from two toggle groups, then reports
 * the pair once the popup has closed. The set button opens a confirmation popup. Confirming closes
 * both popups and passes the two indices to the set callback after the close animation ends. The
 * close button or back key instead calls the close callback. Before every transition, listeners on
 * both buttons, both groups and the back key are removed, and cancelling the confirmation re-adds
 * them, so only one handler path is live at a time. Each group tracks the last clicked toggle's
 * index and keeps only that toggle on.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;

/**
 * @brief
 * おすすめセットの選択リスト(ボタンやトグル)のポップアップ全般の管理を行う
 * (fsmに含まれる)
 * */
namespace SELLEVIK.Chopin
{
    public class CpRecommendPopup : CpApplicationPopupUIBase
    {
        /// <summary>
        /// Receives (status index, attribute index), read from each group's GetCurrentToggle.
        /// </summary>
        private Action<int,int> mSetCallback;
        private Action mCloseCallback;

        //  おすすめセットの状態用のトグル
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private CpRecommendToggleGroup status_toggle_group_var;

        // おすすめセットの属性用のトグル
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private CpRecommendToggleGroup attr_toggle_group_var;
        
        //  閉じるボタン
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Button btn_close_var;
        
        //  装備を変更するボタン
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Button btn_set_var;

        private CpAuxiliaryEquipmentFsm mFsm;
        private CpCommonPopS2Btn mConfirmPop;

        //  attrTable参照用
        public enum AttrID
        {
            All,
            Fire,
            Wind,
            Thunder,
            Ice,
            Light,
            Dark,

        };

        //  statusの種類
        //  0-9と格納されている文字列が一致
        public enum StatusID
        {
            BattlePoint,
            Attack,
            Deffence,
            MagicAttack,
            MagicDeffence,
            Agility,
            Hit,
            Critical,
            Dodge,
            HP,

        }

        /** 
         * @brief 初期化メソッド
         * @param[in] Action<int,int> 変更後のステータスと属性
         * @param[in] Action 閉じた際に実行する処理
         * */
        public void SetUp(CpAuxiliaryEquipmentFsm _fsm, Action<int,int> _setCallback, Action _closeCallback)
        {
            //  既に初期化済みならすぐ帰る
            if(mCloseCallback != null)
            {
                // A non-null close callback marks the popup as set up, so a later SetUp call keeps
                // the first fsm and callbacks. A null _closeCallback lets setup run again.
                return;
            }

            mSetCallback            = _setCallback;
            mCloseCallback          = _closeCallback;
            mFsm                    = _fsm;

            // Each group's SetUp resets its selection to index 0 and turns that toggle on.
            status_toggle_group_var.SetUp(mFsm);
            attr_toggle_group_var.SetUp(mFsm);

            SetAllListener();
        }

        //  閉じるボタンをクリックしたときの処理
        private void OnClickCloseBtn()
        {
            // Listeners and the back key are cleared first, so clicks during the close animation
            // trigger nothing.
            RemoveAllListener();
            mFsm.PlaySE(CpSoundEnum.kCancelSoundId);
            Close(OnCloseAnimationEnd);
        }
        
        //  セットボタンをクリックしたときの処理
        private void OnClickSetBtn()
        {
            RemoveAllListener();
            mFsm.PlaySE(CpSoundEnum.kOkSoundId);

            // The confirmation popup comes from mFsm and is stored so the OK and cancel handlers
            // can remove their events and close it.
            mConfirmPop = mFsm.GetCommonPopup();
            mConfirmPop.SetUp(  "装備変更確認", "現在の補助装備が外れる場合があります。\n装備変更を続けますか？","変更","キャンセル",false);
            mConfirmPop.Open();
            mConfirmPop.SetEvent(OnClickConfirmPopOK,OnClickConfirmPopCancel);

            // While the confirmation is open, the back key acts as cancel instead of closing this
            // popup.
            mFsm.SetBackKey(OnClickConfirmPopCancel);
        }

        private void OnCloseAnimationEndSet()
        {
            // The indices are read only after the close animation, so they reflect the last clicks
            // made before confirming.
            mSetCallback.Invoke(status_toggle_group_var.GetCurrentToggle(), attr_toggle_group_var.GetCurrentToggle());
        }

        private void OnCloseAnimationEnd()
        {
            mCloseCallback.Invoke();
        }
        
        private void RemoveAllListener()
        {
            status_toggle_group_var.RemoveAllCallback();
            attr_toggle_group_var.RemoveAllCallback();
            btn_close_var.onClick.RemoveAllListeners();
            btn_set_var.onClick.RemoveAllListeners();
            // Passing null leaves the back key with no handler until SetAllListener runs again.
            mFsm.SetBackKey(null);
        }

        private void SetAllListener()
        {
            status_toggle_group_var.SetAllCallback();
            attr_toggle_group_var.SetAllCallback();

            // Clearing before adding keeps a handler from being registered twice when
            // SetAllListener runs again after a cancel.
            btn_close_var.onClick.RemoveAllListeners();
            btn_close_var.onClick.AddListener(OnClickCloseBtn);

            btn_set_var.onClick.RemoveAllListeners();
            btn_set_var.onClick.AddListener(OnClickSetBtn);
            
            mFsm.SetBackKey(OnClickCloseBtn);
        }

        private void OnClickConfirmPopOK()
        {
            RemoveAllListener();
            mFsm.PlaySE(CpSoundEnum.kOkSoundId);
            // Events are removed before closing because the confirmation popup is obtained from
            // mFsm and could otherwise keep this popup's handlers.
            mConfirmPop.RemoveEvent(OnClickConfirmPopOK,OnClickConfirmPopCancel);
            mConfirmPop.Close();
            Close(OnCloseAnimationEndSet);
        }

        private void OnClickConfirmPopCancel()
        {
            mConfirmPop.RemoveEvent(OnClickConfirmPopOK,OnClickConfirmPopCancel);
            mConfirmPop.Close();
            mFsm.PlaySE(CpSoundEnum.kCancelSoundId);
            // Restores toggle callbacks, both buttons and the back-key-as-close handler that
            // OnClickSetBtn removed.
            SetAllListener();
        }




    }


}

/**
 * @brief
 * おすすめセットの選択画面で使用するトグルを管理する
 * ToggleGroupを使用しないとレアリティの選択時以外に(all以上に)トグルを押すと
 * 非表示にしたはずのオブジェクトが表示されてしまう
 * */
namespace SELLEVIK.Chopin
{
    public class CpRecommendToggleGroup     : ToggleGroup
    {
        [SerializeField]
        private CpRecommendToggle[] mToggles;
        private int  mCurrentToggle;

        // スキル選択のトグルが押されたときに欲しい
        private CpAuxiliaryEquipmentFsm mFsm;

        //  セットアップ
        public void SetUp(CpAuxiliaryEquipmentFsm _fsm)
        {
            mFsm            = _fsm;
            mCurrentToggle  = 0;

            // mToggles needs at least one element, or this index throws.
            mToggles[mCurrentToggle].isOn = true;

            foreach(CpRecommendToggle toggle in mToggles)
            {
                toggle.SetUp   (OnClickToggle);
            }
        }

        //  すべてのコールバックを消去する
        public void RemoveAllCallback()
        {
            foreach(CpRecommendToggle toggle in mToggles)
            {
                toggle.RemoveCallback();
            }
        }

        //  すべてのコールバックを登録する
        public void SetAllCallback()
        {
            foreach(CpRecommendToggle toggle in mToggles)
            {
                toggle.SetUp(OnClickToggle);
            }
        }

        //  トグルをクリックしたときに呼ぶ
        public void OnClickToggle(CpRecommendToggle _toggle)
        {
            // Example: with four toggles and mCurrentToggle 0, clicking the third sets index 2 on,
            // plays the OK sound, stores 2 and turns the other three off. Clicking it again plays
            // no sound.
            for(int i = 0; i < mToggles.Length; ++i)
            {
                if(_toggle == mToggles[i])
                {
                    mToggles[i].isOn = true;

                    if(mCurrentToggle != i)
                    {
                        // The sound plays only when the selection actually changes.
                        mFsm.PlaySE(CpSoundEnum.kOkSoundId);
                    }
                    mCurrentToggle = i;

                }else{
                    mToggles[i].isOn = false;
                }
            }
            
        }

        //  現在押しているトグルを返す
        public int GetCurrentToggle()
        {
            return mCurrentToggle;
        }
    }
}

/**
 * @brief
 * おすすめセットの選択時に使用するトグル
 * */

namespace SELLEVIK.Chopin
{
    public class CpRecommendToggle      :   Toggle
    {
        /// <summary>
        /// Null after RemoveCallback until SetUp runs again, so clicks in that window only run the
        /// base Toggle behaviour.
        /// </summary>
        private Action<CpRecommendToggle> mCallbackOnPointerClick;

        public void SetUp(Action<CpRecommendToggle> _callbackClick)
        {
            mCallbackOnPointerClick = _callbackClick;
        }

        public void RemoveCallback()
        {
            mCallbackOnPointerClick = null;
        }

        public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if(mCallbackOnPointerClick != null)
            {
                mCallbackOnPointerClick(this);
            }
            // The group callback runs before the base handler, so the group has already set isOn
            // on every toggle when the base Toggle processes the click.
            base.OnPointerClick(eventData);
        }
    }
}
