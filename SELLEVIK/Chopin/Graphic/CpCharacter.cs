/*
 * Drives a character's Animator by turning action kinds into trigger names. Awake fills the
 * action-to-trigger table and makes sure the GameObject has an Animator and an event receiver,
 * adding either one if it is missing. Action then fires a trigger, so a controller must be
 * assigned first through SetAnimatorController, which also adds or reinitialises the overrider.
 * SetParts only parents a model under this transform.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace SELLEVIK.Chopin.Graphic
{
	public abstract class CpCharacter : MonoBehaviour
	{
		/// <summary>
		/// A named alias for the action-to-trigger map; it adds no behaviour of its own.
		/// </summary>
		private class ActionTable : Dictionary<ActionType, string>
		{}

		public enum ActionType
		{
			UniqueAction,
			Attack,
			Damage,
			Move,

			Dead,
			Revive,

			Pleasure,
			Regret,
			Magic,
			Ability
		}
		
		/// <summary>
		/// Maps each action to its trigger name.
		/// </summary>
		ActionTable action_table_;

		Animator animator_;
		public Animator ActiveAnimator { get { return animator_; } }

		CpAnimationEventReciever anime_event_;
		public CpAnimationEventReciever AnimeEvent { get { return anime_event_; } }

		CpAnimationOverrider overrider_;
		public CpAnimationOverrider Overrider { get { return overrider_; } }

		/// <summary>
		/// Protected so that subclasses can chain to it; CpPlayerCharacter's Awake calls
		/// base.Awake() before it does its own setup.
		/// </summary>
		protected void Awake()
		{
			action_table_ = new ActionTable();

			action_table_[ActionType.Attack] = "Attack";
			action_table_[ActionType.Damage] = "Damage";
			action_table_[ActionType.Dead] = "Dead";
			action_table_[ActionType.Move] = "Move";
			action_table_[ActionType.Revive] = "Revive";
			// UniqueAction has an entry here, but Action never reads it, because unique actions
			// use the trigger the caller passes in.
			action_table_[ActionType.UniqueAction] = "Unique";

			action_table_[ActionType.Magic] = "Magic";
			action_table_[ActionType.Pleasure] = "Pleasure";
			action_table_[ActionType.Regret] = "Regret";
			action_table_[ActionType.Ability] = "Ability";

			animator_ = gameObject.GetComponent<Animator>();

			if( animator_ == null )
			{
				animator_ = gameObject.AddComponent<Animator>();
			}

			anime_event_ = gameObject.GetComponent<CpAnimationEventReciever>();

			if( anime_event_ == null )
			{
				anime_event_ = gameObject.AddComponent<CpAnimationEventReciever>();
			}
		}

		public void Action( ActionType action_type, string animation_trigger )
		{
			// Throws before any trigger is set when no controller is assigned.
			if( animator_.runtimeAnimatorController == null )
			{
				throw new Exception( "アニメーターコントローラが設定されていません" );
			}

			// Only UniqueAction uses animation_trigger; for every other type it is ignored. For
			// example, Action(Attack, null) fires "Attack".
			if( action_type == ActionType.UniqueAction )
			{
				if( string.IsNullOrEmpty( animation_trigger ) )
				{
					throw new ArgumentNullException( "animation_trigger" );
				}

				animator_.SetTrigger( animation_trigger );
			}
			else
			{
				// Every declared enum value is in the table, but a value cast from outside the
				// enum would throw KeyNotFoundException.
				animator_.SetTrigger( action_table_[action_type] );
			}
		}

		public virtual void SetAnimatorController( RuntimeAnimatorController controller )
		{
			if( controller == null )
			{
				throw new ArgumentNullException( "controller" );
			}

			animator_.runtimeAnimatorController = controller;

			// The first call adds the overrider component, and later calls reinitialise that same
			// instance instead of adding another.
			if( overrider_ == null )
			{
				overrider_ = gameObject.AddComponent<CpAnimationOverrider>();
			}
			else
			{
				overrider_.Initialize();
			}
		}

		public virtual void SetParts( CpModel model )
		{
			if( model == null )
			{
				throw new ArgumentNullException( "model" );
			}

			model.SetParent( transform );
		}
	}
}
