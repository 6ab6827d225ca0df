/*
 * Builds one row of the happy power detail list from a prefab. Create loads the prefab from
 * Resources, instantiates it under the given parent, attaches this component, stores the owner UI
 * and places the row at a sibling position. SetUp must follow Create, because it uses that owner
 * to load the icon. It walks the instantiated hierarchy for the children named "text" and "icon",
 * writes the label, assigns the sprite in a load callback and activates the row.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ハッピーパワー詳細セル
    /// </summary>
    public class CpHappyPowerDetailCell : MonoBehaviour
    {
        #region 定数

        /// <summary>
        /// Path under a Resources folder, loaded with Resources.Load in Create.
        /// </summary>
        private static string kPrefabPath = "UI/HappyPower/HappyPowerDetailCell";
        #endregion

        #region ローカル変数

        /// <summary>
        /// Set by Create and used by SetUp to load the icon sprite, so SetUp on a cell not made
        /// through Create has no owner.
        /// </summary>
        private CpApplicationUIBase owner_;

        private Text text_;
        private Image icon_;

        #endregion

        /// <summary>
        /// ツリー巡回して、必要なパーツを取得
        /// </summary>
        void Traverse(Transform t)
        {
            // The stop test looks only at text_, so once the label is found every later call and
            // every deeper recursion returns at once; repeated SetUp calls therefore do not walk
            // the tree again.
            if (text_ != null)
            {
                return;
            }

            foreach (Transform child in t)
            {
                // Children are matched by exact GameObject name, and children with any other name
                // are still descended into by the recursive call below.
                switch (child.name)
                {
                    case "text":
                        text_ = child.GetComponent<Text>();
                        break;
                    case "icon":
                        icon_ = child.GetComponent<Image>();
                        break;
                }
                Traverse(child);
            }
        }

        /// <summary>
        /// 生成
        /// </summary>
        static public CpHappyPowerDetailCell Create(GameObject parent, CpApplicationUIBase owner, int sibling_index = -1)
        {
            var golist_prefab = Resources.Load(kPrefabPath) as GameObject;
            var golist = GameObject.Instantiate(golist_prefab);
            // Unity appends "(Clone)" to instantiated names; copying the prefab name removes that
            // suffix.
            golist.name = golist_prefab.name;
            // Passing false for worldPositionStays keeps the prefab's local position, rotation and
            // scale under the new parent.
            golist.transform.SetParent(parent.transform, false);

            var parent_list = golist.AddComponent<CpHappyPowerDetailCell>();
            parent_list.owner_ = owner;

            // The default -1 appends the row after existing siblings, while 0 or more places it at
            // that index, for example 0 puts it first.
            if (sibling_index < 0)
            {
                parent_list.transform.SetAsLastSibling();
            }
            else
            {
                parent_list.transform.SetSiblingIndex(sibling_index);
            }

            return parent_list;
        }

        public void SetUp(string text, string icon_path)
        {
            // The parts must be resolved before use, and Traverse returns at once after the first
            // successful call.
            Traverse(this.transform);
            text_.text = text;
            // The sprite is applied inside the callback, so the icon keeps its prefab sprite until
            // LoadSprite calls back.
            owner_.LoadSprite(icon_path, (sprites) =>
            {
                // Only the first loaded sprite is used, and a null or empty array leaves the icon
                // unchanged.
                if (sprites != null && sprites.Length > 0)
                {
                    icon_.sprite = sprites[0];
                }
            });
            // SetUp also activates the row, so a cell hidden with SetEnable(false) becomes visible
            // again.
            SetEnable(true);
        }

        public void SetEnable(bool is_enable)
        {
            gameObject.SetActive(is_enable);
        }
    }
}
