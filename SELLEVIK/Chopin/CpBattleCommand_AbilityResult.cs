/*
 * Defines the payload of an ability result and applies it to the target character. AddCommand
 * unpacks the bytes into SendData and queues it on the container. Run later formats a text summary
 * of every list, then copies the whole payload into the target's CpBattleAbilityResult and resets
 * that object's index. The AddHP, AddStatus and ClearStatus commands read the same
 * CpBattleAbilityResult from the actor, using Pop calls and its damage and ailment indices.
 */
using System;
using SELLEVIK.Chopin;


namespace SELLEVIK.Chopin
{
	/// <summary>
	/// アビリティ結果（サーバー->クライアント専用）
	/// 
	/// 計算結果から、エフェクトやダメージ、状態異常付与や回復などの
	/// 命令を行います。
	/// 命令先がすでに別キャラクターだった場合は無視します。
	/// </summary>
	public class CpBattleCommand_AbilityResult : CpBattleCommandContainer.CommandBase
	{
		/*
			受信データ
		*/
		public	class	RecieveData : CpBattleCommandContainer.CommandBase<SendData> {}

		/// <summary>
		/// Stored as an int in DamageInfo.hit_, so Miss is 0 and Hit is 1.
		/// </summary>
		public enum HitResult							// 回避
		{
			Miss = 0,
			Hit,
		}
		/// <summary>
		/// Starts at 1, so DamageInfo.critical_ defaults to Normal and Critical is 2.
		/// </summary>
		public enum CriticalType						// クリティカル
		{
			Normal = 1,
			Critical,
		}

		/*
			ダメージ情報
		*/
		public	class	DamageInfo
		{
			/// <summary>
			/// One damage entry; the target, element, index and colour fields stay -1 until filled
			/// from the payload.
			/// </summary>
			public	long				damage_				= 0;
			public	int					hit_				= 0;
			public	long				target_id_			= -1;
			public	int					critical_			= (int)CriticalType.Normal;
			public	int					element_			= -1;
			public	int					index_				= -1;
			public	int					fixed_color_type_	= -1;
		}

		/*
			ヘイト情報
		*/
		public	class	HateInfo
		{
			/// <summary>
			/// A hate change of value_ from one character ID to another.
			/// </summary>
			public	long				from_id_			= -1;
			public	long				to_id_				= -1;
			public	int					value_				= -1;
		}

		/*
			状態異常情報
		*/
		public	class	AilmentInfo
		{
			public	float				value_				= 0;
			public	long				target_id_			= -1;
			public	int					ailment_id_			= -1;
			public	int					index_				= -1;
			public	int					rem_type_			= -1;
		}

		/*
			状態異常付与情報
		*/
		public	class	RecieveAddAilmentInfo
		{
			/// <summary>
			/// One ailment-add entry. AddStatus sends group_id_ and ailment_id_ to Lua as StatusID
			/// and AilmentID, and uses time_ only in tutorials.
			/// </summary>
			public	int					hit_				= 0;
			public	long				target_id_			= -1;
			public	int					group_id_			= -1;
			public	int					ailment_id_			= -1;
			public	int					index_				= -1;
			public	float				time_				= -1;
		}

		/*
			エフェクト演出を出すキャラクター
		*/
		public class EffectTargetList
		{
			public int						category_;
			public int						index_;
			/// <summary>
			/// Character IDs that show the effect for this category and index.
			/// </summary>
			public long[]					target_list_;	
		}

		/*
			受信情報
		*/
		public	class	SendData
		{
			/// <summary>
			/// ID of the character whose CpBattleAbilityResult receives this payload.
			/// </summary>
			public long					target_id_			= -1;
			public int					asset_category_		= 0;
			public int					ability_id_			= -1;
			public int					attack_count_		= 0;
			public int					action_count_		= 0;
			public int					ability_level_		= 0;
			public DamageInfo[]			damage_list_;
			public RecieveAddAilmentInfo[]		add_ailment_list_;
			public AilmentInfo[]		rem_ailment_list_;
			public HateInfo[]			hate_list_;
			public EffectTargetList[]	effect_target_list_;
		}

