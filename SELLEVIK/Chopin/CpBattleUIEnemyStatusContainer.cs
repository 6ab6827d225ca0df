/*
 * Keeps a fixed pool of enemy name plates and binds each one to a single battle character while it
 * is shown. Start creates reserve_num_ plates from the prefab and hides them. SetParam takes the
 * first free plate, anchors it to a locator on the enemy model and subscribes it to that
 * character's status, hate and parameter events. For a boss enemy, a second plate from the boss
 * status UI is bound alongside and kept in step. Later calls find the right link by character id
 * to show ability names or to open and close plates, and Reset unsubscribes and hides every link.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
    public class CpBattleUIEnemyStatusContainer : CpBattleUIBase
    {
        /// <summary>
        /// Pairs one pooled plate, plus an optional boss plate, with the character it currently
        /// shows; character_ is null while the link is unbound.
        /// </summary>
        private class ParamToUILink
        {
            CpBattleCharaAccessor              character_;
            CpBattleEnemyName                  ui_;
            CpBattleEventEnemyName ui_battle_event_enemy_name_;

            public ParamToUILink()
            {
            }

            public CpBattleEnemyName UI
            {
                set
                {
                    ui_ = value;
                }
            }

            public void Reset()
            {
                RemoveCharacter();
                Close();
            }

            public long GetID()
            {
                // -1 marks an unbound link; the container's Open and id lookups rely on this.
                if( character_ == null ) return -1;
                return character_.GetID();
            }

            public void Update( CpBattleCharaCurrentParameter param )
            {
                ui_.SetHp   ( param.GetCurrentHp()    , param.GetCurrentMaxHp() );
                ui_.SetAttribute( param.GetElement() );

                // Scales the ATB value by ATB_MAX before handing it to the plate.
                float work = param.GetAtbValue() / CpBattleSceneFsm.ATB_MAX;
                ui_.SetATB( work );

                work = (float)param.GetCastValue();
                ui_.SetCast( work );

                // The boss plate mirrors only HP and element; ATB and cast appear on the regular
                // plate alone.
                if (ui_battle_event_enemy_name_ != null)
                {
                    ui_battle_event_enemy_name_.SetHp(param.GetCurrentHp(), param.GetCurrentMaxHp());
                    ui_battle_event_enemy_name_.SetAttribute(param.GetElement());
                }
            }

            /// <summary>
            /// ui_ and any boss plate must already be set up, because their handlers are subscribed
            /// here.
            /// </summary>
            private void SetCharacter( CpBattleCharaAccessor chara )
            {
                character_ = chara;

                //異常状態用
                CpBattleCharaStatus status = chara.GetStatus();
                status.OnAddStatus   += ui_.AddAbnormalStatus;
                status.OnClearStatus += ui_.RemoveAbnormalStatus;

                //ヘイト関連
                CpBattleHateSystem hate = chara.GetHateSystem();
                hate.OnChangeTarget += ui_.HateTargetChanged;
                if(ui_battle_event_enemy_name_ != null)
                {
                    status.OnAddStatus += ui_battle_event_enemy_name_.AddAbnormalStatus;
                    status.OnClearStatus += ui_battle_event_enemy_name_.RemoveAbnormalStatus;

                    hate.OnChangeTarget += ui_battle_event_enemy_name_.HateTargetChanged;
                }

                //HPとか
                var param = chara.GetParameter();
                // Assignment rather than +=, so this link replaces whatever listener the parameter
                // had; the direct call below fills the plate before any change event arrives.
                param.OnChange = Update;
                Update( param );
            }

            /// <summary>
            /// Removes the same handler instances that SetCharacter added, so both plates stop
            /// reacting to this character. A no-op replaces OnChange so the parameter still has a
            /// callback to invoke. Nothing happens when no character is bound.
            /// </summary>
            private void RemoveCharacter()
            {
                if(character_ != null)
                {
                    CpBattleCharaStatus status = character_.GetStatus();
                    status.OnAddStatus   -= ui_.AddAbnormalStatus;
                    status.OnClearStatus -= ui_.RemoveAbnormalStatus;

                    CpBattleHateSystem hate = character_.GetHateSystem();
                    hate.OnChangeTarget -= ui_.HateTargetChanged;

                    if (ui_battle_event_enemy_name_ != null)
                    {
                        status.OnAddStatus -= ui_battle_event_enemy_name_.AddAbnormalStatus;
                        status.OnClearStatus -= ui_battle_event_enemy_name_.RemoveAbnormalStatus;
                        hate.OnChangeTarget -= ui_battle_event_enemy_name_.HateTargetChanged;

                        // Cleared here, so a later non-boss enemy on this link leaves the boss
                        // plate alone.
                        ui_battle_event_enemy_name_ = null;
                    }

                    var param = character_.GetParameter();
                    param.OnChange = CpChopinGameUtility.DummyFunction;
                    character_ = null;
                }

            }

            /// <summary>
            /// Free or used is judged by the plate's active state, not by whether a character is
            /// bound.
            /// </summary>
            public bool IsBlank()
            {
                if( ui_ != null && ui_.gameObject.activeSelf == true ) return false;

                return true;
            }

            public void SetParam( CpBattleCharaAccessor enemy, CpBattleUI battle_ui, string enemy_name, Transform trans, long targetid )
            {
                // The old binding is dropped first, so a reused link is never subscribed to two
                // characters at once.
                RemoveCharacter();
                var param = enemy.GetParameter().GetBaseParameter() as CpBattleCharaEnemyParameter;
                if(param != null && param.IsBoss)
                {
                    // Only base parameters of the enemy type with IsBoss set take this path; if
                    // the boss UI hands out no plate, the field is null and only the regular plate
                    // is driven.
                    battle_ui.BattleUIBossEnemyStatus.UseBattleEventEnemyName(out this.ui_battle_event_enemy_name_);
                    if(this.ui_battle_event_enemy_name_ != null)
                    {
                        this.ui_battle_event_enemy_name_.Parent = battle_ui;
                        this.ui_battle_event_enemy_name_.SetUp(enemy_name, enemy.GetID(), battle_ui.BattleCamera.GetCamera(), trans.gameObject);
                        this.ui_battle_event_enemy_name_.TargetID = targetid;
                        this.ui_battle_event_enemy_name_.Open();

                        this.ui_battle_event_enemy_name_.BossIcon = battle_ui.GetBossIcon(param.EnemyCharacterId);
                    }
                }

                ui_.Parent = battle_ui;
                ui_.SetUp(enemy_name, enemy.GetID(), battle_ui.BattleCamera.GetCamera(), trans.gameObject );
                ui_.TargetID = targetid;
                ui_.Open();

                // Binding comes last because SetCharacter subscribes both plates and pushes the
                // first values to them.
                SetCharacter( enemy );
            }

            public void Open()
            {
                if(ui_ != null)
                {
                    ui_.Open();
                }
            }

            public void Close()
            {
                if(ui_ != null)
                {
                    ui_.Close();
                }
            }

            public void ShowExecutingAbility( string ability_name )
            {
                if( ui_ != null )
                {
                    ui_.ShowExecutingAbility(ability_name);
                }

                if (ui_battle_event_enemy_name_ != null)
                {
                    ui_battle_event_enemy_name_.ShowExecutingAbility(ability_name);
                }
            }

            public void ShowUserName()
            {
                if( ui_ != null )
                {
                    ui_.ShowUserName();
                }

                if (ui_battle_event_enemy_name_ != null)
                {
                    ui_battle_event_enemy_name_.ShowUserName();
                }
            }
        }

        [SerializeField]
        private CpBattleEnemyName                       original_prefab_;
        [SerializeField]
        private int                                     reserve_num_ = 3;

        private List<ParamToUILink>                     ui_container_;

        /// <summary>
        /// Builds the pool once. Each plate keeps the prefab's name and is parented under this
        /// object at siblingindex_, and every plate starts hidden.
        /// </summary>
        public void Start()
        {
            RectTransform my_rect = GetComponent<RectTransform>();

            CpBattleEnemyName enemy_name = null;
            ParamToUILink link = null;

            ui_container_ = new List< ParamToUILink >( reserve_num_ );

            for( int i = 0; i < reserve_num_; ++ i )
            {
                link = new ParamToUILink();

                enemy_name = Instantiate<CpBattleEnemyName>( original_prefab_ );
                enemy_name.name = original_prefab_.name;

                RectTransform child_rect = enemy_name.GetComponent<RectTransform>();
                if( child_rect != null )
                {
                    child_rect.SetParent( transform );
                    child_rect.SetSiblingIndex( siblingindex_ );
                }

                // SetParent keeps the world transform by default, so local scale and rotation are
                // reset afterwards.
                enemy_name.transform.localScale    = Vector3.one;
                enemy_name.transform.localRotation = Quaternion.identity;

                enemy_name.ParentRectTransform = my_rect;
                link.UI = enemy_name;

                ui_container_.Add( link );
            }

            // Hides every plate, which also marks each one free for GetBlank.
            Close();
        }

        public void OnDestroy()
        {
            int size = ui_container_.Count;
            ui_container_.Clear();
            ui_container_ = new List<ParamToUILink>( size );
            ui_container_ = null;
        }

        /// <summary>
        /// Does nothing when no plate is free, so enemies beyond reserve_num_ get no plate. The
        /// plate follows the transform named by locator under the model, or the model root if none
        /// is found.
        /// </summary>
        public void SetParam( CpBattleCharaAccessor enemy, string locator, long targetid )
        {
            var link = GetBlank();

            if( link != null )
            {
                string        enemy_name     = enemy.GetParameter().GetBaseParameter().PersonalData.GetName();
                CpBattleCharaModelControl modelctrl = enemy.GetModelControl();
                Transform     trans          = CpUtility.FindTransform( modelctrl.GetModel().transform, locator );

                if( trans == null )
                {
                    trans = modelctrl.GetModel().transform;
                }

                link.SetParam( enemy, Parent, enemy_name, trans, targetid );
            }
        }

        /// <summary>
        /// Returns the first free link in pool order, or null.
        /// </summary>
        private ParamToUILink GetBlank()
        {
            //空いているUIをさがす
            return ui_container_.Find( ( x ) => { return ( 
                                                         x.IsBlank() == true );
                                                       } );
        }

        public override void Reset()
        {
            foreach( var i in ui_container_ )
            {
                i.Reset();
            }
        }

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
                // Unbound links stay hidden.
                if( i.GetID() == -1 ) continue;
                i.Open();
            }
        }

        public void OpenSingle( CpBattleCharaAccessor target )
        {
            if( target == null ) return;
            // Opens only the first link whose bound character has the target's id.
            var work = ui_container_.Find( ( x ) => { return x.GetID() == target.GetID(); } );
            if( work != null )
            {
                work.Open();
            }
        }

        public override void Close()
        {
            foreach( var i in ui_container_ )
            {
                i.Close();
            }
        }

        public void CloseSingle( CpBattleCharaAccessor chara )
        {
            // Closes only the plate bound to this character; other plates keep their state.
            var work = ui_container_.Find( ( x ) => { return x.GetID() == chara.GetID(); } );
            if(work != null)
            {
                work.Close();
            }
        }

        /// <summary>
        /// Shows the ability's name on the plate of the character with this id. It returns without
        /// change when the ability or its data is missing, the pool is not built, or no link
        /// matches.
        /// </summary>
        public void SetAbilityName( CpBattleLuaAbilityContainer.BattleLuaAbility ability, long id )
        {
		    if( ability == null ) return;
		    if( ability.data_ == null ) return;
		    if( ui_container_ == null) return;

		    string ability_name = ability.data_.Name;

		    ParamToUILink link = null;

		    foreach( var i in ui_container_ )
		    {
                if (i == null) continue;

			    if( i.GetID() == id )
			    {
				    link = i;
				    break;
			    }
		    }

		    if( link == null ) return;

		    link.ShowExecutingAbility( ability_name );
        }

        /// <summary>
        /// Puts the character's name back in place of the text shown by SetAbilityName.
        /// </summary>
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

		    // The boss plate, if bound, is switched back too.
		    link.ShowUserName();
        }
    }
}
