/*
 * Popup showing a crystal count split into purchased and free amounts, and reporting a click on
 * either closing button through OnClickCloseEvent.
 */
using UnityEngine;
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpOtherCrystalPossession : CpApplicationPopupUIBase {

        [Tooltip("現在の所持数")]
        [SerializeField]
        Text now_text_ = null;
        [Tooltip("購入分")]
        [SerializeField]
        Text buy_text_ = null;
        [Tooltip("無料獲得分")]
        [SerializeField]
        Text free_text_ = null;
        [Tooltip("閉じるボタン")]
        [SerializeField]
        Button ok_btn_ = null;
        [Tooltip("×ボタン")]
        [SerializeField]
        Button close_btn_ = null;



        public event Action OnClickCloseEvent = null;

        public void SetUp(int total, int free, int pay)
        {
            // Mind the argument order: SetUp(10, 3, 7) shows 10個 as current, 7個 as purchased and
            // 3個 as free.
            now_text_.text = total + "個";
            buy_text_.text = pay + "個";
            free_text_.text = free + "個";
            // Both the OK and the × button are wired to OnClickCloseBtn, so either one raises the
            // same event; earlier listeners are removed first.
            ok_btn_.onClick.RemoveAllListeners();
            ok_btn_.onClick.AddListener(OnClickCloseBtn);
            close_btn_.onClick.RemoveAllListeners();
            close_btn_.onClick.AddListener(OnClickCloseBtn);
        }
    
        void Update()
        {

        }

        /// <summary>
        /// Raises the same event as OnClickCloseBtn; SetUp does not attach it to any button.
        /// </summary>
        public void OnClickOkBtn()
        {
            if (OnClickCloseEvent != null)
            {
                OnClickCloseEvent();
            }
        }


        public void OnClickCloseBtn()
        {
            if (OnClickCloseEvent != null)
            {
                OnClickCloseEvent();
            }
        }

    }
}
