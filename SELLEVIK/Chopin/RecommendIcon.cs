/*
 * Shows one recommended gacha item as an animated icon. Awake creates an item icon under the
 * ItemIcon_locator child, wires its tap and long press to the public callbacks, and gives the
 * Animator a random speed. SetRecommendInfo sets the indices those callbacks report, and until it
 * is called, taps and long presses are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
public class RecommendIcon : MonoBehaviour
{
	private CpItemIcon item_icon_;
	private Animator   animator_;
	private int   icon_arry_index = -1;
	private int   recommend_info_id_;
	public System.Action<int, int, bool, bool> OnClick_;
	public System.Action<int> OnLongpress_;


	public enum ANIMATION
	{
		NONE,
		OPEN,
		CHANGE,
		CLOSE,
	}

	void Awake()
	{
		animator_ = GetComponent<Animator> ();
		// Each icon plays at a speed between 0.8 and 1.2, so several icons do not animate in step.
		animator_.speed = UnityEngine.Random.Range (0.8f, 1.2f);

		item_icon_ = CpItemIcon.Duplicate();
		var le = item_icon_.gameObject.AddComponent<LayoutElement>();
		le.preferredHeight = le.preferredWidth = 128;

		item_icon_.SetButtonAction(CpItemIcon.BUTTON_ACTION_TYPE.TAP , OnClick, this);
		item_icon_.SetButtonAction(CpItemIcon.BUTTON_ACTION_TYPE.LONG_PRESS , OnLongpress, this);


		Transform locator = transform.Find("ItemIcon_locator");
		item_icon_.RectTransform.SetParent(locator, false);

	}

	void OnEnable()
	{
		PlayAnimation(ANIMATION.OPEN);
	}

	/// <summary>
	/// アニメーション再生
	/// </summary>
	/// <param name="state">State.</param>
	public void PlayAnimation(ANIMATION state )
	{
		if (animator_ == null) return;

		switch(state)
		{
		// NONE plays nothing.
		case ANIMATION.OPEN:
			animator_.Play("open");
			break;
		case ANIMATION.CHANGE:
			animator_.Play("next");
			break;
		case ANIMATION.CLOSE:
			animator_.Play("close");
			break;
		}
	}

	public void SetRecommendInfo(int arry_id, int recommend_info_id, GachaRecommendInfo info)
	{
		icon_arry_index = arry_id;
		recommend_info_id_ = recommend_info_id;
		item_icon_.SetItemImage((EnumDefine.ASSET_CATEGORY)info.acid, info.aid);
	}

	public Transform GetItemIconTransform()
	{
		return item_icon_.transform;
	}

	private void OnClick(object ob)
	{
		// The click reports the array index and the info id, with the two flags fixed at true and
		// false.
		if (OnClick_ != null && icon_arry_index != -1)
			OnClick_(icon_arry_index, recommend_info_id_, true, false);
	}

	private void OnLongpress(object ob)
	{
		if (OnLongpress_ != null && icon_arry_index != -1)
			OnLongpress_(recommend_info_id_);
	}
	
}
}
