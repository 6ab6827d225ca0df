/*
 * Scene base for a Unity state-machine scene that configures its 3D and UI cameras, an optional
 * glow post effect on a camera, and an optional managed-scene record that saves, restores and
 * toggles model and UI settings. It also runs a title bar whose button triggers the back-key
 * action, fade transitions, shared one- and two-button popups, sprites loaded through the sprite
 * manager, and UI parented to the foreground canvas. The glow helpers do nothing until
 * SetupGlowCamera has attached the component, and the managed-scene helpers do nothing until
 * InitManagedScene has assigned managedScene_. InstantiateTitlePanel pushes the previous title and
 * click handler onto a stack, and PopScene pops them back. OnDestroy cancels pending sprite loads,
 * unhooks popups, destroys the foreground UI and drops stored callbacks before calling the base.
 */
using System;
using UnityEngine;
using SELLEVIK.Chopin.Graphic;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using SystemRandom = System.Random;

namespace SELLEVIK.Chopin {

    public partial class CpSceneBaseWithTitlePanelFsm : CpSceneBaseFsm, ICpTransitionEventListener {

        /// <summary>
        /// Only SetUICameraProjection writes this mode, and SetupUICamera sets it to ORTHOGRAPHIC;
        /// no camera setting is read back from it here.
        /// </summary>
        protected CAMERA_PROJECTION ui_camera_projection;

        /// <summary>
        /// カメラのタイプ.
        /// </summary>
        public enum CAMERA_PROJECTION {
            /// <summary>
            /// 遠近法/パースペクティブ.
            /// </summary>
            PERSPECTIVE,
            /// <summary>
            /// 平行投影法/オーソグラフィック.
            /// </summary>
            ORTHOGRAPHIC,
        };

        /// <summary>
        /// UI用/3D用カメラの設定.
        /// </summary>
        /// <returns></returns>.
        protected UnityEngine.Camera cameraUI_;
        /// <summary>
        /// Both camera fields stay null until the matching Setup method runs, which stores the
        /// camera it configured; the properties below just return them.
        /// </summary>
        protected UnityEngine.Camera camera3D_;

        /// <summary>
        /// UI camera.
        /// </summary>
        /// <value>.</value>
        public UnityEngine.Camera CameraUI { get { return (cameraUI_); } }

        /// <summary>.
        /// 3D camera.
        /// </summary>
        /// <value>.</value>
        public UnityEngine.Camera Camera3D { get { return (camera3D_); } }

        /// <summary>
        /// ニアクリップ距離/カメラから描画を開始する距離.
        /// </summary>
        public const float kNearClipPlane = 0.01f;

        /// <summary>
        /// 強度の高い光彩を描画するためのカメラを格納する変数.
        /// </summary>
        protected UnityEngine.Camera cameraGlow_;

        /// <summary>
        /// 光彩を生成するポストエフェクト.
        /// </summary>
        protected CpPostGlow postEffectGlow_;

        /// <summary>
        /// グロウカメラ.
        /// </summary>
        /// .
        /// <value>カメラ.</value>
        public  UnityEngine.Camera CameraGlow { get { return (cameraGlow_); } }

        /// <summary>
        /// 光彩処理.
        /// </summary>
        /// <value>ポストエフェクト.</value>
        public CpPostGlow GlowEffect { get { return (postEffectGlow_); } }

        // 現在のモデル設定/モデル格納＆描画に関するシーン情報を格納する変数/.
        protected CpManagedScene managedScene_;

        /// <summary>
        /// シーンマネージャー.
        /// </summary>
        /// <value>.
        protected CpSceneManager sceneManager_;
        /// <summary>
        /// シーンマネージャー.
        /// </summary>
        /// <value>.
        public CpSceneManager SceneManager{
            // Lazy lookup: the first access caches the NpSingleton instance, so later reads, such
            // as those in InitManagedScene, reuse the same manager.
            get{
                if(sceneManager_ == null){
                    sceneManager_ = NpSingleton<CpSceneManager>.Instance;
                }
                return sceneManager_;
            }
        }

        /// <summary>
        /// 現在のモデル設定/モデル格納＆描画に関するシーン情報のグループを管理するクラス.
        /// この機能を使用しているかどうか.
        /// </summary>
        [SerializeField]
        protected bool enableSceneOptimization_;

        /// <summary>
        /// シーンタイトルバー.
        /// </summary>
        protected CpCommonSceneTitleBinder scene_title_binder_script_;

        /// <summary>
        /// シーンタイトルバーのボタンイベント.
        /// </summary>
        protected CpUIButtonEventBinder button_event_binder_title_;

        /// <summary>
        /// バックキーの処理.
        /// </summary>
        CpBackKeyAction back_key_action_ = new CpBackKeyAction();

        /// <summary>
        /// UIカメラの射影変換モードを設定.
        /// 遠近法/平行投影/オーソ/パースペスティブ,.
        /// 平行投影法/オーソグラフィック,.
        /// </summary>
        /// <param name="type">type.</param>
        public void SetUICameraProjection(CAMERA_PROJECTION type) {
            // Only records the mode; the camera's own orthographic flag is set separately by the
            // setup methods.
            ui_camera_projection = type;
        }

        /// <summary>
        /// 3D用カメラの設定.
        /// </summary>
        /// <returns></returns>.
        public virtual void Setup3DCamera(ref UnityEngine.Camera camera3D) {
            // Uses kNearClipPlane and four built-in layer names; with Unity's standard layer
            // numbers 0, 1, 2 and 4 the resulting mask is 1|2|4|16 = 23.
            Setup3DCamera(kNearClipPlane, ref camera3D, new string[] {
                "TransparentFX",
                "Ignore Raycast",
                "Water",
                "Default",
            });
        }

        /// <summary>
        /// 3D用カメラの設定.
        /// </summary>
        /// <returns></returns>.
        public virtual void Setup3DCamera(float near, ref UnityEngine.Camera camera3D) {
            // Same default layers as the overload above, but with the near clip distance chosen by
            // the caller.
            Setup3DCamera(near, ref camera3D, new string[] {
                "TransparentFX",
                "Ignore Raycast",
                "Water",
                "Default",
            });
        }

        /// <summary>
        /// 3D用カメラの設定.
        /// </summary>
        /// <returns></returns>.
        public virtual void Setup3DCamera(float near, ref UnityEngine.Camera camera3D, params string[] cullingMaskNameParams) {
            // The camera is switched off while its settings change and put back to this saved
            // state at the end, so a disabled camera stays disabled.
            bool wasEnable = camera3D.enabled;
            // A null array counts as zero names, which leaves the mask at 0, so the camera would
            // draw no layers.
            int cullingMaskNameParamsSize = (cullingMaskNameParams != null ? cullingMaskNameParams.Length : 0);
            int cullingMaskResult = 0;
            for(int index = 0; index < cullingMaskNameParamsSize; index ++) {
                string cullingMaskName = cullingMaskNameParams[index];
                // An unknown name gives layer -1; C# masks the shift count to its low five bits,
                // so 1 << -1 sets bit 31.
                int cullingMaskNameLayer = LayerMask.NameToLayer(cullingMaskName);
                int cullingMask = (1 << cullingMaskNameLayer);
                cullingMaskResult |= cullingMask;
            }

            // 描画設定「マスク」.
            camera3D.enabled = false;

            // Perspective camera with a 1000-unit far plane and depth -1, so it draws before the
            // UI camera, which SetupUICamera puts at depth 1.
            camera3D.cullingMask = cullingMaskResult;
            camera3D.orthographic = false;
            camera3D.nearClipPlane = near;
            camera3D.farClipPlane = 1000;
            camera3D.clearFlags = CameraClearFlags.SolidColor;
            camera3D.depth = -1;
            // Asks Unity to produce a depth texture for this camera, which shaders on the 3D
            // camera can then sample.
            camera3D.depthTextureMode = DepthTextureMode.Depth;

            camera3D.enabled = wasEnable;
            // The reference is stored only after every setting is applied, so Camera3D returns the
            // configured camera.
            camera3D_ = camera3D;
        }

