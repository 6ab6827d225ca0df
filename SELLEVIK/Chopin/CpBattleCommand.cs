/*
 * Builds the battle command bar: SetUp turns an array of abilities into a row of ability buttons,
 * reusing the buttons it made earlier and cloning the hidden template only when more are needed.
 * Each button gets its icon, TP cost and a mode, and its clicks go through OnClickIcon to the
 * callback given to SetUp. UpdateCommandState, SetTp and SetUseCount later change buttons found by
 * list position, status id or ability index. The other methods read the button list that SetUp
 * creates. Update makes every button switch between ability name and use count at a fixed
 * interval.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin{
public class CpBattleCommand : CpBattleUIBase
{
	/// <summary>
	/// Seconds since the labels last switched; Update adds frame time and sets it back to 0 at each
	/// switch.
	/// </summary>
	float timer_ = 0;

    [Tooltip("アビリティアイコンのコンテナGameObjectを指定")]
    [SerializeField]
    GameObject ability_icon_container;

    [Tooltip("アビリティアイコンの基になるGameObjectを指定")]
    [SerializeField]
    GameObject ability_icon_base;

    [SerializeField]
    [Tooltip("アイコンの幅を指定")]
    float icon_width_;

	[Tooltip("使用回数とアビリティ名を切り替える間隔を秒で指定")]
	[SerializeField]
	float kChangeInterval = 3.0f;

	[SerializeField]
	GameObject icon_cursor_;

	[Tooltip("バトルシステムメッセージオブジェクトを指定")]
	[SerializeField]
	CpBattleSystemMessage battle_system_message_ = null;
	public CpBattleSystemMessage BattleSystemMessage {set{battle_system_message_ = value;}}

    CpBattleLuaAbilityContainer.BattleLuaAbility[] abilities_;

    /// <summary>
    /// Pool of buttons kept across SetUp calls; buttons are hidden but never removed, so the list
    /// only grows.
    /// </summary>
    List<CpBattleCommandBtn> button_list = null;

    CpBattleCharaAccessor parameter_ = null;

    /// <summary>
    /// Set by SetUp and cleared by Reset; OnClickIcon does nothing while it is null.
    /// </summary>
    Action<AbilityStatusTable.AbilityStatusData, int> callback_ = null;

    void Awake()
    {
    }
    /// <summary>
    /// Drops the accessor and the click callback but leaves the pooled buttons and their state.
    /// </summary>
    public override void Reset()
    {
        parameter_ = null;
        callback_ = null;
    }

    /// <summary>
    /// Returns null for an index outside the pool instead of throwing.
    /// </summary>
    public CpBattleCommandBtn GetBtn(int index)
    {
        if (button_list.Count > index && index >= 0)
        {
            return button_list[index];
        }
        return null;
    }

	/// <summary>
	/// Modes are applied by list position; extra entries are ignored, and buttons past the end of
	/// the list keep their current mode.
	/// </summary>
	public void UpdateCommandState(List<CpBattleUICommandControl.ButtonMode> enable_list)
	{
		CpBattleUICommandControl.ButtonMode enable = CpBattleUICommandControl.ButtonMode.Active;
		for(int index = 0; index< enable_list.Count; index++){
			enable = enable_list[index];
			if( button_list.Count <= index){
				break;
			}
			button_list[index].SetEnable(enable);
		}
	}

    public void SetUp(CpBattleCharaAccessor accessor, CpBattleLuaAbilityContainer.BattleLuaAbility[] abilities, Action<AbilityStatusTable.AbilityStatusData, int> callback)
    {
        parameter_ = accessor;
        callback_ = callback;

        ability_icon_base.SetActive(false);

        // Instantiate copies components, so adding the button component to the template once gives
        // it to every clone.
        if (ability_icon_base.GetComponent<CpBattleCommandBtn>() == null)
        {
            ability_icon_base.AddComponent<CpBattleCommandBtn>();
        }

        if (button_list == null)
        {
            button_list = new List<CpBattleCommandBtn>();
        }

		CpBattleSceneFsm fsm = FindObjectOfType<CpBattleSceneFsm>();

		// All pooled buttons are hidden first, so buttons beyond the new ability count stay
		// hidden.
		foreach( CpBattleCommandBtn btn in button_list)
		{
			btn.gameObject.SetActive(false);
		}

        abilities_ = abilities;

        int button_index = 0;
        float total_width = 0;

        GameObject go;
        CpBattleCommandBtn btn_;
        Vector2 v;
        RectTransform rtf;

        Sprite ab_sprite = null;

        foreach (CpBattleLuaAbilityContainer.BattleLuaAbility ablity in abilities_)
        {
            if (button_list.Count > button_index)
            {
                btn_ = button_list[button_index];
            }
            else
            {
                go = (GameObject)Instantiate(ability_icon_base);
                rtf = go.GetComponent<RectTransform>();
                rtf.SetParent(ability_icon_container.transform, false);
                v = rtf.anchoredPosition;
                // Places the clone at the center of its slot: with an icon width of 100, index 2
                // gets x = 200 + 50 = 250. Reused buttons keep the position set when they were
                // created.
                v.x = button_index * icon_width_ + icon_width_ / 2;
                rtf.anchoredPosition = v;
                btn_ = go.GetComponent<CpBattleCommandBtn>();
                button_list.Add(btn_);

            }

            // The container becomes one icon width per ability, e.g. 3 abilities at width 100 give
            // 300.
            total_width += icon_width_;

            btn_.gameObject.SetActive(true);
            ab_sprite = Parent.SpriteManager.GetAbilityIconSprite(ablity.status_.ability_status_id_);
			btn_.SetUp(ablity, OnClickIcon, ab_sprite, icon_cursor_, fsm);

			// An ability whose TP cost is above the character's current TP is shown in NeedTp
			// mode.
			if(parameter_.GetCurrentTp() < parameter_.GetUseTp(ablity.GetStatus().ability_status_id_))
			{
				btn_.SetEnable( CpBattleUICommandControl.ButtonMode.NeedTp);
			}
			else
			{
				btn_.SetEnable( CpBattleUICommandControl.ButtonMode.Active);
			}

            button_index++;
        }

        Vector2 size = ability_icon_container.GetComponent<RectTransform>().sizeDelta;
        size.x = total_width;
        ability_icon_container.GetComponent<RectTransform>().sizeDelta = size;
    }


    public override void Open()
    {
		base.gameObject.SetActive(true);
    }

    public override void Close()
    {
		base.gameObject.SetActive(false);
		if( battle_system_message_ != null)
		{
			battle_system_message_.HideMessage();
		}
    }

    public void OnClickIcon( AbilityStatusTable.AbilityStatusData selected_,int index)
    {
        if (callback_ != null)
        {
            callback_(selected_, index);
        }
    }

	/// <summary>
	/// Matches by ability status id, so every button with that id is updated.
	/// </summary>
	public void SetTp(int ability_status_id, int tp)
	{
		foreach(CpBattleCommandBtn btn in button_list)
		{
			if( btn.StatusID == ability_status_id)
				btn.SetTp(tp);
		}
	}
	/// <summary>
	/// Matches the ability's own index from its data, not the button's position in the list.
	/// </summary>
	public void SetUseCount(int index, int used, int max)
	{
		foreach( CpBattleCommandBtn btn in button_list)
		{
			if(btn.Index != index)
				continue;
			btn.SetUseCount(used,max);
		}
	}

	/// <summary>
	/// With an interval of 3, frame times add up until the total reaches 3 s, then every button
	/// switches label and the timer restarts.
	/// </summary>
	public void Update()
	{
		timer_ += Time.deltaTime;
		if(timer_ < kChangeInterval)
		{
			return;
		}
		timer_ = 0;
		foreach( var btn in button_list)
		{
			if( btn == null)continue;
			btn.ChangeNameLabel();
		}
	}

    /// <summary>
    /// バトルシステムメッセージを表示する。
    /// </summary>
    /// <param name="text">表示するテキスト。</param>
    /// <param name="display_time_second">表示時間（秒）</param>
	public void ShowBattleSystemMessage(string text, float display_time_second)
    {
		// Does nothing when no message object is set.
		if(battle_system_message_ == null)
		{
			return;
		}
		battle_system_message_.ShowMessage(text, display_time_second);
    }
}
}
