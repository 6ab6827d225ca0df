using System;
using System.Collections.Generic;

using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 予定されているイベント
	/// </summary>
	[CreateAssetMenu(menuName = "Eleven/Create Scheduled Event Data", fileName = "ScheduleEventDataTable")]
	public class CpScheduleEvent : ScriptableObject
	{
		/// <summary>
		/// 表示するタイトルメッセージ
		/// </summary>
		[SerializeField]
		public string title_message_ = string.Empty;

		/// <summary>
		/// イベント一覧
		/// </summary>
		[SerializeField]
		public List<EventData> event_data_ = new List<EventData>();

		/// <summary>
		/// 指定された日付で実施しているイベントを検索する
		/// </summary>
		/// <param name="target">検査したい日付</param>
		/// <returns>以下 検索結果</returns>
		public List<EventData> FindAll(DateTime target)
		{
			var find_list = new List<EventData>();

			foreach (var event_data in event_data_)
			{
				// Ticks are read as an unspecified-kind DateTime and compared directly with the
				// target, with no time zone conversion.
				var event_date = new DateTime(event_data.ticks_);
				// An event counts as started when its time is at or before the target; exactly
				// equal times are included.
				var diff_date = target - event_date;

				// Future events are skipped, so the result only holds events already in effect, in
				// table order.
				if (diff_date.Ticks < 0)
				{
					continue;
				}

				find_list.Add(event_data);
			}

			return find_list;
		}

		/// <summary>
		/// サービス状態のタイプ
		/// </summary>
		[System.Serializable]
		public enum ServiceState
		{
			/// <summary>
			/// 接続中
			/// </summary>
			InService = 0,
			/// <summary>
			/// 通信不要
			/// </summary>
			After,
			/// <summary>
			/// 終了
			/// </summary>
			Finish,
		}

		/// <summary>
		/// サービス予定データ
		/// </summary>
		[System.Serializable]
		public class EventData
		{
			/// <summary>
			/// 発生する日時
			/// </summary>
			[SerializeField]
			public long ticks_;

			/// <summary>
			/// 状態
			/// </summary>
			[SerializeField]
			public ServiceState state_ = ServiceState.InService;

			/// <summary>
			/// 発生する日時を返す
			/// </summary>
			public DateTime EventDate
			{
				get
				{
					return new DateTime(ticks_);
				}
			}

			/// <summary>
			/// ログ用の文字列を作成する
			/// </summary>
			public void Log()
			{
				string str = string.Empty;

				str = string.Format("{0} {1}\n\n", EventDate.ToString(), state_);
			}
		}
	}
}