        /// <summary>
        /// UI用カメラの設定/正射影/平視投影用カメラ/UI表示用のカメラ.
        /// 原点位置が、-3840*1.5F~3841*1.5Fとする.
        /// </summary>
        /// <param name="cameraUI">カメラ.</param>
        public virtual void SetupUICamera(ref UnityEngine.Camera cameraUI) {
            // Default overload that passes only the UI layer name.
            SetupUICamera(ref cameraUI, new string[] { "UI" });
        }

        /// <summary>
        /// UI用カメラの設定/正射影/平視投影用カメラ/UI表示用のカメラ.
        /// 原点位置が、-3840*1.5F~3841*1.5Fとする.
        /// </summary>
        /// <param name="cameraUI">カメラ.</param>
        public virtual void SetupUICamera(ref UnityEngine.Camera cameraUI, params string[] cullingMaskNameParams) {
            // Same save, disable and restore pattern as Setup3DCamera, so the enabled state is
            // unchanged after the call.
            bool wasEnable = cameraUI.enabled;
            int cullingMaskNameParamsSize = (cullingMaskNameParams != null ? cullingMaskNameParams.Length : 0);
            int cullingMaskResult = 0;
            for (int index = 0; index < cullingMaskNameParamsSize; index ++) {
                string cullingMaskName = cullingMaskNameParams[ index ];
                int cullingMaskNameLayer = LayerMask.NameToLayer(cullingMaskName);
                int cullingMask = (1 << cullingMaskNameLayer);
                cullingMaskResult |= cullingMask;
            }

            // 描画設定「マスク」.
            cameraUI.enabled = false;
            // Applies the mask built from the names above; the mask is set again further down.
            cameraUI.cullingMask = cullingMaskResult;

	            // 視野方向モードの切り替え.
            SetUICameraProjection(CAMERA_PROJECTION.ORTHOGRAPHIC);
            // An orthographic size of 5 is half the view height, so the UI camera shows 10 world
            // units from top to bottom whatever the screen size.
            cameraUI.orthographic = true;
            cameraUI.orthographicSize = 5.0f;
            cameraUI.nearClipPlane = kNearClipPlane;
            cameraUI.farClipPlane = 1000;
            cameraUI.useOcclusionCulling = false;

            // 描画設定「マスク」.
            int uiLayer = LayerMask.NameToLayer("UI");
            int uiCullingMask = (1 << uiLayer);
            cameraUI.gameObject.layer = uiLayer;
            // The final mask is the UI layer alone, and the camera's own GameObject is moved onto
            // that layer too.
            cameraUI.cullingMask = uiCullingMask;

            // 描画設定「背景」.
            cameraUI.clearFlags = CameraClearFlags.Depth;
            cameraUI.depth = 1;
            // A null target texture makes the camera render straight to the screen.
            cameraUI.targetTexture = null;
            cameraUI.depthTextureMode = DepthTextureMode.None;

            // Restores the enabled state saved at the start and then stores the camera for the
            // CameraUI property.
            cameraUI.enabled = wasEnable;
            cameraUI_ = cameraUI;
        }

        /// <summary>
        /// 光彩用カメラの設定.
        /// </summary>
        /// <returns>.</returns>
        public virtual bool SetupGlowCamera(UnityEngine.Camera camera3D) {
            // Returns false on the first failed check; postEffectGlow_ and cameraGlow_ are
            // assigned only on success, so the glow helpers stay inert after any failure.
            bool isSuccess = false;

            // Three gates in order: the game option, shader support, then device support. All of
            // them must pass before any component is added.
            if (CpPostGlow.IsGameOptionEnabled() == false) {
                return(isSuccess);
            }
            if (PostGlow.IsShaderSupported() == false) {
                return(isSuccess);
            }
            if (PostGlow.IsDeviceSupported() == false) {
                return(isSuccess);
            }

            // 光彩用カメラ.
            UnityEngine.Camera source = camera3D;
            // A null argument falls back to Camera.main; if that is also null there is no camera
            // to attach to.
            if (source == null) {
                source = UnityEngine.Camera.main;
            }
            if (source == null) {
                return(isSuccess);
            }

            // リソースの設定.
            UnityEngine.GameObject coreObject = (source != null) ? source.gameObject : null;
            if (coreObject == null) {
                return(isSuccess);
            }

            // ポストエフェクトの初期化.
            CpPostGlow glow = CpPostGlow.AddComponent(coreObject);
            if (glow == null) {
                return(isSuccess);
            }

            // ポストエフェクトの設定.
            if (glow != null) {
                // These two fields are what ReleaseGlowCamera, EnableGlow and the other glow
                // helpers test for null.
                postEffectGlow_ = glow;
                cameraGlow_ = source;
                isSuccess = true;
            }

            return(isSuccess);
        }

        /// <summary>
        /// 光彩用カメラの破棄.
        /// </summary>
        protected virtual void ReleaseGlowCamera(bool isImmediate = false) {
            // With isImmediate false and the effect still rendering, teardown is deferred: the
            // handler is subscribed and runs when rendering finishes.
            if (postEffectGlow_ != null) {
                if ((isImmediate == true) || (postEffectGlow_.IsRenderingGlow == false)) {
                    // Unsubscribing first drops any deferred handler left by an earlier call, so
                    // it cannot run again after this teardown.
                    postEffectGlow_.Callback_OnRenderFinished -= this.ReleaseGlowCamera_OnRenderFinish;
                    postEffectGlow_._renderBackground = false;
                    postEffectGlow_._renderEnemy = false;
                    postEffectGlow_._renderPlayer = false;
                    // Clears the registered models and restores the camera before the component is
                    // disabled and destroyed, so the camera is left in its pre-glow state.
                    postEffectGlow_.ClearAll();
                    postEffectGlow_.RestoreCameraSetting();
                    postEffectGlow_.enabled = false;
                    UnityEngine.Object.Destroy(postEffectGlow_);
                    // Nulling both fields makes every later glow helper a no-op until
                    // SetupGlowCamera runs again.
                    postEffectGlow_ = null;
                    cameraGlow_ = null;
                } else {
                    postEffectGlow_.Callback_OnRenderFinished += this.ReleaseGlowCamera_OnRenderFinish;
                }
            }
        }

        /// <summary>
        /// 光彩用カメラの破棄コールバック.
        /// </summary>
        private void ReleaseGlowCamera_OnRenderFinish(PostGlow postGlow) {
            // Deferred half of ReleaseGlowCamera; the null check covers an immediate release that
            // already ran before rendering finished, and the postGlow argument is not used.
            if (postEffectGlow_ != null) {
                postEffectGlow_.Callback_OnRenderFinished -= this.ReleaseGlowCamera_OnRenderFinish;
                postEffectGlow_._renderBackground = false;
                postEffectGlow_._renderEnemy = false;
                postEffectGlow_._renderPlayer = false;
                postEffectGlow_.ClearAll();
                postEffectGlow_.RestoreCameraSetting();
                postEffectGlow_.enabled = false;
                UnityEngine.Object.Destroy(postEffectGlow_);
                postEffectGlow_ = null;
                cameraGlow_ = null;
            }
        }

