using System;
using SELLEVIK.Chopin.Core;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace SELLEVIK.Chopin {
	/// <summary>
	/// Lua 配置処理
	/// </summary>
	public class CpLuaLoad: CpGameDataLoadBase {

		public enum StateEvent {
			Initialize,		// 00
			Idle,			// 01
			AssetLoad,		// 02
			MountMemory,	// 03
			Error			// 04
		}

		/// <summary>
		/// ステートマシン初期化
		/// </summary>
		protected override void InitStateTable() {
			state_machine_.AddAnyTransition<Idle> ((int)StateEvent.Initialize);
			state_machine_.AddTransition<Idle, AssetLoad> ((int)StateEvent.AssetLoad);
			state_machine_.AddTransition<AssetLoad, MountMemory> ((int)StateEvent.MountMemory);
			state_machine_.AddTransition<AssetLoad, Error> ((int)StateEvent.Error);
			state_machine_.AddTransition<MountMemory, Idle> ((int)StateEvent.Idle);
			state_machine_.AddTransition<Error, AssetLoad> ((int)StateEvent.AssetLoad);
			state_machine_.SetStartState<Idle> ();
		}

		public void Initialize() {
			state_machine_.CurrentState.Exit();
			state_machine_.SendEvent((int)StateEvent.Initialize);
		}

		/// <summary>
		/// 設定ファイルロード
		/// </summary>
		public void Load() {
			state_machine_.SendEvent((int)StateEvent.AssetLoad);
		}

		/// <summary>
		/// 再開配置処理
		/// </summary>
		public void ResumeLoad(){
			if (!(state_machine_.CurrentState is Error)) {
				return;
			}

			// 引数にtrueを指定することで再開配置を行う
			state_machine_.SendEvent((int)StateEvent.AssetLoad, true);
		}

		/// <summary>
		/// ローカルデータが存在するかチェックとダウンロード指示
		/// </summary>
		private class AssetLoad : StateBase {

			private CpLuaLoad fsm_;
			private CpAssetDownloadManager asset_download_manager_;

			public override void Enter() {
				fsm_ = Owner as CpLuaLoad;

				fsm_.SetLoadState(CpGameDataLoadBase.LOAD_STATE.DOWNLOADING);

				// ローカルデータロード
				asset_download_manager_ = UnityEngine.Object.FindObjectOfType<CpAssetDownloadManager>();

				// 再開配置か
				if (!GetIsResumeLoad()) {
					fsm_.Downloader = asset_download_manager_.Load(fsm_.AssetDataList, string.Empty, "Lua", false);
				} else {
					fsm_.Downloader = asset_download_manager_.ResumeLoad();
				}

				ClearDownloaderCallBack(fsm_.Downloader);
				SetDownloaderCallBack(fsm_.Downloader);
			}

			public override void Exit() {

				if (fsm_.Downloader != null) {
					ClearDownloaderCallBack(fsm_.Downloader);
				}
			}

			private void Downloader_OnProgress(object sender, int count, int max) {
				fsm_.DispatchProgress(fsm_, count, max);
			}

			//プログレスバー更新
			private void Downloader_OnSingleProgress(double progress_rate,LOAD_STATE ls) {
				fsm_.DispatchSingleProgress(fsm_, progress_rate ,ls);
			}

			private void Downloader_OnComplete(object sender, CpAssetDownloader.RESULT_TYPE result) {
				ClearDownloaderCallBack(fsm_.Downloader);
				if (result == CpAssetDownloader.RESULT_TYPE.SUCCESS) {
					fsm_.state_machine_.SendEvent((int)StateEvent.MountMemory);
				} else {
					fsm_.state_machine_.SendEvent((int)StateEvent.Error, result);
				}
			}

			private bool GetIsResumeLoad() {
				return (Fsm.TransitionParameter != null && (bool)Fsm.TransitionParameter);
			}

			private void SetDownloaderCallBack(CpAssetDownloader downloader) {
				//ロード具合帰ってきた時点での処理
				downloader.OnProgress += Downloader_OnProgress;
				downloader.OnBindProgress += Downloader_OnSingleProgress;

				//ロード完了時点での処理
				downloader.OnComplete += Downloader_OnComplete;
			}

			private void ClearDownloaderCallBack(CpAssetDownloader downloader) {
				downloader.OnProgress -= Downloader_OnProgress;
				downloader.OnBindProgress -= Downloader_OnSingleProgress;
				downloader.OnComplete -= Downloader_OnComplete;
			}
		}

		/// <summary>
		/// 配置した結果
		/// </summary>
		private class Error : StateBase {

			public override void Enter() {
				CpLuaLoad fsm = Owner as CpLuaLoad;
				var result = CpGameDataLoadBase.RESULT_TYPE.ERROR;
				switch ((CpAssetDownloader.RESULT_TYPE)fsm.state_machine_.TransitionParameter) {
				case CpAssetDownloader.RESULT_TYPE.ERROR:
					result = CpGameDataLoadBase.RESULT_TYPE.ERROR;
					break;
				case CpAssetDownloader.RESULT_TYPE.CAPACITY_SHORTAGE_ERROR:
					result = CpGameDataLoadBase.RESULT_TYPE.CAPACITY_SHORTAGE_ERROR;
					break;
				}
				fsm.DispatchComplete(this, result);
			}
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		private class Idle : StateBase {

			public override void Enter() {
				CpLuaLoad fsm = (Owner as CpLuaLoad);
				fsm.SetLoadState(CpGameDataLoadBase.LOAD_STATE.NONE);
			}

			public override void Exit() {
				CpLuaLoad fsm = (Owner as CpLuaLoad);
			}
		}

		/// <summary>
		/// パック済みスクリプトファイルのアンパック処理
		/// </summary>
		private class MountMemory : StateBase {

			private CpLuaLoad	fsm_;
			private CpGameMain	game_main_;
			private LuaUnpacker				threaded_unpacker_;						// アンパック処理オブジェクト

			// パック済みスクリプトファイル名
			private readonly string kFileName = "lua_pack.bin";

			public override void Enter() {
				fsm_		= Owner as CpLuaLoad;
				game_main_	= fsm_.GetGameMain();

				fsm_.SetLoadState(CpGameDataLoadBase.LOAD_STATE.DEPLOYING);
				fsm_.DispatchProgress (fsm_, 0, 1);
				//プログレスバー初期化
				fsm_.DispatchSingleProgress(fsm_ ,0 ,LOAD_STATE.DEPLOYING);
				if (threaded_unpacker_ == null) {
					// 処理オブジェクトの保持
					threaded_unpacker_ = game_main_.gameObject.AddComponent<LuaUnpacker> ();
				}

				// プログレスバー更新設定
				threaded_unpacker_.OnDecyptProgressCallBack = (double progress)=>{
					// プログレスバー更新
					fsm_.DispatchSingleProgress(fsm_ ,progress ,LOAD_STATE.DEPLOYING);
				};

				// アンパック処理初期化
				threaded_unpacker_.Initialize ();

				// パック解除開始
				threaded_unpacker_.StartUnpack (UnityEngine.Application.persistentDataPath + "/", kFileName,OnComplete_Unpack);
			}

			public override void Exit() {

				// アンパック処理オブジェクト削除
				if(threaded_unpacker_ != null)
				{
					threaded_unpacker_.Terminate();
					UnityEngine.Object.Destroy(threaded_unpacker_);
				}
			}

			// アンパック完了コールバック
			private void OnComplete_Unpack()
			{
				// 処理オブジェクトの削除
				UnityEngine.Object.Destroy(threaded_unpacker_);

				// プログレスバー最終更新
				fsm_.DispatchProgress (fsm_, 1, 1);
				fsm_.DispatchSingleProgress(fsm_ ,1 ,LOAD_STATE.DEPLOYING);

				// 完了通知
				fsm_.DispatchComplete(fsm_, RESULT_TYPE.SUCCESS);
				fsm_.state_machine_.SendEvent((int)StateEvent.Idle);
			}
		}
	}
}
