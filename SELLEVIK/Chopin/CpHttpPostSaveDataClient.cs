/*
 * Saves a user's data over HTTP by posting the user id and six JSON sections to the PostSaveData
 * endpoint through a CpWWWLoader found in the scene. The result is reduced to a bool: true on
 * SUCCESS, false on any other result type. The callback is stored in a single field and cleared
 * after use, so it runs at most once per response.
 */
using System.Collections.Generic;

using MiniJSON;

namespace SELLEVIK.Chopin
{
	public class CpHttpPostSaveDataClient
	{
		private CpWWWLoader www_loader_;
		private System.Action<bool> callback_;

		private readonly string url = "http://" + CpDefine.GameServerDomain + "/appApi/user/PostSaveData";

		public CpHttpPostSaveDataClient() : base()
		{
		}

		public void DoPost(CpUserInfo user_info,
							CpQuestProgress quest_progress_,
							CpEquipmentContainer equipment_container_,
							CpItemContainer item_container_,
							CpClosetContainer closet_container_,
							CpGameEventFlag game_event_flag_,
							System.Action<bool> callback)
		{

			if (www_loader_ == null)
			{
				// Looked up on the first post and reused for later ones.
				www_loader_ = UnityEngine.Object.FindObjectOfType<CpWWWLoader>();
			}

			// The section keys match those GetSaveData reads back, such as "quest_progress_"; each
			// value is the object's JSON property.
			Dictionary<string, object> post_json = new Dictionary<string, object>()
			{
				{ "user_id", user_info.UserId.ToString() },
				{ "user_info", user_info.JSON },
				{ "quest_progress_", quest_progress_.JSON },
				{ "equipment_container_", equipment_container_.JSON },
				{ "item_container_", item_container_.JSON },
				{ "closet_container_", closet_container_.JSON },
				{ "game_event_flag_", game_event_flag_.JSON },
			};

			callback_ = callback;
			www_loader_.POST(url, post_json, OnResponsePost);
		}

		
		private void OnResponsePost(CpWWWResponse response)
		{
			if (response.ResultType == CpWWWResponse.RESULT_TYPE.SUCCESS)
			{
				if(callback_ != null)
				{
					callback_(true);
					callback_ = null;
				}

			}
			else
			{
				if(callback_ != null)
				{
					callback_(false);
					callback_ = null;
				}
			}
		}

	}
}
