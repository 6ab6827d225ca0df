/*
 * Wraps a battle character frame and adds the pieces a character needs on the battle field. These
 * are a model controller, an ability container, a TP source, a network id, clan info and two
 * events. SetModel passes the model to the controller and registers OnMoveFinishCallBack, so
 * move-tween completions come back out through OnMoveFinish with their event id. SetHateSystem
 * subscribes OnChangeHateTarget, which passes target changes on through OnHateMarkChange. Most of
 * the overrides hand straight through to the base frame.
 */
using System;

using UnityEngine;

using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	[CpLuaClass]
	public class CpBattleCharaAccessor : CpBattleCharaFrame
	{
		public event Action<CpBattleCharaAccessor, long> OnHateMarkChange;

		public event Action<CpUserTp> OnUpdateTp;

		[CpLuaIgnoreBind]
		public float AddATB
		{
			get { return add_atb_; }
			set { add_atb_ = value; }
		}

		[CpLuaIgnoreBind]
		public CpBattleSystemEffect SystemEffect
		{
			get { return system_effect_; }
			set { system_effect_ = value; }
		}

		private CpBattleCharaModelControl model_ = new CpBattleCharaModelControl();

		private CpBattleLuaAbilityContainer ability_container_ = new CpBattleLuaAbilityContainer();
		/// <summary>
		/// Stays null until SetUserTp is called; until then GetCurrentTp reports 0 and SetCurrentTp
		/// does nothing.
		/// </summary>
		private CpUserTp user_tp_ = null;

		private CpBattleSystemEffect system_effect_ = null;

		/// <summary>
		/// Holds -1 until SetPhotonID assigns a real id.
		/// </summary>
		private int photon_id_ = -1;

		/// <summary>
		/// Starts as an empty instance, so GenerateTotalPowerArgument has something to import even
		/// if SetClan was never called.
		/// </summary>
		private CpGroupInfo clan_ = new CpGroupInfo();

		public void SetModel(Graphic.CpCharacter model)
		{
			model_.SetModel(model);
			// Any move tween that finishes on the model reports its event id here, and that id is
			// passed on to whatever SetMoveFinishCallBack installed.
			model_.SetTweenEvent(OnMoveFinishCallBack);
		}

		[CpLuaIgnoreBind]
		public CpBattleCharaModelControl GetModelControl()
		{
			return model_;
		}

		[CpLuaIgnoreBind]
		public void SetClan(CpGroupInfo clan)
		{
			clan_ = clan;
		}

		[CpLuaIgnoreBind]
		public CpBattleUserName.TotalCombatPower.Argument GenerateTotalPowerArgument()
		{
			CpBattleUserName.TotalCombatPower.Argument arg = new CpBattleUserName.TotalCombatPower.Argument();
			arg.Import(clan_);
			return arg;
		}


		public override void SetHateSystem(CpBattleHateSystem hate)
		{
			hate_system_ = hate;
			// A null hate system is stored without subscribing, so no hate-mark events fire for
			// this character.
			if (hate_system_ != null)
			{
				hate_system_.OnChangeTarget += OnChangeHateTarget;
			}
		}

		public override void SetID(long id)
		{
			base.SetID(id);
		}

		public override long GetID()
		{
			return base.GetID();
		}

		public void SetPhotonID(int id)
		{
			photon_id_ = id;
		}

		public int GetPhotonID()
		{
			return photon_id_;
		}

		public override void SetParameter(CpBattleCharaCurrentParameter param)
		{
			base.SetParameter(param);
		}

		public override CpBattleCharaCurrentParameter GetParameter()
		{
			return base.GetParameter();
		}

		public override void SetStatus(CpBattleCharaStatus status)
		{
			base.SetStatus(status);
		}

		public override CpBattleCharaStatus GetStatus()
		{
			return base.GetStatus();
		}

		public override CpBattleHateSystem GetHateSystem()
		{
			return base.GetHateSystem();
		}

		public override void SetAI(CpBattleLuaAI ai)
		{
			base.SetAI(ai);
		}

		public override CpBattleLuaAI GetAI()
		{
			return base.GetAI();
		}

		public override int GetAttackCount()
		{
			return base.GetAttackCount();
		}

		public override int GetDamageBlockCount()
		{
			return base.GetDamageBlockCount();
		}

		public override int GetAddAilmentBlockCount()
		{
			return base.GetAddAilmentBlockCount();
		}

		public override int GetClearAilmentBlockCount()
		{
			return base.GetClearAilmentBlockCount();
		}


		[CpLuaIgnoreBind]
		public CpBattleLuaAbilityContainer GetAbilityContainer()
		{
			return ability_container_;
		}

		public override void AddRequest(CpBattleLuaRequest request)
		{
			base.AddRequest(request);
		}

		public override CpBattleLuaRequest PopRequest()
		{
			return base.PopRequest();
		}

		/// <summary>
		/// The actor id is dropped; listeners receive this accessor and the new target id only.
		/// </summary>
		void OnChangeHateTarget(long actorid, long targetid)
		{
			if (OnHateMarkChange != null)
			{
				OnHateMarkChange(this, targetid);
			}
		}

		[CpLuaIgnoreBind]
		public void OnMoveFinishCallBack(int id)
		{
			if (OnMoveFinish != null)
			{
				OnMoveFinish(this, id);
			}
		}

		[CpLuaIgnoreBind]
		public void SetMoveFinishCallBack(Action<CpBattleCharaAccessor, int> callback)
		{
			// Plain assignment, so a new callback replaces the previous one instead of adding to
			// it.
			OnMoveFinish = callback;
		}

		private Action<CpBattleCharaAccessor, int> OnMoveFinish;

		private float add_atb_;

		public double GetCurrentTp()
		{
			if (user_tp_ == null)
			{
				return 0;
			}

			return user_tp_.Current;
		}

		public void SetCurrentTp(double Tp)
		{
			if (user_tp_ == null)
			{
				return;
			}
			bool is_Update;
			// The double is cast to int, which truncates toward zero, so 12.9 becomes 12.
			// Listeners hear about the change only when UpdateCurrent returns true.
			is_Update = user_tp_.UpdateCurrent((int)Tp);

			if ((is_Update == true) && (OnUpdateTp != null))
			{
				OnUpdateTp(user_tp_);
			}
		}

		[CpLuaIgnoreBind]
		public void SetUserTp(CpUserTp user)
		{
			user_tp_ = user;
		}

		[CpLuaIgnoreBind]
		public long GetTotalPower()
		{
			// Each link from current parameter to base parameter to personal data may be missing,
			// and a gap at any point yields a total power of 0.
			if (current_parameter_ == null)
			{
				return 0;
			}

			CpBattleCharaParameter param;
			param = current_parameter_.GetBaseParameter();

			if (param == null)
			{
				return 0;
			}

			CpBattleCharaParameter.PERSONAL_DATA p;
			p = param.PersonalData;

			if (p == null)
			{
				return 0;
			}

			return (p.GetTotalPower());
		}

	}
}
