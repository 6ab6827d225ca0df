/*
 * Binds one ability to a character for battle: SetUp registers or updates the ability in the
 * character's ability container and fetches the executer list for the ability ID from the scene's
 * BattleActionContainer. StartAbility then starts at the first executer and enables the component,
 * and FinishAction queues a "FinishAction" request with the ability ID, action count and slot
 * index and disables it again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace SELLEVIK.Chopin {
public class CpBattleActionLuaObject : ActionLuaObject
{
	private int action_count_;
	/// <summary>
	/// A value of -1 means not yet registered; the first SetUp stores the slot returned by
	/// AddAbility, and later calls edit that slot instead of adding a new one.
	/// </summary>
	private int slot_index_ = -1;

	public int AbilityID
	{
		get { return primary_id_; }
	}

	public double UseTp
	{
		get;
		set;
	}

	public double CastTime
	{
		get;
		private set;
	}

	public int SlotIndex {
		get {
			return slot_index_;
		}
	}

	public bool SetUp(AbilityTable.AbilityData ability, CpBattleLuaSystem system, CpBattleCharaAccessor chara, double usetp, double cast_time)
	{
		var edit_mode = (slot_index_ >= 0);

		UseTp = usetp;
		CastTime = cast_time;
		SetCharacter(chara);
		var container = chara.GetAbilityContainer();

		party_ = system.PartyContainer;
		primary_id_ = ability.AbilityId;
        enabled = false;

		CpBattleLuaAbilityContainer.BattleLuaAbility ara = null;
		if (!edit_mode)
		{
			ara = new CpBattleLuaAbilityContainer.BattleLuaAbility();
		}
		else
		{
			ara = container.GetAbilityByIndex(slot_index_);
		}

		ara.data_ = ability;
		var owned = chara.GetParameter().GetBaseParameter().AbilityIDList.Find(x => x.AbilityID == ability.AbilityId);
		// The level comes from the character's owned-ability entry with the same ID, or 1 if there
		// is no such entry.
		ara.level_ = owned != null ? owned.AbilityLevel : 1;

		ara.lua_function_ = this;
		ara.recast_rate_ = 0;

		if (!edit_mode)
		{
			slot_index_ = container.AddAbility(ara);
		}

		container_ = FindObjectOfType<BattleActionContainer>();
		action_list_ = container_.GetExecuter(primary_id_);
		args_.SetActor(character_);
		args_.SetCommandContainer(system.CommandContainer);

		return true;
	}

	private void OnDestroy()
	{
		character_ = null;
		for (int i = 0; i < targets_.Length; ++i)
		{
			targets_[i] = null;
		}
		targets_ = null;
	}

	public new bool StartAbility(int action_count)
	{
		if (IsActive)
		{
			return false;
		}

		if (character_ == null)
		{
			return false;
		}

		action_count_ = action_count;

		UpdateTarget();
		exec_index_ = 0;
		if (action_list_ != null && action_list_.Count > 0)
		{
			current_ = action_list_[0];
			current_.Init();
		}
		else
		{
			// An empty or missing executer list falls back to the shared default executer.
			current_ = BattleActionGenerator.DefaultExecuter;
		}
        enabled = true;
		return true;
	}

	protected override void FinishAction()
	{
		var request = new CpBattleLuaRequest();
		request.SetSignal("FinishAction");
		request.AddParam("AbilityID", primary_id_);
		request.AddParam("ActionCount", action_count_);
		request.AddParam("SlotIndex", slot_index_);
		character_.AddRequest(request);
		current_ = null;
        enabled = false;
	}

	public List<CpBattleResourcePath> GetResourcePath()
	{
		return container_.GetResource(primary_id_);
	}

	public string GetAbilityMotion()
	{
		var path = GetResourcePath();
		var index = path.Find((x) => { return x.resource_type_ == CpBattleResourcePath.ResourceType.ANIMATIONCLIP; });
		if (index == null)
		{
			return string.Empty;
		}
		var p = index.path_;
		// The last path segment is returned, so "Anime/Chara/attack01" gives "attack01"; a path
		// without '/' is returned whole.
		var r = p.Split('/');
		var length = r.Length;
		return r[length - 1];
	}
}
}
