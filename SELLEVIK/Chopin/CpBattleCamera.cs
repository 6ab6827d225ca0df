/*
 * Plays battle camera animation clips by name, one at a time. LoadResource asks the
 * CpResourceManager to load a path built from BasePath, asynchronously. Each AnimationClip that
 * loads is registered once under a growing generated ID, and its URI is kept for unloading in
 * OnDestroy. Play maps a clip name to its ID and starts it on the animator at once when the
 * animator is idle, otherwise it queues the ID. Update then starts the next queued ID once the
 * animator is no longer active. Start needs the serialized animator, which it hands this camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public class CpBattleCamera : ICpLoadCountResourceListner
    {
        /// <summary>
        /// ID -1 means unassigned. The base IsResource matches every name, so a plain IResource in
        /// the list would answer any lookup.
        /// </summary>
        public class IResource
        {
            protected int id_ = -1;

            public IResource() { }

            public int ID
            {
                get { return id_; }
                set { id_ = value; }
            }

            /// <summary>リソース名のチェック</summary>
            public virtual bool IsResource(string name)
            {
                return true;
            }

            public virtual void Clear()
            {
                id_ = -1;
            }
        }

        public class AnimationResource : IResource
        {
            protected AnimationClip clip_;

            public AnimationResource(int id, AnimationClip clip)
            {
                ID = id;
                Clip = clip;
            }

            public AnimationClip Clip
            {
                get { return clip_; }
                set { clip_ = value; }
            }

            /// <summary>
            /// Matches only when the clip's name compares equal to the name given. A resource with
            /// no clip matches nothing.
            /// </summary>
            public override bool IsResource(string name)
            {
                if (Clip == null)
                {
                    return false;
                }

                if (Clip.name.CompareTo(name) == 0)
                {
                    return true;
                }

                return false;
            }

            public override void Clear()
            {
                id_ = -1;
                clip_ = null;
            }
        }

        private CpResourceManager resource_manager_;

        [SerializeField]
        private CpBattleCameraAnimator animator_ = null;
        private string base_path_ = string.Empty;

        private const string CameraFormat = "Camera/{0}";

        /// <summary>
        /// Next ID to hand out. It starts at 0, grows by one per new clip, and is never reused.
        /// </summary>
        private int generate_id_ = 0;
        private List<IResource> resource_list_ = new List<IResource>();

        /// <summary>
        /// IDs waiting for the animator to go idle, played in the order Play was called.
        /// </summary>
        private Queue<int> order_queue_ = new Queue<int>();
        /// <summary>
        /// The user data of each successful load, which is the load path. OnDestroy passes each one
        /// to Unload.
        /// </summary>
        private List<string> uri_list_ = new List<string>();

        private Camera main_camera_ = null;

        public CpBattleCamera()
        {
        }

        public string BasePath
        {
            // "Battle/" gives "Battle/Camera/{0}", so LoadResource("Intro") loads
            // "Battle/Camera/Intro". If BasePath is never set, the format is empty and every load
            // path comes out as an empty string.
            set { base_path_ = value + CameraFormat; }
        }

        public void Start()
        {
            animator_.Camera = this;
            Camera cam = GetCamera();
            if (cam != null)
            {
                // Adds a PhysicsRaycaster to the main camera only when it has none, so the
                // EventSystem can raycast 3D colliders.
                PhysicsRaycaster rc = cam.gameObject.GetComponent<PhysicsRaycaster>();
                if (rc == null)
                {
                    cam.gameObject.AddComponent<PhysicsRaycaster>();
                }
            }
        }

        private CpResourceManager GetResourceManager()
        {
            if (resource_manager_ == null)
            {
                resource_manager_ = GameObject.FindObjectOfType<CpResourceManager>();
            }

            return resource_manager_;
        }

        public void OnDestroy()
        {
            order_queue_.Clear();

            for (int i = 0; i < resource_list_.Count; i++)
            {
                if (resource_list_[i] == null)
                {
                    continue;
                }

                resource_list_[i].Clear();
            }
            resource_list_.Clear();

            for (int i = 0; i < uri_list_.Count; i++)
            {
                if (string.IsNullOrEmpty(uri_list_[i]))
                {
                    continue;
                }

                // Unloading goes through the manager cached by earlier LoadResource calls.
                if (resource_manager_ == null)
                {
                    continue;
                }

                resource_manager_.Unload(uri_list_[i]);
            }
            uri_list_.Clear();

            main_camera_ = null;
            resource_manager_ = null;
        }

        public Camera GetCamera()
        {
            if (main_camera_ != null)
            {
                return main_camera_;
            }

            // Camera.main is the camera tagged MainCamera. When there is none this stays null and
            // is looked up again next time.
            main_camera_ = Camera.main;
            return main_camera_;
        }

        public void Stop()
        {
            animator_.Stop();
            animator_.enabled = false;
        }

        /// <summary>カメラの位置を現在の位置に戻す</summary>
        public void UpdateDefaultTransform()
        {
            animator_.UpdateDefault();
        }

        // Update is called once per frame
        public void Update()
        {
            // 動いてたら終了
            if (animator_.IsActive())
            {
                return;
            }

            // 動かしてないものがあったら動かす
            if (order_queue_.Count <= 0)
            {
                return;
            }

            // At most one queued ID starts per frame, and only while the animator is idle.
            int id = order_queue_.Dequeue();
            PlayCore(id);
        }

        public void Play(string name)
        {
            int id = GetGenID(name);
            // A name whose clip has not finished loading is ignored, not queued.
            if (id == -1)
            {
                return;
            }

            if (!animator_.IsActive())
            {
                PlayCore(id);
            }
            else
            {
                order_queue_.Enqueue(id);
            }
        }

        private void PlayCore(int genid)
        {
            IResource resource = GetResource(genid);

            // Re-enables the animator, since Stop disables it.
            animator_.enabled = true;
            animator_.StartAnimation(resource);
        }

        public void SetTarget(Transform target)
        {
            animator_.SetTarget(target);
        }

        public void SetTargetParty(CpBattleLuaPartyContainer.BattleParty party)
        {
            Transform target = party.GetCenter();
            SetTarget(target);
        }

        public void SetFOV(float fov)
        {
            GetCamera().fieldOfView = fov;
        }

        public void SetAutoFinish(bool flg)
        {
            animator_.SetAutoFinish(flg);
        }

        public void LoadResource(string path)
        {
            base.Load(path);

            string load_path = string.Format(this.base_path_, path);
            // The load path is passed as both the URI and the user data, and OnResourceLoadSuccess
            // records it for unloading.
            GetResourceManager().LoadAsync<AnimationClip>(load_path, load_path, this);
        }



        private void CheckAnimationClip(UnityEngine.Object target)
        {
            AnimationClip clip = target as AnimationClip;
            if (clip == null)
            {
                return;
            }

            // A clip whose name is already registered keeps its first ID. Loading "Intro" twice
            // gives one entry with ID 0, and "Zoom" then gets 1.
            if (CheckResource(clip.name))
            {
                return;
            }

            AnimationResource resource = new AnimationResource(generate_id_, clip);
            generate_id_++;
            resource_list_.Add(resource);
        }

        private bool CheckResource(string name)
        {
            foreach (IResource resource in resource_list_)
            {
                if (resource.IsResource(name))
                {
                    return true;
                }
            }

            return false;
        }

        private int GetGenID(string name)
        {
            // Returns the first match in load order, or -1 if there is none.
            IResource resource = resource_list_.Find(x => x.IsResource(name));

            if (resource == null)
            {
                return -1;
            }

            return resource.ID;
        }

        private IResource GetResource(int genid)
        {
            return resource_list_.Find(x => x.ID == genid);
        }


        public Vector3 WorldToUIPosition(Vector3 world_pos)
        {
            return GetCamera().WorldToScreenPoint(world_pos);
        }

        /// <summary>
        /// Nothing is recorded on failure, so the name never registers and Play ignores it.
        /// </summary>
        public override void OnResourceLoadFailed(string uri, object user_data)
        {
            base.OnResourceLoadFailed(uri, user_data);
        }

        public override void OnResourceLoadSuccess(object resource, object user_data)
        {
            base.OnResourceLoadSuccess(resource, user_data);

            UnityEngine.Object obj = resource as UnityEngine.Object;
            if (obj != null)
            {
                CheckAnimationClip(obj);
                // The URI is kept for any UnityEngine.Object, even one that is not a clip and so
                // was not registered.
                uri_list_.Add(user_data.ToString());
            }

        }
    }
}
