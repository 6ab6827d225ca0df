/*
 * One selectable sort option in the raid list sort popup. Create instantiates the prefab from
 * Resources and places it under a parent, at the end or at a given sibling index. Awake binds the
 * label and toggle, preferring an ExtendToggle on the root object. Setup records the sort type,
 * renames the object after it, joins the shared ToggleGroup and sets the label text.
 */
using UnityEngine;
using UniRx;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// レイドリスト並べ替えトグル
    /// </summary>
    public class RaidListSortToggle : MonoBehaviour
    {
        /// <summary>
        /// Private, so Create is the only path that uses it.
        /// </summary>
        private static string kPrefabPath = "UI/Raid/RaidListSortToggle";

        /// <summary>
        /// UI子パーツ
        /// </summary>
        private class UiComponents : ITransformToClassBinder
        {
            public Text label_text;
            public ExtendToggle extend_toggle;
        }

        /// <summary>
        /// UIコンポーネント
        /// </summary>
        private readonly UiComponents ui_ = new UiComponents();
        
        /// <summary>
        /// レイドトグルオブジェクト
        /// </summary>
        public ExtendToggle ExtendToggle { get { return ui_.extend_toggle;  } }

        /// <summary>
        /// ソートタイプ
        /// </summary>
        public EnumDefine.QUEST_RAID_LIST_SORT_TYPE SortType { get ; private set; } 

        /// <summary>
        /// モデル作成
        /// </summary>
        private void Awake()
        {
            ui_.Bind(transform);
            // When the root object carries an ExtendToggle, it becomes the toggle exposed through
            // ExtendToggle.
            gameObject.TryGetComponent<ExtendToggle>(extend_toggle =>
            {
                ui_.extend_toggle = extend_toggle;
            });
        }

        public static RaidListSortToggle Create( GameObject parent, int sibling_index = -1 )
        {
            GameObject go = Instantiate(Resources.Load<GameObject>(kPrefabPath));
            go.transform.SetParent(parent.transform, false);

			RaidListSortToggle toggle = go.GetComponent<RaidListSortToggle>();
			// Adds the component when the prefab lacks it, so Create never returns null.
			if (toggle == null) toggle = go.AddComponent<RaidListSortToggle>();

            if (sibling_index < 0)
            {
                toggle.transform.SetAsLastSibling();
            }
            else
            {
                toggle.transform.SetSiblingIndex(sibling_index);
            }

            return toggle;
        }
		
        /// <summary>
        /// フォーマット
        /// </summary>
        /// <param name="sort_type">ソートタイプ</param>
        /// <param name="toggle_group">トグルグループ</param>
        public void Setup( EnumDefine.QUEST_RAID_LIST_SORT_TYPE sort_type, ToggleGroup toggle_group )
        {
            SortType = sort_type;

            // The name is "sort_toggle_" followed by the enum value as string.Format writes it.
            gameObject.name = string.Format("sort_toggle_{0}", SortType);
            // Joining the shared ToggleGroup lets Unity keep at most one toggle in the group on.
            ui_.extend_toggle.group = toggle_group;

            ui_.label_text.text = TextTablePeer.GetRaidListSortTypeText( sort_type );
        }
    }
}
