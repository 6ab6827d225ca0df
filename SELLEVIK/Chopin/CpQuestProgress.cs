/*
 * Keeps a list of quest progress entries, each pairing a progress ID with a position, which is
 * filled from JSON and then read or updated by ID. ImportFromJSON rebuilds the list from the
 * "list" array. GetProgressInfo finds an entry by ID and appends a new one when none exists, and
 * SetProgressInfo goes through it, so both reads and writes can grow the list. A new entry at the
 * initial position looks up master data to start at its area's prerequisite dungeon.
 */
using System.Collections.Generic;
using System.Linq;

using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// クエストの進行状況取得クラス
	/// </summary>
	public sealed class CpQuestProgress : CpSaveData
	{
		/// <summary>
		/// クエストの進行状況のリスト
		/// </summary>
		private List<QuestProgressInfo> quest_progress_list_;


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CpQuestProgress()
		:base()
		{
			quest_progress_list_ = new List<QuestProgressInfo>();
		}

		/// <summary>
		/// JSONデータをパースします
		/// </summary>
		[CpLuaIgnoreBind]
		public override void ImportFromJSON(Dictionary<string, object> json_dic)
		{
			// Cleared first so an import replaces the list rather than merging into it; with no
			// "list" key the list ends up empty.
			quest_progress_list_.Clear();

			object list;
			if(json_dic.TryGetValue("list", out list))
			{
				// Each element must be a JSON object, or these casts throw InvalidCastException.
				List<object> list_dic = (List<object>)list;

				list_dic.ForEach((item) =>
				{
					object tmpobj;
					Dictionary<string, object> item_dic = (Dictionary<string, object>)item;

					// Example: {"id":3} gives ID 3 at the initial position, which the constructor
					// may move to a dungeon ID; {"p":5} alone gives ID -1, which IsValid rejects.
					int id = QuestProgressInfo.kInvalidProgressId;
					int progress = QuestProgressInfo.kInitialProgress;

					if(item_dic.TryGetValue("id", out tmpobj))
					{
						id = System.Convert.ToInt32(tmpobj);
					}

					if(item_dic.TryGetValue("p", out tmpobj))
					{
						progress = System.Convert.ToInt32(tmpobj);
					}

					quest_progress_list_.Add(new QuestProgressInfo(id, progress));
				});
			}
		}

		/// <summary>
		/// 進行状況のリストから、クエスト進行情報を取得する
		/// </summary>
		public QuestProgressInfo GetProgressInfo(int progress_id)
		{
			// Example: with no entry for ID 7, a throwaway invalid object fails IsValid, so (7,
			// initial) is built and appended, and later calls return that same object.
			QuestProgressInfo progress_info = quest_progress_list_.Find((obj) => obj.ProgressId == progress_id) ?? new QuestProgressInfo();

			if(!progress_info.IsValid())
			{
				progress_info = new QuestProgressInfo(progress_id, QuestProgressInfo.kInitialProgress);
				quest_progress_list_.Add(progress_info);
			}

			return progress_info;
		}

		/// <summary>
		/// 進行状況のリストに対し、更新をかける
		/// </summary>
		public void SetProgressInfo(int progress_id, int progress)
		{
			// Writes into the entry object that is held in the list, creating that entry first if
			// needed.
			GetProgressInfo(progress_id).Progress = progress;
		}
	}

	/// <summary>
	/// クエスト進行状況生成情報
	/// </summary>
	public class QuestProgressInfo
	{
		//初期進行位置
		public static readonly int kInitialProgress;

		/// <summary>
		/// 無効値
		/// </summary>
		public static readonly int kInvalidProgressId = -1;


		/// <summary>
		/// 進行状況のインデックス
		/// </summary>
		public int ProgressId { get; private set; }

		/// <summary>
		/// 進行位置
		/// </summary>
		public int Progress { get; set; }


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public QuestProgressInfo()
		{
			this.ProgressId = kInvalidProgressId;
			this.Progress = kInitialProgress;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public QuestProgressInfo(int progress_id, int progress)
		{
			this.ProgressId = progress_id;
			this.Progress = progress;

			// This runs only when the position is the initial 0 and the ID is not the normal-quest
			// one. The first dungeon of the first area for this ID then supplies the start
			// position; with no area or dungeon the position stays 0.
			if (ProgressId != CpMasterData.kNormalQuestDungeonProgressId && Progress == kInitialProgress)
			{
				var areaData = MasterDataPeer.GetMasterData().GetWorldAreaDataListByProgressId(ProgressId).FirstOrDefault();
				if (areaData != null)
				{
					int areaId = areaData.WorldAreaId;
					var dungeonData = MasterDataPeer.GetMasterData().GetWorldDungeonDataList(areaId).FirstOrDefault();
					if (dungeonData != null)
					{
						this.Progress = dungeonData.PrerequisiteWorldDungeonId;
					}
				}
			}
		}

		public bool IsValid()
		{
			// IDs of 0 and above count as valid; -1 and below do not.
			return ProgressId > kInvalidProgressId;
		}
	}
}
