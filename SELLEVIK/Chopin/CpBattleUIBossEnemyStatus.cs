/*
 * Tracks whether the battle event enemy name has been handed out, and switches the header's field
 * info item between boss and field display. UseBattleEventEnemyName hands the name out once and
 * sets the flag. Enable shows the boss display only while that flag is set, and Disable restores
 * the field display and clears the flag.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class CpBattleUIBossEnemyStatus : MonoBehaviour
	{
		private CpHeader header_ = null;
		private CpFieldInfoItem field_info_item_ = null;
		private bool use_battle_event_enemy_name_ = false;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize(CpHeader header)
		{
			header_ = header;
			field_info_item_ = header.HeaderField.FieldInfoItem;
		}

		private void OnDestroy()
		{
			header_ = null;
			field_info_item_ = null;
		}

		public void Enable()
		{
			if (header_ == null)
			{
				return;
			}
			if (!use_battle_event_enemy_name_)
			{
				return;
			}
			
			if (field_info_item_ != null)
			{
				field_info_item_.SetBossEnemy();
			}
		}

		public void Disable(bool disable)
		{
			
			if (field_info_item_ != null)
			{
				field_info_item_.SetField();
			}

			ClearUseBattleEventEnemyName();
		}

		public void UseBattleEventEnemyName(out CpBattleEventEnemyName dst_battle_event_enemy_name)
		{
			// A second call before ClearUseBattleEventEnemyName or Disable yields null.
			if (use_battle_event_enemy_name_)
			{
				dst_battle_event_enemy_name = null;
				return;
			}
			if (field_info_item_ == null)
			{
				dst_battle_event_enemy_name = null;
				return;
			}
			dst_battle_event_enemy_name = field_info_item_.BattleEventEnemyName;
			use_battle_event_enemy_name_ = true;
		}

		public void ClearUseBattleEventEnemyName()
		{
			use_battle_event_enemy_name_ = false;
		}
	}
}
