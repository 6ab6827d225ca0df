/*
 * Shows a battle's current and maximum wave counts as digit images, plus a picture of the next
 * enemy. ChangCurrentWave and ChangeMaxWave both go through ChangeSprite. ChangeSprite splits the
 * number into decimal digits and takes each digit's sprite from number_sprite_list_ by its value.
 * Open and Close switch the object on or off and play the animator's "open" or "close" state.
 * IsPlay reports whether the current animator state has not yet played through.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    public class CpBattleUIChainCount : CpBattleUIBase
    {
        /// <summary>
        /// Indexed by digit value, so entry 3 is the sprite shown for the digit 3.
        /// </summary>
        [SerializeField] private List<Sprite>     number_sprite_list_        = null;    // 数字のスプライト
        [SerializeField] private List<Image>      current_wave_image_list_   = null;    // 現在のwaveの表示イメージ
        /// <summary>
        /// Each entry is shown or hidden together with the image at the same index in
        /// current_wave_image_list_, so this list needs at least as many entries.
        /// </summary>
        [SerializeField] private List<Image>      current_wave_blank_image_list_ = null;  // 空っぽ表示
        [SerializeField] private List<Image>      max_wave_image_list_       = null;    // 最大wave数の表示
        [SerializeField] private Image            next_enemy_image_          = null;    // 次いるエネミーの画像
        [SerializeField] private Animator         animator_ = null;

        public void ChangCurrentWave(int num)
        {
            ChangeSprite(this.current_wave_image_list_, this.current_wave_blank_image_list_, num);
        }

        public void ChangeMaxWave(int num)
        {
            // No blank list is passed, so only the digit images themselves are shown or hidden.
            ChangeSprite(this.max_wave_image_list_, null, num);
        }

        /// <summary>
        /// Slot i shows the decimal digit at position i, ones first. For num 47 and three slots:
        /// slot 0 gets 7 and num becomes 4, slot 1 gets 4 and num becomes 0, and slot 2 is hidden.
        /// Slot 0 stays shown, so 0 appears as one 0. Digits beyond the last slot are dropped, so
        /// 1234 in three slots shows 234.
        /// </summary>
        private void ChangeSprite(List<Image> img_list, List<Image> blank, int num)
        {
            for (int i = 0; i < img_list.Count; ++i)
            {
                if(i == 0)
                {
                    if(!img_list[i].gameObject.activeSelf)
                    {
                        ChangeActiveObject(img_list[i].gameObject, blank != null ? blank[i].gameObject : null, true);
                    }
                    ChangeNumberSprite(img_list[i], num % 10);
                }
                else if (num > 0)
                {
                    if (!img_list[i].gameObject.activeSelf)
                    {
                        ChangeActiveObject(img_list[i].gameObject, blank != null ? blank[i].gameObject : null, true);
                    }
                    ChangeNumberSprite(img_list[i], num % 10);
                }
                else if(img_list[i].gameObject.activeSelf)
                {
                    ChangeActiveObject(img_list[i].gameObject, blank != null ? blank[i].gameObject : null, false);
                }

                num /= 10;
            }
        }

        private void ChangeActiveObject(GameObject obj, GameObject blank, bool flg)
        {
            obj.SetActive(flg);
            if(blank != null)
            {
                blank.SetActive(flg);
            }
        }

        private void ChangeNumberSprite(Image img, int num)
        {
            if( img == null )
            {
                return;
            }
            // Digits with no matching sprite, and negative remainders from a negative num, leave
            // the image unchanged.
            if(number_sprite_list_.Count <= num || num < 0)
            {
                return;
            }

            img.overrideSprite = number_sprite_list_[num];
        }

        public void SetSprit(Sprite sp)
        {
            if(next_enemy_image_ == null)
            {
                return;
            }

            // overrideSprite is drawn in place of the Image's own sprite; passing null shows that
            // sprite again.
            next_enemy_image_.overrideSprite = sp;
        }

        public override void Open()
        {
            // The object is activated first because an Animator on an inactive object does not
            // play.
            gameObject.SetActive(true);

            if (animator_ != null)
            {
                animator_.Play("open");
            }
        }

        public override void Close()
        {
            // Deactivating the object first means the close animation does not play while the
            // object stays hidden.
            gameObject.SetActive(false);

            if (animator_ != null)
            {
                animator_.Play("close");
            }
        }

        public bool IsPlay()
        {
            if(animator_ != null)
            {
                // normalizedTime reaches 1 when the current clip has played through once.
                // The "open" state counts as playing only until its clip has finished.
                if (1.0f > animator_.GetCurrentAnimatorStateInfo(0).normalizedTime)
                {
                    return true;
                }
                else if(animator_.GetCurrentAnimatorStateInfo(0).IsName("open") && 1.0f > animator_.GetCurrentAnimatorStateInfo(0).normalizedTime)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
