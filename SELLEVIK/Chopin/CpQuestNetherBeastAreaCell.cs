/*
 * List cell for one area in a scrolling list. Awake binds the cell's named child objects, and Show
 * fills them from a CpQuestNetherBeastInfo, using the owning UI to load the icon and attribute
 * sprites. Show also builds or refreshes a stamina bar on the cell's attach point and shows
 * exactly one of the new and clear badges. SetOnClick wires the cell's Button so that a click
 * hands the cell itself to the list's handler, which reads DataIndex to find the cell's data.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 未開催神獣エリアリスト項目
    /// </summary>
    /// @ingroup pages
    public class CpQuestNetherBeastAreaCell : CpScrollRectRecycleCellBase
    {
        /// <summary>
        /// 属性スプライト名フォーマット
        /// </summary>
        readonly string kAttributeSpriteNameFormat = "attribute{0}";

        /// <summary>
        /// 終了時刻表示フォーマット
        /// </summary>
        readonly string kDateTimeFormat = "yyyy/MM/dd HH:mm まで";

        /// <summary>
        /// Holds the data last passed to Show; it is replaced on every Show call.
        /// </summary>
        public CpQuestNetherBeastInfo info_;

        private UnityEngine.UI.Text nb_name_;

        private UnityEngine.UI.Text nb_session_;

        private UnityEngine.UI.Image nb_icon_;

        private UnityEngine.UI.Image nb_attribute_;

        /// <summary>
        /// 神獣スタミナバー配置ポイント
        /// </summary>
        private UnityEngine.GameObject stamina_bar_attach_point_;

        /// <summary>
        /// 新規登場バッジ
        /// </summary>
        private UnityEngine.GameObject new_badge_;

        /// <summary>
        /// クリアバッジ
        /// </summary>
        private UnityEngine.GameObject clear_badge_;

        /// <summary>
        /// Walks every descendant depth-first with no early stop, so if two objects share a name,
        /// the one found later wins.
        /// </summary>
        void Traverse(Transform t)
        {
            foreach (Transform i in t)
            {
                switch (i.name)
                {
                    case "qegs_name":
                        nb_name_ = i.GetComponent<UnityEngine.UI.Text>();
                        break;
                    case "session_date_time":
                        nb_session_ = i.GetComponent<UnityEngine.UI.Text>();
                        break;
                    case "qegs_icon_attribute_var":
                        nb_attribute_ = i.GetComponent<UnityEngine.UI.Image>();
                        break;
                    case "qegs_icon_god_var":
                        nb_icon_ = i.GetComponent<UnityEngine.UI.Image>();
                        break;
                    //スタミナバー配置ポイント
                    case "stamina_bar_attach_point":
                        stamina_bar_attach_point_ = i.gameObject;
                        break;
                    //新規登場バッジ
                    case "badge_new":
                        new_badge_ = i.gameObject;
                        break;
                    //クリアバッジ
                    case "badge_clear":
                        clear_badge_ = i.gameObject;
                        break;
                }
                Traverse(i);
            }
        }

        void Awake()
        {
            // Binding runs only while nb_name_ is still unset, so a cell whose references are
            // already bound skips the search.
            if (nb_name_ == null)
            {
                Traverse(this.transform);
            }
        }

        public void SetActiveButton(bool is_active)
        {
            // Only the Button's enabled flag changes and the cell stays visible; without a Button
            // nothing happens.
            var button = this.gameObject.GetComponent<UnityEngine.UI.Button>();
            if (button)
            {
                button.enabled = is_active;
            }
        }

        /// <summary>
        /// セルクリック時に呼ばれるメソッドを登録
        /// </summary>
        /// <param name="action">セルクリック時に呼ばれる処理を記述したメソッド</param>
        public void SetOnClick(System.Action<CpScrollRectRecycleCellBase> action)
        {
            UnityEngine.UI.Button btn = this.gameObject.GetComponent<UnityEngine.UI.Button>();
            if (btn == null)
            {
                // Adds a Button when the prefab has none, so every cell this is called on becomes
                // clickable.
                btn = this.gameObject.AddComponent<UnityEngine.UI.Button>();
            }
            if (btn != null)
            {
                // Each call adds another listener without removing old ones, so calling this twice
                // makes one click invoke the action twice.
                btn.onClick.AddListener(() => { action.Invoke(this); });
            }
        }

        /// <summary>
        /// 表示処理
        /// </summary>
        /// <param name="info">未開催神獣情報</param>
        /// <param name="owner">親UI</param>
        public void Show(CpQuestNetherBeastInfo info, CpApplicationUIBase owner)
        {
            info_ = info;

            nb_name_.text = info_.AreaData.AreaName;
            // The close time appears in local time, because CloseDateTime is converted to local
            // time when the info is built.
            nb_session_.text = info_.CloseDateTime.ToString(kDateTimeFormat);

            // The sprite arrives through a callback. Only the first sprite is used, and an empty
            // array leaves the current icon in place.
            owner.LoadSprite(info_.AreaData.PrefabName, (icon_sprite) =>
            {
                if (icon_sprite.Length > 0)
                {
                    nb_icon_.sprite = icon_sprite[0];
                }
            });

            // The sprite name is the format with the attribute value put in, so Attribute 3 gives
            // attribute3.
            nb_attribute_.sprite = owner.GetSpriteManager().GetSprite(string.Format(
                    kAttributeSpriteNameFormat,
                    info_.AreaData.Attribute));

            // スタミナバーを表示
            CpQuestNbStaminaBar.Create(stamina_bar_attach_point_, info_.UserStaminaInfo);

            // Cleared areas show only the clear badge, and all other areas show only the new
            // badge.
            new_badge_.SetActive(!info_.IsAreaCleared);
            clear_badge_.SetActive(info_.IsAreaCleared);
        }
    }
}
