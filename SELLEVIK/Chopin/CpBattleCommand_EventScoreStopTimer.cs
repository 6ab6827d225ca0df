/*
 * Stops the event score timer when the server says so. The command is applied inside AddCommand
 * rather than queued. It returns if the scene has no CpFieldInfoItem. Otherwise it sets the item's
 * milliseconds from SyncTime, records the time score and locks the stopwatch, in that order.
 */
using SELLEVIK.Chopin;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// イベントスコア停止指示（サーバー->クライアント専用）
	/// </summary>
	public class CpBattleCommand_EventScoreStopTimer : CpBattleCommandContainer.CommandBase
	{
		/*
			受信情報
		*/
		public	class	SendData
		{
			public long SyncTime;
		}
		/// <summary>
		/// A cache that GetFieldInfoItem fills on its first successful lookup.
		/// </summary>
		private CpFieldInfoItem								field_info_item_				= null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CpBattleCommand_EventScoreStopTimer( CpBattleLuaSystem system ) : base( system )
		{
		}

		/// <summary>
		/// 受信
		/// </summary>
		/// <param name="command">byte列</param>
		public override void AddCommand( byte[] command )
		{
			SendData data       = CpPhotonServerRequest.ClassToUnPack<SendData>( command );
			CpFieldInfoItem field_info_item = GetFieldInfoItem();
			if( field_info_item == null ) 					{ return; }
			UpdateBattleTime( data );
		}

		private	CpFieldInfoItem GetFieldInfoItem()
		{
			if( field_info_item_ != null ) { return field_info_item_; }
			field_info_item_ = GameObject.FindObjectOfType<CpFieldInfoItem>();
			return field_info_item_;
		}

		private	void	UpdateBattleTime( SendData data )
		{
			CpFieldInfoItem item = GetFieldInfoItem();
			item.SetupMilliSecond( data.SyncTime );
			item.SetTimeScore();
			item.StopWatchLock();
		}
	}
}