        /// <summary>
        /// 光彩機能の有効化.
        /// </summary>
        public virtual void EnableGlow(bool isEnable) {
            // Only toggles the component; the registered models and settings are kept, so turning
            // it back on resumes with them.
            if (postEffectGlow_ != null) {
                postEffectGlow_.enabled = isEnable;
            }
        }

        /// <summary>
        /// シーンに使用するグローとなるカメラの設定.
        /// 光彩を描画する際に使用.
        /// </summary>
        /// <param name="sceneType">Scene type.</param>
        public void ApplySceneGlowSettings(CpPostGlow.SceneType sceneType) {
            if (postEffectGlow_ == null) {
                return;
            }

            // A missing "GraphicLevel" key reads as 0; only a value equal to kGraphicLevelHigh
            // selects BlurPresetHigh, and every other value uses BlurPreset.
            CpPostGlow.SceneGlowSetting setting = postEffectGlow_.GetSceneGlowSettings(sceneType);
            int currentGraphicLevel = PlayerPrefs.GetInt("GraphicLevel");

            if (setting._enableGlow) {
                postEffectGlow_.BlurQualityLevel = (currentGraphicLevel != CpPostGlow.kGraphicLevelHigh) ? setting.BlurPreset : setting.BlurPresetHigh;
                postEffectGlow_._applyDefaultGlowMaterial = setting._applyDefaultGlowMaterial;
                // Even when the scene setting enables glow, the component is switched on only if
                // the game option also allows it.
                postEffectGlow_.enabled = CpPostGlow.IsGameOptionEnabled();
            } else {
                postEffectGlow_.enabled = false;
            }
        }

        /// <summary>
        /// グローとなるカメラの作成.
        /// 光彩を描画する際に使用.
        /// </summary>
        protected virtual void SetupGlowScene() {
            // Applies the Default scene settings first, then re-registers every model type across
            // the whole scene and marks them all visible.
            if (postEffectGlow_ != null) {
                // 現在シーンのグロウ光彩に関する描画・描画位置・テクスチャの設定.
                ApplySceneGlowSettings(CpPostGlow.SceneType.Default);

                // 現在シーンのグロウ光彩に関するモデル（プレイヤー・エネミー・背景）の格納.
                bool includeInactive = false;
                // Passing false here overrides the _applyDefaultGlowMaterial value that
                // ApplySceneGlowSettings just copied from the scene settings.
                bool applyDefaultGlowMaterial = false;
                bool isVisible = true;
                // A null root is passed straight through to the glow component's auto-add methods.
                GameObject goSceneModelRoot = null;
                PostGlow.ModelType[] modelTypeParams = {PostGlow.ModelType.All};
                ReloadGlowModels(goSceneModelRoot, includeInactive, applyDefaultGlowMaterial, modelTypeParams);
                ShowGlowModels(isVisible, modelTypeParams);
            }
        }

        /// <summary>
        /// グローとなる情報のクリア.
        /// 光彩を描画する際に使用.
        /// </summary>
        protected virtual void ClearGlowScene() {
            if (postEffectGlow_ != null) {
                postEffectGlow_.ClearAll();
            }
        }

        /// <summary>
        /// グローとなる情報の描画ON/OFF.
        /// 光彩を描画する際に使用.
        /// </summary>
        /// <param name="isVisible">描画の有効化フラグ.</param>
        /// <param name="modelTypeParams">Model type parameters.</param>
        protected virtual void ShowGlowModels(bool isVisible, params PostGlow.ModelType[] modelTypeParams) {
            if (postEffectGlow_ != null) {
                // A null or empty list changes nothing here, unlike ClearGlowModels, which treats
                // an empty list as All.
                int modelTypeParamsSize = (modelTypeParams != null ? modelTypeParams.Length : 0);
                for (int index = 0; index < modelTypeParamsSize; index ++) {
                    PostGlow.ModelType modelType = modelTypeParams[ index ];
                    // Field and Background both control the same _renderBackground flag. There
                    // is no separate field flag.
                    if ((modelType == PostGlow.ModelType.Field) || (modelType == PostGlow.ModelType.All)) {
                        postEffectGlow_._renderBackground = isVisible;
                    }
                    if ((modelType == PostGlow.ModelType.Background) || (modelType == PostGlow.ModelType.All)) {
                        postEffectGlow_._renderBackground = isVisible;
                    }
                    if ((modelType == PostGlow.ModelType.Enemy) || (modelType == PostGlow.ModelType.All)) {
                        postEffectGlow_._renderEnemy = isVisible;
                    }
                    if ((modelType == PostGlow.ModelType.Player) || (modelType == PostGlow.ModelType.All)) {
                        postEffectGlow_._renderPlayer = isVisible;
                    }
                }
            }
        }

        /// <summary>
        /// グローとなるモデルの自動登録.
        /// 光彩を描画する際に使用.
        /// </summary>
        /// <param name="goSceneModelRoot">Go scene model root.</param>
        /// <param name="includeInactive">is ignore visible.</param>
        /// <param name="applyDefaultGlowMaterial">光彩専用のマテリアルを更新・設定するか.</param>
        /// <param name="modelTypeParams">Model type parameters.</param>
        protected virtual void ReloadGlowModels(UnityEngine.GameObject goSceneModelRoot = null, bool includeInactive = false, bool applyDefaultGlowMaterial = true, params PostGlow.ModelType[] modelTypeParams) {
            if (postEffectGlow_ != null) {
                // The material flag is set before any models are added, so the auto-add calls
                // below see the new value.
                postEffectGlow_._applyDefaultGlowMaterial = applyDefaultGlowMaterial;

                // As in ShowGlowModels, a null or empty list registers nothing; only the material
                // flag changes.
                int modelTypeParamsSize = (modelTypeParams != null ? modelTypeParams.Length : 0);
                for (int index = 0; index < modelTypeParamsSize; index ++) {
                    PostGlow.ModelType modelType = modelTypeParams[ index ];
                    if ((modelType == PostGlow.ModelType.Field) || (modelType == PostGlow.ModelType.All)) {
                        // Each type clears its list before adding, so a reload replaces the
                        // registered models instead of appending. Field and Background both clear
                        // through ClearAllBG.
                        postEffectGlow_.ClearAllBG();   // 背景のクリア( fix ).
                        postEffectGlow_.AutoAddSceneField(goSceneModelRoot, includeInactive);
                    }
                    if ((modelType == PostGlow.ModelType.Background) || (modelType == PostGlow.ModelType.All)) {
                        postEffectGlow_.ClearAllBG();   // 背景のクリア( fix ).
                        postEffectGlow_.AutoAddSceneBackground(goSceneModelRoot, includeInactive);
                    }
                    if ((modelType == PostGlow.ModelType.Enemy) || (modelType == PostGlow.ModelType.All)) {
                        postEffectGlow_.ClearAllEnemy();
                        postEffectGlow_.AutoAddAllSceneEnemy(goSceneModelRoot, includeInactive);
                    }
                    if ((modelType == PostGlow.ModelType.Player) || (modelType == PostGlow.ModelType.All)) {
                        postEffectGlow_.ClearAllPlayer();
                        postEffectGlow_.AutoAddAllScenePlayer(goSceneModelRoot, includeInactive);
                    }
                }
            }
        }

        /// <summary>
        /// Non-virtual overload that adds one user's player models without clearing the existing
        /// player list first.
        /// </summary>
        protected void ReloadGlowModels(long user_id, CpCharacterModelBuilder builder = null, bool includeInactive = false, bool applyDefaultGlowMaterial = true){
            if (postEffectGlow_ != null) {
                postEffectGlow_._applyDefaultGlowMaterial = applyDefaultGlowMaterial;
                postEffectGlow_.AutoAddAllScenePlayer(user_id, builder, includeInactive);
            }
        }

