/*
 * Builds or reuses one row of a quest detail condition list and fills it with a condition line, an
 * optional sub line, and either a plain icon or an enemy thumbnail. Create finds a child with the
 * given name under the parent, or instantiates the prefab, and records the owner. SetUp then finds
 * the parts by child name and writes to them, loading thumbnails through that owner, so Create
 * must run first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
    public class CpQuestDetailConditionListCell : MonoBehaviour {
        /// <summary>
        /// Resources path of the row prefab, loaded only when no child with the requested name
        /// exists yet.
        /// </summary>
        private static string kPrefabPath = "UI/Common/QuestDetailConditionListCell";

        private CpApplicationUIBase owner_ = null;

        public Image EnemyIcon { get; private set; } = null;

        public Image Icon { get; private set; } = null;

        public Text ConditionText { get; private set; } = null;

        public Text ConditionSubText { get; private set; } = null;

        /// <summary>探索</summary>
        private void Traverse(Transform t) {
            if (t == this.transform && this.ConditionText != null) return;

            foreach (Transform child in t) {

                string name = child.name;
                switch (name) {
                    case "enemy_icon":
                        this.EnemyIcon = child.GetComponent<Image>();
                        break;
                    case "icon":
                        this.Icon = child.GetComponent<Image>();
                        break;
                    case "condition_text":
                        this.ConditionText = child.GetComponent<UnityEngine.UI.Text>();
                        break;
                    case "condition_sub_text":
                        this.ConditionSubText = child.GetComponent<UnityEngine.UI.Text>();
                        break;
                }
                this.Traverse(child);

            }
        }

        /// <summary>
        /// Rows are keyed by name, so the same name returns the existing row instead of adding one.
        /// Passing false to SetParent keeps the prefab's local layout.
        /// </summary>
        public static CpQuestDetailConditionListCell Create(GameObject parent, CpApplicationUIBase owner, string name, int sibling_index = 0) {
            Transform transform = parent.transform.Find(name);
            CpQuestDetailConditionListCell ret = null;
            if (transform == null) {
                ret = GameObject.Instantiate(Resources.Load<CpQuestDetailConditionListCell>(CpQuestDetailConditionListCell.kPrefabPath));
            }
            else {
                ret = transform.GetComponent<CpQuestDetailConditionListCell>();
            }

            ret.name = name;
            ret.transform.SetParent(parent.transform, false);
            ret.transform.SetSiblingIndex(sibling_index);

            ret.owner_ = owner;

            return ret;
        }

        public void SetUp(string condition_text, string condition_sub_text = null, string enemy_thumb_path = null, Color? text_color = null) {
            this.Traverse(this.transform);

            // A null colour falls back to white, and the same colour is used for both lines.
            Color color = text_color != null ? (Color)text_color : Color.white;

            this.ConditionText.supportRichText = true;
            this.ConditionText.text = condition_text;
            this.ConditionText.color = color;

            // Null or empty sub text hides the sub line.
            if (string.IsNullOrEmpty(condition_sub_text)) {
                this.ConditionSubText.gameObject.SetActive(false);
            }
            else {
                this.ConditionSubText.gameObject.SetActive(true);
                this.ConditionSubText.supportRichText = true;
                this.ConditionSubText.text = condition_sub_text;
                this.ConditionSubText.color = color;
            }

            if (string.IsNullOrEmpty(enemy_thumb_path)) {
                this.Icon.gameObject.SetActive(true);
                this.EnemyIcon.gameObject.SetActive(false);
            }
            else {
                this.Icon.gameObject.SetActive(false);
                this.EnemyIcon.gameObject.SetActive(true);
                this.owner_.LoadSprite(enemy_thumb_path, (sprite) => {
                    // The row may be gone before loading ends, so it is checked; only the first
                    // sprite is used.
                    if (this.EnemyIcon != null && sprite.Length > 0) {
                        this.EnemyIcon.sprite = sprite[0];
                    }
                });
            }
        }
    }
}
