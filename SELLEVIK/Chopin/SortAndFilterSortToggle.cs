/*
 * A sort option toggle for the sort-and-filter UI. Create loads the prefab from Resources, parents
 * it without keeping world position, and places it at sibling_index or last. SetUp then stores the
 * sort type, names the object after it, joins the toggle group and sets the label from
 * TextTablePeer. Awake fills UiComponents through UnityExtensionMethod.Bind, then takes the
 * ExtendToggle on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin {
	public class SortAndFilterSortToggle : MonoBehaviour {
		private static string kPrefabPath = "UI/Common/SortAndFilter/SortAndFilterSortToggle";
		private readonly UiComponents ui_ = new UiComponents();

		public ExtendToggle ExtendToggle { get { return ui_.extend_toggle; } }
		public SortAndFilterInfo.SORT_TYPE SortType { get; private set; }

		private void Awake() {
			UnityExtensionMethod.Bind<UiComponents>(ui_, transform);
			gameObject.TryGetComponent<ExtendToggle>((ExtendToggle extend_toggle) => {
				ui_.extend_toggle = extend_toggle;
			});
		}

		public static SortAndFilterSortToggle Create(GameObject parent, int sibling_index = -1) {
			var go  = Instantiate(Resources.Load<GameObject>(kPrefabPath));
			go.transform.SetParent(parent.transform, false);
			var ret = go.GetComponent<SortAndFilterSortToggle>();
			// The component is added when the prefab lacks it.
			if (ret == null) ret = go.AddComponent<SortAndFilterSortToggle>();
			// The default of -1, or any negative index, appends the toggle as the last child.
			if (sibling_index < 0) {
				ret.transform.SetAsLastSibling();
			} else {
				ret.transform.SetSiblingIndex(sibling_index);
			}
			return ret;
		}

		public void SetUp(SortAndFilterInfo.SORT_TYPE sort_type, ToggleGroup toggle_group) {
			SortType = sort_type;

			gameObject.name = string.Format("sort_toggle_{0}", SortType);
			ui_.extend_toggle.group = toggle_group;

			ui_.name_text.text = TextTablePeer.GetSortTypeText(SortType);
		}

		private class UiComponents : ITransformToClassBinder {
			public Text name_text;
			public ExtendToggle extend_toggle;
		}
	}
}