        /// <summary>
        /// グローとなるモデルのクリア.
        /// 光彩を描画する際に使用.
        /// </summary>
        /// <param name="user_id">User id.</param>
        protected virtual void ClearGlowModelForPlayer(long user_id) {
            if (postEffectGlow_ != null) {
                // Removes only the given user's player models; the other registered models stay.
                postEffectGlow_.ClearPlayer(user_id);
            }
        }

        /// <summary>
        /// グローとなるモデルのクリア.
        /// 光彩を描画する際に使用.
        /// </summary>
        /// <param name="modelTypeParams">Model type parameters.</param>
        protected virtual void ClearGlowModels(params PostGlow.ModelType[] modelTypeParams) {
            if (postEffectGlow_ != null) {
                int modelTypeParamsSize = (modelTypeParams != null ? modelTypeParams.Length : 0);
                // An empty or null list is replaced with All, so calling with no arguments clears
                // every model group.
                if (modelTypeParamsSize <= 0) {
                    modelTypeParams = new PostGlow.ModelType[] {PostGlow.ModelType.All};
                    modelTypeParamsSize = (modelTypeParams != null ? modelTypeParams.Length : 0);
                }
                for (int index = 0; index < modelTypeParamsSize; index ++) {
                    PostGlow.ModelType modelType = modelTypeParams[ index ];
                    if ((modelType == PostGlow.ModelType.Field) || (modelType == PostGlow.ModelType.All)) {
                        postEffectGlow_.ClearAllBG();   // 背景のクリア( fix ).
                    }
                    if ((modelType == PostGlow.ModelType.Background) || (modelType == PostGlow.ModelType.All)) {
                        postEffectGlow_.ClearAllBG();   // 背景のクリア( fix ).
                    }
                    if ((modelType == PostGlow.ModelType.Enemy) || (modelType == PostGlow.ModelType.All)) {
                        postEffectGlow_.ClearAllEnemy();
                    }
                    if ((modelType == PostGlow.ModelType.Player) || (modelType == PostGlow.ModelType.All)) {
                        postEffectGlow_.ClearAllPlayer();
                    }
                }
            }
        }

        /// <summary>
        /// シーンモデルの自動登録.
        /// </summary>
        /// <param name="goSceneModelRoot">Go scene model root.</param>
        /// <param name="includeInactive">非アクティブなオブジェクトを登録対象に含めるかどうか.</param>
        /// <param name="modelGroupType">Model group type.</param>
        protected virtual void AddManagedModels(
            GameObject goSceneModelRoot = null,
            bool includeInactive = false,
            int modelGroupType = (int)CpManagedData.Model.GroupType.All) {
            if (managedScene_ != null) {
                // These numeric codes are compared directly with modelGroupType. Code 0 is handled
                // only on its own, and 6 runs every group except the default one.
                const int TYPE_DEFAULT = 0;
                const int TYPE_BACKGROUND = 1;
                const int TYPE_FIELD = 2;
                const int TYPE_EFFECT = 3;
                const int TYPE_PLAYER = 4;
                const int TYPE_ENEMY = 5;
                const int TYPE_ALL = 6;

                // Any value outside 0 to 6 matches no branch, so nothing is added.
                if (modelGroupType == TYPE_DEFAULT) {
                    managedScene_.AddModelsDefault(goSceneModelRoot, includeInactive);
                }
                // For 6 the groups are added in this order: background, field, player, enemy,
                // effect.
                if ((modelGroupType == TYPE_BACKGROUND) || (modelGroupType == TYPE_ALL)) {
                    managedScene_.AddBackgroundModels(goSceneModelRoot, includeInactive);
                }
                if ((modelGroupType == TYPE_FIELD) || (modelGroupType == TYPE_ALL)) {
                    managedScene_.AddFieldModels(goSceneModelRoot, includeInactive);
                }
                if ((modelGroupType == TYPE_PLAYER) || (modelGroupType == TYPE_ALL)) {
                    managedScene_.AddPlayerModels(goSceneModelRoot, includeInactive);
                }
                if ((modelGroupType == TYPE_ENEMY) || (modelGroupType == TYPE_ALL)) {
                    // The middle argument is fixed to false here, and includeInactive is passed as
                    // the third argument.
                    managedScene_.AddEnemyModels(goSceneModelRoot, false, includeInactive);
                }
                if ((modelGroupType == TYPE_EFFECT) || (modelGroupType == TYPE_ALL)) {
                    managedScene_.AddEffectModels(goSceneModelRoot, includeInactive);
                }
            }
        }

        /// <summary>
        /// シーンモデルのクリア.
        /// </summary>
        protected virtual void ClearManagedModels() {
            if (managedScene_ != null) {
                // Like every managed-scene helper here, does nothing until InitManagedScene has
                // assigned managedScene_.
                managedScene_.ClearModels();
            }
        }

        /// <summary>
        /// シーンモデルのセット設定.
        /// </summary>
        protected virtual void SaveManagedModels() {
            if (managedScene_ != null) {
                // Pairs with RestoreManagedModels: whatever is saved here is what a later restore
                // applies.
                managedScene_.SaveModelSettings();
            }
        }

        /// <summary>
        /// シーンモデルのゲット設定.
        /// </summary>
        protected virtual void RestoreManagedModels() {
            if (managedScene_ != null) {
                managedScene_.RestoreModelSettings();
            }
        }

        /// <summary>
        /// シーン情報の有効化.
        /// </summary>
        protected virtual void EnableManagedModels(bool enable) {
            if (managedScene_ != null) {
                managedScene_.EnableModelSettings(enable);
            }
        }

        /// <summary>
        /// シーンモデルの対象カメラの設定.
        /// </summary>
        protected virtual void SetupManagedModels(UnityEngine.Camera camera3D) {
            if (managedScene_ != null) {
                // Sets only the 3D camera; SetupManagedScene sets both cameras.
                managedScene_.SetCamera3D(camera3D);
            }
        }

        /// <summary>
        /// シーンUIの自動登録.
        /// </summary>
        /// <param name="goSceneUIRoot">Go scene u i root.</param>
        /// <param name="includeInactive">非アクティブなオブジェクトを登録対象に含めるかどうか.</param>
        /// <param name="uiGroupType">Model group type.</param>
        /// <param name="searchMode">Search mode./0:targetSceneObject以下の直接の子の名前を探索,/1:targetSceneObject以下の全ての子の名前を探索.</param>
        /// <param name="keywords">Keywords.</param>
        protected virtual void AddManagedUI(
            GameObject goSceneUIRoot = null,
            bool includeInactive = false,
            int uiGroupType = 0,
            int searchMode = 0,
            params string[] keywords) {
            if (managedScene_ != null) {
                // Arguments are passed by name, so the order of CpManagedScene.AddUI's parameters
                // does not matter here.
                managedScene_.AddUI(goSceneUIRoot,
                    includeInactive : includeInactive,
                    groupType : uiGroupType,
                    searchMode : searchMode,
                    keywords: keywords);
            }
        }

        /// <summary>
        /// シーンUIのクリア.
        /// </summary>
        protected virtual void ClearManagedUI() {
            if (managedScene_ != null) {
                managedScene_.ClearUI();
            }
        }

        /// <summary>
        /// シーンUIのセット設定.
        /// </summary>
        protected virtual void SaveManagedUI(int uiGroupType = -1, params string[] keywords) {
            if (managedScene_ != null) {
                // Omitted arguments reach the managed scene as group type -1 and an empty keyword
                // array; what they select is decided there.
                managedScene_.SaveUISettings(
                    groupType : uiGroupType,
                    keywords : keywords);
            }
        }