		private	CpBattleLuaPartyContainer  party_;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CpBattleCommand_AbilityResult( CpBattleLuaSystem system ) : base( system )
		{
			party_ = system.PartyContainer;
		}

		/// <summary>
		/// 受信
		/// </summary>
		/// <param name="command">byte列</param>
		public override void AddCommand( byte[] command )
		{
			SendData data = CpPhotonServerRequest.ClassToUnPack<SendData>( command );

			RecieveData command_data  = new RecieveData();
			command_data.Data = data;
			command_data.SetID( TypeID );
			container_.AddCommand( command_data );
		}
	
	
		/// <summary>
		/// 実行
		/// </summary>
		/// <param name="data">受信データ</param>
		public override void Run( CpBattleCommandContainer.CommandData data )
		{
			RecieveData command_data = data as RecieveData;
			if( command_data == null ) 	{ return; }


			SendData recieve = command_data.Data;

			// Builds a summary with one line per damage, hate, added-ailment, removed-ailment and
			// effect-target entry. Every list must be present, even if empty, because each loop
			// reads its Length. The Target line has no newline, so the first damage line follows
			// it directly.
			string print = "CpBattleCommand_AbilityResult.SendData\n";
			print += "--------------------------------------------------\n";
			print += "Target:" + recieve.target_id_;
			for( int i = 0; i < recieve.damage_list_.Length; ++i )
			{
				// Example: critical 2, damage 150, element 1, hit 1, index 0 and target 42 give
				// C[2]D[150]E[1]H[1]I[0]T[42].
				print += string.Format( "C[{0}]D[{1}]E[{2}]H[{3}]I[{4}]T[{5}]\n", recieve.damage_list_[i].critical_, recieve.damage_list_[i].damage_, recieve.damage_list_[i].element_, recieve.damage_list_[i].hit_, recieve.damage_list_[i].index_, recieve.damage_list_[i].target_id_ );
			}

			for( int i = 0; i < recieve.hate_list_.Length; ++i )
			{
				print += string.Format( "F[{0}]T[{1}]V[{2}]\n", recieve.hate_list_[i].from_id_, recieve.hate_list_[i].to_id_, recieve.hate_list_[i].value_ );
			}

			for( int i = 0; i < recieve.add_ailment_list_.Length; ++i )
			{
				print += string.Format( "AddAilment ID{0}({4}) Target{1} Time{2} Hit{3}\n", recieve.add_ailment_list_[i].group_id_, recieve.add_ailment_list_[i].target_id_, recieve.add_ailment_list_[i].time_, recieve.add_ailment_list_[i].hit_, recieve.add_ailment_list_[i].ailment_id_ );
			}

			for( int i = 0; i < recieve.rem_ailment_list_.Length; ++i )
			{
				print += string.Format( "RemoveAilment ID{0} Target{1} RemoveType{2} Value{3}\n", recieve.rem_ailment_list_[i].ailment_id_, recieve.rem_ailment_list_[i].target_id_, recieve.rem_ailment_list_[i].rem_type_, recieve.rem_ailment_list_[i].value_ );
			}

			for( int i = 0; i < recieve.effect_target_list_.Length; ++i )
			{
				print += string.Format( "EffectTargetList Category{0} Index{1} ", recieve.effect_target_list_[i].category_, recieve.effect_target_list_[i].index_ );

				for( int z = 0; z < recieve.effect_target_list_[i].target_list_.Length; ++z )
				{
					print += string.Format( "[{0}]", recieve.effect_target_list_[i].target_list_[z] );
				}
				print += "\n";
			}


			CpBattleCharaAccessor target = party_.GetCharacterByID( recieve.target_id_, false );
			// A result for a character that is not found is dropped.
			if( target == null ) 	{ return; }
			CpBattleAbilityResult result = target.GetAbilityResult();
			result.CopyBySendData( recieve );
			result.ResetIndex();
		}
	}
}
