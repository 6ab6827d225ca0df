namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Every callback, success or failure, receives the request type and user_data, so one
    /// implementer can serve several pending requests and tell which one finished.
    /// </summary>
    public interface ICpSaveSyncListener
    {
		/// <summary>
        /// POST成功時のイベント
        /// </summary>
        /// <param name="type"> DBを見て、ローカルxmlを クリアするかのフラグを取得できる。 CpSaveSyncFsm.RequestType.POST_UPDATED_PREV_VERSION   = ローカルクリアしない,  </param>
        /// <param name="user_data">　送ったデータが返ってくる。 POSTで送ったのはCpUserDataXmlのString型で返ってくる。 使用するときは、SaveDataに変換してから使用してください</param>
        void OnSuccessed_PostSaveSync(CpSaveSyncFsm.RequestType type, object user_data);

        /// <summary>
        /// POST失敗時のイベント
        /// </summary>
        void OnFailed_PostSaveSync(CpSaveSyncFsm.RequestType type, object user_data);

        /// <summary>
        /// GET成功時のイベント
        /// </summary>
        void OnSuccessed_GetSaveSync(CpSaveSyncFsm.RequestType type, object user_data);
        
		/// <summary>
        /// GET失敗時のイベント
        /// </summary>
        void OnFailed_GetSaveSync(CpSaveSyncFsm.RequestType type, object user_data);
    }
}