        /// <summary>
        /// シーンUIのゲット設定.
        /// </summary>
        protected virtual void RestoreManagedUI(int uiGroupType = -1, params string[] keywords) {
            if (managedScene_ != null) {
                managedScene_.RestoreUISettings(
                    groupType : uiGroupType,
                    keywords : keywords);
            }
        }

        /// <summary>
        /// シーン情報の有効化.
        /// </summary>
        protected virtual void EnableManagedUI(bool enable, int uiGroupType = -1, params string[] keywords) {
            if (managedScene_ != null) {
                managedScene_.EnableUISettings(
                    enable,
                    groupType : uiGroupType,
                    keywords : keywords);
            }
        }

        /// <summary>
        /// シーンUIの対象カメラの設定.
        /// </summary>
        protected virtual void SetupManagedUI(UnityEngine.Camera cameraUI) {
            if (managedScene_ != null) {
                // Sets only the UI camera on the managed scene.
                managedScene_.SetCameraUI(cameraUI);
            }
        }

        /// <summary>
        /// シーン情報のセット設定.
        /// </summary>
        protected virtual void SaveManagedScene() {
            if (managedScene_ != null) {
                // Calls the managed scene's save methods with no filters, so all models and UI are
                // saved together.
                managedScene_.SaveModelSettings();
                managedScene_.SaveUISettings();
            }
        }

        /// <summary>
        /// シーン情報のゲット設定.
        /// </summary>
        protected virtual void RestoreManagedScene() {
            if (managedScene_ != null) {
                // Restores models before UI, in the same order as the save above.
                managedScene_.RestoreModelSettings();
                managedScene_.RestoreUISettings();
            }
        }

        /// <summary>
        /// シーン情報の有効化.
        /// </summary>
        protected virtual void EnableManagedScene(bool enable) {
            if (managedScene_ != null) {
                // Turns models and UI on or off together; use EnableManagedModels or
                // EnableManagedUI to change only one.
                managedScene_.EnableModelSettings(enable);
                managedScene_.EnableUISettings(enable);
            }
        }

        /// <summary>
        /// シーン情報の終了.
        /// </summary>
        protected virtual void ClearManagedScene() {
            if (managedScene_ != null) {
                // Clears the managed scene's contents; the field itself keeps its reference.
                managedScene_.Clear();
            }
        }

        protected virtual void InitManagedScene(string sceneName, int sceneType) {
            // When the serialized flag is off, managedScene_ stays null and every managed-scene
            // helper becomes a no-op.
            if (enableSceneOptimization_ == false) {
                return;
            }

            // シーン情報を初期化する.
            managedScene_ = SceneManager.GetScene(sceneName:sceneName, sceneType:sceneType);
            if (managedScene_ == null) {
                managedScene_ = SceneManager.AddScene(sceneName:sceneName, sceneType:sceneType);
            }
        }

        /// <summary>
        /// Both cameras are set directly and then again through the per-part helpers, so subclasses
        /// that override those helpers still run.
        /// </summary>
        protected virtual void SetupManagedScene(UnityEngine.Camera camera3D, UnityEngine.Camera cameraUI) {
            if (managedScene_ != null) {
                managedScene_.SetCamera3D(camera3D);
                managedScene_.SetCameraUI(cameraUI);
                SetupManagedModels(camera3D);
                SetupManagedUI(cameraUI);
            }
        }

        protected virtual void BeginManagedScene(UnityEngine.Camera camera3D = null, UnityEngine.Camera cameraUI = null) {
            // The cameras are attached before the restore runs, so restored settings apply with
            // the current cameras.
            SetupManagedScene(camera3D, cameraUI);
            RestoreManagedScene();
        }

        protected virtual void EndManagedScene() {
            // Saving comes before disabling, so the stored settings are the live ones rather than
            // the switched-off state.
            SaveManagedScene();
            EnableManagedModels(false);
            EnableManagedUI(false);
        }

        /// <summary>
        /// Same per-frame update that Update already makes when managedScene_ is set.
        /// </summary>
        protected virtual void UpdateManagedScene() {
            if (managedScene_ != null) {
                managedScene_.Update();
            }
        }
        
        /// <summary>
        /// Snapshot of the title bar: its text and the click handler in effect when the scene was
        /// pushed.
        /// </summary>
        struct Fields{
            public string title_;
            public Action<GameObject> onclick_delegater_;
        }
        /// <summary>
        /// One entry per successful PushFields; PopScene pops one entry back off.
        /// </summary>
        Stack<Fields> stack_fields_ = new Stack<Fields>();

        /// <summary>
        /// 現在のタイトルとクリックデリゲートの保存.
        /// </summary>
        public void PushFields(){
            
            // Both binders are required; without them nothing is pushed, and PopFields will
            // likewise do nothing.
            if(scene_title_binder_script_ == null || button_event_binder_title_ == null){
                return;
            }

            Fields fields;
            fields = new Fields();
            fields.title_ = scene_title_binder_script_.GetSceneTitle();
            fields.onclick_delegater_ = button_event_binder_title_.GetOnClickDelegater();

            stack_fields_.Push(fields);
        }

        /// <summary>
        /// タイトルとクリックデリゲートの復元.
        /// </summary>
        public void PopFields(){
            // An empty stack or missing binders make the pop a no-op, so an extra PopScene leaves
            // the title unchanged.
            if(stack_fields_.Count <= 0 || scene_title_binder_script_ == null || button_event_binder_title_ == null){
                return;
            }

            Fields fields = stack_fields_.Pop();

            // A null or empty saved title keeps the current text, but the saved handler is always
            // put back, even when it is null.
            if(!string.IsNullOrEmpty(fields.title_)){
                scene_title_binder_script_.ChangeSceneTitle(fields.title_);
            }
            button_event_binder_title_.SetOnClickDelegater(fields.onclick_delegater_);
        }

        public override void PopScene (){
            // The base pop runs first, then the title bar is returned to the previous scene's text
            // and handler.
            base.PopScene();
            PopFields();  
        }

        /// <summary>
        /// シーンタイトルバーのインスタンス化.
        /// </summary>
        public void InstantiateTitlePanel() {
            // Reuses a title bar already in the scene; only a newly duplicated one is registered
            // with the foreground canvas, so RemoveAllForeGroundUI destroys only that one.
            scene_title_binder_script_ = FindObjectOfType<CpCommonSceneTitleBinder>();
            if (scene_title_binder_script_ != null) {
                button_event_binder_title_ = scene_title_binder_script_.GetComponent<CpUIButtonEventBinder>();
                // The previous title and handler are pushed before being overwritten, and clearing
                // before setting leaves this scene's handler as the only one.
                PushFields();
                button_event_binder_title_.ClearOnClickDelegater();
                button_event_binder_title_.SetOnClickDelegater(_onclick_delegater);
            } else {
                scene_title_binder_script_ = CpCommonSceneTitleBinder.Duplicate();
                button_event_binder_title_ = scene_title_binder_script_.GetComponent<CpUIButtonEventBinder>();
                PushFields();
                button_event_binder_title_.ClearOnClickDelegater();
                button_event_binder_title_.SetOnClickDelegater(_onclick_delegater);
                AddForeGroundCanvas(scene_title_binder_script_.gameObject);
            }
        }

        private void _onclick_delegater(GameObject go) {
            // The title-bar button runs the same action as the back key.
            back_key_action_.Do();
        }

        /// <summary>
        /// シーンタイトルバーの更新.
        /// </summary>
        /// <param name="scene_name"></param>
        public void ChangeTitlePanel(string scene_name){
            // Assumes InstantiateTitlePanel has already set the binder; otherwise this access
            // throws.
            scene_title_binder_script_.ChangeSceneTitle(scene_name);
        }


