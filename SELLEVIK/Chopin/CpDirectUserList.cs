/*
 * Exposes the tableview root and sort label of a direct user list panel to other code through
 * read-only properties.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpDirectUserList : MonoBehaviour
	{
		[SerializeField]
		private RectTransform trans_tableview_root_;
		[SerializeField]
		private Text text_sort_;

		public RectTransform TableViewRoot { get { return this.trans_tableview_root_; } }
		public Text TextSort { get { return this.text_sort_; } }
	}
}
