/*
 * Queues player IDs for battle character-model loading and runs one load at a time as a coroutine.
 * It tracks a list of cache slots whose indexes also index the builder list of the shared
 * CpCharacterModelContainer. Load only enqueues an ID; Update dequeues the next one whenever
 * loading_ is false, and LoadModel clears loading_ when it finishes, skips or fails, so loads
 * never overlap. LoadModel finds the player's controller, picks a slot with GetIndex, asks the
 * model loader to rebuild and polls each frame until it is done. It then marks the slot ISSETUP
 * and hands the model, battle parameters and Photon ID to the battle Lua data container. GetModel
 * moves a slot from ISSETUP to USED, Release or Reset return slots to FREE, and failures report a
 * code to the registered callback and throw CpBattleException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    using Graphic;

    // 戦闘用のキャラクターモデルコンテナ
    public class CpBattlePlayerModelContainer : MonoBehaviour
    {
        // モデルキャッシュの数
        private const int MODEL_CACHE_SIZE = 5;

        // モデル情報
        [System.Serializable]
        private class ModelInfo
        {
            /// <summary>
            /// The slot's lifecycle: FREE when available, LOADING while LoadModel works on it,
            /// ISSETUP once its model is built, and USED after GetModel has handed the model out.
            /// </summary>
            [SerializeField] private ModelStatus use_; // 使用ステータス
            /// <summary>
            /// Start and GetIndex overwrite this -1 with -9999999 for new slots, and LoadModel
            /// writes the real ID when it claims the slot.
            /// </summary>
            [SerializeField] private long player_id_ = -1; // プレイヤーID
            /// <summary>
            /// Matches the slot's position in model_container_ and is also the index into the model
            /// loader's ListContainer; 0 belongs to the own character.
            /// </summary>
            [SerializeField] private int index_ = -1; // インデックス

            public long PlayerID { get { return player_id_; } set { player_id_ = value; } }
            public int ModelIndex { get { return index_; } set { index_ = value; } }
            public ModelStatus Status { get { return use_; } set { use_ = value; } }
        }

        // モデルステータス
        private enum ModelStatus { LOADING, ISSETUP, USED, FREE }

        /// <summary>
        /// Start appends MODEL_CACHE_SIZE (5) slots and GetIndex may append more later; the
        /// constructor argument only reserves capacity.
        /// </summary>
        [SerializeField] private List<ModelInfo> model_container_ = new List<ModelInfo>(MODEL_CACHE_SIZE);

        public CpFieldManager field_manager_; // フィールドマネージャー
        private CpCharacterModelContainer model_loader_; // モデルローダー
        /// <summary>
        /// GetIndex maps this ID to slot 0.
        /// </summary>
        private long self_id_ = -1; // 自キャラのプレイヤーID

        [SerializeField]
        private CpBattleLuaDataContainer data_container_; // 戦闘Luaのデータコンテナ

        /// <summary>
        /// Filled by Load; Update starts at most one entry per frame, and only while loading_ is
        /// false.
        /// </summary>
        Queue<long> load_queue_ = new Queue<long>(); // ロードのキュー
        private Boolean isTutorial; // チュートリアルフラグ
        /// <summary>
        /// Set by Update when a coroutine starts and cleared by LoadModel or ThrowBattleException,
        /// which keeps loads strictly one after another.
        /// </summary>
        private bool loading_; // ロード開始しているか

        /// <summary>
        /// ロード完了イベント
        /// </summary>
        public event Action<long> OnLoadFinish;
        
        /// <summary>
        /// 自キャラのプレイヤーID
        /// </summary>
        public long SelfID { set { self_id_ = value; } }

        /// <summary>
        /// Receives the BTL_EXCEPTION_CODE as an int just before ThrowBattleException throws.
        /// </summary>
        System.Action<int> exception_callback_;

        /// <summary>
        /// 外部オブジェクトから初期化を行う
        /// </summary>
        /// <param name="function"></param>
        public void SetExceptionCallBack(System.Action<int> function)
        {
            exception_callback_ = function;
        }

        /// <summary>
        /// Expects a CpFieldSceneFsm in the scene; the tutorial flag read here changes how
        /// LoadModel picks the controller and the Photon ID.
        /// </summary>
        private void Awake()
        {
            // フィールドマネージャの読み込み
            CpFieldSceneFsm field_scene_fsm = FindObjectOfType<CpFieldSceneFsm>();
            isTutorial = field_scene_fsm.IsTutorial;
            field_manager_ = field_scene_fsm.FieldManager;

            // モデルローダー情報を取得
            model_loader_ = CpCharacterModelContainer.Instance;
        }

        /// <summary>
        /// Slots are created with indexes 0 to 4 in order, so each ModelIndex equals its list
        /// position, which GetIndex keeps when it appends a slot using Count as the new index.
        /// </summary>
        private void Start()
        {
            // モデル容器初期化

            for (int i = 0; i < MODEL_CACHE_SIZE; ++i)
            {
                ModelInfo m = new ModelInfo();
                m.ModelIndex = i;
                m.PlayerID = -9999999;
                m.Status = ModelStatus.FREE;
                model_container_.Add(m);
            }
        }

        private void Update()
        {
            long id = -1;

            if (load_queue_.Count <= 0)
            {
                return;
            }

            // Example: three Load calls in one frame run as three coroutines back to back, each
            // starting in an Update after the previous one cleared loading_.
            if (loading_ == false) // ロード中でなければロードを開始する
            {
                id = load_queue_.Dequeue();
                loading_ = true;
                LoadImple(id);
            }
        }
        /// <summary>
        /// リセット
        /// </summary>
        public void Reset()
        {
            // Only the status is reset; PlayerID stays, so GetIndex can hand the same slot back to
            // the same player, while GetModel returns null for every slot until it is loaded
            // again.
            for(int i = 0; i < model_container_.Count; ++i)
            {
                if(model_container_[i] != null)
                {
                    model_container_[i].Status = ModelStatus.FREE;
                }
            }
        }

        /// <summary>
        /// キャラクターモデルをロードする
        /// </summary>
        /// <param name="player_id">キャラクターのプレイヤーID</param>
        public void Load(long player_id)
        {
            // The load starts in a later Update; OnLoadFinish reports completion on the success
            // path and on most error paths.
            load_queue_.Enqueue(player_id);
        }

        /// <summary>
        /// ロード処理本体
        /// </summary>
        /// <param name="player_id"></param>
        private void LoadImple(long player_id)
        {
            // Started by method name, with player_id passed as the coroutine's single argument.
            StartCoroutine("LoadModel", player_id);
        }

        /// <summary>
        /// ロード処理
        /// </summary>
        /// <param name="player_id"></param>
        /// <returns></returns>
        private IEnumerator LoadModel(long player_id)
        {
            // キャラクター制御
            CpCharacterController control = null;

            // フィールドコントローラのチェック
            if (field_manager_ == null)
            {
                // ThrowBattleException always throws, so the lines after this call never run. The
                // coroutine ends with the exception, and ThrowBattleException clears loading_
                // before it throws.
                ThrowBattleException(player_id, "FieldManager Not Found", PacketStructBattle.BTL_EXCEPTION_CODE.FIELD_CONTROLLER_NOT_FOUND);
                loading_ = false;
                yield break;
            }

            if (field_manager_.CharaControllerList == null)
            {
                ThrowBattleException(player_id, "FieldManager.CharaControllerList is null", PacketStructBattle.BTL_EXCEPTION_CODE.CHARACTER_CONTROLLER_LIST_IS_NULL);
                loading_ = false;
                yield break;
            }

            // In the tutorial the first controller is taken regardless of ID; otherwise the list
            // is searched by player ID.
            if (isTutorial)
            {
                control = field_manager_.CharaControllerList[0];
            }
            else
            {
                // キャラクター制御へのアクセサ
                /// プレイヤーIDとキャラクター制御のプレイヤーIDが一致するキャラクター制御を探し出す
                List<CpCharacterController> char_acc = field_manager_.CharaControllerList;
                for (int i = 0; i < char_acc.Count; ++i)
                {
                    if (char_acc[i] == null)
                    {
                        continue;
                    }

                    // CharacterController.SharedDataにセーブデータが含まれていて、プレイヤーIDが一致する場合はそのキャラクター制御を取得
                    if (char_acc[i].SharedData == null)
                    {
                        continue;
                    }
                    if (char_acc[i].SharedData.save_data_photon_ == null)
                    {
                        continue;
                    }
                    // The match uses the UserId in the controller's Photon save data; the first
                    // non-null controller that matches is used.
                    if (char_acc[i].SharedData.save_data_photon_.UserId != player_id)
                    {
                        continue;
                    }

                    control = char_acc[i];
                    break;
                }
            }

            // モデル情報を取得
            // 取得できない可能性がある状況は列挙できるすべて
            // 1. 見つからない 2. 使用不可(一度インスタンスが生成されて削除されている)

            bool force_finish = false;
            // 格納場所のインデックスを設定
            int index = GetIndex(player_id);

            // 終了させるパターン

            if (model_loader_ == null) // 1. model_loader_がnull
            {
                ThrowBattleException(player_id, "CpBattlePlayerModelContainer:Load CpCharacterModelContainer Instance is null.", PacketStructBattle.BTL_EXCEPTION_CODE.CHARACTER_MODEL_CONTAINER_IS_NULL);
                force_finish = true;
            }
            if (index == -1) // 2. indexが見つけられなかった
            {
                ThrowBattleException(player_id, "CpBattlePlayerModelContaier:Load Model Cache is Full.", PacketStructBattle.BTL_EXCEPTION_CODE.MODEL_CACHE_IS_FULL);
                force_finish = true;
            }

            // 強制終了
            if (force_finish == true)
            {
                if (OnLoadFinish != null)
                {
                    OnLoadFinish(player_id);
                }
                loading_ = false;
                yield break;
            }

            // モデルコンテナ情報取得
            ModelInfo model_info = model_container_[index];

            // A slot that is already LOADING, ISSETUP or USED ends the coroutine quietly without
            // raising OnLoadFinish, so a repeated Load for a player whose model is in progress or
            // ready does nothing.
            if (model_info.Status != ModelStatus.FREE) // ロード中・使用中ならスキップ
            {
                loading_ = false;
                yield break;
            }

            // Claims the slot; GetModel and Release find it later by this PlayerID.
            model_info.ModelIndex = index;
            model_info.PlayerID = player_id;
            model_info.Status = ModelStatus.LOADING;

            // キャラクター制御が見つけられなかった場合
            if (control == null)
            {
                // Records an error preset for this player in the battle Lua data before the
                // exception is thrown.
                if (data_container_ != null)
                {
                    data_container_.AddErrorPreset(player_id, CpBattleLuaDataContainer.PresetType.Player);
                }
                ThrowBattleException(player_id, "CpCharacterController is not found", PacketStructBattle.BTL_EXCEPTION_CODE.CHARCTER_CONTROLLER_NOT_FOUND);
                force_finish = true;
            }

            // 強制終了
            if (force_finish == true)
            {
                if (OnLoadFinish != null)
                {
                    OnLoadFinish(player_id);
                }
                loading_ = false;
                yield break;
            }

            CpCharaSaveFormatForPhoton save = control.SharedData.save_data_photon_;

            // 自キャラモデルは強制更新しない
            if (index != 0)
            {
                // Slot 0 is the own character (GetIndex returns 0 for self_id_), so only other
                // players' slots get their Photon save data and flag pushed into the loader.
                model_loader_.ForceUpdateBuildInfo(index, save);
                model_loader_.SetPhotonFlag(index, true);
            }
            // The reload is requested for the whole loader, not for one index; the loop below
            // polls once per frame with no timeout.
            model_loader_.RequestModelReload(); // モデルデータロード

            // The first wait comes before any poll, so IsFinishedLoadModel is never checked in the
            // same frame as the request.
            yield return new WaitForEndOfFrame();

            while (model_loader_.IsFinishedLoadModel() == false)
            {
                yield return new WaitForEndOfFrame();
            }

            List<CpModelBuilder> model_list = model_loader_.ListContainer;
            // The slot index doubles as the index into the loader's builder list.
            CpModelBuilder builder = model_list[index];

            if (builder == null)
            {
                ThrowBattleException(player_id, "CpBattlePlayerModelContainer:Load CpCharacterModelBuilder is null", PacketStructBattle.BTL_EXCEPTION_CODE.CHARACTER_MODEL_BUILDER_IS_NULL);
                loading_ = false;
                yield break;
            }

            if (builder.Character == null)
            {
                ThrowBattleException(player_id, "CpBattlePlayerModelContainer:Load CpCharacter is null", PacketStructBattle.BTL_EXCEPTION_CODE.CHARACTER_IS_NULL);
                loading_ = false;
                yield break;
            }

            // Must be set before AddPresetModel below, because the GetModel call there returns
            // null for any status other than ISSETUP.
            model_info.Status = ModelStatus.ISSETUP;
            int photon_id = -1;
            // The tutorial keeps the PhotonView's instantiationId; otherwise it is replaced by the
            // owner's ID.
            photon_id = control.GetPhotonView.instantiationId;

            if (isTutorial == false)
            {// 本番ではオーナーからIDを取得

                // Without an owner there is no ID to pass on, so the error preset is recorded and
                // the error path is taken.
                if (control.GetPhotonView.owner == null)
                {
                    ThrowBattleException(player_id, "GetPhotonView.owner is null", PacketStructBattle.BTL_EXCEPTION_CODE.PHOTON_VIEW_IS_NULL);
                    if (data_container_ != null)
                    {
                        data_container_.AddErrorPreset(player_id, CpBattleLuaDataContainer.PresetType.Player);
                    }
                    if (OnLoadFinish != null)
                    {
                        OnLoadFinish(player_id);
                    }
                    loading_ = false;
                    yield break;
                }
                photon_id = control.GetPhotonView.owner.ID;
            }

            // ロードしたモデル情報を戦闘Luaに渡す
            if (data_container_ != null)
            {
                // GetModel here switches the slot to USED, so a later GetModel for the same player
                // returns null until the slot is freed and loaded again.
                data_container_.AddPresetModel(GetModel(player_id), player_id, CpBattleLuaDataContainer.PresetType.Player);
                data_container_.AddPresetParam(control.SharedData.battle_param_, player_id, CpBattleLuaDataContainer.PresetType.Player);
                data_container_.SetPhotonID(player_id, photon_id, CpBattleLuaDataContainer.PresetType.Player);
            }

            // Raised only after the model, parameters and Photon ID have been stored in the data
            // container.
            if (OnLoadFinish != null)
            {
                OnLoadFinish(player_id);
            }
            // Cleared last, so Update does not start the next queued ID before this load's data
            // has been handed over.
            loading_ = false;
            yield return null;
        }


        /// <summary>
        /// 最後に残っているか未ロードのインデックスを返す
        /// 全使用中ならば新規作成してインデックスを返す
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private int GetIndex(long id)
        {
            // プレイヤーが自分のキャラクターか
            if (id == self_id_)
            {
                // The own character always gets slot 0, whatever that slot's status is.
                return 0;
            }

            // プレイヤーIDが一致する既存のインデックス情報を取得
            ModelInfo info = model_container_.FindLast(x => x.PlayerID == id);
            // Reuses the last slot already tagged with this ID, in any status, but never slot 0;
            // for example, if slots 2 and 4 both hold ID 7, then 4 is returned.
            if (info != null && info.ModelIndex != 0)
            {
                return info.ModelIndex;
            }

            // 空きモデル情報を取得
            info = model_container_.FindLast(x => x.Status == ModelStatus.FREE);
            // Otherwise takes the highest-indexed FREE slot other than 0: with slots 1 to 4 free,
            // 4 is used first, and once it is LOADING the next request gets 3.
            if (info != null && info.ModelIndex != 0)
            {
                return info.ModelIndex;
            }

            // キャッシュ数を超えたので新規登録
            {
                // With no reusable slot the list grows past MODEL_CACHE_SIZE; for example, with 5
                // busy slots this returns 5, and LoadModel then reads ListContainer at that index.
                ModelInfo m = new ModelInfo();
                m.ModelIndex = model_container_.Count;
                m.PlayerID = -9999999;
                m.Status = ModelStatus.FREE;
                model_container_.Add(m);
                return m.ModelIndex;
            }
        }

        /// <summary>
        /// 解放
        /// </summary>
        /// <param name="player_id"></param>
        public void Release(long player_id)
        {
            // Frees the first slot with this ID; PlayerID is kept, so a later Load for the same
            // player reuses the slot through GetIndex.
            ModelInfo info = model_container_.Find(x => x.PlayerID == player_id);
            if (info != null)
            {
                info.Status = ModelStatus.FREE;
            }
        }

        /// <summary>
        /// モデル情報を取得
        /// 取得すると内部ステータスが使用中に変わる
        /// モデルコンテナが取得できなかった場合はnullを返す
        /// ステータスが生成済みでなかった場合nullを返す
        /// </summary>
        /// <param name="player_id"></param>
        /// <returns></returns>
        public CpCharacter GetModel(long player_id)
        {
            // Uses the first slot with this ID, while GetIndex uses the last one; the two agree as
            // long as only one slot holds the ID.
            ModelInfo info = model_container_.Find(x => x.PlayerID == player_id);
            if (info == null)
            {
                return null;
            }

            if (info.Status != ModelStatus.ISSETUP) // モデル生成準備モード以外は関係なし
            {
                return null;
            }

            List<CpModelBuilder> container = model_loader_.ListContainer;
            CpModelBuilder builder = container[info.ModelIndex];

            // Handing the model out uses it up: later calls return null until the slot goes
            // through LoadModel again.
            info.Status = ModelStatus.USED;

            return builder.Character;
        }

        /// <summary>
        /// 戦闘例外を投げる
        /// </summary>
        /// <param name="userid">ユーザーID</param>
        /// <param name="message">メッセージ</param>
        private void ThrowBattleException(long userid, string message, PacketStructBattle.BTL_EXCEPTION_CODE exception_code)
        {

            // The format puts the user ID before the message text ({1} before {0}).
            string _EXCEPTKEEPMESS = string.Format("【CpBattlePlayerModelContainer】UserId[{1}]\n{0}", message, userid);

            if (exception_callback_ != null)
            {
                // The callback runs before the throw, so the code is reported even though the
                // exception unwinds the caller.
                exception_callback_((int)exception_code);// 送信
            }
            // Lets Update start the next queued load even though the coroutine ends with this
            // exception.
            loading_ = false;
            throw new CpBattleException(_EXCEPTKEEPMESS);
        }
    }
}
