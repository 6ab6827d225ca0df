/*
 * Places the player character from a shared model container under a chosen transform, swaps its
 * animator controller for the adventure one, and loads motion clips asynchronously to override
 * named emote clips. Load starts the CreateModel coroutine. The coroutine sets up the character
 * and, after waiting for the end of a frame, calls LoadAnimation. Every LoadAsync reports back
 * through OnResourceLoadSuccess or OnResourceLoadFailed, which count results and raise
 * LoadComplete through RunCompleteLoadEvent. The weapon idle and attack loaders use the same
 * callbacks, told apart by null motion data and a load index of 0 or 1. UnLoad restores the saved
 * controller and detaches the character.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Places the current player character under model_location_, swaps in the adventure
    /// AnimatorController, overrides emote and weapon clips, and reports LoadComplete when loading
    /// ends.
    /// </summary>
    public class CpAdventureUserModelController : MonoBehaviour, ICpResourceEventListener
    {
        public delegate void UserModelContainerEvent(object sender, CpEvent event_object);
        public event UserModelContainerEvent OnUserModelControllerEvent;

        /// <summary>
        /// Passed as user_data to LoadAsync and cast back in both callbacks. For motion loads,
        /// LoadIndex is the position in the animation ID list and selects the clip name to
        /// override. For weapon loads, MotionData is null and LoadIndex is 0 for idle or 1 for
        /// attack.
        /// </summary>
        public class CpAnimationLoadInfo
        {
            private AdvMotionTable.AdvMotionData motion_data_ = null;
            private int load_index_ = -1;
            private string asset_uri_ = string.Empty;

            public CpAnimationLoadInfo(int load_index, AdvMotionTable.AdvMotionData motion_data ,string asset_uri)
            {
                load_index_ = load_index;
                motion_data_ = motion_data;
                asset_uri_ = asset_uri;
            }

            public int LoadIndex
            {
                get { return load_index_; }
            }

            public AdvMotionTable.AdvMotionData MotionData
            {
                get { return motion_data_; }
            }

            public string AssetUri
            {
                get { return asset_uri_;}
            }
        }

        /// <summary>
        /// Payload of OnUserModelControllerEvent; only LoadComplete is raised in this class, and it
        /// carries the current model builder.
        /// </summary>
        public class CpEvent
        {
            public enum CpEventType
            {
                None,
                LoadComplete,
            }

            private CpEventType event_type_;

            private CpCharacterModelBuilder character_model_builder_;

            public CpEvent(CpEventType event_type, CpCharacterModelBuilder character_model_builder)
            {
                event_type_ = event_type;
                character_model_builder_ = character_model_builder;
            }

            public CpEventType EventType
            {
                get { return event_type_; }
            }

            public CpCharacterModelBuilder CharacterModelBuilder
            {
                get { return character_model_builder_; }
            }
        }

        [TooltipAttribute("ユーザーモデルの配置場所")]
        [SerializeField]
        private Transform model_location_;

        [TooltipAttribute("ADV用キャラAnimatorControllerのprefab")]
        [SerializeField]
        private RuntimeAnimatorController adv_animator_controller_prefab_;

        // 任意のオーバーライド対象クリップ名リスト
        // ADV用のAnimatorContollerに設定したクリップ名とindexを対にして定義する
        // キー配置順序 : EM_1_Affirmation, EM_2_Negation, EM_3_Surprise, EM_4_HandClap, EM_5_Anger, EM_6_Pleasure, EM_7_Smile 
        private List<string> override_anim_clip_name_list_ = new List<string>{
            "EM_1_Affirmation", "EM_2_Negation", "EM_3_Surprise", "EM_4_HandClap", "EM_5_Anger", "EM_6_Pleasure", "EM_7_Smile" 
        };

        // 武器の待機・攻撃モーションで置き換える対象のクリップ名
        private const string DEFAULT_ANIM_WEAPON_IDLE_CLIP_NAME = "ID_9_SwordShield";
        /// <summary>
        /// These two clip names are the targets replaced when a weapon load returns: index 0
        /// overrides the idle clip, and any other load with null motion data overrides the attack
        /// clip.
        /// </summary>
        private const string DEFAULT_ANIM_WEAPON_ATTACK_CLIP_NAME = "AT_9_SwordShield";

        private const string CLIP_EXTENSION = ".anim";

        // 武器非装備の武器種類
        private const int NO_WEAPON_KIND = 16;

        // 待機モーション更新フラグ
        private bool isWeaponIdleAnimLoading = false;

        // 攻撃モーション更新フラグ
        private bool isWeaponAttackAnimLoading = false;

        // メインインスタンス
        private CpGameMain game_main_;

        // リソースマネージャー
        private CpResourceManager resource_manager_ = null;

        // プレハブに設定されていた本来の時のAnimatorController
        private RuntimeAnimatorController original_animator_controller_;

        // モーションコントローラ
        private CpAdventureCharacterMotionController motion_controller_;

        // se コントローラ
        private CpAdventureCharacterSeController se_controller_;

        // 設定するアニメーションID
        private List<int> animation_id_list_ = null;

        // 読み込み終了アニメーションカウント
        private int animation_load_complete_count_ = 0;
        
        // キャラモデルの構成データ
        private CpCharacterModelBuilder character_model_builder_ = null;
        /// <summary>
        /// Null before CreateModel assigns it and again after UnLoad; Action and the weapon actions
        /// check this to decide whether a model exists.
        /// </summary>
        public CpCharacterModelBuilder CharacterModelBuilder { get { return character_model_builder_; } }
        
        // 種族
        private int tribe_;
        public int Tribe { get { return tribe_; } }
        
        // 武器種類
        private int weapon_kind_;
        /// <summary>
        /// Set by CreateModel to NO_WEAPON_KIND when no main weapon is equipped, otherwise to the
        /// equipment's ModelType.
        /// </summary>
        public int WeaponKind { get { return weapon_kind_; } }

        /// <summary>
        /// model_location_ defaults to this object's transform when left unset.
        /// </summary>
        void Awake()
        {
            // Both objects are looked up once here and must exist in the scene, since Load
            // dereferences game_main_ and every clip load goes through resource_manager_.
            game_main_ = FindObjectOfType<CpGameMain>();
            resource_manager_ = FindObjectOfType<CpResourceManager>();
            if (model_location_ == null)
            {
                model_location_ = transform;
            }
        }

        // オブジェクト生成処理
        public void Load(List<int> animation_id_list = null)
        {
            // Does nothing while a model is already set up; UnLoad must be called before loading
            // again.
            if (character_model_builder_ != null)
            {
                return;
            }

            // Kept for later use by completion counting and GetMotionId; a null or empty list
            // means no clips are loaded and LoadComplete fires at once.
            animation_id_list_ = animation_id_list;
            // Resetting the counter lets a fresh load count its own results from zero.
            animation_load_complete_count_ = 0;

            // データ取得
            StartCoroutine(CreateModel(game_main_.UserInfo.CurrentCharacter));
        }

        // オブジェクト破棄処理
        public void UnLoad()
        {
            // Restores the original controller and detaches the character so it can be reused
            // elsewhere in its prior state.
            if(character_model_builder_ != null)
            {
                character_model_builder_.Character.SetAnimatorController(original_animator_controller_);

                // The parent is cleared before zeroing position, so the character ends at the
                // world origin with identity rotation.
                character_model_builder_.Character.transform.parent = null;
                character_model_builder_.Character.transform.position = Vector3.zero;
                character_model_builder_.Character.transform.localPosition = Vector3.zero;
                character_model_builder_.Character.transform.rotation = Quaternion.identity;
                character_model_builder_.Character.gameObject.SetActive(false);
                character_model_builder_ = null;
            }

            // Both controllers were added to the character's GameObject in CreateModel and are
            // removed here whether or not a model was set.
            MonoBehaviour.Destroy(motion_controller_);
            motion_controller_ = null;

            MonoBehaviour.Destroy(se_controller_);
            se_controller_ = null;
        }

        public void Action(int action_id, bool isCompleteIdle = true)
        {
            // ユーザーモデル情報がない場合は処理を抜ける
            if (character_model_builder_ == null)
            {
                return;
            }
            motion_controller_.Action(action_id, isCompleteIdle);
        }

        public void WeponIdleAction()
        {
            // ユーザーモデル情報がない場合は処理を抜ける
            if (character_model_builder_ == null)
            {
                return;
            }

            motion_controller_.WeaponIdle();
        }

        public void WeponAttackAction()
        {
            // ユーザーモデル情報がない場合は処理を抜ける
            if (character_model_builder_ == null)
            {
                return;
            }

            motion_controller_.WeaponAttack();
        }

        /// <summary>
        /// No model check here, so this throws after UnLoad or before loading finishes.
        /// </summary>
        public void CancelAction()
        {
            motion_controller_.CancelAction();
        }

        public bool IsPlayingAction()
        {
            return motion_controller_.IsPlayingAction;
        }

        // ユーザーモデル情報生成処理
        IEnumerator CreateModel(CpCharaSaveFormat chara_info)
        {
            // Setup starts one frame after Load rather than inside the Load call.
            yield return null;

            // Always uses the first builder in the shared container, not chara_info.
            CpModelBuilder builder = CpCharacterModelContainer.Instance.ListContainer[0];
            tribe_ = builder.AvatarInfo.Tribe;
            int main_weapon_id = builder.EquipmentIdInfo.MainWeaponEquipmentId;
            // A negative main weapon ID means nothing is equipped and maps to NO_WEAPON_KIND.
            if (main_weapon_id < 0)
            {
                weapon_kind_ = NO_WEAPON_KIND;
            }
            else
            {
                // The equipment row for the main weapon supplies the model type used as the weapon
                // kind.
                EquipmentTable.EquipmentData equip = EquipmentTablePeer.GetByPk(main_weapon_id);
                weapon_kind_ = equip.ModelType;
            }

            // The original controller is saved before swapping so UnLoad can put it back.
            original_animator_controller_ = builder.Character.GetComponent<Animator>().runtimeAnimatorController;
            // Instantiate assigns a copy of the adventure controller asset rather than the prefab
            // asset itself.
            builder.Character.SetAnimatorController(Instantiate(adv_animator_controller_prefab_));
            // After parenting, zeroing both position and localPosition places the character at the
            // origin of model_location_.
            builder.Character.transform.parent = model_location_;
            builder.Character.transform.position = Vector3.zero;
            builder.Character.transform.localPosition = Vector3.zero;
            builder.Character.transform.rotation = Quaternion.identity;
            // Both controllers are added to the character's GameObject, so motion and sound calls
            // work only after this point.
            motion_controller_ = builder.Character.gameObject.AddComponent<CpAdventureCharacterMotionController>();

            se_controller_ = builder.Character.gameObject.AddComponent<CpAdventureCharacterSeController>();

            // The as cast yields null if the builder is not a CpCharacterModelBuilder, and the
            // methods that check for a model then return early.
            character_model_builder_ = builder as CpCharacterModelBuilder;

            // Waits for the model's skirt merge to finish; loading clips earlier leaves copied
            // skirt bones unresolved and errors on missing references.
            yield return new WaitForEndOfFrame();//★1フレーム待たないとスカート統合が起こらず、モデルのロードがしっかりと行われず、ここのbuilder内にある複数あるスカートからコピーしたボーンが埋もれてしまい参照先ゼロでエラーになる

            // Reads the list stored by Load, so clips load only after the end-of-frame wait above.
            LoadAnimation(animation_id_list_);


            yield return null;
        }


        private void LoadAnimation(List<int> animation_id_list = null)
        {
            // Each clip request is issued at once; results arrive later through the resource
            // callbacks in any order.
            if (animation_id_list != null && animation_id_list.Count > 0)
            {
                //アニメーションIDよりアニメーションクリップファイルを取得する
                for (int i = 0, animation_num = animation_id_list.Count; i < animation_num; i++)
                {
                    int animation_id = animation_id_list[i];

                    // The loop index i is passed as LoadIndex and pairs this motion with
                    // override_anim_clip_name_list_[i], so list order decides which emote clip is
                    // replaced. The list must hold no more than seven IDs.
                    AdvMotionTable.AdvMotionData adv_motion_data = AdvMotionTablePeer.GetByPk(animation_id);

                    string load_uri = adv_motion_data.AssetbundlePath;
                    resource_manager_.LoadAsync<UnityEngine.Object>(load_uri, new CpAnimationLoadInfo(i, adv_motion_data, load_uri), this);
                }
            }
            // 読み込むアニメーションが無い場合はそのまま完了とする
            else
            {
                // With nothing to load, the completion event is raised straight away, still inside
                // the coroutine.
                RunCompleteLoadEvent();
            }
        }

        /// <summary>
        /// Overrides the weapon idle clip and fires LoadComplete again when done.
        /// </summary>
        public void LoadAnimationWeaponIdle(string path)
        {
            isWeaponIdleAnimLoading = true;
            // Index 0 with null motion data is how OnResourceLoadSuccess recognises the idle-clip
            // load.
            resource_manager_.LoadAsync<UnityEngine.Object>(path, new CpAnimationLoadInfo(0, null, path), this);
        }

        public void LoadAnimationWeaponAttack(string path)
        {
            isWeaponAttackAnimLoading = true;
            // Index 1 with null motion data sends the result to the attack-clip branch.
            resource_manager_.LoadAsync<UnityEngine.Object>(path, new CpAnimationLoadInfo(1, null, path), this);

        }

        // アニメーション読み込み完了報告
        private void RunCompleteLoadEvent()
        {
            //初回生成時はここで武器の表示をOFFにする
            SetWeaponActive(false);
            // Runs after the initial clips load and again after each weapon clip load, so a weapon
            // load also hides the weapons and the character; a listener has to reactivate them.
            character_model_builder_.Character.gameObject.SetActive(false);

            // The event is skipped when nobody has subscribed.
            if (OnUserModelControllerEvent != null)
            {
                OnUserModelControllerEvent(this, new CpEvent(CpEvent.CpEventType.LoadComplete, character_model_builder_));
            }
        }

        public void SetWeaponActive(bool flg)
        {
            if (character_model_builder_ != null)
            {
                // Left-hand and right-hand weapon models are always switched together.
                foreach (CpModel item in character_model_builder_.LeftWeaponModelList)
                {
                    item.gameObject.SetActive(flg);
                }
                foreach (CpModel item in character_model_builder_.RightWeaponModelList)
                {
                    item.gameObject.SetActive(flg);
                }
            }
        }

        public void SetCharacterMotionSpeed(float speed)
        {
            motion_controller_.SetSpeed(speed);
        }

        // モーションIDの取得　互換性のため　外部クラスからの　AdvEventCmdMotionChange　のactionIdの値からモーションテーブルIDを取得して返す
        public int GetMotionId(int action_id)
        {
            // Valid action IDs run from 1 to the list count. For example, with the list {12, 40},
            // action 2 returns 40, while action 0 or 3 returns 0.
            if (action_id > animation_id_list_.Count || action_id < 1)
            {
                return 0;
            }

            return animation_id_list_[action_id - 1];//注* 指定されたactionIDはアニメーションをロードしたindexに 1 足した数なので1を引く
        }

        // キャラの動作音（足音も含む）を再生する
        public void CharacterSePlay(int type, List<string> name )
        {
            // type selects the sound channel that CharacterSeStop later stops with the same value.
            se_controller_.PlaySe(type, name);
        }

        public void CharacterSeStop(int type)
        {
            se_controller_.StopSe(type);
        }

        // リソース読み込み成功
        public void OnResourceLoadSuccess(object resource, object user_data)
        {
            // user_data is always the CpAnimationLoadInfo created for the matching LoadAsync call.
            CpAnimationLoadInfo load_info = (CpAnimationLoadInfo)user_data;

            //アニメーション読み込み完了確認
            if (load_info.MotionData == null && load_info.LoadIndex == 0)
            {
                isWeaponIdleAnimLoading = false;
                // A weapon idle load raises LoadComplete on its own, without touching the motion
                // counter.
                character_model_builder_.Character.Overrider.OverrideAnimation(DEFAULT_ANIM_WEAPON_IDLE_CLIP_NAME, (AnimationClip)resource);
                RunCompleteLoadEvent();
            }
            else if (load_info.MotionData == null)
            {
                // Any load with null motion data and a nonzero index is treated as the attack
                // clip.
                isWeaponAttackAnimLoading = false;
                character_model_builder_.Character.Overrider.OverrideAnimation(DEFAULT_ANIM_WEAPON_ATTACK_CLIP_NAME, (AnimationClip)resource);
                RunCompleteLoadEvent();
            }
            else
            {
                // Overrides the emote clip at the same index as this motion's position in the ID
                // list.
                character_model_builder_.Character.Overrider.OverrideAnimation(override_anim_clip_name_list_[load_info.LoadIndex], (AnimationClip)resource);

                // データの読み込み完了回数をカウントして、全てのデータの読み込みが完了したらイベントを実行
                if (++animation_load_complete_count_ >= animation_id_list_.Count)
                {
                    // For example, with three IDs the third result, whether success or failure,
                    // raises the count to 3, and the event fires.
                    RunCompleteLoadEvent();
                }
            }

        }


        // リソース読み込み失敗
        public void OnResourceLoadFailed(string uri, object user_data)
        {
            // データの読み込み完了回数をカウントして、全てのデータの読み込みが完了したらイベントを実行
            if (animation_id_list_ == null || ++animation_load_complete_count_ >= animation_id_list_.Count)
            {
                // Failures advance the same counter as successes, so two successes and one failure
                // out of three IDs still fire LoadComplete. A null list fires it on every failure.
                // Failed weapon loads also increment this counter.
                RunCompleteLoadEvent();
            }
        }

    }
}
