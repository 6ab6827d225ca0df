/*
 * Drives one login bonus cell: a title, a quantity, an item icon placed under a child path, and an
 * animator set by the claim condition.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class LoginBonusCell : MonoBehaviour
	{
		[SerializeField]
		Text title_;
		[SerializeField]
		Text quantity_;
		[SerializeField]
		Animator condition_anim_;

		CpItemIcon thumbnail_;

		void Awake()
		{
			// The icon is created in code and moved under the child path, keeping its local layout
			// because SetParent is called with false.
			thumbnail_ = CpItemIcon.Duplicate();
			transform.TryFind("lbc_btn/lbp_list_cell_icon", (t) =>
			{
				thumbnail_.RectTransform.SetParent(t, false);
			});
		}

		public void SetTitle(string title)
		{
			// A null or empty title hides the title's parent object instead of showing an empty
			// label.
			if (string.IsNullOrEmpty(title))
			{
				title_.transform.parent.gameObject.SetActive(false);
				return;
			}

			title_.text = title;
		}

		public void SetQuantity(long quantity)
		{
			// A zero or negative quantity hides the quantity's parent object.
			if (quantity <= 0)
			{
				quantity_.transform.parent.gameObject.SetActive(false);
				return;
			}

			quantity_.text = quantity.ToString();
		}

		public void SetSprite(int category, string sprite_path)
		{
			thumbnail_.SetItemImage((EnumDefine.ASSET_CATEGORY)category, sprite_path);
		}

		public void SetSprite(int category, int asset)
		{
			thumbnail_.SetItemImage((EnumDefine.ASSET_CATEGORY)category, asset);
		}

		public void SetCondition(int condition, bool past)
		{
			// Condition 1 fires "get" and 2 fires "got"; past is checked only for other values, so
			// condition 3 fires "past" when past is true and fires nothing when it is false.
			if (condition == 1)
			{
				condition_anim_.SetTrigger("get");
			}
			else if (condition == 2)
			{
				condition_anim_.SetTrigger("got");
			}
			else if (past)
			{
				condition_anim_.SetTrigger("past");
			}
		}
	}
}
