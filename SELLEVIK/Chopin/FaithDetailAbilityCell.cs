/*
 * Shows one faith ability: its name, its icon, a lock overlay when the ability is unavailable, and
 * a learning-condition line. Create instantiates the prefab from Resources under a parent at a
 * chosen sibling position. Awake creates OnSelectEvent and binds the UI, and Setup fills
 * everything in. A long press on the icon publishes the cell's FaithAbility through OnSelectEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin {

public class FaithDetailAbilityCell : MonoBehaviour
{
	private static string kPrefabPath = "UI/Faith/FaithDetailAbilityCell";
	
	#region UI操作用
	class Components:ITransformToClassBinder{
		public Text name_text;
		public CpItemIcon ability_icon;
		public Transform ability_icon_lock;
		public Text learn_condition_text;
	}
	readonly Components ui_ = new Components();
	#endregion

	public Subject<FaithInfo.FaithAbility> OnSelectEvent { get; private set; }
	public FaithInfo.FaithAbility FaithAbility { get; private set; }

	private void Awake ()
	{
		OnSelectEvent = new Subject<FaithInfo.FaithAbility> ();
		ui_.Bind (transform);
	}

	public static FaithDetailAbilityCell Create (GameObject parent, int sibling_index = -1)
	{
		GameObject go = GameObject.Instantiate (Resources.Load<GameObject> (kPrefabPath));
		go.transform.SetParent (parent.transform, false);

		FaithDetailAbilityCell cell = go.GetComponent<FaithDetailAbilityCell> ();
		if (cell == null) cell = go.AddComponent<FaithDetailAbilityCell> ();
		// A negative sibling_index, the default, places the cell after all its siblings.
		if (sibling_index < 0) {
			cell.transform.SetAsLastSibling ();
		} else {
			cell.transform.SetSiblingIndex (sibling_index);
		}

		return cell;
	}

	public void Setup (FaithInfo.FaithAbility faith_ability)
	{
		FaithAbility = faith_ability;

		ui_.name_text.text = FaithAbility.AbilityInfo.AbilityData.Name;

        ui_.ability_icon.SetItemImage(FaithAbility.AbilityInfo.AssetCategory, FaithAbility.AbilityInfo.AbilityData.ThumbPath, null);
		// The lambda reads FaithAbility at press time, so it reports whichever ability the latest
		// Setup stored.
		ui_.ability_icon.SetButtonAction (CpItemIcon.BUTTON_ACTION_TYPE.LONG_PRESS, _ => OnSelectEvent.OnNext (FaithAbility), null);

		ui_.ability_icon_lock.gameObject.SetActive(!FaithAbility.IsAvailable);

		// Only FAITH_LEVEL gets text, formatted with the ability's TargetNumber. Every other learn
		// type, listed or not, leaves the line empty.
		string condition = string.Empty;
		switch(FaithAbility.LearnType){
		case EnumDefine.FAITH_ABILITY_LEARN_TYPE.FAITH_LEVEL:
			condition = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.FAITH_LEARN_LEVEL),FaithAbility.FaithAbilityData.TargetNumber);
			break;
		case EnumDefine.FAITH_ABILITY_LEARN_TYPE.QUEST_CLEAR_COUNT:
		case EnumDefine.FAITH_ABILITY_LEARN_TYPE.ASSET_COUNT:
			// 未開示なので表示しない
			condition = string.Empty;
			break;
		}
		ui_.learn_condition_text.text = condition;
	}
}

}
