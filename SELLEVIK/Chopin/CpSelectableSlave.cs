/*
 * Recolours one Image to show a normal, pressed or disabled state, with its calls coming from
 * outside, such as from CpSelectableOwner. Every colour change goes through ChangeColor, which
 * uses the disabled colour whenever this component's own interactable_ is false, whatever colour
 * was requested.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    [AddComponentMenu("Eleven/UI/Selectableの代わり")]
    public class CpSelectableSlave : MonoBehaviour
    {
        /// <summary>
        /// 状態を変更するターゲットグラフィック
        /// </summary>
        [SerializeField]
        protected Image target_graphic_;

        /// <summary>
        /// 有効か無効か
        /// </summary>
        [SerializeField]
        protected bool interactable_ = true;

        /// <summary>
        /// 通常色
        /// </summary>
        [SerializeField]
        protected Color normal_color_ = new Color(0.5f, 0.5f, 0.5f, 1);

        /// <summary>
        /// 押下中色
        /// </summary>
        [SerializeField]
        protected Color pressed_color_ = new Color(0.34375f, 0.34375f, 0.34375f, 1);

        /// <summary>
        /// 無効色
        /// </summary>
        [SerializeField]
        protected Color disabled_color_ = new Color(0.25f, 0.25f, 0.25f, 1);


        public void OnPointerDown()
        {
            // The pressed colour shows only while interactable; otherwise ChangeColor keeps the
            // disabled colour.
            this.ChangeColor(pressed_color_);
        }

        public void OnPointerUp()
        {
            // Release and exit both return to the normal colour, so leaving the graphic while
            // pressed drops the pressed look.
            this.ChangeColor(normal_color_);
        }

        public void OnPointerExit()
        {
            this.ChangeColor(normal_color_);
        }

        public void Enabled()
        {
            // インタラクトできるようにしたときは通常状態色でいいはず
            this.ChangeColor(normal_color_);
        }

        public void Disabled()
        {
            // Only the colour changes here; interactable_ is left as it is, so a later press on an
            // interactable slave shows the pressed colour again.
            this.ChangeColor(disabled_color_);
        }


        // 以下、カスタムプロパティ

        protected virtual void ChangeColor(Color col)
        {
            // target_graphic_ must be assigned, since it is written without a null check;
            // overriding this method replaces how every state colour is applied.
            if (!interactable_)
            {
                target_graphic_.color = disabled_color_;
            }
            else
            {
                target_graphic_.color = col;
            }

        }

        /// <summary>
        /// インタラクト可能か不可能化
        /// </summary>
        public bool Interactable
        {
            get { return interactable_; }
            set
            {
                // Setting the flag repaints at once: the normal colour when true, and the disabled
                // colour when false, because ChangeColor reads the new value.
                interactable_ = value;
                this.ChangeColor(normal_color_);
            }
        }

        /// <summary>
        /// 対象となるグラフィック
        /// </summary>
        public Image TargetGraphic
        {
            // This and the colour properties below are read-only views of inspector values, with
            // no setters.
            get { return target_graphic_; }
        }

        /// <summary>
        /// 通常色
        /// </summary>
        public Color NormalColor
        {
            get { return normal_color_; }
        }

        /// <summary>
        /// 押下中色
        /// </summary>
        public Color PressedColor
        {
            get { return pressed_color_; }
        }

        /// <summary>
        /// 非アクティブ色
        /// </summary>
        public Color DisabledColor
        {
            get { return disabled_color_; }
        }
    }
}