        /// <summary>
        /// Start time of the current wait in seconds of Time.time, or 0 when no wait is running.
        /// </summary>
        protected float waitWithDisableEventSystemTimer_ = 0;

        public void WaitWithDisableEventSystem(float sec, Action callback = null) {
            // Every call overwrites the shared start time, so running coroutines also extend. For
            // example, a 1-second call at 10.0 and another at 10.5 both end at 11.5.
            waitWithDisableEventSystemTimer_ = Time.time;
            StartCoroutine(WaitWithDisableEventSystemCoroutine(sec, callback));
        }

        IEnumerator WaitWithDisableEventSystemCoroutine(float sec, Action callback){
            // The EventSystem is disabled again on every frame, so another piece of code turning
            // it on during the wait is undone. With sec of 0 or less the loop is skipped.
            while (Time.time - waitWithDisableEventSystemTimer_ < sec) {
                EventSystem.enabled = false;
                yield return new WaitForEndOfFrame();
            }
            // Re-enabled unconditionally, even if input was already off before the wait began;
            // resetting the timer to 0 also lets any other running wait exit on its next check.
            EventSystem.enabled = true;

            waitWithDisableEventSystemTimer_ = 0;

            if (callback != null) {
                // With sec of 0 or less there is no yield before this point, so the callback runs
                // inside the StartCoroutine call.
                callback();
                callback = null;
            }
        }

        public void Wait(float sec, Action callback = null) {
            StartCoroutine(WaitCoroutine(sec, callback));
        }

        IEnumerator WaitCoroutine(float sec, Action callback) {
            // WaitForSeconds uses scaled time; a zero or negative delay still waits one frame
            // through yield return null.
            if (sec > 0) {
                yield return new WaitForSeconds(sec);
            } else {
                yield return null;
            }

            if (callback != null) {
                callback();
                callback = null;
            }


        }


        public CpBackKeyAction BackKeyAction {
            get {
                // Returns the shared instance, so changes made through it affect the title button
                // and the back event too.
                return back_key_action_;
            }
        }

        public Action BackKeyEventCallback {
            get {
                // Read fresh on every access, so it reflects the latest SetBackKeyAction call.
                return back_key_action_.GetCurrentAction();
            }
        }

        public void SetOnPressBackKeyCallback(Action callback = null, bool force_call = false) {
            // The force flag lets the next back event run the action even while the loading
            // overlay is showing; SendEvent clears it once the action has run.
            force_call_backkeyevent_callback = force_call;

            back_key_action_.SetBackKeyAction(callback);
        }

        /// <summary>
        /// One-shot override: the saved action is put back before override_action runs, so the
        /// override fires once and any action it sets itself is kept.
        /// </summary>
        public void OverrideBackKeyAction(Action override_action) {
            Action saved_action = back_key_action_.GetCurrentAction();
            back_key_action_.SetBackKeyAction(() => {
                back_key_action_.SetBackKeyAction(saved_action);
                override_action();
            });
        }

        public override void SendEvent(int event_id, object param) {
            // Base handling runs first; the back action is considered only for the Back event,
            // only when this scene is on top, and only while input is enabled.
            base.SendEvent(event_id, param);
            if (event_id == (int)StateEvent.Back) {
                if (GetGameMain().TopScene == this) { 
                    // The loading overlay blocks the back action unless the force flag was set.
                    if (force_call_backkeyevent_callback == true || GetCommonLoading().gameObject.activeSelf == false) {
                        CpSceneRenderer.CustomEventSystem eventSystem = GetSceneRenderer().EventSystem;
                        // Fades and timed waits disable this EventSystem, so back presses during
                        // them are ignored.
                        if (eventSystem.enabled == true) {
                            // Buttons are deselected before the action runs, so no button stays
                            // highlighted after navigating back.
                            eventSystem.DeselectAllButtons();
                            this.back_key_action_.Do();
                            force_call_backkeyevent_callback = false;
                        }
                    }
                }
            }
        }
        bool force_call_backkeyevent_callback = false;

        /// <summary>
        /// Base update first, then the managed scene's per-frame update.
        /// </summary>
        protected override void Update() {
            base.Update();
            if (managedScene_ != null) {
                managedScene_.Update();
            }
        }

        /// <summary>
        /// Remembered so OnTransitionEffectEnd can tell a fade-out, which shows the loading
        /// overlay, from a fade-in.
        /// </summary>
        CpTransitionType transition_type_;

        /// <summary>
        /// フェードイン トランジション.
        /// </summary>
        /// <param name="callback">コールバック</param>
        public void FadeIn(Action callback = null, bool touch_enable = false) {
            // Input stays off during the fade unless touch_enable is true; passing this as the
            // listener makes the effect call OnTransitionEffectEnd when it finishes.
            EventSystem.enabled = touch_enable;
            transition_callback_ = callback;
            // The fade-in hides the loading overlay that a preceding fade-out showed.
            GetCommonLoading().Hide();
            transition_type_ = CpTransitionType.FadeIn;
            GetTransitionEffect().StartEffect(transition_type_, this);
        }

        /// <summary>
        /// フェードアウト トランジション.
        /// </summary>
        /// <param name="callback">コールバック</param>
        public void FadeOut(Action callback, bool touch_enable = false) {
            // A null callback is accepted, because the end handler checks for null before calling.
            EventSystem.enabled = touch_enable;
            transition_callback_ = callback;
            transition_type_ = CpTransitionType.FadeOut;
            GetTransitionEffect().StartEffect(transition_type_, this);
        }

        Action transition_callback_;

        public void OnTransitionEffectEnd() {
            if (transition_type_ == CpTransitionType.FadeOut) {
                // After a fade-out the transparent loading overlay is shown and stays up until a
                // later FadeIn hides it.
                GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
            }
            // Input is turned back on here whatever touch_enable was at the start.
            EventSystem.enabled = true;
            // The callback is cleared before it runs. If the callback starts a new fade, its newly
            // set callback is kept and runs when that fade ends.
            if (transition_callback_ != null) {
                Action callback = transition_callback_;
                transition_callback_ = null;
                callback();
            }
        }

        public CpCommonSceneTitleBinder SceneTitleBinderScript {
            // Null until InstantiateTitlePanel has run.
            get {
                return scene_title_binder_script_;
            }
        }

        public CpUIButtonEventBinder ButtonEventBinderTitle {
            get {
                return button_event_binder_title_;
            }
        }

        protected EventSystem EventSystem {
            get {
                // Fetched from the scene renderer on every access rather than cached.
                return GetSceneRenderer().EventSystem;
            }
        }

        public CpCanvas Canvas{
            get{
                // Looks up the canvas named "Canvas" on every access.
                return GetCanvas("Canvas");
            }
        }

        /// <summary>
        /// 共通ポップアップ(2ボタン型).
        /// 単発処理で使用できるテンプレートボタン.
        /// </summary>
        /// <returns>The new common pop s2 button.</returns>
        /// <param name="body">Body.</param>
        /// <param name="btn_label">Button label.</param>
        /// <param name="btb_cancel_label">Btb cancel label.</param>
        public CpCommonPopS2Btn GetNewCommonPopS2Btn(string title, string body, string btn_label = "ＯＫ", string btb_cancel_label = "キャンセル", bool is_cancel_positive = false) {

            // Each call makes a new copy of the template on the foreground canvas, forced to the
            // closed state before SetUp; the caller has to open it.
            CpCommonPopS2Btn _common_pop_s2_btn = Instantiate(GetCommonPopS2Btn());
            AddForeGroundCanvas(_common_pop_s2_btn);
            _common_pop_s2_btn.Closed();
            _common_pop_s2_btn.SetUp(title, body, btn_label, btb_cancel_label, is_cancel_positive);
            return _common_pop_s2_btn;
        }

