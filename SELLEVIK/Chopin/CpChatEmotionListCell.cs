/*
 * A table cell holding up to four emotion icons side by side. Each slot has an index, a root
 * transform and an image. Layout shows a slot only when its index is set, clears the old sprite
 * and asks the controller for a thumbnail, which the matching callback applies while the cell is
 * active. Empty slots (kNotSetting) have their root hidden, so the last row of a grid can be
 * partly filled. Clicking a slot raises OnTapCell with that slot's index unless is_long_tap_ is
 * set; the flag is cleared on every click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 表情一覧のCell
    /// </summary>
    public class CpChatEmotionListCell : CpTableViewCell
    {
        /// <summary>
        /// Marks an empty slot; the controller writes it for positions past the end of its list and
        /// when hiding cells.
        /// </summary>
        public const int kNotSetting = -1;
        public const int kEquipIndexOffsetRemove = 0;

        protected ScrollRect scroll_rect_script_ = null;

        //==============================================================
        // Public Method
        //==============================================================
        public int Index00
        {
            get{ return index00_; }
            set{ index00_ = value; }
        }
        public int Index01
        {
            get{ return index01_; }
            set{ index01_ = value; }
        }
        public int Index02
        {
            get{ return index02_; }
            set{ index02_ = value; }
        }
        public int Index03
        {
            get{ return index03_; }
            set{ index03_ = value; }
        }

        /// <summary>
        /// Only the Image references are wired here, matched by child name: Icon01 to Icon04 go to
        /// slots 00 to 03. The root transforms and texts are not found, so Layout still needs them
        /// serialized on the prefab. Children with other names are ignored, and a missing name
        /// leaves that slot's image null.
        /// </summary>
        public static CpChatEmotionListCell AddComponentTo(GameObject target)
        {
            var ret = target.AddComponent<CpChatEmotionListCell>();
            Image[] images = target.GetComponentsInChildren<Image>();
            foreach(var image in images)
            {
                if(image.gameObject.name.Equals("Icon01"))
                {
                    ret.image_item00_ = image;
                }
                if(image.gameObject.name.Equals("Icon02"))
                {
                    ret.image_item01_ = image;
                }
                if(image.gameObject.name.Equals("Icon03"))
                {
                    ret.image_item02_ = image;
                }
                if(image.gameObject.name.Equals("Icon04"))
                {
                    ret.image_item03_ = image;
                }
            }
			return ret;
        }
        
        public void BindButtonEvent()
        {
        }
        
        public override void Layout()
        {
            // Each slot uses the same steps. The sprite is cleared before the request so a reused
            // cell does not show the previous row's icon meanwhile. The controller can answer
            // right away (with NullSprite when no request function is set), so the callback may
            // run inside this call.
            if(this.index00_ != CpChatEmotionListCell.kNotSetting)
            {
                this.image_item00_.sprite = null;
                chat_emotion_list_controller_.RequestThumbnail( this.index00_, this.OnComplete_ThumbnailItem00 );
                transform_root00_.gameObject.SetActive(true);
            }else{
                transform_root00_.gameObject.SetActive(false);
            }
            if(this.index01_ != CpChatEmotionListCell.kNotSetting)
            {
                this.image_item01_.sprite = null;
                chat_emotion_list_controller_.RequestThumbnail( this.index01_, this.OnComplete_ThumbnailItem01 );
                transform_root01_.gameObject.SetActive(true);
            }else{
                transform_root01_.gameObject.SetActive(false);
            }
            if(this.index02_ != CpChatEmotionListCell.kNotSetting)
            {
                this.image_item02_.sprite = null;
                chat_emotion_list_controller_.RequestThumbnail( this.index02_, this.OnComplete_ThumbnailItem02 );
                transform_root02_.gameObject.SetActive(true);
            }else{
                transform_root02_.gameObject.SetActive(false);
            }
            if(this.index03_ != CpChatEmotionListCell.kNotSetting)
            {
                this.image_item03_.sprite = null;
                chat_emotion_list_controller_.RequestThumbnail( this.index03_, this.OnComplete_ThumbnailItem03 );
                transform_root03_.gameObject.SetActive(true);
            }else{
                transform_root03_.gameObject.SetActive(false);
            }
        }

        //==============================================================
        // Protected Method
        //==============================================================
        private void OnComplete_ThumbnailItem00( Sprite sprite, bool is_update )
        {
            if( this.gameObject.activeSelf )
            {
                this.image_item00_.sprite = sprite;
            }
        }
        private void OnComplete_ThumbnailItem01( Sprite sprite, bool is_update )
        {
            if( this.gameObject.activeSelf )
            {
                this.image_item01_.sprite = sprite;
            }
        }
        private void OnComplete_ThumbnailItem02( Sprite sprite, bool is_update )
        {
            if( this.gameObject.activeSelf )
            {
                this.image_item02_.sprite = sprite;
            }
        }
        private void OnComplete_ThumbnailItem03( Sprite sprite, bool is_update )
        {
            if( this.gameObject.activeSelf )
            {
                this.image_item03_.sprite = sprite;
            }
        }
        protected void OnDestroy()
        {
            if( null != this.scroll_rect_script_ )
            {
            }
        }
        
        protected void OnDown_Icon00( PointerEventData event_data )
        {
        }

        /// <summary>
        /// The slot's stored index is sent, not the row. For a kNotSetting slot this would be -1,
        /// but that slot's root is hidden by Layout.
        /// </summary>
        public void OnClick_Icon00()
        {
            if( !is_long_tap_ && null != OnTapCell )
            {
                OnTapCell(index00_);
            }
            // The flag is reset even when no event is raised, so one suppressed click does not
            // affect the next.
            is_long_tap_ = false;
        }
        
        /* Button番号:01 */
        public void OnDown_Icon01( PointerEventData event_data )
        {
        }

        public void OnClick_Icon01()
        {
            if( !is_long_tap_ && null != OnTapCell )
            {
                OnTapCell(index01_);
            }
            is_long_tap_ = false;
        }
        /* Button番号:02 */
        public void OnDown_Icon02( PointerEventData event_data )
        {
        }

        public void OnClick_Icon02()
        {
            if( !is_long_tap_ && null != OnTapCell )
            {
                OnTapCell(index02_);
            }
            is_long_tap_ = false;
        }
        /* Button番号:03 */
        public void OnDown_Icon03( PointerEventData event_data )
        {
        }

        public void OnClick_Icon03()
        {
            if( !is_long_tap_ && null != OnTapCell )
            {
                OnTapCell(index03_);
            }
            is_long_tap_ = false;
        }

        /// <summary>
        /// 親のScrollViewが動いたときに親から呼ばれる関数.
        /// </summary>
        public override void OnScroll( ScrollRect scroll_rect )
        {
        }

        public event Action<int> OnTapCell;

        /// <summary>
        /// The controller sets this on each display of the row.
        /// </summary>
        public ScrollRect ScrollRectScript{ get{ return this.scroll_rect_script_; } set{ this.scroll_rect_script_ = value; } }

        public Func<CpBaseItemThumbnailInfo, Sprite> GetSpriteFunction { get{ return get_sprite_func_; } set{ get_sprite_func_ = value; } }


        /// <summary>
        /// Set by the controller when the cell is created; Layout calls through it, so it must be
        /// set before the first layout.
        /// </summary>
        public CpChatEmotionListController ChatEmotionListController{ get{ return chat_emotion_list_controller_; } set{ chat_emotion_list_controller_ = value; } }

        protected const float kLongTapJudgeTime = 0.5f;

        protected bool is_long_tap_ = false;
        
        /// <summary>
        /// The four roots are shown or hidden per slot in Layout and must be serialized on the
        /// prefab.
        /// </summary>
        [SerializeField]
        protected RectTransform transform_root00_;
        [SerializeField]
        protected RectTransform transform_root01_;
        [SerializeField]
        protected RectTransform transform_root02_;
        [SerializeField]
        protected RectTransform transform_root03_;
        [SerializeField]
        protected Image image_item00_;
        [SerializeField]
        protected Image image_item01_;
        [SerializeField]
        protected Image image_item02_;
        [SerializeField]
        protected Image image_item03_;
        [SerializeField]
        protected Text text_item00_;
        [SerializeField]
        protected Text text_item01_;
        [SerializeField]
        protected Text text_item02_;
        [SerializeField]
        protected Text text_item03_;
        
        protected Func<CpBaseItemThumbnailInfo, Sprite> get_sprite_func_ = null;

        /// <summary>
        /// All slots start empty, so a fresh cell laid out before assignment hides every slot.
        /// </summary>
        protected int index00_ = -1;
        protected int index01_ = -1;
        protected int index02_ = -1;
        protected int index03_ = -1;

        protected CpChatEmotionListController chat_emotion_list_controller_;
    }
}
