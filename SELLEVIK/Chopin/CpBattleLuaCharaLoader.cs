/*
 * Tracks loading of one battle character. Load starts the optional model loader for the player ID
 * and raises OnLoadCall, while AddCount and RemCount count outstanding resources. Once Enable has
 * been called and the count is zero or below, CheckCount fires resource_callback_. ForceFinish
 * then marks the loader finished and drops the accessor. ErrorCallBack reports the player ID
 * through OnErrorCall and finishes the same way.
 */
using System;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpBattleLuaCharaLoader : MonoBehaviour
    {
        public enum Mode
        {
            DIRECT,
            ENTER_STAGE,
        }

        [SerializeField]
        private int         resource_count_ = 0;

        [SerializeField]
        private bool        enable_ = false;

        private CpBattleCharaAccessor character_ = null;

        public event Action<CpBattleLuaCharaLoader> OnLoadCall = null;

        public event Action<long>   OnErrorCall = null;

        public bool IsEnable { get { return enable_; } }

        public Mode LoadingMode { get; set; }

        public event Action<CpBattleLuaCharaLoader> resource_callback_ = null;

        public void SetAccessor( CpBattleCharaAccessor chara )
        {
            character_ = chara;
        }

        public CpBattleCharaAccessor GetAccessor()
        {
            return character_;
        }

        public CpBattlePlayerModelContainer ModelLoader
        {
            set { model_loader_ = value; }
        }

        private CpBattlePlayerModelContainer model_loader_  = null;

        [SerializeField]
        private bool                          finish_       = false;
        

        public bool isFinish { get { return finish_; } }

        [SerializeField]
        private long                        player_id_      = -1;

        public void ForceFinish()
        {
            finish_ = true;
            character_ = null;
        }

        public void SetID( long id )
        {
            player_id_ = id;
        }

        public long GetID()
        {
            return player_id_;
        }

        public void Load()
        {
            if( model_loader_ != null )
            {
                model_loader_.Load( player_id_ );
            }

            if( OnLoadCall != null )
            {
                OnLoadCall( this );
            }
        }

        public void AddCount()
        {
            resource_count_++;
        }

        public void RemCount()
        {
            // Only RemCount and Enable trigger the check. Example: two AddCount and two RemCount
            // calls before Enable leave the count at 0 without finishing; Enable then finishes it.
            resource_count_--;
            CheckCount();
        }

        public void Enable()
        {
            if( enable_ == false )
            {
                enable_ = true;
                CheckCount();
            }
        }

        public void CheckCount()
        {
            if( enable_ == false )
            {
                return;
            }

            // The count can drop below zero when RemCount outnumbers AddCount; that still counts
            // as done.
            if( resource_count_ > 0 )
            {
                return;
            }

            // While OnLoadCall has any subscriber, counting never finishes the loader; ForceFinish
            // or ErrorCallBack must be called directly.
            if( OnLoadCall != null )
            {
                return;
            }

            if( resource_callback_ != null )
            {
                resource_callback_(this);
            }

            // The callback runs before ForceFinish clears the accessor, so it can still read
            // GetAccessor.
            ForceFinish();
        }

        public bool HasCount()
        {
            return resource_count_ > 0;
        }

        public void ResetCallBack()
        {
            resource_callback_ = null;
        }

        public void ErrorCallBack()
        {
            if( OnErrorCall != null )
            {
                OnErrorCall( player_id_ );
            }

            ForceFinish();
        }

    }
}