        /// <summary>
        /// 共通ポップアップ(1ボタン型).
        /// 単発処理で使用できるテンプレートボタン.
        /// </summary>
        /// <returns>The new common pop s1 button.</returns>
        /// <param name="body">Body.</param>
        /// <param name="btn_label">Button label.</param>
        public CpCommonPopS1Btn GetNewCommonPopS1Btn(string body, string btn_label = "ＯＫ") {

            // Same pattern as the two-button version: a new copy is created, registered on the
            // foreground canvas, closed, then set up but not opened.
            CpCommonPopS1Btn _common_pop_s1_btn = Instantiate(GetCommonPopS1Btn());
            AddForeGroundCanvas(_common_pop_s1_btn);
            _common_pop_s1_btn.Closed();
            _common_pop_s1_btn.SetUp(body, btn_label);
            return _common_pop_s1_btn;
        }

        /// <summary>
        /// Maps each open one-button popup to its closed callback; created on first use and cleared
        /// in OnDestroy.
        /// </summary>
        Dictionary<CpCommonPopS1Btn, Action> pops1_callbacks;

        /// <summary>
        /// 共通ポップアップ(1ボタン型).
        /// 単発処理で使用する場合.
        /// </summary>
        /// <param name="body">Body.</param>
        /// <param name="closed_callback">Closed callback.</param>
        /// <param name="btn_label">Button label.</param>
        public void ShowCommonPopS1Btn(string body, Action closed_callback, string btn_label = "ＯＫ") {
            if (pops1_callbacks == null) {
                pops1_callbacks = new Dictionary<CpCommonPopS1Btn, Action>();
            }

            // Every call makes a separate popup, so several can be open at once, each with its own
            // callback entry.
            CpCommonPopS1Btn _common_pop_s1_btn = GetNewCommonPopS1Btn(body, btn_label);
            pops1_callbacks.Add(_common_pop_s1_btn, closed_callback);
            _common_pop_s1_btn.OnClickOkEventRet += ShowCommonPopS1BtnClosed;
            _common_pop_s1_btn.Open();
        }

        void ShowCommonPopS1BtnClosed(CpCommonPopS1Btn pop) {
            PlaySE(CpSoundEnum.kOkSoundId);
            // The handler is removed before closing, so a second click during the close animation
            // does not start another close.
            CpCommonPopS1Btn simple_show_commonpopups1 = pop;
            simple_show_commonpopups1.OnClickOkEventRet -= ShowCommonPopS1BtnClosed;
            simple_show_commonpopups1.Close(() => {
                // コールバックの設定.
                if (pops1_callbacks.ContainsKey(simple_show_commonpopups1) && pops1_callbacks[simple_show_commonpopups1] != null) {
                    pops1_callbacks[simple_show_commonpopups1]();
                    pops1_callbacks[simple_show_commonpopups1] = null;
                    pops1_callbacks.Remove(simple_show_commonpopups1);
                }
                Destroy(simple_show_commonpopups1.gameObject);
                simple_show_commonpopups1 = null;
            });
        }

        /// <summary>
        /// A single shared two-button popup and its two pending callbacks; the latest
        /// ShowCommonPopS2Btn call replaces the callbacks.
        /// </summary>
        Action simple_show_commonpopups2_ok_callback;
        Action simple_show_commonpopups2_closed_callback;
        CpCommonPopS2Btn simple_show_commonpopups2;

        /// <summary>
        /// Chooses the cancel button's sound: the OK sound when the caller marked cancel as
        /// positive.
        /// </summary>
        bool is_cancel_positive_ = false;

        /// <summary>
        /// 共通ポップアップ(2ボタン型).
        /// 単発処理で使用する場合.
        /// </summary>
        /// <param name="title">Title.</param>
        /// <param name="body">Body.</param>
        /// <param name="ok_callback">OK callback(option).</param>
        /// <param name="closed_callback">Closed callback(option).</param>
        /// <param name="btn_label">Button label.</param>
        /// <param name="btn_cancel_label">Button cancel label.</param>
        /// <param name="btn_reverse">Button reverse.</param>
        public CpCommonPopS2Btn ShowCommonPopS2Btn(string title, string body, Action ok_callback, Action closed_callback, string btn_label = "ＯＫ", string btn_cancel_label = "キャンセル", bool btn_reverse = false, bool is_cancel_positive = false) {
            is_cancel_positive_ = is_cancel_positive;

            // The popup is created once and re-set up on later calls while it still exists; the
            // close handlers destroy it and set the field to null.
            if (simple_show_commonpopups2 == null) {
                simple_show_commonpopups2 = GetNewCommonPopS2Btn(title, body, btn_label, btn_cancel_label, is_cancel_positive);
                simple_show_commonpopups2.gameObject.name = "SimpleteShowCommonPopS2Btn";
            } else {
                simple_show_commonpopups2.SetUp(title, body, btn_label, btn_cancel_label, is_cancel_positive);
            }

            simple_show_commonpopups2.BtnReverse = btn_reverse;
            simple_show_commonpopups2_ok_callback = ok_callback;
            simple_show_commonpopups2_closed_callback = closed_callback;

            simple_show_commonpopups2.OnClickOkEvent += ShowCommonPopS2BtnOk;
            simple_show_commonpopups2.OnClickCancelEvent += ShowedCommonPopS2BtnClose;

            // Hands this scene's back-key action to the popup while it is open.
            simple_show_commonpopups2.TransferBackKeyAction(this.BackKeyAction);

            simple_show_commonpopups2.Open();

            // The same instance stays referenced here until a close handler destroys it.
            return simple_show_commonpopups2;
        }

        void ShowCommonPopS2BtnOk() {
            PlaySE(CpSoundEnum.kOkSoundId);

            // Both handlers are removed before closing, so neither button can fire again during
            // the close animation.
            simple_show_commonpopups2.OnClickOkEvent -= ShowCommonPopS2BtnOk;
            simple_show_commonpopups2.OnClickCancelEvent -= ShowedCommonPopS2BtnClose;
            simple_show_commonpopups2.Close(() => {
                // Only one of the two callbacks runs for a given close. OK runs the ok callback,
                // Cancel runs the closed callback, and both are cleared.
                Action ok_callback = simple_show_commonpopups2_ok_callback;
                simple_show_commonpopups2_ok_callback = null;
                simple_show_commonpopups2_closed_callback = null;
                Destroy(simple_show_commonpopups2.gameObject);
                // The field is cleared before the callback runs, so the callback can call
                // ShowCommonPopS2Btn and get a fresh popup.
                simple_show_commonpopups2 = null;
                if (ok_callback != null) {
                    ok_callback();
                }
            });
        }

        /// <summary>
        /// Public, so code outside the popup can close it along the cancel path; it plays the OK
        /// sound when cancel was marked positive.
        /// </summary>
        public void ShowedCommonPopS2BtnClose() {
            PlaySE(is_cancel_positive_ ? CpSoundEnum.kOkSoundId : CpSoundEnum.kCancelSoundId);

            simple_show_commonpopups2.OnClickOkEvent -= ShowCommonPopS2BtnOk;
            simple_show_commonpopups2.OnClickCancelEvent -= ShowedCommonPopS2BtnClose;
            simple_show_commonpopups2.Close(() => {
                Action closed_callback = simple_show_commonpopups2_closed_callback;
                simple_show_commonpopups2_ok_callback = null;
                simple_show_commonpopups2_closed_callback = null;
                Destroy(simple_show_commonpopups2.gameObject);
                // As on the OK path, everything is cleared and destroyed before closed_callback
                // runs, so the callback may open a new popup.
                simple_show_commonpopups2 = null;
                if (closed_callback != null) {
                    closed_callback();
                }
            });
        }

