
/*
 * Sends change_closet_info requests that equip from, register, reset or rename a closet slot. Each
 * public Requset method fixes one ActionType and forwards to DoRequest. DoRequest fills the
 * request through GenericClient and hands the response to the listener. Callers pass a zero-based
 * closet index, which DoRequest turns into the one-based setno.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// クローゼット情報更新クライアント.
    /// </summary>
    public class CpChangeClosetInfoClient
    {
        /// <summary>
        /// change_closet_infoアクション種別
        /// </summary>
        public enum ActionType
        {
            /// <summary>
            /// 指定無し
            /// </summary>
            None = 0,
            /// <summary>
            /// 装備変更
            /// </summary>
            Equipping,
            /// <summary>
            /// 登録
            /// </summary>
            Register,
            /// <summary>
            /// リセット
            /// </summary>
            Reset,
            /// <summary>
            /// 名称変更
            /// </summary>
            NameChange,
        };

        /// <summary>
        /// 登録リクエストを投げる.
        /// </summary>
        public void RequsetRegistInfo( int closet_index, ICpChangeClosetInfoClientListener listener )
        {
            // Register sends act 2 (ActionType.Register) with an empty name; of the four wrappers
            // only the rename one carries a real name.
            this.DoRequest( closet_index, (int)ActionType.Register, string.Empty, listener );
        }

        /// <summary>
        /// リセットリクエストを投げる.
        /// </summary>
        public void RequsetResetInfo( int closet_index, ICpChangeClosetInfoClientListener listener )
        {
            this.DoRequest( closet_index, (int)ActionType.Reset, string.Empty, listener );
        }

        /// <summary>
        /// 装備変更リクエストを投げる.
        /// </summary>
        public void RequsetEquipClosetInfo( int closet_index, ICpChangeClosetInfoClientListener listener )
        {
            this.DoRequest( closet_index, (int)ActionType.Equipping, string.Empty, listener );
        }

        /// <summary>
        /// クローゼットの名前を変更するリクエストを投げる
        /// </summary>
        public void RequsetChangeClosetName( int closet_index, string closet_name, ICpChangeClosetInfoClientListener listener )
        {
            this.DoRequest( closet_index, (int)ActionType.NameChange, closet_name, listener );
        }

        /// <summary>
        /// リクエストを実行する.
        /// </summary>
        public void DoRequest( int closet_index, int action_type, string closet_name, ICpChangeClosetInfoClientListener listener )
        {
            // The first lambda fills the request fields and the second receives the response.
            GenericClient<ChangeClosetInfoRequest, ChangeClosetInfoResponse>.DoRequest( request =>
            {
                // Closet indexes are zero-based on the client but setno is one-based: index 0
                // sends setno 1, and index 4 sends setno 5.
                request.setno = closet_index + 1;
                // action_type goes out as a raw int, so DoRequest accepts any value, None (0)
                // included, without a check.
                request.act = action_type;
                request.cn = closet_name;
            }, 
            response =>
            {
                // With a null listener the response is simply dropped.
                if( listener != null )
                {
                    listener.OnSucceeded_ChangeClosetInfo( response );
                }
            },
            true
            );
        }
    }
}
