/*
 * Default cell for CpTableView: every hook does nothing, it always reports being in the display
 * area, and GetRectTransform fetches the component on each call.
 */
namespace SELLEVIK.Chopin
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// チャットピリ用TableView
    /// （cocosみたいにピュアUIGameObjectしかだめ）
    /// </summary>
    public class CpTableViewCell : MonoBehaviour, ICpTableViewCell
    {
        public virtual bool IsInDisplayArea()
        {
            return true;
        }

        public virtual void Layout()
        {
        }

        public virtual void OnScroll(ScrollRect scroll_rect)
        {
        }

        public virtual RectTransform GetRectTransform()
        {
            return this.gameObject.GetComponent<RectTransform>();
        }
    }
}
