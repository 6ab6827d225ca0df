using System.Collections.Generic;
using SELLEVIK.Chopin.Script;


namespace SELLEVIK.Chopin
{
	/// <summary>
	/// キャラフレーム
	/// </summary>
	[CpLuaClass]
	public class CpBattleCharaFrame
	{
		/// <summary>
		/// IDをセット
		/// </summary>
		public virtual void SetID(long id)
		{
			chara_id_ = id;
		}
		
		/// <summary>
		///  IDを取得
		/// </summary>
		public virtual long GetID()
		{
			return chara_id_;
		}
		
		/// <summary>
		///  パラメータをセット
		/// </summary>
		public virtual void SetParameter(CpBattleCharaCurrentParameter param)
		{
			current_parameter_ = param;
		}

		/// <summary>
		///  パラメータを取得
		/// </summary>
		public virtual CpBattleCharaCurrentParameter GetParameter()
		{
			return current_parameter_;
		}
		
		/// <summary>
		///  ステータスセット
		/// </summary>
		[CpLuaIgnoreBind]
		public virtual void SetStatus(CpBattleCharaStatus status)
		{
			status_ = status;
		}


		/** ステータス取得 */
		[CpLuaIgnoreBind]
		public virtual CpBattleCharaStatus GetStatus()
		{
			return status_ ;
		}

		/// <summary>
		///  敵愾心システムセット
		/// </summary>
		public virtual void SetHateSystem(CpBattleHateSystem hate)
		{
			hate_system_ = hate;
		}
		
		/// <summary>
		///  敵愾心システム取得
		/// </summary>
		public virtual CpBattleHateSystem GetHateSystem()
		{
			return hate_system_;
		}
		
		/// <summary>
		///  AIパラメータをセット
		/// </summary>
		[CpLuaIgnoreBind]
		public virtual void SetAI(CpBattleLuaAI ai)
		{
			ai_ = ai;
		}

		/// <summary>
		///  AIパラメータを取得
		/// </summary>
		[CpLuaIgnoreBind]
		public virtual CpBattleLuaAI GetAI()
		{
			return ai_;
		}

		/** リクエストカウントを取得 */
		public int GetRequestCount()
		{
			return request_count_;
		}

		/** リクエストカウントを更新 */
		public bool UpdateRequestCount(int count)
		{
			// １回でも実行していないならtrue
			if(request_count_ >= count)
				return false;

			request_count_ = count;
			return true;
		}

		/** リクエストカウントを加算 */
		public void AddRequestCount()
		{
			++request_count_;
		}

		/// <summary>
		///  リクエストを追加
		/// </summary>
		public virtual void AddRequest(CpBattleLuaRequest request)
		{
			request_list_.Enqueue(request);
		}
		
		/// <summary>
		///  リクエストを取り出してリストから消す
		/// </summary>
		public virtual CpBattleLuaRequest PopRequest()
		{
			// An empty queue gives null rather than throwing, so callers can poll until null.
			if(request_list_.Count == 0)
				return null;

			return request_list_.Dequeue();
		}
		
		/// <summary>
		///  リクエストを全てクリア
		/// </summary>
		public void ClearRequest()
		{
			request_list_.Clear();
		}

		/// <summary>
		///  リクエストを取得
		/// </summary>
		[CpLuaIgnoreBind]
		public Queue<CpBattleLuaRequest> GetRequeset()
		{
			// Returns the live queue, so changes by the caller affect this frame's pending
			// requests.
			return request_list_;
		}
		
		/// <summary>
		///  アビリティリザルトを取得
		/// </summary>
		public CpBattleAbilityResult GetAbilityResult()
		{
			return ability_result_;
		}
		
		/// <summary>
		/// 攻撃回数を取得
		/// </summary>
		public virtual int GetAttackCount()
		{
			// Values come from the last CopyBySendData on this frame's result; before that they
			// are 0.
			return ability_result_.AttackCount;
		}
		
		/// <summary>
		///  技のブロック数を取得
		/// </summary>
		public virtual int GetDamageBlockCount()
		{
			return ability_result_.DamageBlockCount;
		}
		
		/// <summary>
		///  技のブロック数を取得
		/// </summary>
		public virtual int GetAddAilmentBlockCount()
		{
			return ability_result_.AddAilmentBlockCount;
		}

		/// <summary>
		///  技のブロック数を取得
		/// </summary>
		public virtual int GetClearAilmentBlockCount()
		{
			return ability_result_.RemoveAilmentBlockCount;
		}
		
		/// <summary>
		///  1のみエネミー用技情報を追加
		/// </summary>
		public void AddUseTpInfo(int abilityid, double usetp)
		{
			// Overwrites any existing value, so the last call for an ability wins.
			if(!use_tp_list_.ContainsKey(abilityid))
				use_tp_list_.Add(abilityid,0.0);

			use_tp_list_[abilityid] = usetp;
		}
		
		/// <summary>
		///  1のみエネミー用技情報を取得
		/// </summary>
		public double GetUseTp(int abilityid)
		{
			// An unregistered ability reads as costing 0.
			if(!use_tp_list_.ContainsKey(abilityid))
				return 0.0;

			return use_tp_list_[abilityid];
		}
		
		/// <summary>
		///  1のみエネミー用技情報をセット
		/// </summary>
		public void SetUseTp(int ability_id, int use_tp)
		{
			// Only updates abilities already added with AddUseTpInfo; unknown IDs are ignored.
			if(!use_tp_list_.ContainsKey(ability_id))
				return;

			use_tp_list_[ability_id] = use_tp;
		}
		
		/// <summary>
		///  バトルID
		/// </summary>
		protected long chara_id_ = -1;
		/// <summary>
		///  パラメータ
		/// </summary>
		protected CpBattleCharaCurrentParameter current_parameter_;
		/// <summary>
		///  ステータス
		/// </summary>
		protected CpBattleCharaStatus status_;
		/// <summary>
		///  敵愾心システム
		/// </summary>
		protected CpBattleHateSystem hate_system_;
		/// <summary>
		///  AIによる実行キュー
		/// </summary>
		protected Queue<CpBattleLuaRequest> request_list_ = new Queue<CpBattleLuaRequest>();
		/// <summary>
		///  AIセットするパラメータ
		/// </summary>
		protected CpBattleLuaAI ai_ = null;
		/// <summary>
		///  リクエストカウント
		/// </summary>
		protected int request_count_ = 0;
		/// <summary>
		///  アビリティリザルト
		/// </summary>
		protected CpBattleAbilityResult ability_result_ = new CpBattleAbilityResult();
		/// <summary>
		///  TP消費量：1のみエネミーがAI判定をする時に使用する
		/// </summary>
		protected Dictionary<int,double> use_tp_list_ = new Dictionary<int, double>();
	}
}
