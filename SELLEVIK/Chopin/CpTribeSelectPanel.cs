/*
 * Fills a flick selector with one detail panel per tutorial character entry and reports which
 * entry is in view. Setup replaces any earlier pages, hands the new RectTransforms to the base
 * selector's content_rects, and wires the two arrow buttons to step the index by one. When the
 * base class reports an index change, OnChangeIndex turns it into the matching data entry and
 * passes it to OnChangePanel. The arrow callbacks only let the owner react to taps; the page
 * change itself is done here.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public class CpTribeSelectPanel : CpFlickSelector
	{
		[Header("■■■■■■ ここから ■■■■■■")]
		[Tooltip("Nextボタン")]
		[SerializeField]
		private CpTribeSelectPanelDetail detail_base_;
		[Tooltip("Backボタン")]
		[SerializeField]
		private Button arrow_l_var;
		[Tooltip("Nextボタン")]
		[SerializeField]
		private Button arrow_r_var;

		/// <summary>
		/// Kept so an index from the base selector can be mapped back to its data entry; index i of
		/// this list matches page i of content_rects.
		/// </summary>
		private List<TutorialCharaTable.TutorialCharaData> list_;

		public System.Action<TutorialCharaTable.TutorialCharaData> OnChangePanel;
		public System.Action OnTappedLeftArrow;
		public System.Action OnTappedRightArrow;


		void Start()
		{
		}


		public void Setup(List<TutorialCharaTable.TutorialCharaData> list)
		{
			// Destroys the pages of an earlier Setup call so that calling Setup again rebuilds the
			// carousel instead of adding to it.
			if(null != content_rects)
			{
				foreach (var rect in content_rects)
				{
					Destroy(rect.gameObject);
				}
			}



			list_ = list;

			List<RectTransform> new_content_rects = new List<RectTransform>();
			CpTribeSelectPanelDetail panel_original;
			foreach (var data in list_)
			{
				panel_original = Instantiate(detail_base_);

				panel_original.Setup(data);

				new_content_rects.Add(panel_original.GetComponent<RectTransform>());
			}

			


			// Pages are built in list order, so page i shows list_[i].
			this.content_rects = new_content_rects;

			Setup(false);



			// Listeners are cleared before being added, so repeated Setup calls leave exactly one
			// handler per button.
			arrow_l_var.onClick.RemoveAllListeners();
			arrow_r_var.onClick.RemoveAllListeners();

			arrow_l_var.onClick.AddListener(OnClickPrev);
			arrow_r_var.onClick.AddListener(OnClickNext);
		}

		protected override void OnChangeIndex(int index)
		{
			if (null != OnChangePanel)
			{
				OnChangePanel(list_[index]);
			}
		}
		private void OnClickPrev()
		{
			SetIndex(CurrentIndex - 1, 0.25f);

			if (null != OnTappedLeftArrow)
			{
				OnTappedLeftArrow();
			}
		}

		private void OnClickNext()
		{
			SetIndex(CurrentIndex + 1, 0.25f);

			if (null != OnTappedRightArrow)
			{
				OnTappedRightArrow();
			}
		}
	}
}
