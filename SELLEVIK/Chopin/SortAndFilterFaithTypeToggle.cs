/*
 * Builds one faith-type toggle under a parent by instantiating a prefab from Resources and binding
 * its child Text in Awake. SetUp then stores the faith type data, renames the object with its id
 * and shows its name. SetUp writes through the bound text field, so it is called after Create.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class SortAndFilterFaithTypeToggle : MonoBehaviour
	{
		public FaithTypeTable.FaithTypeData FaithTypeData { get; private set; }

		private readonly UiComponents ui_ = new UiComponents();
		private static string kPrefabPath = "UI/Common/SortAndFilter/SortAndFilterFaithTypeToggle";
		private class UiComponents : ITransformToClassBinder
		{
			public Text name_text;
		}

		void Awake()
		{
			UnityExtensionMethod.Bind( ui_, transform );
		}

		public static SortAndFilterFaithTypeToggle Create( GameObject parent, int sibling_index = -1 )
		{
			var gb = Instantiate( Resources.Load<GameObject>( kPrefabPath ) );
			// Passing false keeps the prefab's local layout under the new parent rather than its
			// world position.
			gb.transform.SetParent( parent.transform, false );

			var sort_and_filter = gb.GetComponent<SortAndFilterFaithTypeToggle>();
			if (sort_and_filter == null) sort_and_filter = gb.AddComponent<SortAndFilterFaithTypeToggle>();
			// A negative sibling_index, such as the default -1, places the toggle last; any other
			// value is used as its index among siblings.
			if( sibling_index < 0 ) sort_and_filter.transform.SetAsLastSibling();
			else sort_and_filter.transform.SetSiblingIndex( sibling_index );

			return sort_and_filter;
		}

		public void SetUp( FaithTypeTable.FaithTypeData faith_type_data )
		{
			FaithTypeData = faith_type_data;

			gameObject.name = string.Format( "faith_type_toggle_{0}", FaithTypeData.FaithTypeId );

			ui_.name_text.text = FaithTypeData.Name;
		}
	}
}
