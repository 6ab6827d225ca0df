/*
 * Shows a monologue scene: a background image loaded by id plus a sequence of text lines run by
 * CpAdventureMonologueText. Play activates the object and sets the Animator's start flag; when the
 * start animation ends, StartAnimComplete hands Finish to the text as its completion callback.
 * Finish sets the end flag, and EndAnimComplete deactivates the object once that animation ends.
 * Text lines must be added before the text starts playing.
 */
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpAdventureMonologue : MonoBehaviour
    {
        [Tooltip("背景")]
        [SerializeField] private Image bg_;
        [Tooltip("テキスト")]
        [SerializeField] private CpAdventureMonologueText text_ = null;

        protected CpSpriteManager sprite_manager_;
        private Animator animator_;
        private bool is_playing_ = false;

        public bool IsPlaying()
        {
            return is_playing_;
        }

        void Awake()
        {
            animator_ = this.gameObject.GetComponent<Animator>();
        }

        public void SetBg(int image_id)
        {
            // Clearing first makes IsBgLoading report loading until the success callback assigns a
            // sprite; when the image id has no table row, the sprite stays null and IsBgLoading
            // keeps returning true.
            bg_.sprite = null;
            AdvImageTable.AdvImageData data = AdvImageTablePeer.GetByPk(image_id);

            //画像データが取得できなかった場合はABテーブルにない画像を指定している
            if (data == null) return;

            //指定された背景をセットする
            GetSpriteManager().Load(
                data.AssetbundlePath,
                data.AdvImageId,
                (success) => OnSpriteLoadSuccess(success.LoadedSpriteList, success.UserData),
                (failed) => OnSpriteLoadFailed(new CpResourceURI(failed.URI), failed.UserData)
            );
        }

        public void SetBgSizeRatio(float ratio)
        {
            // Resets to the image's native size, then scales the width to a fraction of the screen
            // while keeping the aspect: an 800x600 image with Screen.width 1080 and ratio 0.5
            // gives rate 0.75 and a size of 540x405.
            bg_.SetNativeSize();

            float rate = bg_.rectTransform.sizeDelta.y / bg_.rectTransform.sizeDelta.x;
            float new_width = Screen.width * ratio;

            bg_.rectTransform.sizeDelta = new Vector2(new_width, new_width * rate);
        }

        public void AddTextData(string text)
        {
            text_.AddTextData(text);
        }

        public void Tap()
        {
            // The text ignores taps while a line is still animating in.
            text_.Next();
        }

        public void Play()
        {
            is_playing_ = true;

            this.gameObject.SetActive(true);
            animator_.SetBool("start", true);
        }

        public void Finish()
        {
            animator_.SetBool("end", true);
            is_playing_ = false;
        }

        public void OnSpriteLoadFailed(CpResourceURI uri, object user_data)
        {

        }

        //**************************************************************** callbacks
        public void OnSpriteLoadSuccess(Sprite[] sprite_list, object user_data)
        {
            //もらったスプライトを指定する
            bg_.sprite = sprite_list[0];
            // Only the first sprite is used, shown at native size; SetBgSizeRatio can rescale it
            // afterwards.
            bg_.SetNativeSize();
        }

        public CpSpriteManager GetSpriteManager()
        {
            // Looked up once on first use and cached.
            if (null == sprite_manager_)
            {
                sprite_manager_ = FindObjectOfType<CpSpriteManager>();
            }
            return sprite_manager_;
        }

        public bool IsBgLoading()
        {
            bool loading_flg = true;
            if (bg_.sprite != null) loading_flg = false;

            return loading_flg;
        }

        /// <summary> 背景とテキスト開始のアニメーションが終了した </summary>
        public void StartAnimComplete()
        {
            text_.Play(Finish);
        }

        /// <summary> 背景とテキスト終了のアニメーションが終了した </summary>
        public void EndAnimComplete()
        {
            this.gameObject.SetActive(false);
        }
    }
}
