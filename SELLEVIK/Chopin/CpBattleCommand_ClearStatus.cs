/*
 * Reports an ailment-removal step. Send packs the actor ID, RemAilmentIndex and ActionCount, pops
 * the pending removal entries without using the returned value, and updates the effect target list
 * for RemoveEffectStatus. No Lua request is sent to the targets here.
 */
using SELLEVIK.Chopin;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 状態異常クリア（サーバー->クライアント専用）
	/// 
	/// 計算結果から、エフェクトやダメージ、状態異常付与や回復などの
	/// 命令を行います。
	/// 命令先がすでに別キャラクターだった場合は無視します。
	/// </summary>
	public class CpBattleCommand_ClearStatus : CpBattleCommandContainer.CommandBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CpBattleCommand_ClearStatus( CpBattleLuaSystem system ) : base( system )
		{
		}

		/// <summary>
		/// 送信
		/// </summary>
		/// <parma name="actor">アビリティ発動者</param>
		public void	Send( CpBattleCharaAccessor actor )
		{
			int new_index = 0;
			CpBattleAbilityResult result = actor.GetAbilityResult();
			CpBattleCommand_AbilityRequest.SendData request  = new CpBattleCommand_AbilityRequest.SendData();
			request.actor_id_ = actor.GetID();
			request.index_ = result.RemAilmentIndex;
			request.action_count_ = result.ActionCount;
			container_.SendBattleCommand( TypeID, CpPhotonServerRequest.ClassToPack<CpBattleCommand_AbilityRequest.SendData>( request ) );

			result.PopRemAilmentRequest();
			// Read after the pop, so it reflects whatever index the pop leaves.
			new_index = result.RemAilmentIndex;
			result.UpdateEffectTargetList(
				(int)CpItemEffectControl.CategoryType.RemoveEffectStatus,
				new_index
				);
		}
	}
}
