/*
 * Loads a user's save data over HTTP: it posts the user id to the GetSaveData endpoint through a
 * CpWWWLoader found in the scene and turns the JSON reply into a Response. On success each known
 * section is stored as a string inside the outer JSON, so it is deserialized a second time;
 * "point" becomes total_crystal. Only one callback is stored, so a second DoGet before the reply
 * replaces the first caller's callback.
 */
using System.Collections.Generic;

using MiniJSON;

namespace SELLEVIK.Chopin
{
	public class CpHttpGetSaveDataClient
	{
		private CpWWWLoader www_loader_;
		private System.Action<Response> callback_;

		/// <summary>
		/// Built once per instance from CpDefine.GameServerDomain.
		/// </summary>
		private readonly string url = "http://" + CpDefine.GameServerDomain + "/appApi/user/GetSaveData";

		public CpHttpGetSaveDataClient() : base()
		{
		}

		public void DoGet(uint user_id, System.Action<Response> callback)
		{
			// The loader is looked up on the first call only and reused afterwards.
			if (www_loader_ == null)
			{
				www_loader_ = UnityEngine.Object.FindObjectOfType<CpWWWLoader>();
			}

			Dictionary<string, object> post_json = new Dictionary<string, object>()
			{
				{ "user_id", user_id.ToString() },
			};

			callback_ = callback;
			www_loader_.POST(url , post_json , OnResponsePost);
		}



		private void OnResponsePost( CpWWWResponse response )
		{
			if( response.ResultType == CpWWWResponse.RESULT_TYPE.SUCCESS )
			{
				Dictionary<string, object> dict;
				// The outer reply is cast to a dictionary; each section value below is itself JSON
				// text.
				dict = (Dictionary<string, object>)Json.Deserialize(response.ResponseData.text);

				Response back = new Response();

				if( dict.ContainsKey("user_info") )
				{
					// Example: a user_info value of "{\"lv\":3}" is parsed again into a dictionary
					// holding key lv.
					back.userInfo = (Dictionary<string,object>)Json.Deserialize(dict["user_info"].ToString());
				}

				if( dict.ContainsKey("quest_progress_") )
				{
					back.questProgress = (Dictionary<string,object>)Json.Deserialize(dict["quest_progress_"].ToString());
				}

				if( dict.ContainsKey("equipment_container_") )
				{
					back.equipmentContainer = (Dictionary<string,object>)Json.Deserialize(dict["equipment_container_"].ToString());
				}

				if( dict.ContainsKey("item_container_") )
				{
					back.itemContainer = (Dictionary<string,object>)Json.Deserialize(dict["item_container_"].ToString());
				}

				if( dict.ContainsKey("closet_container_") )
				{
					back.closetContainer = (Dictionary<string,object>)Json.Deserialize(dict["closet_container_"].ToString());
				}

				if( dict.ContainsKey("find_item_status_") )
				{
					back.findItemStatus = (Dictionary<string,object>)Json.Deserialize(dict["find_item_status_"].ToString());
				}

				if( dict.ContainsKey("game_event_flag_") )
				{
					back.gameEventFlag = (Dictionary<string,object>)Json.Deserialize(dict["game_event_flag_"].ToString());
				}

				// A missing key leaves total_crystal at 0 and the matching dictionary fields null;
				// a "point" of 120 gives total_crystal 120.
				if( dict.ContainsKey("point") )
				{
					back.total_crystal = System.Convert.ToInt32( dict["point"] );
				}
				
				// The callback runs once and is then cleared.
				if(callback_ != null)
				{
					callback_(back);
					callback_ = null;
				}

			}
			else if( response.ResultType == CpWWWResponse.RESULT_TYPE.ERROR )
			{
				if(callback_ != null)
				{
					callback_(null);
					callback_ = null;
				}

			}
		}

		/// <summary>
		/// Each dictionary holds one parsed section of the save data.
		/// </summary>
		public class Response
		{
			public Dictionary<string,object> userInfo;
			public Dictionary<string,object> questProgress;
			public Dictionary<string,object> equipmentContainer;
			public Dictionary<string,object> itemContainer;
			public Dictionary<string,object> closetContainer;
			public Dictionary<string,object> findItemStatus;
			public Dictionary<string,object> gameEventFlag;

			public int total_crystal;
		}
	}
}
