/*
 * Loads camera AnimationClips through the scene's CpResourceManager and plays, stops, pauses and
 * resumes them on a serialized Animation component. LoadAnimation looks up an id in the effect
 * table and asks for an asynchronous load only when the entry's category is 3.
 * OnResourceLoadSuccess then registers the clip under its own name, and PlayAnimation and the
 * other controls expect that name. ResetAnimation puts the transform back at the local origin with
 * no rotation and unit scale.
 */
using System;
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin {
    public class CpAdventureCameraAnimationController : MonoBehaviour, ICpResourceEventListener
    {
        [SerializeField]
        private Animation move_animation_ = null;

        private CpResourceManager resource_manager_ = null;

        /// <summary>
        /// Sent as user data with each load request and carries the id and path; the failure
        /// handler casts it back.
        /// </summary>
        private class AnimationLoadInfo
        {
            private int asset_id_ = 0 ;
            private string asset_uri_ = String.Empty;
            public AnimationLoadInfo(int asset_id,string asset_uri)
            {
                this.asset_id_ = asset_id ;
                this.asset_uri_ = asset_uri ;
            }
            public string AssetUri { get { return asset_uri_; } }
            public int AssetId { get { return asset_id_; } }
        }

        void Awake()
        {
            if ( null == resource_manager_ )
            {
                // Looked up once in Awake; if the scene has none, LoadAnimation returns without
                // loading anything.
                resource_manager_ = FindObjectOfType<CpResourceManager>();
            }
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OnResourceLoadSuccess( object resource, object user_data )
        {
            AnimationClip clip = resource as AnimationClip;
            // The clip is stored under clip.name, not the table id, so later calls must use that
            // name.
            this.move_animation_.AddClip(clip, clip.name);
        }

        public void OnResourceLoadFailed(string uri, object user_data)
        {
            AnimationLoadInfo info = ( AnimationLoadInfo )user_data;
        }

        public  void LoadAnimation(int id)
        {
            if(this.resource_manager_ == null) { return; }

            AdvEffectTable.AdvEffectData table = AdvEffectTablePeer.GetByPk(id);
            if( null == table || this.resource_manager_ == null) { return; }
            // Entries of any other category are ignored.
            if(table.AdvEffectCategory != 3 ) { return; }
            string asset_path = table.AssetbundlePath;

            resource_manager_.LoadAsync<AnimationClip>( asset_path, new AnimationLoadInfo(id, asset_path), this );
        }

        public void PlayAnimation( string name_id, bool loop_flag = false)
        {
            WrapMode wm = WrapMode.Default;
            if (loop_flag)
            {
                wm = WrapMode.Loop;
            }
            else {
                wm = WrapMode.Once;
            }

            // The named clip must already be loaded; the wrap mode is set before Play, so Loop
            // repeats and Once plays a single pass.
            move_animation_[name_id].wrapMode = wm;
            move_animation_.Play( name_id );
        }

        public void StopAnimation( string name_id = null )
        {
            if (string.IsNullOrEmpty(name_id))
            {
                move_animation_.Stop();
            }
            else {
                move_animation_.Stop(name_id);
            }
        }

        public void PauseAnimation( string name_id )
        {
            // Speed 0 holds the clip on its current frame, and RizumuAnimation sets 1 to go on
            // from there.
            move_animation_[name_id].speed = 0;
        }

        public void RizumuAnimation(string name_id)
        {
            move_animation_[name_id].speed = 1;
        }

        public void ResetAnimation()
        {
            Vector3 pos = transform.localPosition;
            pos = Vector3.zero;
            transform.localPosition = pos;
            // pos is zero at this point, so the rotation becomes identity.
            transform.localRotation = Quaternion.Euler( pos );
            pos = Vector3.one;
            transform.localScale = pos;
        }
    }
}
