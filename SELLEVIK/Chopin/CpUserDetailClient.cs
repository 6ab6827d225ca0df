/*
 * Fetches details for one user id and converts the first returned entry into a FollowerInfo.
 * Success is reported as a bool alongside the server's detail text.
 */
using System.Collections.Generic;

using Valvador.MessagePack;
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public class CpUserDetailClient
	{
		public static void DoRequest( long user_id ,System.Action < bool, string, FollowerInfo > callback)
		{
			GenericClient<UserDetailRequest, UserDetailResponse>.DoRequest(( UserDetailRequest request ) => {
				//リクエストのapiにパラメータセットする。
				request.userIdList = new List<long>{ user_id };
			},(UserDetailResponse response ) => 
                {
					// A reply fails if it carries an error code, holds no users, or its first user
					// is not the one requested. For example, asking for 42 and getting 17 first
					// yields false with an empty FollowerInfo.
					if( response.result != (int)CpWebApiErrorCode.None 
                        || response.userList.Count <= 0
                        || user_id != response.userList[0].user_id )
					{
						callback( false , response.detail, new FollowerInfo());
						return;
					}
					
					callback( true , response.detail, new FollowerInfo().Import(response.userList[0]));
				}
            ,true );
		}
	}
}
