/*
 * Lends the scene's main camera to a 3D model view and later gives it back. It also drives the
 * character's motion through a motion manager that is looked up once and cached. SetupMainCamera
 * saves the camera's field of view, moves the camera under locator_camera_ and narrows the view;
 * ReleaseMainCamera restores that value and unparents the camera. Motion loading turns the current
 * main weapon into an equipment id and then into a model type for the manager. SetupIdleMotion
 * must run after a model is built, because it reads the idle player from that model's character
 * object.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Graphic;

using Image = UnityEngine.UI.Image;

namespace SELLEVIK.Chopin
{
    /// 3D空間でカメラが動いて、着飾った女の子をを映すシーンタイプ
    public class CpSceneBaseWith3DModel : CpSceneBaseWithTitlePanelFsm
    {
        [SerializeField]
        protected Transform locator_camera_rotation_ = null;
        [SerializeField]
        protected Transform locator_camera_ = null;
        
        // カメラ設定の保存用構造体
        protected class CameraParam
        {
            protected float field_of_view_ = 60f;

            public CameraParam(){}
            public void Import(Camera cam)
            {
                field_of_view_ = cam.fieldOfView;
            }
            public void Export(Camera cam)
            {
                cam.fieldOfView = field_of_view_;
            }
        }
        /// <summary>
        /// Created lazily on the first SetupMainCamera and reused after that.
        /// </summary>
        protected CameraParam camera_parameter_ = null;
        protected Camera main_camera_ = null;
        public Transform LocatorCameraRotation
        {
            get { return locator_camera_rotation_; }
        }
        
        /// モーションを動かすやつ
        protected CpCharacterMotionManager motion_manager_ = null;
        protected CpCharacterIdeleMotionPlayer idle_motion_player_ = null;
        public CpCharacterIdeleMotionPlayer IdleMotionPlayer
        {
            get { return idle_motion_player_; }
        }


        /// 3Dモデルシーン用にメインカメラを設定する
        protected virtual void SetupMainCamera()
        {
            if(camera_parameter_ == null)
            {
                camera_parameter_ = new CameraParam();
            }

            main_camera_ = Camera.main;
            // Importing before the view is changed keeps the camera's own value for
            // ReleaseMainCamera. Calling Setup twice without a Release in between would import the
            // already-set 25 and overwrite the saved value.
            camera_parameter_.Import(main_camera_);

            // With worldPositionStays false, the camera's local position and rotation are kept, so
            // it now sits at that offset from the locator.
            main_camera_.GetComponent<Transform>().SetParent(locator_camera_, false);
            main_camera_.fieldOfView = GetFieldOfView();
        }
        /// メインカメラをもとに戻す
        protected virtual void ReleaseMainCamera()
        {
            if(null == main_camera_)
            {
                // This returns when SetupMainCamera has never run, so nothing is restored.
                return;
            }
            
            // メインカメラ設定戻す
            if(null != camera_parameter_)
            {
                camera_parameter_.Export(main_camera_);
            }
            
            // メインカメラをヒエラルキー上から戻す
            // カメラオブジェクトは常にひとつだから破棄しない
            if(null != main_camera_)
            {
                Transform trans = main_camera_.GetComponent<Transform>();
                if(null != trans)
                {
                    // Moves the camera to the scene root with its local values taken as world
                    // values. Only the field of view is restored, not the position the camera had
                    // before Setup.
                    trans.SetParent(null, false);
                }
            }
        }

        /// 3Dモデルを見せるためのメインカメラを返す
        public virtual Camera GetModelCamera()
        {
            return main_camera_;
        }
        /// 3Dモデルの1番目のモデルの格納されているルートのゲームオブジェクトを返す
        public virtual GameObject GetModelRootPlayer()
        {
            // モデルの取得
            CpCharacter chara = null;
            // Stays null when the container list is null or empty, or when the first builder has
            // no character.
            GameObject rootPlayer = null;
            CpCharacterModelContainer containManager = CpCharacterModelContainer.Instance;
            List<CpModelBuilder> characterlist = containManager.ListContainer;
            int count = (null != characterlist) ? characterlist.Count : 0;
            if(count > 0)
            {
                chara = characterlist[0].Character;
                if (null != chara)
                {
                    // Prefers the character's parent object as the root and falls back to the
                    // character itself when it has no parent.
                    rootPlayer = (null != chara.transform.parent) ? chara.transform.parent.gameObject : chara.gameObject;
                }
            }
            return rootPlayer;
        }


        /// 3Dモデルを見せるためのカメラの視野角
        protected virtual float GetFieldOfView()
        {
            return 25f;
        }

        /// モデルを作った際に一緒に作られるアイドルモーター
        protected virtual void SetupIdleMotion(CpCharacterModelBuilder builder)
        {
            // Reads the idle player from the newly built character; if the component is missing,
            // AttachIdleMotion does nothing.
            idle_motion_player_ = builder.Character.gameObject.GetComponent<CpCharacterIdeleMotionPlayer>();
            AttachIdleMotion();
        }
        /// モデルのアイドルモーションをアタッチする
        protected virtual void AttachIdleMotion()
        {
            if(null != idle_motion_player_)
            {
                idle_motion_player_.AttachIdleMotionLayer();
                idle_motion_player_.AttachHeadMotionLayer();
                idle_motion_player_.AttachTailMotionLayer();
                idle_motion_player_.AttachEyeMotionLayer();
            }
        }
        /// モデルのアイドルモーションをデタッチする
        protected virtual void DettachIdleMotion()
        {
            if(null != idle_motion_player_)
            {
                idle_motion_player_.DetachIdleMotionLayer();
                idle_motion_player_.DetachHeadMotionLayer();
                idle_motion_player_.DetachTailMotionLayer();
                idle_motion_player_.DetachEyeMotionLayer();
            }
            // The reference is cleared in every case, so AttachIdleMotion has no effect until
            // SetupIdleMotion runs again.
            idle_motion_player_ = null;
        }


        /// 装備idに応じたモーションをロード
        protected virtual void LoadCharacterMotion(int equipment_id)
        {
            CpGameMain game_main = GetGameMain();
            CpCharacterMotionManager motion_manager = GetMotionManager();
            // If either dependency is missing, the method returns without loading anything.
            if(null == game_main || null == motion_manager)
                return;
            
            //  装備なしの場合は素手モーション
            if(equipment_id < 0)
            {
                // Any negative id is passed on as -1, the bare-handed motion set.
                motion_manager.LoadCharacterMotion(-1);
            }
            else
            {
                // Equipment ids are mapped to the model type from master data, so weapons that
                // share a model type share one motion set.
                EquipmentTable.EquipmentData data = game_main.MasterData.GetEquipmentInfoAtEquipmentId(equipment_id);
                int model_type = data.ModelType;
                motion_manager.LoadCharacterMotion(model_type);
            }
        }
        /// モーションを全部削除する
        protected virtual void RemoveAllMotion()
        {
            CpCharacterMotionManager motion_manager = GetMotionManager();
            if(null != motion_manager)
            {
                motion_manager.RemoveAllMotion();
            }
        }
        /// モーションを読み込みを完了したか
        protected virtual bool IsFinishedLoadMotion()
        {
            CpCharacterMotionManager motion_manager = GetMotionManager();
            if(null == motion_manager)
                return false;
            return motion_manager.IsFinishedLoadMotion();
        }


        /// メインウェポンのモーションをロード
        protected virtual void LoadCharacterMotion()
        {
            CpGameMain game_main = GetGameMain();

            // 装備は見た目装備が優先
            ulong eid = game_main.UserInfo.CurrentCharacter.EquipmentLooksInfo.MainWeaponId;
            // A looks weapon id of 0 means none is set, so the real equipped weapon is used. For
            // example, looks 0 and equipped 42 resolves 42 through the equipment container.
            if(eid == 0)
            {
                eid = game_main.UserInfo.CurrentCharacter.EquipmentInfo.MainWeaponId;
            }

            if(eid > 0)
            {
                // 装備の情報から装備idを得る
                CpEquipmentStatusInfo info = game_main.UserInfo.EquipmentContainer.GetEquipment(eid);
                LoadCharacterMotion(info.EquipmentId);
            }
            else
            {
                // モーションなしを読み込む
                LoadCharacterMotion(-1);
            }
        }
        /// 全モーションをロード
        protected virtual void LoadCharacterMotionAll()
        {
            CpCharacterMotionManager motion_manager = GetMotionManager();
            if(null != motion_manager)
            {
                // Passes null to the manager; what it does with null is decided inside the
                // manager.
                motion_manager.LoadCharacterMotionAll(null);
            }
        }
        
        /// 武器のモーションを更新する
        protected virtual void UpadateWeaponMotion(float deltaTime, CpCharacterModelBuilder builder)
        {
            CpCharacterMotionManager motion_manager = GetMotionManager();
            if(null != motion_manager)
            {
                motion_manager.UpadateWeaponMotion(deltaTime, builder);
            }
        }
        /// キャラクターモデルのモーションを設定する
        protected virtual void UpdateCharacterMotion(CpCharacterModelBuilder builder)
        {
            CpCharacterMotionManager motion_manager = GetMotionManager();
            if(null != motion_manager)
            {
                // Applies the motions to the character's Overrider with a force argument of 0.
                motion_manager.UpdateCharacterMotion(builder.Character.Overrider, /* force=> */ 0);
            }
        }
        protected virtual CpCharacterMotionManager GetMotionManager()
        {
            if(null == motion_manager_)
            {
                // The manager is searched for only while the cache is null, so each call repeats
                // the scene-wide search until one exists. The first manager found then stays
                // cached.
                motion_manager_ = FindObjectOfType<CpCharacterMotionManager>();
            }
            return motion_manager_;
        }
    }
}
