/*
 * Shows one ability as a battle command button. SetUp binds the button to an ability, looks up its
 * child UI objects on first use and subscribes to the ability's TP and use-count events; a reused
 * button first unsubscribes from the ability it showed before. AbilityNameLabel keeps the name
 * text and the use-count text opposite each other, so each Change switches which one is visible.
 * SetEnable turns the mode into interactivity, icon tint and the lock icon. A click reports the
 * status data and ability index to the callback, and a long tap asks the battle scene to show
 * ability details.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Parent;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin{
public class AbilityNameLabel
{
	Text ability_name_ = null;
	public Text AbilityName{ set{ ability_name_ = value;}}
	Text ability_count_ = null;
	public Text AbilityCount{ set{ ability_count_ = value;}}

	/// <summary>
	/// With 2 uses of 3 this gives "2/3回".
	/// </summary>
	static readonly string kCountFormat = "{0}/{1}回";
	/// <summary>
	/// Changed only by SetCount: false when max is below 1, and then ChangeNameLabel does not
	/// switch labels.
	/// </summary>
	bool is_valid_ = false;
	public bool IsValid(){ return is_valid_;}
	/// <summary>
	/// Shows the name and hides the count, so the two texts start out opposite and each Change
	/// swaps which one is visible.
	/// </summary>
	public void Initialize(Text abname, Text abcount, int used, int max)
	{
		ability_name_ = abname;
		ability_count_ = abcount;
		SetCount(used,max);
		if(ability_name_ != null)
		{
			ability_name_.gameObject.SetActive(true);
		}
		if(ability_count_ != null)
		{
			ability_count_.gameObject.SetActive(false);
		}
	}

	public void SetCount(int used, int max)
	{
		is_valid_ = max >= 1;
		Color color = Color.white;	//MEMO !!!: ここで色を設定
		// The count turns red once uses reach the limit, e.g. 3/3.
		if( used >= max){
			color = Color.red;
		}
		if(ability_count_ != null){
			ability_count_.text = string.Format(kCountFormat, used,max);
			ability_count_.color = color;
		}
	}
	/// <summary>
	/// Each text is flipped on its own, so they alternate only while they started out opposite.
	/// </summary>
	public void Change(){
		if(ability_name_ != null){
			ability_name_.gameObject.SetActive(!ability_name_.gameObject.activeSelf);
		}
		if(ability_count_ != null){
			ability_count_.gameObject.SetActive(!ability_count_.gameObject.activeSelf);
		}
	}
}

public class CpBattleCommandBtn : MonoBehaviour {
	AbilityTable.AbilityData ability_ = null;
	AbilityStatusTable.AbilityStatusData ability_status_ = null;
	Action<AbilityStatusTable.AbilityStatusData, int> callback_ = null;
	Button _button = null;
	Text ability_name_text_ = null;
	Text use_tp_text_ = null;
	Text ability_use_count_text_ = null;
	Transform tp_text_ = null;
	Image ability_image_ = null;
	GameObject ability_lock_image_ = null;
	CpBattleUICommandControl.ButtonMode mode_;
	GameObject cursor_ui_ = null;
	CpBattleSceneFsm battle_scene_fsm_ = null;
	CpApplicationUIBase.LongTapHandler ability_detail_long_tap_handler_ = null;
	CpBattleLuaAbilityContainer.BattleLuaAbility bound_ability_ = null;

	/// <summary>
	/// Is -1 until SetUp has given the button its status data.
	/// </summary>
	public int StatusID{ get{ return (ability_status_ != null) ? ability_status_.AbilityStatusId : -1; } }
	
	int index_ = -1;
	public int Index{ get{ return index_; } }
    /// <summary>
    /// Child objects are looked up only while their cached field is null, so a reused button keeps
    /// them; ability data, sprite, name, TP and event subscriptions are refreshed on every call.
    /// </summary>
    public void SetUp(CpBattleLuaAbilityContainer.BattleLuaAbility btl_lua_ability, Action<AbilityStatusTable.AbilityStatusData, int> callback, Sprite sp, GameObject cursor,CpBattleSceneFsm battle_scene_fsm)
    {
        ability_status_ = btl_lua_ability.status_;
        ability_ = CpAbilityTableAccessor.GetAbilityInfoAtAbilityId(ability_status_.AbilityId);
        index_ = btl_lua_ability.index_;
        callback_ = callback;
		// Adding the listener only while the cached button is unset keeps repeated SetUp calls
		// from stacking OnClick handlers.
		if( _button == null)
		{
			_button = GetComponent<Button>();
			_button.onClick.AddListener( OnClick );
		}

        if (ability_name_text_ == null)
        {
            ability_name_text_ = transform.FindChild("abi_name_bg/txt_ability_name_var").GetComponent<Text>();
        }

		if( use_tp_text_ == null)
		{
			use_tp_text_ = transform.FindChild("TextTP").GetComponent<Text>();
		}
		if(ability_use_count_text_ == null)
		{
			// The use-count text may be missing; AbilityNameLabel skips a null text.
			var use_count_go = transform.FindChild("abi_name_bg/txt_ability_tx_var");
            if (use_count_go != null)
            {
                ability_use_count_text_ = use_count_go.GetComponent<Text>();
            }
		}
		if( tp_text_ == null)
		{
			tp_text_ = transform.FindChild("TextTP_tp");
		}

        if (ability_image_ == null)
        {
            ability_image_ = transform.FindChild("IconAbility").GetComponent<Image>();
        }
        // The sprite is set on every SetUp, so a reused button shows the current icon.
        ability_image_.sprite = sp;

		// The lock icon starts hidden the first time; after that only SetEnable shows or hides it.
		if( ability_lock_image_ == null)
		{
			ability_lock_image_ = transform.FindChild("IconLock").gameObject;
			ability_lock_image_.SetActive(false);
		}

        ability_name_text_.text = ability_.NameNewline;

		int use_tp = btl_lua_ability.GetUseTp();
		SetTp(use_tp);

		// One cursor copy per button, placed at the button's origin with unit scale and hidden
		// until CursorUIEnable shows it.
		if( cursor_ui_ == null)
		{
			cursor_ui_ = (GameObject)Instantiate( cursor);
			RectTransform tr = cursor_ui_.GetComponent<RectTransform>();
			if( tr != null)
			{
				tr.SetParent(transform);
			}
			cursor_ui_.transform.localPosition = Vector3.zero;
			cursor_ui_.transform.localScale = Vector3.one;
			cursor_ui_.SetActive(false);
		}

		// Detaches from the ability bound before, so that ability's later events no longer change
		// this button.
		if( bound_ability_ != null)
		{
			if( label_ != null)
			{
				bound_ability_.OnUseCountChanged -= label_.SetCount;
			}
			bound_ability_.OnUseTpChanged -= SetTp;
		}
		bound_ability_ = btl_lua_ability;
		if( label_ != null)
		{
			label_.Initialize(ability_name_text_, ability_use_count_text_, btl_lua_ability.used_, btl_lua_ability.max_);
			// These handlers are added on every SetUp; those of the ability shown before are
			// removed first.
			btl_lua_ability.OnUseCountChanged += label_.SetCount;
		}
		btl_lua_ability.OnUseTpChanged += SetTp;

		battle_scene_fsm_ = battle_scene_fsm;
		// A long-tap handler is added only once; each SetUp sets it again with a 0.5 second hold.
		if(ability_detail_long_tap_handler_ == null)
		{
			ability_detail_long_tap_handler_ = gameObject.AddComponent<CpApplicationUIBase.LongTapHandler>();
		}
		if(ability_detail_long_tap_handler_ != null)
		{
			ability_detail_long_tap_handler_.SetUp(OnLongTapAbility, 0.5f, false);
		}
    }

	void OnLongTapAbility(GameObject myself)
	{
		if(battle_scene_fsm_ != null)
		{
			battle_scene_fsm_.ShowAbilityDetailCall(ability_status_.AbilityStatusId);
		}
	}

    /// <summary>
    /// Reports the bound status data and the ability's index.
    /// </summary>
    public void OnClick()
    {
        callback_(ability_status_, index_);
    }

	public void SetTp(int tp)
	{
		// A cost of 0 or less hides both the number and its TP label.
		if( tp > 0)
		{
			use_tp_text_.text = tp.ToString();
			use_tp_text_.gameObject.SetActive(true);
			if( tp_text_ != null)
			{
				tp_text_.gameObject.SetActive(true);
			}
		}
		else
		{
			use_tp_text_.gameObject.SetActive(false);
			if( tp_text_ != null)
			{
				tp_text_.gameObject.SetActive(false);
			}
		}
	}

	public void SetUseCount(int used, int max)
	{
		if(label_ != null)
		{
			label_.SetCount(used, max);
		}
	}

	public Button Button  
	{ 
		get{
			if(_button == null)
			{
				_button = GetComponent<Button>();
			}
			return _button;
		}
	}

    public CpBattleUICommandControl.ButtonMode GetEnabel()
    {
        return mode_;
    }

	/// <summary>
	/// Only Active makes the button clickable and white; every other mode grays it. Seal shows the
	/// lock; any mode other than Active and Seal leaves the lock as it was.
	/// </summary>
	public void SetEnable( CpBattleUICommandControl.ButtonMode mode)
    {
        mode_ = mode;

		bool can_select = (mode_ == CpBattleUICommandControl.ButtonMode.Active);
		Button.interactable = can_select;
		if( can_select)
		{
			ability_image_.color = Color.white;	//MEMO : ボタンを有効化したときに白く変化
		}
		else
		{
			ability_image_.color = Color.gray;	//MEMO : ボタンを無効化したときに灰色に変化
		}

		if( mode_ == CpBattleUICommandControl.ButtonMode.Active)
		{
			ability_lock_image_.SetActive(false);
		}
		else if( mode_ == CpBattleUICommandControl.ButtonMode.Seal)
		{
			ability_lock_image_.SetActive(true);
		}
		else if( mode_ == CpBattleUICommandControl.ButtonMode.Neet)
		{
		}
    }

    public void CursorUIEnable( bool flg)
    {
        cursor_ui_.SetActive( flg);
    }

	/// <summary>
	/// Drops click listeners and event handlers so the ability's events no longer call into this
	/// destroyed button.
	/// </summary>
	void OnDestroy()
	{
		if( _button != null)
		{
			_button.onClick.RemoveAllListeners();
		}
		if( bound_ability_ != null)
		{
			if( label_ != null)
			{
				bound_ability_.OnUseCountChanged -= label_.SetCount;
			}
			bound_ability_.OnUseTpChanged -= SetTp;
			bound_ability_ = null;
		}
	}

	/// <summary>
	/// Created with the button and never reassigned.
	/// </summary>
	AbilityNameLabel label_ = new AbilityNameLabel();
	/// <summary>
	/// Called by the command bar at its switch interval; does nothing while the label has no valid
	/// use limit.
	/// </summary>
	public void ChangeNameLabel(){
		if( label_ == null)
		{
			return;
		}
		if(!label_.IsValid())
		{
			return;
		}
		label_.Change();
	}
}
}