        /// <summary>
        /// UI objects this scene placed on the foreground canvas; RemoveAllForeGroundUI destroys
        /// them.
        /// </summary>
        List<GameObject> front_uis_;

        public void AddForeGroundCanvas(ICpUIBase ui) {
            // Registers the component's GameObject through the overload below.
            AddForeGroundCanvas(ui.gameObject);
        }

        public void AddForeGroundCanvas(GameObject go) {
            if (front_uis_ == null) {
                front_uis_ = new List<GameObject>();
            }
            // An object already in the list is skipped, so registering it twice neither adds it
            // twice nor reorders the canvas.
            if (front_uis_.Contains(go) == false) {
                GetForeGroundCanvas().AddUI(go);
                front_uis_.Add(go);
                GetForeGroundCanvas().ReorderUI();
            }
        }

        /// <summary>
        /// 各シーンで追加された遷移しないUIの全削除
        /// </summary>
        public void RemoveAllForeGroundUI() {
            if (front_uis_ != null) {
                foreach (GameObject go in front_uis_) {
                    // Unity's null check also skips objects that are already destroyed; each live
                    // object is detached from the canvas before Destroy.
                    if (go != null) {
                        go.GetComponent<RectTransform>().SetParent(null);
                        if (go.gameObject != null) {
                            Destroy(go.gameObject);
                        }
                    }
                }
                // Cleared after the loop, so a later AddForeGroundCanvas starts with an empty
                // list.
                front_uis_.Clear();
            }
        }


        /// <summary>
        /// URLs with a pending load; the same URL can appear more than once, and each completion or
        /// cancel removes one entry.
        /// </summary>
        List<string> requested_load_sprite_url_list_ = new List<string>();

        /// <summary>
        /// スプライトをロードする.
        /// </summary>
        /// <param name="url">URL.</param>
        public void LoadSprite(string url, Action<Sprite[]> callback) {

            if (string.IsNullOrEmpty(url)) {
                // An empty or null URL answers at once, synchronously, with a null sprite array.
                callback(null);
                return;
            }

            requested_load_sprite_url_list_.Add(url);

            Action<SpriteLoadResult> complete_load = (SpriteLoadResult result) => {
                // Removal is keyed by the URI reported in the result, and success and failure both
                // take this path.
                if (requested_load_sprite_url_list_.Contains(result.URI) == true) {
                    requested_load_sprite_url_list_.Remove(result.URI);
                }
                if (callback != null) {
                    callback(result.LoadedSpriteList);
                }
            };

            // Both outcomes run the same completion, so the caller's callback runs for failures as
            // well as successes.
            GetSpriteManager().Load(url, null, (SpriteLoadResult success_result) => {
                complete_load(success_result);
            }, (SpriteLoadResult failed_result) => {
                complete_load(failed_result);
            });
        }

        /// <summary>
        /// スプライトのロードの全キャンセル.
        /// </summary>
        public void CancelLoadSpriteAll() {
            // Sends a cancel for every tracked URL, duplicates included, and then forgets all of
            // them.
            requested_load_sprite_url_list_.ForEach((string url) => {
                GetSpriteManager().LoadCancel(url);
            });
            requested_load_sprite_url_list_.Clear();
        }

        /// <summary>
        /// スプライトのロードのキャンセル.
        /// </summary>
        /// <param name="url">URL.</param>
        public void CancelLoadSprite(string url) {
            // Untracked URLs are ignored; otherwise one entry is removed and the cancel is sent to
            // the sprite manager.
            if (requested_load_sprite_url_list_.Contains(url) == false) {
                return;
            }
            requested_load_sprite_url_list_.Remove(url);
            GetSpriteManager().LoadCancel(url);
        }

        /// <summary>
        /// 装備リストパラメータ内の装備タイプ状態をセット.
        /// </summary>
        /// <param name="equip_list"></param>
        public void SetUpEquipType(ref List<CpEquipmentStatusInfo> equip_list) {
            int equip_list_count = equip_list.Count;
            // Each item's four flags are reset, then set independently from the user info, so one
            // item can be both in the closet and equipped.
            for (int index = equip_list_count - 1; index >= 0; index--) {
                equip_list[index].IsInCloset = false;
                equip_list[index].IsInAvatar = false;
                equip_list[index].IsInAuxiliary = false;
                equip_list[index].IsEquiped = false;
                ulong user_equip_id = equip_list[index].UserEquipmentId;
                if (GetGameMain().UserInfo.ClosetContainer.IsUseInCloset(user_equip_id)) {
                    equip_list[index].IsInCloset = true;
                }
                if (GetGameMain().UserInfo.CurrentCharacter.IsContainsAvatarEquipment(user_equip_id)) {
                    equip_list[index].IsInAvatar = true;
                }
                if (GetGameMain().UserInfo.CurrentCharacter.IsContainsAuxiliaryEquipment(user_equip_id)) {
                    equip_list[index].IsInAuxiliary = true;
                }
                if (GetGameMain().UserInfo.CurrentCharacter.IsContainsNormalEquipment(user_equip_id)) {
                    equip_list[index].IsEquiped = true;
                }
            }
        }

        /// <summary>
        /// チュートリアルプログレスFsm取得.
        /// </summary>
        public CpTutorialProgressFsm TutorialProgressFsm {
            get {
                // Reuses any instance in the scene; otherwise a new one is added, so reading this
                // property can create the component.
                CpTutorialProgressFsm tutoriallProgressFsm = FindObjectOfType<CpTutorialProgressFsm>();
                if (tutoriallProgressFsm == null) {
                    tutoriallProgressFsm = CreateTutorialProgressFsm();
                }
                return tutoriallProgressFsm;
            }
        }


        /// <summary>
        /// チュートリアルプログレスFsmの作成.
        /// </summary>
        /// <returns>The tutorial progress fsm.</returns>
        public CpTutorialProgressFsm CreateTutorialProgressFsm() {
            // Adds a new component on every call, even when one already exists; the property above
            // checks for an existing one first.
            return (GetGameMain().gameObject.AddComponent<CpTutorialProgressFsm>());
        }

        /// <summary>
        /// チュートリアルプログレスFsmの破棄.
        /// </summary>
        public void DestroyTutorialProgressFsm() {
            // Destroys only the first instance found, and only the component, not its GameObject.
            CpTutorialProgressFsm obj = FindObjectOfType<CpTutorialProgressFsm>();
            if (obj == null) {
                return;
            }
            Destroy(obj);
        }

        protected override void OnDestroy() {
            // Pending sprite loads are cancelled first, so their callbacks are no longer tracked
            // here.
            CancelLoadSpriteAll();
            if(pops1_callbacks != null){
                foreach(KeyValuePair<CpCommonPopS1Btn, Action> kvp in pops1_callbacks){
                    if(kvp.Key != null){
                        // One-button popups still open are unhooked, so a click after this scene
                        // is gone does not reach its handler.
                        kvp.Key.OnClickOkEventRet -= ShowCommonPopS1BtnClosed;
                    }
                }
                pops1_callbacks.Clear();
                pops1_callbacks = null;
            }
            // Destroys the foreground UI, which includes the popups made by GetNewCommonPop and a
            // title bar this scene duplicated.
            RemoveAllForeGroundUI();
            if (simple_show_commonpopups2_ok_callback != null) {
                simple_show_commonpopups2_ok_callback = null;
            }
            if (simple_show_commonpopups2_closed_callback != null) {
                simple_show_commonpopups2_closed_callback = null;
            }
            if (transition_callback_ != null) {
                transition_callback_ = null;
            }

            // The base teardown runs last, after this class has released everything it holds.
            base.OnDestroy();
        }
    }
}
