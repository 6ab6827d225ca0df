/*
 * Adds a user to, or removes a user from, the favorite-friend list or the blacklist. DoRequest
 * writes both enum choices as their int values, together with the target user ID, into the request
 * built through GenericClient. It then relays the response to the optional callback. The class
 * keeps no fields, so Destruct has nothing to release.
 */
using System;

namespace SELLEVIK.Chopin
{
    //============================================================
    /// <summary>
    /// お気入り/ブラックリスト追加・削除 接続クラス
    /// </summary>
    public class CpChangeFollowerOrBlackUser
    {
        //============================================================
        /// <summary>
        /// お気入り/ブラックリスト区分
        /// </summary>
        public enum PARAM_TYPE
        {
            /// <summary>お気に入りフレンド</summary>
            FOLLOWER                = 1,
            /// <summary>ブラックリスト</summary>
            BLACKLIST               = 2,
        };

        //============================================================
        /// <summary>
        /// 編集区分
        /// </summary>
        public enum EDIT_TYPE
        {
            /// <summary>追加</summary>
            ADD                     = 1,
            /// <summary>削除</summary>
            REMOVE                  = 2,
        };

        //============================================================
        /// <summary>
        /// 要求を行う
        /// </summary>
        /// <param name="param">お気入り/ブラックリスト区分</param>
        /// <param name="target_user_id">編集するユーザーID</param>
        /// <param name="edit_type">編集区分</param>
        /// <param name="callback">応答を受け取るコールバック</param>
        public void DoRequest( CpChangeFollowerOrBlackUser.PARAM_TYPE param, long target_user_id, CpChangeFollowerOrBlackUser.EDIT_TYPE edit_type, Action<ChangeFollowerOrBlackUserResponse> callback )
        {
   			GenericClient<ChangeFollowerOrBlackUserRequest, ChangeFollowerOrBlackUserResponse>.DoRequest(( request ) => {
				// The enums carry explicit values: FOLLOWER is 1 and BLACKLIST is 2, ADD is 1 and
				// REMOVE is 2. For example, removing a blacklisted user sends relationshipType 2
				// and editType 2.
				request.relationshipType	= (int)param;
				request.personUserId		= target_user_id;
				request.editType			= (int)edit_type;
			}, ( response ) => {
				// A null callback discards the response.
				if( callback != null ) callback( response );
			}, true );
        }

        //============================================================
        /// 後始末
        public void Destruct()
        {
        }
    }
}
