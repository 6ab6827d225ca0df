/*
 * Builds one job toggle under a parent from a prefab, in the same way as the faith type toggle,
 * but also keeps the owning UI so that SetUp can load the job's small thumbnail through the owner.
 * SetUp sets the object's name and label from the job data. When the load callback gets at least
 * one sprite, the first one becomes the icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class SortAndFilterJobToggle : MonoBehaviour
	{
		public JobTable.JobData JobData{ get; private set; }

		private CpApplicationUIBase owner_;

		private readonly UiComponents ui_ = new UiComponents();
		private static string kPrefabPath = "UI/Common/SortAndFilter/SortAndFilterJobToggle";
		private class UiComponents : ITransformToClassBinder
		{
			public Text name_text;
			public Image icon;
		}

		private void Awake()
		{
			UnityExtensionMethod.Bind( ui_, transform );
		}

		public static SortAndFilterJobToggle Create( CpApplicationUIBase owner, GameObject parent, int sibling_index = -1 )
		{
			var gb = Instantiate( Resources.Load<GameObject>( kPrefabPath ) );
			gb.transform.SetParent( parent.transform, false );

			var sort_and_filter = gb.GetComponent<SortAndFilterJobToggle>();
			if (sort_and_filter == null) sort_and_filter = gb.AddComponent<SortAndFilterJobToggle>();
			if( sibling_index < 0 ) sort_and_filter.transform.SetAsLastSibling();
			else sort_and_filter.transform.SetSiblingIndex( sibling_index );

			// SetUp calls through owner_, and only Create assigns it, so toggles are made through
			// Create.
			sort_and_filter.owner_ = owner;
			
			return sort_and_filter;
		}

		public void SetUp( JobTable.JobData job_data )
		{
			JobData = job_data;

			gameObject.name = string.Format( "job_toggle_{0}", JobData.JobId );

			ui_.name_text.text = JobData.JobName;

			// The icon is set inside the callback, not at this line. An empty sprite array leaves
			// the prefab's icon unchanged.
			owner_.LoadSprite( JobData.ThumbSmallPath, sprites =>
			{
				if( sprites.Length > 0 )
				{
					ui_.icon.sprite = sprites[0];
				}
			} );
		}
	}
}
