/*
 * Keeps a fixed pool of player name plates that are built once in Start and then closed. SetParam
 * takes the first inactive plate, points it at a transform on the player's model, opens it and
 * binds it to the player through a private link. The link subscribes the plate to that player's
 * status, hate and parameter events, and Remove and Reset undo that binding. The bound character's
 * id is the key that Open, ability-name display and combat-power updates use to find a plate, with
 * -1 marking a slot that holds no character. Open and Close also raise OnShowed and OnHid for
 * outside listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Pool of player name plates with combat power; plates are re-sorted left to right by x
    /// position on every SetParam to set draw order.
    /// </summary>
    public class CpBattleUIPlayerStatusContainer : CpBattleUIBase
    {
        /// <summary>
        /// Pairs one pooled plate with at most one character; Start assigns the plate once through
        /// the public ui_ field, while the character changes with each SetCharacter and
        /// RemoveCharacter.
        /// </summary>
        private class ParamToUILink
        {
            CpBattleCharaAccessor              character_;

            public CpBattleUserName            ui_;

            public ParamToUILink()
            {
            }

            /// <summary>
            /// Unbinds before closing, so the plate carries no handlers for the old player when
            /// GetBlank hands it out again.
            /// </summary>
            public void Reset()
            {
                RemoveCharacter();
                ui_.Close();
            }

            /// <summary>
            /// Every lookup by id in the container goes through this value; -1 stands for a slot
            /// with no character.
            /// </summary>
            public long GetID()
            {
                if( character_ == null ) return -1;
                return character_.GetID();
            }

            /// <summary>
            /// Runs once directly from SetCharacter and afterwards through param.OnChange. The ATB
            /// value is divided by ATB_MAX before it reaches the gauge, while the cast value is
            /// passed on with only a cast to float.
            /// </summary>
            public void Update( CpBattleCharaCurrentParameter param )
            {
                ui_.SetHp( param.GetCurrentHp()   , param.GetCurrentMaxHp() );

                float work = param.GetAtbValue()  / CpBattleSceneFsm.ATB_MAX;
                ui_.SetATB( work );

                work = (float)param.GetCastValue();
                ui_.SetCast( work );
            }

            /// <summary>
            /// Clears icons left over from an earlier character, then replays statuses already
            /// active, because the events only report later changes.
            /// </summary>
            public void SetCharacter( CpBattleCharaAccessor chara )
            {
                // Unbinding first drops the previous player's handlers even when SetCharacter is
                // called on a link that is still occupied.
                RemoveCharacter();
                ui_.RemoveAllAbnormalStatus();

                character_ = chara;

                //異常状態用
                CpBattleCharaStatus status = chara.GetStatus();
                status.OnAddStatus   += ui_.AddAbnormalStatus;
                status.OnClearStatus += ui_.RemoveAbnormalStatus;

                // Only entries whose IsValid is true are replayed, each with its ID and icon flag,
                // as the OnAddStatus handler would receive them.
                CpBattleCharaStatus.Status[] alldata = status.GetStatusAll();
                for( int i = 0; i < alldata.Length; i++ )
                {
                    if( alldata[i].IsValid() )
                    {
                        ui_.AddAbnormalStatus( alldata[i].ID, alldata[i].IsIconShow() );
                    }
                }

                //ヘイト関連
                CpBattleHateSystem hate = chara.GetHateSystem();
                // No current hate target is pushed here; the plate only gets targets from later
                // OnChangeTarget events through this link.
                hate.OnChangeTarget += ui_.HateTargetChanged;

                //HPとか
                var param = chara.GetParameter();
                // Assigning instead of adding replaces any other OnChange listener; the direct
                // Update fills HP, ATB and cast straight away.
                param.OnChange = Update;
                Update( param );
            }

            /// <summary>
            /// Removes exactly the three handlers SetCharacter adds, so any new subscription there
            /// needs a matching removal here.
            /// </summary>
            private void RemoveCharacter()
            {
                if(character_ != null)
                {
                    CpBattleHateSystem hate = character_.GetHateSystem();
                    hate.OnChangeTarget -= ui_.HateTargetChanged;

                    CpBattleCharaStatus status = character_.GetStatus();
                    status.OnAddStatus   -= ui_.AddAbnormalStatus;
                    status.OnClearStatus -= ui_.RemoveAbnormalStatus;

                    var param = character_.GetParameter();
                    // The no-op replaces this link's Update, so the freed plate stops receiving HP
                    // and ATB changes from this player.
                    param.OnChange = CpChopinGameUtility.DummyFunction;
                    character_ = null;
                }

            }

            /// <summary>
            /// Uses the character's own power data when one is bound, then always overrides only
            /// the total.
            /// </summary>
            public void SetTotalCombatPower( long total )
            {
                CpBattleUserName.TotalCombatPower.Argument arg = new CpBattleUserName.TotalCombatPower.Argument();
                if (character_ != null)
                {
                    arg = character_.GenerateTotalPowerArgument();
                }
                arg.total_power_ = total;

                if( ui_ != null )
                {
                    ui_.SetTotalCombatPower( arg );
                }
            }
        }

        /// <summary>
        /// Cloned reserve_num_ times in Start; reserve_num_ caps how many players hold a plate at
        /// once, and with zero SetParam never finds a plate.
        /// </summary>
        [SerializeField]
        private CpBattleUserName   original_prefab_;
        [SerializeField]
        private int                reserve_num_ = 3;

        /// <summary>
        /// Created in Start and set to null in OnDestroy; the members that walk it expect to run
        /// between those two.
        /// </summary>
        private List< ParamToUILink > ui_container_;

        /// <summary>
        /// Open raises OnShowed and Close raises OnHid, each passing this container.
        /// </summary>
        public event Action<ICpUIBase> OnShowed;
        public event Action<ICpUIBase> OnHid;

        private void Start()
        {
            RectTransform my_rect = GetComponent<RectTransform>() ;

            CpBattleUserName user_name     = null;
            ParamToUILink    link          = null;

            ui_container_ = new List< ParamToUILink >( reserve_num_ );

            for( int i = 0; i < reserve_num_; ++ i )
            {
                link = new ParamToUILink();

                // Resetting the name drops the suffix Unity adds to clones.
                user_name = Instantiate( original_prefab_ );
                user_name.name = original_prefab_.name;
                user_name.transform.SetParent( transform );
                user_name.transform.localScale    = Vector3.one;
                user_name.transform.localRotation = Quaternion.identity;

                user_name.ParentRectTransform = my_rect;
                link.ui_ = user_name;

                ui_container_.Add( link );
            }

            // Besides closing every plate, this raises OnHid once during startup.
            Close();
        }

        /// <summary>
        /// Leaves ui_container_ null, so the links and their plate references are dropped.
        /// </summary>
        private void OnDestroy()
        {
            int size = ui_container_.Count;
            ui_container_.Clear();
            ui_container_ = new List<ParamToUILink>( size );
            ui_container_ = null;
        }

        /// <summary>
        /// Does nothing when every plate is active.
        /// </summary>
        public void SetParam( CpBattleCharaAccessor player, string locator )
        {
            // Takes the first inactive plate in list order, and that order changes whenever
            // UpdateRenderOrder re-sorts the list.
            var link = GetBlank();

            if( link != null )
            {
                var name   = player.GetParameter().GetBaseParameter().PersonalData.GetName();
                var modctl = player.GetModelControl();
                // The locator is searched under GetModel's transform, but the fallback uses
                // GetModelObject's transform.
                var trans  = CpUtility.FindTransform( modctl.GetModel().transform, locator ); 
                if( trans == null )
                {
                    trans = modctl.GetModelObject().transform;
                    // Only the fallback transform has its sibling index changed.
                    trans.SetSiblingIndex(siblingindex_);
                }

                link.ui_.Parent = Parent;
                link.ui_.SetUp( name, player.GetID(), Parent.BattleCamera.GetCamera(), trans.gameObject );
                link.ui_.SetUserImage( player );

                // Opened before SetCharacter so the plate counts as taken and the first Update
                // draws on a visible plate.
                link.ui_.Open();
                link.SetCharacter( player );

                //座標あわせ
                link.ui_.UpdatePosition();

                //レンダーオーダー更新
                UpdateRenderOrder();
            }
        }

        /// <summary>
        /// A target with no matching plate is ignored; otherwise the link unbinds the player and
        /// closes its plate.
        /// </summary>
        public void Remove( CpBattleCharaAccessor target )
        {
            var link = ui_container_.Find( ( x ) => { return x.GetID() == target.GetID(); } );
            if( link != null )
            {
                link.Reset();
            }
        }

        private void UpdateRenderOrder()
        {
            // List.Sort is not stable, so plates that Compare reports as equal can swap places
            // between calls.
            ui_container_.Sort( Compare );

            CpUIRenderOrder order = null;
            for( int i = 0; i < ui_container_.Count; ++ i )
            {
                // A plate without CpUIRenderOrder still uses up its index, so with three plates
                // where the middle one lacks the component, the others get Orders 3 and 1.
                order = ui_container_[i].ui_.GetComponent< CpUIRenderOrder >();
                if( order == null ) continue;

                // After sorting, the plate with the smallest x gets Order equal to Count and the
                // one with the largest x gets 1; Parent.ReorderUI then applies it.
                order.Order = ui_container_.Count - i;
            }

            Parent.ReorderUI();
        }

        /// <summary>
        /// Truncated to int, so plates less than one unit apart compare as equal.
        /// </summary>
        private int Compare( ParamToUILink a, ParamToUILink b )
        {
            // For example, a at 40.9 and b at 40.2 give 0.7, which truncates to 0, so the two
            // count as equal.
            return (int)(a.ui_.transform.localPosition.x - b.ui_.transform.localPosition.x);
        }

        /// <summary>
        /// A plate counts as free only when its GameObject is inactive, whether or not a character
        /// is still bound to it.
        /// </summary>
        private ParamToUILink GetBlank()
        {
            //空いているUIをさがす
            return ui_container_.Find( ( x ) => { return x.ui_.gameObject.activeSelf == false ; } );
        }

        /// <summary>
        /// Calls each link's Reset directly rather than this container's Close, so OnHid is not
        /// raised here.
        /// </summary>
        public override void Reset()
        {
            foreach( var i in ui_container_ )
            {
                i.Reset();
            }
        }

        /// <summary>
        /// Returns true whether or not any plate is open.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return true;
            }
        }

        //Battle用--------------------
        public override void Open()
        {
            foreach( var i in ui_container_ )
            {
                if(i.GetID() == -1 ) continue;    
                i.ui_.Open();
            }

            // Listeners are told after the plates open, and even when every slot is empty.
            if( OnShowed != null )
            {
                OnShowed( this );
            }
        }

        public override void Close()
        {
            foreach( var i in ui_container_ )
            {
                // Plates are closed without being unbound, so a later Open reopens every plate
                // that still has a character.
                i.ui_.Close();
            }

            if( OnHid != null )
            {
                OnHid( this );
            }
        }

        /// <summary>
        /// Unlike the enemy container, a null ability or null data_ is not checked here.
        /// </summary>
        public void SetAbilityName( CpBattleLuaAbilityContainer.BattleLuaAbility ability, long id )
        {
		    string ability_name = ability.data_.Name;

		    ParamToUILink link = null;

		    // The first plate whose bound id matches is used; an id with no plate shows nothing.
		    foreach( var i in ui_container_ )
		    {
			    if( i.GetID() == id )
			    {
				    link = i;
				    break;
			    }
		    }

		    if( link == null ) return;

		    link.ui_.ShowExecutingAbility( ability_name );
        }

        public void FinishAbilityName( long id )
        {
		    ParamToUILink link = null;
		    foreach( var i in ui_container_ )
		    {
			    if( i.GetID() == id )
			    {
				    link = i;
				    break;
			    }
		    }

		    if( link == null ) return;

		    link.ui_.ShowUserName();
        }

        /// <summary>
        /// userid is compared with the bound character's GetID; an id with no plate is ignored.
        /// </summary>
        public void SetTotalCombatPower( long userid, long total )
        {
            var player = ui_container_.Find( x => x.GetID() == userid );
            if( player != null )
            {
                player.SetTotalCombatPower( total );
            }
        }
    }
}
