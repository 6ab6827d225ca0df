/*
 * Makes a table row that shows the title of one CpOtherInfo and tells a short tap from a long
 * press. OnDown schedules OnLongTap to run after half a second. If the press ends sooner, OnClick
 * cancels that call and raises OnTapCell. If the press lasts longer, the long tap fires and the
 * flag it sets makes OnClick do nothing. Layout writes the title and then hands the icon to the
 * OnChangeImage callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace SELLEVIK.Chopin
{
    
    public class CpOtherTableViewCell : CpTableViewCell
    {
        [SerializeField]
        Text btn_text;
        [SerializeField]
        Image thumb_image_;

        CpOtherInfo info;
        int cell_index_ = 0;

        bool is_long_tap_ = false;

        /// <summary>
        /// Seconds a press must last before it counts as a long tap.
        /// </summary>
        const float kLongTapJudgeTime = 0.5f;

        public event Action<CpOtherInfo> OnTapCell;

        public event Action<CpOtherInfo> OnLongTapCell;

        public CpOtherInfo OtherInfo
        {
            get
            {
                return this.info;
            }

            set
            {
                this.info = value;
            }
        }

        /// <summary>
        /// This is a plain delegate field, not an event, so whoever assigns it replaces any earlier
        /// callback.
        /// </summary>
        public Action<CpOtherInfo, CpOtherTableViewCell> OnChangeImage;

        public Image IconImage
        {
            get
            {
                return this.thumb_image_;
            }
        }

        public int CellIndex
        {
            get
            {
                return this.cell_index_;
            }

            set
            {
                this.cell_index_ = value;
            }
        }

        /// <summary>
        /// Returns the component already on the object, or adds one, so a target never gets two.
        /// </summary>
        public static CpOtherTableViewCell AddComponentTo(GameObject target)
        {
            CpOtherTableViewCell cell = target.GetComponent<CpOtherTableViewCell>();
            if (cell == null)
            {
                cell = target.AddComponent<CpOtherTableViewCell>();
            }

            return cell;
        }

        public override void Layout()
        {
            this.btn_text.text = info.Title;

            if (OnChangeImage != null)
            {
                OnChangeImage(info, this);
            }
        }

        void OnDestroy()
        {
        }

        public void OnDown()
        {
            this.is_long_tap_ = false;
            // Invoke finds the method by name, so renaming OnLongTap breaks long taps without any
            // error.
            this.Invoke("OnLongTap", kLongTapJudgeTime);
        }

        public void OnClick()
        {
            if (!this.is_long_tap_)
            {
                // CancelInvoke with no argument cancels every pending Invoke on this component,
                // not just OnLongTap.
                this.CancelInvoke();

                if(OnTapCell != null)
                {
                    OnTapCell(info);
                }
            }
        }

        public void OnLongTap()
        {
            // The flag is cleared only in OnDown, so the OnClick that ends this press is ignored.
            is_long_tap_ = true;

            if(OnLongTapCell != null)
            {
                OnLongTapCell(info);
            }
        }
    }
}
