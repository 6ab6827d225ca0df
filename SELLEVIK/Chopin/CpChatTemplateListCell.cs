/*
 * A table cell showing one template message, with tap and long-tap detection. Layout reads the
 * text for message_id_ from the controller. Pressing down through the CpLongTapHandler starts a
 * kLongTapJudgeTime countdown in Update, and releasing cancels it. If the countdown runs out, the
 * cell marks a long tap and raises OnLongTapCell, and the click that follows is swallowed instead
 * of raising OnTapCell. Both events carry the message id and the camera recorded on press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;

using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    public class CpChatTemplateListCell : CpTableViewCell
    {
        public const int kNotSetting = -1;

        protected const float kLongTapJudgeTime = 0.5f;

        protected bool is_long_tap_ = false;

        protected Camera camera_;

		[SerializeField]
		protected RectTransform self_transform_;

        protected CpChatTemplateListController chat_template_list_controller_;

        /// <summary>
        /// Pending action run by Update when delay_timer_ reaches zero; null means nothing is
        /// pending.
        /// </summary>
        protected Action delay_function_;

        protected float delay_timer_;

        protected ScrollRect scroll_rect_script_ = null;

        //==============================================================
        // Public Method
        //==============================================================
        public int MessageId
        {
            get{ return message_id_; }
            set{ message_id_ = value; }
        }

        public static CpChatTemplateListCell AddComponentTo(GameObject target)
        {
            var ret = target.AddComponent<CpChatTemplateListCell>();

            return ret;
        }
        
        /// <summary>
        /// Adds the press and release handlers with +=, so each call adds another pair; CreateCell
        /// calls it once per cell.
        /// </summary>
        public void BindButtonEvent()
        {
            if (null != btn_longtap_)
            {
                btn_longtap_.OnPointerDownDelegater += this.OnDown_Icon00;
                btn_longtap_.OnPointerUpDelegater += this.OnUp_Icon00;
            }
        }

        protected void SetSelectFrame( RectTransform transform )
        {
        }

        public override void Layout()
        {
            // With kNotSetting the text is left as it was, since no lookup is made.
            if( this.message_id_ != kNotSetting )
            {
                this.text_item_.text = chat_template_list_controller_.GetTemplateMessageFromId( this.message_id_ );
            }
            this.UpdateSelectFrame();
        }
        
        public void UpdateSelectFrame()
        {
        }
        
        protected void OnDestroy()
        {
            if( null != this.scroll_rect_script_ )
            {
            }
        }
        
        /// <summary>
        /// Counts the press timer down by frame time. For example, at about 0.016 s per frame, 0.5
        /// s runs out after about 32 frames. The action is cleared after it runs so it fires once
        /// per press.
        /// </summary>
        protected void Update()
        {
            if( null != this.delay_function_ )
            {
                this.delay_timer_ -= Time.deltaTime;
                if( this.delay_timer_ <= 0f )
                {
                    this.delay_function_();
                    this.delay_function_ = null;
                }
            }
        }
        
        /// <summary>
        /// Clears the controller's scroll flag so this press's tap or long tap is not swallowed by
        /// an earlier scroll. It then records the camera for the later events and arms the long-tap
        /// timer.
        /// </summary>
        protected void OnDown_Icon00( PointerEventData event_data )
        {
            this.chat_template_list_controller_.ResetScrollFlag();
            this.camera_ = event_data.pressEventCamera;
            this.is_long_tap_ = false;
            this.delay_function_ = this.OnLongTapExec;
            this.delay_timer_ = kLongTapJudgeTime;
        }

        /// <summary>
        /// Releasing before the timer runs out cancels the long tap, so only the click path
        /// remains.
        /// </summary>
        public void OnUp_Icon00( PointerEventData event_data )
        {
            this.delay_function_ = null;
        }

        /// <summary>
        /// Cancels any pending timer so a click cannot also turn into a long tap. It raises
        /// OnTapCell only for a short press, and always clears the long-tap flag for the next
        /// press.
        /// </summary>
        public void OnClick_Icon00()
        {
            if(false == this.is_long_tap_)
            {
                this.delay_function_ = null;
                if(null != this.OnTapCell)
                {
                    this.OnTapCell(this.message_id_, this.camera_);
                    this.UpdateSelectFrame();
                }
            }
            this.is_long_tap_ = false;
        }

        /// <summary>
        /// Coroutine form of the long-tap delay. Unity's StopCoroutine with a string stops it only
        /// if it was started by name.
        /// </summary>
        public IEnumerator OnLongTap_Icon00()
        {
            yield return new WaitForSeconds(kLongTapJudgeTime);
            // ここに0.5秒後に処理する内容
            this.is_long_tap_ = true;
            if(null != this.OnLongTapCell)
            {
                this.OnLongTapCell(this.message_id_, this.camera_);
            }
        }
        /// <summary>
        /// Run by Update once the timer expires. It sets is_long_tap_ so the following click is
        /// ignored.
        /// </summary>
        private void OnLongTapExec()
        {
            this.is_long_tap_ = true;
            if(null != this.OnLongTapCell)
            {
                this.OnLongTapCell(this.message_id_, this.camera_);
            }
        }
        protected void StopLongTapCoroutine()
        {
            StopCoroutine("OnLongTap_Icon00");
        }

        /// <summary>
        /// 親のScrollViewが動いたときに親から呼ばれる関数.
        /// </summary>
        public override void OnScroll( ScrollRect scroll_rect )
        {
        }

        //==============================================================
        // Property
        //==============================================================
		public RectTransform SelfTransform { get{ return self_transform_; } }
        
        public CpChatTemplateListController ChatTemplateListController{ get{ return chat_template_list_controller_; } set{ chat_template_list_controller_ = value; } }
        public event Action<int, Camera> OnTapCell;
        public event Action<int, Camera> OnLongTapCell;

        public ScrollRect ScrollRectScript{ get{ return this.scroll_rect_script_; } set{ this.scroll_rect_script_ = value; } }
        
        [SerializeField]
        protected Text text_item_;

		[SerializeField]
		protected CpLongTapHandler btn_longtap_;

        /// <summary>
        /// Starts unset so Layout keeps the text until the controller assigns an id.
        /// </summary>
        protected int message_id_ = kNotSetting;
    }
}
