/*
 * Runs the equipment change scene as a state machine. InitState rebuilds the screen after every
 * gear change, and IdleState routes taps and long taps on the slot panel. SelectState and
 * SelectLooksState list candidate gear and preview a change on a copy of the character.
 * RecommendedState picks gear by estimate value, and ViewModeState fades the UI while moving the
 * camera closer. The states share the owner's ChoosePoint, SelectedUserEquipmentId,
 * StatusParameter, status panels and the EquipChangeContainer reload queue, so ChoosePoint must be
 * set before the filter and equip helpers read it. Real changes call DontDestroy and send Init,
 * which reloads the model and redraws; ForceSyncState later posts the final gear to the server.
 */
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin
{
	public partial class CpEquipmentChangeSceneFsm : CpSceneBaseWith3DModel
	{
		/// <summary>
		/// Base of IdleState, which reuses its helpers. The state is re-entered after every gear
		/// change, so all setup here must be safe to repeat. is_first_ limits the real fade-in to
		/// the first entry of this instance.
		/// </summary>
		protected class InitState : CpModelViewStateBase
		{
			/// <summary>
			/// Set from Owner on each entry. IdleState inherits this field and assigns it again in
			/// its own EnterImpl_, because it skips the coroutine that sets it here.
			/// </summary>
			protected CpEquipmentChangeSceneFsm equipment_fsm_;
			/// <summary>
			/// Assigned only after DelayEnable's first end-of-frame wait. Until then UpdateImpl_
			/// sees null and skips the weapon motion, and this state's GetGameMain helper returns
			/// null.
			/// </summary>
			protected CpGameMain game_main_;
			/// <summary>
			/// Set only in the constructor. It keeps its cleared value when the same state object
			/// is entered again, so only the first StartFadeIn of that object sees it true.
			/// </summary>
			private bool is_first_;
			public InitState()
			{
				is_first_ = true;
			}

            /// <summary>
            /// All setup runs as a coroutine on the owner, because the steps below must wait for
            /// end of frame, for the requested motions and for the character model reload to
            /// finish.
            /// </summary>
            protected override void EnterImpl_()
            {
		        equipment_fsm_ = Owner as CpEquipmentChangeSceneFsm;

				equipment_fsm_.StartCoroutineCall(DelayEnable());
            }

            /// <summary>
            /// Starts one frame late so objects created while entering this state exist before they
            /// are configured.
            /// </summary>
            System.Collections.IEnumerator DelayEnable()
			{
				// A single pass, so the coroutine yields exactly one end-of-frame before any setup
				// runs.
				for (int idx = 0; idx < 1; ++idx)
				{
					yield return new WaitForEndOfFrame();
				}

				// Fetched after the wait. On the first entry this is also what lets UpdateImpl_
				// start driving the weapon motion.
				game_main_ = equipment_fsm_.GetGameMain();
				// Thumbnail loads requested by the previous state are cancelled before the panels
				// are rebuilt, so their results are not delivered into the new screen.
				equipment_fsm_.ClearThmbnailLoadRequestAll();

				// Read after whatever change the previous state applied through OK, detach or
				// auto-equip, so the status computed next reflects the new gear.
				CpCharaSaveFormat chara_info_before = game_main_.UserInfo.CurrentCharacter;
				// The status is recalculated from the current gear and copied to the character as
				// integers before the panels read it.
				equipment_fsm_.StatusParameter = CpStatusCalculator.Instance.CalculateStatusDoubleParameter(chara_info_before);
				// The integer copy goes into CurrentCharacter.Status now. OnDestroy writes the
				// same conversion again when the scene closes.
				game_main_.UserInfo.CurrentCharacter.Status = equipment_fsm_.StatusParameter.ToInt();

				// Setup runs again on each entry, so the prefabs, popup and lists are re-created
				// every time this state is entered.
				equipment_fsm_.SetupEnvironment();
				
				// Looks mode hides every object in the top panel's ListLooksTarget. Null entries
				// are skipped, so the list may contain gaps without breaking this loop.
				if (equipment_fsm_.IsLooksMode)
				{
					foreach(var item in equipment_fsm_.equipment_panel_locator_top_script_.ListLooksTarget )
					{
						if(item != null)
						{
							item.gameObject.SetActive(false);
						}
					}
				}

				// The top screen shows the character status panel. The equipment comparison panel
				// is turned on only by the select states.
				equipment_fsm_.character_status_view_script_.gameObject.SetActive(true);
				equipment_fsm_.equipment_status_view_script_.gameObject.SetActive(false);
				// Setup and the help callback are applied on every entry. The callback is assigned
				// with =, so repeated entries replace it rather than stacking handlers.
				equipment_fsm_.character_status_view_script_.Setup(game_main_.UserInfo);
				equipment_fsm_.character_status_view_script_.OnSelectedMeripoHelp = () =>
				{
					equipment_fsm_.ShowHelpDetail(HelpTablePeer.KEY.WHIAT_IS_MERIPO_74, () => { });
				};
				
				// Starts the motion requests. The loop just below polls IsFinishedLoadMotion each
				// frame until all of them have loaded.
				equipment_fsm_.LoadCharacterMotion();

				// The motion update must wait until every requested motion has loaded.
				while(false == equipment_fsm_.IsFinishedLoadMotion()){ yield return new WaitForEndOfFrame();}
				// Applies the loaded motions to the model at IndexCharacter. The as cast yields
				// null if that container entry is not a CpCharacterModelBuilder.
				equipment_fsm_.UpdateCharacterMotion(CpCharacterModelContainer.Instance.ListContainer[equipment_fsm_.IndexCharacter] as CpCharacterModelBuilder);

				// The title is set again because SetupEnvironment, through CreateEquipmentPrefabs,
				// instantiates the title panel anew on every entry.
				InitializeTitlePanel();

				// The stat panels read the StatusParameter computed at the top of this coroutine,
				// so they match the gear that was just applied.
				equipment_fsm_.UpdateStatusParameterPanel();
				var attribute_desc_order = GetAttributeDescendingList();
				// min_key starts at the MIN attribute id and is lowered to the smallest attribute
				// key found in the sorted list.
				var min_key = (int)StatusCalculateParam.AttributeId.MIN;
				foreach(var attr in attribute_desc_order)
				{
					if(min_key > attr.Key) { min_key = attr.Key; }
				}

				// Resets the model scale and attaches the idle motion before the blind is raised
				// and the reload is requested.
				equipment_fsm_.ShowCharacterModel();
				
				// At scale one the blind covers the model during the reload. Line 1151 sets it to
				// zero to reveal the model.
				equipment_fsm_.CharacterBlindTransform.localScale = Vector3.one;

				// A transparent loading overlay stays up from here until the model reload has
				// finished and the tutorial step has run.
				equipment_fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
				// Reloads with whatever slots were queued in EquipChangeContainer by the equip and
				// detach calls.
				CpCharacterModelContainer.Instance.RequestModelReload();

				// The left hand background and all slot icons depend only on saved ids, so they
				// are drawn while the model is still loading.
				AttachLeftHandBGSprite();
				Redraw();

				// The tutorial popups and the fade-in wait until the new model has finished
				// loading.
				while (false == CpCharacterModelContainer.Instance.IsFinishedLoadModel())
				{
					yield return new WaitForEndOfFrame();
				}
				// Runs only after the reload completed, so any tutorial mask scene appears over
				// the finished model.
				TutorialEquip();
				// One more frame passes between the tutorial push and hiding the loading overlay.
				yield return new WaitForEndOfFrame();

				// The overlay and the blind are removed together, which reveals the reloaded model
				// in one step.
				equipment_fsm_.GetCommonLoading().Hide();
				equipment_fsm_.CharacterBlindTransform.localScale = Vector3.zero;
				// A short delay of 1/32 s (0.03125) before the fade starts.
				equipment_fsm_.InvokeCall(StartFadeIn, 0.03125f);

				// 3D用
				Camera cameraUI = Camera.main;
				// Either camera may be absent. Each one is configured only when it is present.
				Camera camera3D = equipment_fsm_.character_camera_;
				if (null != cameraUI)
				{
					// Re-applies the UI camera settings after SetupEnvironment and the model
					// reload have run.
					equipment_fsm_.SetupUICamera(ref cameraUI);
				}
				if (null != camera3D)
				{
					// The 3D camera renders only these layers.
					equipment_fsm_.Setup3DCamera(0.01f, ref camera3D, new string[] { "TransparentFX", "Ignore Raycast", "Water", "Default", "UI" });
					// The glow camera and glow scene are set up last, after the model has finished
					// loading, because SetupGlowScene reloads glow models from the player model
					// root.
					equipment_fsm_.SetupGlowCamera(camera3D);
					equipment_fsm_.SetupGlowScene();
                }
			}

            /// <summary>
            /// Resistances sorted highest first. The key is value*16 plus attribute id, so equal
            /// values are ordered by the larger id, as long as ids stay below 16. Example: value 3
            /// with id 5 gives 53, which sorts before value 3 with id 2, which gives 50.
            /// </summary>
            List<KeyValuePair<int, int>> GetAttributeDescendingList()
			{
				// Capacity 8 with six entries, one per resistance: fire, ice, wind, thunder, light
				// and dark.
				List<KeyValuePair<int, int>> list = new List<KeyValuePair<int, int>>(8);
				var status = equipment_fsm_.StatusParameter.ToInt();
				list.Add(new KeyValuePair<int, int>((int)StatusCalculateParam.AttributeId.FIRE, status.ResistFire));
				list.Add(new KeyValuePair<int, int>((int)StatusCalculateParam.AttributeId.ICE, status.ResistIce));
				list.Add(new KeyValuePair<int, int>((int)StatusCalculateParam.AttributeId.WIND, status.ResistWind));
				list.Add(new KeyValuePair<int, int>((int)StatusCalculateParam.AttributeId.THUNDER, status.ResistThunder));
				list.Add(new KeyValuePair<int, int>((int)StatusCalculateParam.AttributeId.LIGHT, status.ResistLight));
				list.Add(new KeyValuePair<int, int>((int)StatusCalculateParam.AttributeId.DARK, status.ResistDark));
				list.Sort((KeyValuePair<int, int>lhs, KeyValuePair<int, int>rhs) => {
					var l = lhs.Value * 16 + lhs.Key;
					var r = rhs.Value * 16 + rhs.Key;
					// Returning r minus l sorts by descending key. Example: for lhs key 53 and rhs
					// key 50 the result is 50 - 53 = -3, so the 53 pair comes first.
					return r - l;
				});
				return list;
			}

            /// <summary>
            /// Loads every sprite under the Resources path on each call and returns the first one
            /// whose name matches exactly, or null when none does.
            /// </summary>
            Sprite GetSpriteByName(string collection_name, string sprite_name)
			{
				var sprites = Resources.LoadAll<Sprite>(collection_name);
				return System.Array.Find(sprites, sprite => sprite.name.Equals(sprite_name));
			}

            /// <summary>
            /// The title text depends only on the looks flag: GAME_40053 for looks, GAME_40052 for
            /// gear.
            /// </summary>
            protected void InitializeTitlePanel()
			{
				TextTablePeer.KEY text_key;
				if (equipment_fsm_.IsLooksMode)
				{
					text_key = TextTablePeer.KEY.GAME_40053;
				}
				else
				{
					text_key = TextTablePeer.KEY.GAME_40052;
				}
				var text = TextTablePeer.GetText(text_key);
				equipment_fsm_.ChangeTitlePanel(text);
            }

            /// <summary>
            /// Invoked after the short delay set at the end of DelayEnable. Both branches lead to
            /// OnFinishedFadeIn, directly or as the FadeIn completion callback.
            /// </summary>
            private void StartFadeIn()
			{
					if (is_first_)
					{
						is_first_ = false;
						equipment_fsm_.FadeIn(OnFinishedFadeIn);
					}
					else{
						OnFinishedFadeIn();
					}
			}

            private void OnFinishedFadeIn()
			{
				// Finished takes InitState to IdleState in the state table.
				Fsm.SendEvent((int)StateEvent.Finished);
			}

            /// <summary>
            /// The counter lives on the owner, so it advances across re-entries. The first load
            /// pushes mask 33. The next load pushes mask 34, which chains to 35, pops both scenes
            /// and sets mNextScene. After that nothing happens.
            /// </summary>
            void TutorialEquip()
			{
				// The tutorial branch runs only while the user's tutorial is unfinished. Once it
				// is finished, the counter is no longer read.
				if (false == equipment_fsm_.GetGameMain().UserInfo.IsFinishedTutorial)
				{
					switch (equipment_fsm_.tutorial_equip_cnt_)
					{
						case eTutorialEquipCnt.FIRST:
							// 初回
							equipment_fsm_.PushScene("TutorialMask", new CpTutorialMaskFsm.ParamData(
								(int)TutorialMaskTablePeer.KEY.TUTORIAL33, 
								true,
								null,
								true,
								null, null, null, false, null));

							// Advanced right after the push, so the next entry into InitState,
							// after the first gear change, takes the SECOND branch.
							equipment_fsm_.tutorial_equip_cnt_ = eTutorialEquipCnt.SECOND;
							break;
						case eTutorialEquipCnt.SECOND:
							equipment_fsm_.PushScene("TutorialMask", new CpTutorialMaskFsm.ParamData(
								(int)TutorialMaskTablePeer.KEY.TUTORIAL34, 
								true, () => {
									// Finds the mask scene that was pushed for mask 34 and
									// switches it to mask 35 instead of pushing another scene.
									var tuto_mask_fsm = UnityEngine.Object.FindObjectOfType<CpTutorialMaskFsm>();
									tuto_mask_fsm.ChangeTutorialNo(new CpTutorialMaskFsm.ParamData(
										(int)TutorialMaskTablePeer.KEY.TUTORIAL35,
										true,
										() => {
											// The first PopScene runs when mask 35 completes. The
											// second pop and the mNextScene flag wait until the
											// fade-out has ended.
											equipment_fsm_.PopScene();
											equipment_fsm_.FadeOut(() => {
												equipment_fsm_.PopScene();
												mNextScene = NextScene.TutorialEnd;
											}, false);
										}
										, true, null, null, null, false, null));
								},
								true,
								null, null, null, false, null));

							// END makes every later entry skip the tutorial step entirely.
							equipment_fsm_.tutorial_equip_cnt_ = eTutorialEquipCnt.END;
							break;
						case eTutorialEquipCnt.END:
						default:
							break;
					}
				}
			}

            /// <summary>
            /// A failed flag save shows one shared error dialog, created on first failure. Pressing
            /// OK retries the save until it succeeds and the scene goes Home.
            /// </summary>
            private void OnCompleteFlagSave(bool isSuccess, string result_message)
			{
				// The loading overlay, shown again before each retry in OnClickCommonOk, is hidden
				// on both success and failure.
				equipment_fsm_.GetCommonLoading().Hide();
				if (isSuccess)
				{
					// A successful flag save leaves for the Home scene.
					equipment_fsm_.StartScene("Home");
				}
				else
				{
					// The error dialog is created on the first failure and kept on the owner for
					// later failures.
					if (null == equipment_fsm_.tutorial_error_save_dialog_)
					{
						equipment_fsm_.tutorial_error_save_dialog_ = MonoBehaviour.Instantiate<CpCommonPopS1Btn>(equipment_fsm_.GetCommonPopS1Btn());
						equipment_fsm_.AddForeGroundCanvas(equipment_fsm_.tutorial_error_save_dialog_);
						equipment_fsm_.tutorial_error_save_dialog_.SetUp(result_message, "ＯＫ");
						// Subscribed only when the dialog is created, so repeated failures do not
						// stack handlers.
						equipment_fsm_.tutorial_error_save_dialog_.OnClickOkEvent += OnClickCommonOk;
					}

					// Reopened on every failure. SetUp runs only at creation, so the dialog keeps
					// the message from the first failure.
					equipment_fsm_.tutorial_error_save_dialog_.Open();
				}
			}

        void OnClickCommonOk()
			{
				// Closing the dialog, showing the communicating overlay and resending with
				// OnCompleteFlagSave as the callback forms a loop that only success ends.
				equipment_fsm_.tutorial_error_save_dialog_.Close();
				equipment_fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				equipment_fsm_.RequestEventFlgSave(OnCompleteFlagSave);
			}

			/// <summary>
			/// InitState subscribes no handlers, so there is nothing to undo when it exits.
			/// </summary>
			protected override void ExitImpl_()
			{
			}

			/// <summary>
			/// The motion step is capped at 1/30 s (0.033333335), so a long frame does not jump the
			/// weapon motion. Example: a 0.1 s frame advances only 0.0333 s.
			/// </summary>
			protected override void UpdateImpl_()
			{
				// Null until DelayEnable has waited its first frame, so the motion update does not
				// run in that frame.
				if (null != game_main_)
				{
					var dt = Time.deltaTime;
					if(0.033333335f < dt)
					{
						dt = 0.033333335f;
					}
					// InitState drives the model at container index 0, while IdleState drives the
					// one at IndexCharacter.
					equipment_fsm_.UpadateWeaponMotion(dt, CpCharacterModelContainer.Instance.ListContainer[0] as CpCharacterModelBuilder);
				}
			}

			/// <summary>
			/// The background index is 0 for no left hand, 1 for shield-capable and 2 for
			/// grip-capable. The grip check comes last, so it wins if both are true.
			/// list_lefthand_bg_sprite_ needs three entries.
			/// </summary>
			protected void AttachLeftHandBGSprite()
			{
                // The left hand background follows the main weapon of whichever set is shown.
                var chara_info = game_main_.UserInfo.CurrentCharacter;
                int bg_index = 0;
                ulong user_equipment_id;
				// Looks mode reads the looks main weapon, so the background matches the weapon
				// that is displayed rather than the one equipped for stats.
				if(equipment_fsm_.IsLooksMode)
				{
					user_equipment_id = chara_info.EquipmentLooksInfo.MainWeaponId;
				}
				else
				{
					user_equipment_id = chara_info.EquipmentInfo.MainWeaponId;
				}

				if (CpEquipmentBuilder.Instance.IsEquipableShield(user_equipment_id, true))
				{
					bg_index = 1;
				}
				if (CpEquipmentBuilder.Instance.IsEquipableGrip(user_equipment_id))
				{
					bg_index = 2;
				}
				// The chosen sprite becomes the background of the extra weapon slot on the top
				// panel.
				equipment_fsm_.EquipmentTopScript.SetExtraWeaponBGSprite(equipment_fsm_.list_lefthand_bg_sprite_[bg_index]);
			}

			/// <summary>
			/// Id 0 means an empty slot, and the icon is reset instead of looked up.
			/// </summary>
			private void SetEquipIcon(SelectPoint point, ulong ueid)
			{
				// A ulong cannot be negative, so this test means the same as ueid != 0.
				if (0 < ueid)
				{
					var status_info = GetEquipmentStatusInfo(ueid);
					// Both the thumbnail path and the element icon are taken from the container
					// record for this user equipment id.
					equipment_fsm_.EquipmentTopScript.SetEquipIcon(point, status_info.ThumbnailPath);
					equipment_fsm_.EquipmentTopScript.SeElementIcon(point, status_info.Element);
				}
				else
				{
					// An empty slot clears its icon instead of loading anything.
					equipment_fsm_.EquipmentTopScript.ResetEquipIcon(point);
				}
			}

			private void SetUnusedIcon(SelectPoint point, Sprite sprite)
			{
				// Draws the overlay image on a looks slot. Redraw passes SpriteNull for slots that
				// are visible.
				equipment_fsm_.EquipmentTopScript.SetUnusedLooksImage(point, sprite);
			}

            /// <summary>
            /// With no characters there is nothing to draw. Sub weapons always come from
            /// EquipmentInfo, even in looks mode.
            /// </summary>
            protected void Redraw()
			{
				// CurrentCharacter is read only when the character list holds at least one entry.
				if(1 > game_main_.UserInfo.CharacterList.Count) { return; }
				CpCharaSaveFormat chara_info = game_main_.UserInfo.CurrentCharacter;
                // Looks mode puts the looks ids on the normal slot buttons, then sets the
                // invisible overlay for each of the six looks slots.
                if (equipment_fsm_.IsLooksMode)
                {
					SetEquipIcon(SelectPoint.EquipHead,			chara_info.EquipmentLooksInfo.HeadId);
					SetEquipIcon(SelectPoint.EquipArmor,		chara_info.EquipmentLooksInfo.ArmorId);
					SetEquipIcon(SelectPoint.EquipGauntlet,		chara_info.EquipmentLooksInfo.GauntletId);
					SetEquipIcon(SelectPoint.EquipBoots,		chara_info.EquipmentLooksInfo.BootsId);
					SetEquipIcon(SelectPoint.Weapon,			chara_info.EquipmentLooksInfo.MainWeaponId);
					SetEquipIcon(SelectPoint.ExtraWeapon,		chara_info.EquipmentLooksInfo.ShieldId);
					SetUnusedIcon(SelectPoint.LooksHead,		chara_info.EquipmentLooksInfo.IsInvisibleHead ? equipment_fsm_.SpriteAvatarInvibibleIcon : equipment_fsm_.SpriteNull);
					SetUnusedIcon(SelectPoint.LooksArmor,		chara_info.EquipmentLooksInfo.IsInvisibleArmor ? equipment_fsm_.SpriteAvatarInvibibleIcon : equipment_fsm_.SpriteNull);
					SetUnusedIcon(SelectPoint.LooksGauntlet,	chara_info.EquipmentLooksInfo.IsInvisibleGauntlet ? equipment_fsm_.SpriteAvatarInvibibleIcon : equipment_fsm_.SpriteNull);
					SetUnusedIcon(SelectPoint.LooksBoots,		chara_info.EquipmentLooksInfo.IsInvisibleBoots ? equipment_fsm_.SpriteAvatarInvibibleIcon : equipment_fsm_.SpriteNull);
					SetUnusedIcon(SelectPoint.LooksWeapon,		chara_info.EquipmentLooksInfo.IsInvisibleMainWeapon ? equipment_fsm_.SpriteAvatarInvibibleIcon : equipment_fsm_.SpriteNull);
					var icon_sprite = equipment_fsm_.SpriteNull;
					// The shield is marked invisible only when the main weapon is visible, so a
					// hidden weapon does not also flag its left hand.
					if(false == chara_info.EquipmentLooksInfo.IsInvisibleMainWeapon
						&& chara_info.EquipmentLooksInfo.IsInvisibleShield)
					{
						icon_sprite = equipment_fsm_.SpriteAvatarInvibibleIcon;
					}
					SetUnusedIcon(SelectPoint.LooksExtraWeapon,	icon_sprite);
                }
                else
                {
					SetEquipIcon(SelectPoint.EquipHead,			chara_info.EquipmentInfo.HeadId);
					SetEquipIcon(SelectPoint.EquipArmor,		chara_info.EquipmentInfo.ArmorId);
					SetEquipIcon(SelectPoint.EquipGauntlet,		chara_info.EquipmentInfo.GauntletId);
					SetEquipIcon(SelectPoint.EquipBoots,		chara_info.EquipmentInfo.BootsId);
					SetEquipIcon(SelectPoint.Weapon,			chara_info.EquipmentInfo.MainWeaponId);
					SetEquipIcon(SelectPoint.ExtraWeapon,		chara_info.EquipmentInfo.ShieldId);
                }
				// GetSubWeapon takes the slot number 1 to 4, matching SubWeapon1 to SubWeapon4.
				SetEquipIcon(SelectPoint.SubWeapon1,		chara_info.EquipmentInfo.GetSubWeapon(1).UserEquipmentId);
				SetEquipIcon(SelectPoint.SubWeapon2,		chara_info.EquipmentInfo.GetSubWeapon(2).UserEquipmentId);
				SetEquipIcon(SelectPoint.SubWeapon3,		chara_info.EquipmentInfo.GetSubWeapon(3).UserEquipmentId);
				SetEquipIcon(SelectPoint.SubWeapon4,		chara_info.EquipmentInfo.GetSubWeapon(4).UserEquipmentId);
				// Sub weapon level text always comes from EquipmentInfo, like the sub weapon icons
				// above.
				ApplyEquipmentTextAndColor(chara_info.EquipmentInfo.GetSubWeapon(1).UserEquipmentId, equipment_fsm_.EquipmentTopScript.SetSubWeapon1Level, equipment_fsm_.EquipmentTopScript.SetSubWeapon1LevelColor);
				ApplyEquipmentTextAndColor(chara_info.EquipmentInfo.GetSubWeapon(2).UserEquipmentId, equipment_fsm_.EquipmentTopScript.SetSubWeapon2Level, equipment_fsm_.EquipmentTopScript.SetSubWeapon2LevelColor);
				ApplyEquipmentTextAndColor(chara_info.EquipmentInfo.GetSubWeapon(3).UserEquipmentId, equipment_fsm_.EquipmentTopScript.SetSubWeapon3Level, equipment_fsm_.EquipmentTopScript.SetSubWeapon3LevelColor);
				ApplyEquipmentTextAndColor(chara_info.EquipmentInfo.GetSubWeapon(4).UserEquipmentId, equipment_fsm_.EquipmentTopScript.SetSubWeapon4Level, equipment_fsm_.EquipmentTopScript.SetSubWeapon4LevelColor);

				// Hidden looks slots keep id 0 here, so their level text is shown for id 0.
				ulong head = 0;
				ulong armor = 0;
				ulong gauntlet = 0;
				ulong boots = 0;
				ulong weapon = 0;
				ulong extra_weapon = 0;
                // In looks mode an id is copied only when its slot is not marked invisible; gear
                // mode copies all six ids.
                if (equipment_fsm_.IsLooksMode)
                {
					if(false == chara_info.EquipmentLooksInfo.IsInvisibleHead)
					{
						head = chara_info.EquipmentLooksInfo.HeadId;
					}
					if(false == chara_info.EquipmentLooksInfo.IsInvisibleArmor)
					{
						armor = chara_info.EquipmentLooksInfo.ArmorId;
					}
					if(false == chara_info.EquipmentLooksInfo.IsInvisibleGauntlet)
					{
						gauntlet = chara_info.EquipmentLooksInfo.GauntletId;
					}
					if(false == chara_info.EquipmentLooksInfo.IsInvisibleBoots)
					{
						boots = chara_info.EquipmentLooksInfo.BootsId;
					}
					if(false == chara_info.EquipmentLooksInfo.IsInvisibleMainWeapon)
					{
						weapon = chara_info.EquipmentLooksInfo.MainWeaponId;
					}
					if(false == chara_info.EquipmentLooksInfo.IsInvisibleShield)
					{
						extra_weapon = chara_info.EquipmentLooksInfo.ShieldId;
					}
                }
                else
                {
					head = chara_info.EquipmentInfo.HeadId;
					armor = chara_info.EquipmentInfo.ArmorId;
					gauntlet = chara_info.EquipmentInfo.GauntletId;
					boots = chara_info.EquipmentInfo.BootsId;
					weapon = chara_info.EquipmentInfo.MainWeaponId;
					extra_weapon = chara_info.EquipmentInfo.ShieldId;
                }
				// Each slot gets its level and color through the pair of setters for that slot on
				// the top panel.
				ApplyEquipmentTextAndColor(head, equipment_fsm_.EquipmentTopScript.SetHeadEquipmentLevel, equipment_fsm_.EquipmentTopScript.SetHeadEquipmentLevelColor);
				ApplyEquipmentTextAndColor(armor, equipment_fsm_.EquipmentTopScript.SetArmorEquipmentLevel, equipment_fsm_.EquipmentTopScript.SetArmorEquipmentLevelColor);
				ApplyEquipmentTextAndColor(gauntlet, equipment_fsm_.EquipmentTopScript.SetGauntletEquipmentLevel, equipment_fsm_.EquipmentTopScript.SetGauntletEquipmentLevelColor);
				ApplyEquipmentTextAndColor(boots, equipment_fsm_.EquipmentTopScript.SetBootsEquipmentLevel, equipment_fsm_.EquipmentTopScript.SetBootsEquipmentLevelColor);
				ApplyEquipmentTextAndColor(weapon, equipment_fsm_.EquipmentTopScript.SetMainWeaponLevel, equipment_fsm_.EquipmentTopScript.SetMainWeaponLevelColor);
				ApplyEquipmentTextAndColor(extra_weapon, equipment_fsm_.EquipmentTopScript.SetShieldEquipmentLevel, equipment_fsm_.EquipmentTopScript.SetShieldEquipmentLevelColor);
            }

			/// <summary>
			/// Max-level gear is tinted yellow and all else white.
			/// </summary>
			private void ApplyEquipmentTextAndColor(ulong user_equipment_id, Action<int> set_level_function, Action<Color> set_color_function)
			{
				// Defaults used unless the container lookup below supplies a level: level 0 and
				// white.
				int level = 0;
				var color = Color.white;

				level = 0;
				if (0 <= user_equipment_id)
				{
					var info = game_main_.UserInfo.EquipmentContainer.GetEquipment(user_equipment_id);
					level = info.Level.Value;
					if(info.IsLevelMax)
					{
						color = Color.yellow;
					}
					else
					{
						color = Color.white;
					}
				}
				// Both setters run on every call, so any previous text and tint on that slot are
				// overwritten.
				set_level_function(level);
				set_color_function(color);
			}

            /// <summary>
            /// Id 0 never starts a load. The callback runs at once with the given sprite, or the
            /// null sprite if none was given.
            /// </summary>
            private void ResisterSpriteLoadRequest(ulong equip_index, Action<UnityEngine.Sprite, object> callback_thumbnail, bool is_update, UnityEngine.Sprite spr = null)
			{
	    		if (0 == equip_index)
	    		{
	    			if(null != spr)
	    			{
	    				callback_thumbnail(spr, is_update);
	    			}
	    			else
	    			{
	    				callback_thumbnail(equipment_fsm_.SpriteNull, is_update);
	    			}
	    		}
    			else 
    			{
    				// A non-zero id becomes a request on the small thumbnail path and is queued
    				// through AddLoadThumbnail, which calls back with the first loaded sprite or
    				// base_sprite_.
    				var item_info = CreateThumbnailLoadrequest(equip_index, callback_thumbnail);
					equipment_fsm_.AddLoadThumbnail(item_info);
    			}
			}

        private CpBaseItemThumbnailInfo CreateThumbnailLoadrequest(ulong user_equipment_id, Action<Sprite, object> callback)
        {
            var es_info = GetEquipmentStatusInfo(user_equipment_id);
            // The path is built from the master EquipmentId of the record, not from the user
            // equipment id. The third constructor argument is null.
            return new CpBaseItemThumbnailInfo(equipment_fsm_.GetEquipmentThumbnailSmallPath(es_info.EquipmentId), callback,null);
		}

		private bool IsFinishedLoadThmbnailAll()
		{
			return true;
		}

		/// <summary>
		/// Returns this state's cached game_main_, not the owner's, so it stays null until
		/// DelayEnable or IdleState's EnterImpl_ assigns it.
		/// </summary>
		protected CpGameMain GetGameMain()
		{
			return game_main_;
		}

		/// <summary>
		/// Resolves a user equipment id through the current user's equipment container.
		/// </summary>
		protected CpEquipmentStatusInfo GetEquipmentStatusInfo(ulong user_equipment_id)
		{
			return GetGameMain().UserInfo.EquipmentContainer.GetEquipment(user_equipment_id);
		}
	};

		/// <summary>
		/// Derives from InitState to reuse its helpers but overrides EnterImpl_, so the loading
		/// steps do not repeat. The constructor runs once per state instance, so the dictionary Add
		/// calls never meet duplicate keys.
		/// </summary>
		protected class IdleState : InitState
		{
			/// <summary>
			/// Maps button GameObject names to tap handlers. A name that is not a key is ignored by
			/// callback_func, so prefab object names must match these keys exactly.
			/// </summary>
			private Dictionary<string, Action> dict_bind_function_;
			/// <summary>
			/// Long tap map. Only the ten slot buttons have entries.
			/// </summary>
			private Dictionary<string, Action> dict_bind_longtap_function_;
			/// <summary>
			/// One guard shared by two actions. It stops a second slot tap from sending Select
			/// twice, and it stops a second detail popup from opening while one is up.
			/// </summary>
			private bool is_show_details_;
			/// <summary>
			/// False from each Enter until the tutorial flag save succeeds.
			/// </summary>
			private bool is_ready_idle_;
			/// <summary>
			/// Set to the avatar tutorial key on the first looks-mode entry and not reset
			/// afterwards, so later entries test the same flag.
			/// </summary>
			private string TUTORIAL_KEY = string.Empty;
			/// <summary>
			/// OnFinishedFadeOut pops the scene while this is empty and sends Finished otherwise.
			/// </summary>
			private string target_scene_ = string.Empty;

			/// <summary>
			/// Both dictionaries are filled once here. Enter only subscribes callback_func and
			/// callback_longtap_func, which look into them.
			/// </summary>
			public IdleState()
			{
				SetupButtonCallback();
				SetupLongTapCallback();
			}

			/// <summary>
			/// Overrides InitState's entry, so none of the loading, environment setup or reload
			/// steps run here. Only the inherited helpers are reused.
			/// </summary>
			protected override void EnterImpl_()
			{
				equipment_fsm_ = Owner as CpEquipmentChangeSceneFsm;
				// Assigned here as well, because the inherited helpers and GetGameMain read this
				// state's own field.
				game_main_ = equipment_fsm_.GetGameMain();
				InitializeTitlePanel();
				// Every handler added here is removed in ExitImpl_. A delegate rebuilt from the
				// same method and target compares equal, so the -= calls remove these entries.
				equipment_fsm_.ButtonEventBinderTitle.onclick_delegater_ += new System.Action<UnityEngine.GameObject>(callback_func);
				// Title and top panel clicks share one dispatcher, which looks the button's name
				// up in dict_bind_function_.
				equipment_fsm_.ButtonEventBinderTop.onclick_delegater_ += new System.Action<UnityEngine.GameObject>(callback_func);
				equipment_fsm_.ButtonEventBinderTop.onlongtap_delegater_ += new System.Action<UnityEngine.GameObject>(callback_longtap_func);
				// Horizontal drags on the model rotate this locator through the handlers in
				// CpModelViewStateBase.
				camera_locator_ = equipment_fsm_.LocatorCameraRotation;
				// Idle listens on collision binder A. ViewModeState activates B and hides A, so
				// only one set of handlers gets input.
				modelview_event_binder_ = equipment_fsm_.ModelViewEventBinder;
				equipment_fsm_.ModelViewEventBinder.gameObject.SetActive(true);
				equipment_fsm_.ModelViewEventBinderB.gameObject.SetActive(false);
				// Must follow the assignment of modelview_event_binder_, since AttachEventHandler
				// subscribes to whatever binder that field holds at the moment.
				AttachEventHandler();
				equipment_fsm_.OnClickFooterHome += OnClickFooterHome;
				equipment_fsm_.character_status_view_script_.gameObject.SetActive(true);
				equipment_fsm_.equipment_status_view_script_.gameObject.SetActive(false);
				// Guard collision is turned off so taps reach the top panel. BackState and the
				// view mode back button turn it on again.
				equipment_fsm_.EquipmentTopScript.SetEnableGuardCollision(false);
				// The title panel opens only on the first idle of the scene.
				if (equipment_fsm_.IsIdleFirst)
				{
					equipment_fsm_.SceneTitleBinderScript.Open();
				}
				equipment_fsm_.IsIdleFirst = false;
				if (equipment_fsm_.IsLooksMode)
				{
					// Sets the looks title without playing the tap sound.
					OnClick_Looks(false);
					TUTORIAL_KEY = "TUTORIAL_AVATAR_000";
				}
				// Wraps the owner's back key action so the hardware back key acts like the title
				// back button in this state.
				TransferBackKeyAction(equipment_fsm_.BackKeyAction);
				// Both flags are reset on every entry. This also releases the guard left set by a
				// slot tap that moved on to a select state.
				is_ready_idle_ = false;
				is_show_details_ = false;
				EnterIdle();
			}

			/// <summary>
			/// The back handler is wrapped so the previous action is restored before this state
			/// reacts. One press triggers OnClick_Back once and leaves the old action in place.
			/// </summary>
			public void TransferBackKeyAction(CpBackKeyAction predecessor)
			{
				Action saved_action = predecessor.GetCurrentAction();
				predecessor.SetBackKeyAction(() =>
				{
					predecessor.SetBackKeyAction(saved_action);
					OnClick_Back();
				});
			}

			/// <summary>
			/// The tutorial popup shows only while its flag is unset. In normal mode the key is
			/// empty, so idle becomes ready at once.
			/// </summary>
			private void EnterIdle()
			{
				// Both conditions are needed: a non-empty key, which only looks mode sets, and a
				// flag that is not yet set.
				if (false == string.IsNullOrEmpty(TUTORIAL_KEY) && false == CpGameEventFlagAccessor.GetFlag(TUTORIAL_KEY))
				{
					// Returns here, so idle becomes ready only after the popup closes and the flag
					// save succeeds.
					equipment_fsm_.ShowTutorialPopup(TUTORIAL_KEY, OnCompletePopup, false, null);
					return;
				}
				// No popup is needed, so this is treated as an immediate successful save, which
				// marks idle ready.
				OnCompleteSave(true, string.Empty);
			}

			private void OnCompletePopup()
			{
				// The flag is set locally before saving, so each retry after a failure sends the
				// same value.
				CpGameEventFlagAccessor.SetFlag(TUTORIAL_KEY, true);
				equipment_fsm_.RequestEventFlgSave(OnCompleteSave);
			}

			/// <summary>
			/// A failed flag save retries every 0.125 s with no limit until it succeeds.
			/// </summary>
			private void OnCompleteSave(bool success, string result_message)
			{
				if (false == success)
				{
					equipment_fsm_.InvokeCall(Delay_CompleteSaveFailed, 0.125f);
					return;
				}
				// Success marks idle ready and clears the owner's back request flag.
				is_ready_idle_ = true;
				equipment_fsm_.is_request_back_ = false;
			}

			private void Delay_CompleteSaveFailed()
			{
				equipment_fsm_.RequestEventFlgSave(OnCompleteSave);
			}

			/// <summary>
			/// Unsubscribes every handler that EnterImpl_ added.
			/// </summary>
			protected override void ExitImpl_()
			{
				equipment_fsm_.OnClickFooterHome -= OnClickFooterHome;
				equipment_fsm_.ButtonEventBinderTop.onlongtap_delegater_ -= new System.Action<UnityEngine.GameObject>(callback_longtap_func);
				equipment_fsm_.ButtonEventBinderTop.onclick_delegater_ -= new System.Action<UnityEngine.GameObject>(callback_func);
				equipment_fsm_.ButtonEventBinderTitle.onclick_delegater_ -= new System.Action<UnityEngine.GameObject>(callback_func);
				camera_locator_ = null;
				DetachEventHandler();
				// Cleared only after DetachEventHandler, which needs the binder to remove its
				// handlers.
				modelview_event_binder_ = null;
			}

			public void OnClickFooterHome()
			{
				// Footer Home fades out and then changes to the Home scene instead of popping this
				// one.
				equipment_fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				equipment_fsm_.FadeOut(OnTransitionEffectEnd_FooterHome, false);
			}

			public void OnFinishedFadeOut()
			{
				if (string.Empty == target_scene_)
				{
					equipment_fsm_.PopScene();
				}
				else
				{
					Fsm.SendEvent((int)StateEvent.Finished);
				}
			}

			public void OnTransitionEffectEnd_FooterHome()
			{
				equipment_fsm_.ChangeScene("Home", null);
			}

			protected override void UpdateImpl_()
			{
				// Same 1/30 s step cap as InitState, applied to the model at IndexCharacter.
				var dt = Time.deltaTime;
				if (0.033333335f < dt)
				{
					dt = 0.033333335f;
				}
				equipment_fsm_.UpadateWeaponMotion(dt, CpCharacterModelContainer.Instance.ListContainer[equipment_fsm_.IndexCharacter] as CpCharacterModelBuilder);
				if (false == is_ready_idle_)
				{
					return;
				}
			}

			private void SetupButtonCallback()
			{
				if (null == dict_bind_function_)
				{ dict_bind_function_ = new Dictionary<string, Action>(); }

				// Keys are prefab object names. The back button name is the same one the select
				// state's map uses.
				dict_bind_function_.Add("com_scene_title_btn_back",		this.OnClick_Back);
				dict_bind_function_.Add("equ5011_btn_weapon1",			this.OnClick_MainWepon);
				dict_bind_function_.Add("equ5011_btn_weapon2",			this.OnClick_SubWepon1);
				dict_bind_function_.Add("equ5011_btn_weapon3",			this.OnClick_SubWepon2);
				dict_bind_function_.Add("equ5011_btn_weapon4",			this.OnClick_SubWepon3);
				dict_bind_function_.Add("equ5011_btn_weapon5",			this.OnClick_SubWepon4);
				dict_bind_function_.Add("equ5011_btn_protector1",		this.OnClick_EquipHead);
				dict_bind_function_.Add("equ5011_btn_protector2",		this.OnClick_EquipArmor);
				dict_bind_function_.Add("equ5011_btn_protector3",		this.OnClick_EquipGauntlet);
				dict_bind_function_.Add("equ5011_btn_protector4",		this.OnClick_EquipBoots);
				dict_bind_function_.Add("equ5011_btn_protector5",		this.OnClick_EquipShield);
				dict_bind_function_.Add("equ5011_btn_ability_view",		this.OnClick_SwitchThumbnail);
				dict_bind_function_.Add("equ5011_btn_attribute",		this.OnClick_ShowAttrView);
				// The full-screen popup button closes the attribute view with the cancel sound.
				dict_bind_function_.Add("com_pop_full_btn",				this.OnClick_HideAttrView);
				dict_bind_function_.Add("equ5011_btn_recommend",		this.OnClick_Recommanded);
				dict_bind_function_.Add("equ5011_btn_eq2",				this.OnClick_Looks);
				dict_bind_function_.Add("help_btn",						this.OnClick_Help);
				dict_bind_function_.Add("eq_btn_change",				this.OnClick_Menu);
			}

			private void callback_func(UnityEngine.GameObject target_object)
			{
				// Names without an entry are ignored.
				if (dict_bind_function_.ContainsKey(target_object.name))
				{
					dict_bind_function_[target_object.name]();
				}
			}

			private void OnClick_ViewMode()
			{
				equipment_fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				// ViewMode moves to ViewModeState. Only a tap on the model view, through
				// OnTappedViewArea, reaches this handler.
				Fsm.SendEvent((int)StateEvent.ViewMode);
			}

			private void OnClick_Recommanded()
			{
				equipment_fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				// Recommended moves to RecommendedState, which asks for confirmation unless the
				// tutorial is running.
				Fsm.SendEvent((int)StateEvent.Recommended);
			}

			/// <summary>
			/// Blocks a second tap from starting another transition. is_show_details_ is cleared
			/// again on the next Enter.
			/// </summary>
			private void OnClick_EquipmentSelect(SelectPoint point)
			{
				if (is_show_details_) { return; }
				is_show_details_ = true;
				equipment_fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				// ChoosePoint is written before the event, because SelectState reads it on entry
				// to pick the slot, the title and the filter.
				equipment_fsm_.ChoosePoint = point;
				Fsm.SendEvent((int)StateEvent.Select);
			}

			private void OnClick_LooksSelect(SelectPoint point)
			{
				// The looks path neither checks nor sets is_show_details_; only the gear path has
				// that guard.
				equipment_fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				equipment_fsm_.ChoosePoint = point;
				Fsm.SendEvent((int)StateEvent.SelectLooks);
			}

			private void OnClick_MainWepon()
			{
				// Looks mode maps the main weapon button to LooksWeapon. The head, armor,
				// gauntlet, boots and shield buttons follow the same split.
				if (equipment_fsm_.IsLooksMode)
				{
					OnClick_LooksSelect(SelectPoint.LooksWeapon);
				}
				else
				{
					OnClick_EquipmentSelect(SelectPoint.Weapon);
				}
			}

			/// <summary>
			/// Sub weapon slot n opens only when at least n sub weapon slots are unlocked.
			/// </summary>
			private void OnClick_SubWepon1()
			{
				// Example: with SubWeaponEquipableCount 2, taps on sub slots 1 and 2 open the
				// list, and taps on 3 and 4 return with no sound.
				if (1 > game_main_.UserInfo.SubWeaponEquipableCount) { return; }
				OnClick_EquipmentSelect(SelectPoint.SubWeapon1);
			}

			private void OnClick_SubWepon2()
			{
				if (2 > game_main_.UserInfo.SubWeaponEquipableCount) { return; }
				OnClick_EquipmentSelect(SelectPoint.SubWeapon2);
			}

			private void OnClick_SubWepon3()
			{
				if (3 > game_main_.UserInfo.SubWeaponEquipableCount) { return; }
				OnClick_EquipmentSelect(SelectPoint.SubWeapon3);
			}

			private void OnClick_SubWepon4()
			{
				if (4 > game_main_.UserInfo.SubWeaponEquipableCount) { return; }
				OnClick_EquipmentSelect(SelectPoint.SubWeapon4);
			}

			private void OnClick_EquipHead()
			{
				if (equipment_fsm_.IsLooksMode)
				{
					OnClick_LooksSelect(SelectPoint.LooksHead);
				}
				else
				{
					OnClick_EquipmentSelect(SelectPoint.EquipHead);
				}
			}

			private void OnClick_EquipArmor()
			{
				if (equipment_fsm_.IsLooksMode)
				{
					OnClick_LooksSelect(SelectPoint.LooksArmor);
				}
				else
				{
					OnClick_EquipmentSelect(SelectPoint.EquipArmor);
				}
			}

			private void OnClick_EquipGauntlet()
			{
				if (equipment_fsm_.IsLooksMode)
				{
					OnClick_LooksSelect(SelectPoint.LooksGauntlet);
				}
				else
				{
					OnClick_EquipmentSelect(SelectPoint.EquipGauntlet);
				}
			}

			private void OnClick_EquipBoots()
			{
				if (equipment_fsm_.IsLooksMode)
				{
					OnClick_LooksSelect(SelectPoint.LooksBoots);
				}
				else
				{
					OnClick_EquipmentSelect(SelectPoint.EquipBoots);
				}
			}

			/// <summary>
			/// The left hand slot needs a main weapon. Without one, only the NG sound plays.
			/// </summary>
			private void OnClick_EquipShield()
			{
				if (equipment_fsm_.IsLooksMode)
				{
					// The looks left hand checks the looks main weapon, while gear mode checks the
					// equipped main weapon.
					if (0 == equipment_fsm_.GetGameMain().UserInfo.CurrentCharacter.EquipmentLooksInfo.MainWeaponId)
					{
						equipment_fsm_.PlaySE(CpSoundEnum.kNgSoundId);
						return;
					}
					OnClick_LooksSelect(SelectPoint.LooksExtraWeapon);
				}
				else
				{
					if (0 == equipment_fsm_.GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.MainWeaponId)
					{
						equipment_fsm_.PlaySE(CpSoundEnum.kNgSoundId);
						return;
					}
					OnClick_EquipmentSelect(SelectPoint.ExtraWeapon);
				}
			}

			private void SetupLongTapCallback()
			{
				if (null == dict_bind_longtap_function_)
				{ dict_bind_longtap_function_ = new Dictionary<string, Action>(); }

				// Long taps open the detail popup for the item now in the slot instead of opening
				// the gear list.
				dict_bind_longtap_function_.Add("equ5011_btn_weapon1",		this.OnLongTap_MainWepon);
				dict_bind_longtap_function_.Add("equ5011_btn_weapon2",		this.OnLongTap_SubWepon1);
				dict_bind_longtap_function_.Add("equ5011_btn_weapon3",		this.OnLongTap_SubWepon2);
				dict_bind_longtap_function_.Add("equ5011_btn_weapon4",		this.OnLongTap_SubWepon3);
				dict_bind_longtap_function_.Add("equ5011_btn_weapon5",		this.OnLongTap_SubWepon4);
				dict_bind_longtap_function_.Add("equ5011_btn_protector1",	this.OnLongTap_EquipHead);
				dict_bind_longtap_function_.Add("equ5011_btn_protector2",	this.OnLongTap_EquipArmor);
				dict_bind_longtap_function_.Add("equ5011_btn_protector3",	this.OnLongTap_EquipGauntlet);
				dict_bind_longtap_function_.Add("equ5011_btn_protector4",	this.OnLongTap_EquipBoots);
				dict_bind_longtap_function_.Add("equ5011_btn_protector5",	this.OnLongTap_EquipShiled);
			}

			private void callback_longtap_func(UnityEngine.GameObject target_object)
			{
				// Same name lookup as callback_func. Names without an entry are ignored.
				if (dict_bind_longtap_function_.ContainsKey(target_object.name))
				{
					dict_bind_longtap_function_[target_object.name]();
				}
			}

			private void ClosedDetailUI()
			{
				// Called when the detail popup closes. It reopens both the long tap path and the
				// slot tap path that share this guard.
				is_show_details_ = false;
			}

			/// <summary>
			/// An empty slot (id 0) opens nothing. ClosedDetailUI clears the guard when the popup
			/// closes.
			/// </summary>
			private void ShowEquipmentDetail(ulong user_equipment_id)
			{
				if (is_show_details_) { return; }
				if (0 != user_equipment_id)
				{
					var esi = GetGameMain().UserInfo.EquipmentContainer.GetEquipment(user_equipment_id);
					is_show_details_ = true;
					if (equipment_fsm_.IsLooksMode)
					{
						// The back scene name handed to the detail popup differs between looks
						// mode and gear mode.
						equipment_fsm_.ShowEquipmentDetail(esi, this.ClosedDetailUI, false, true, "CharacterSet#Avatar");
					}
					else
					{
						equipment_fsm_.ShowEquipmentDetail(esi, this.ClosedDetailUI, false, true, "CharacterSet#EquipmentChange");
					}
				}
			}

			private void OnLongTap_MainWepon()
			{
				if (equipment_fsm_.IsLooksMode)
				{
					ShowEquipmentDetail(GetGameMain().UserInfo.CurrentCharacter.EquipmentLooksInfo.MainWeaponId);
				}
				else
				{
					ShowEquipmentDetail(GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.MainWeaponId);
				}
			}

			private void OnLongTap_SubWepon1()
			{
				// Sub weapon long taps read EquipmentInfo even in looks mode, matching what Redraw
				// shows on those slots.
				ShowEquipmentDetail(GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.SubWeapon1Id);
			}

			private void OnLongTap_SubWepon2()
			{
				ShowEquipmentDetail(GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.SubWeapon2Id);
			}

			private void OnLongTap_SubWepon3()
			{
				ShowEquipmentDetail(GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.SubWeapon3Id);
			}

			private void OnLongTap_SubWepon4()
			{
				ShowEquipmentDetail(GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.SubWeapon4Id);
			}

			private void OnLongTap_EquipHead()
			{
				if (equipment_fsm_.IsLooksMode)
				{
					ShowEquipmentDetail(GetGameMain().UserInfo.CurrentCharacter.EquipmentLooksInfo.HeadId);
				}
				else
				{
					ShowEquipmentDetail(GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.HeadId);
				}
			}

			private void OnLongTap_EquipArmor()
			{
				if (equipment_fsm_.IsLooksMode)
				{
					ShowEquipmentDetail(GetGameMain().UserInfo.CurrentCharacter.EquipmentLooksInfo.ArmorId);
				}
				else
				{
					ShowEquipmentDetail(GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.ArmorId);
				}
			}

			private void OnLongTap_EquipGauntlet()
			{
				if (equipment_fsm_.IsLooksMode)
				{
					ShowEquipmentDetail(GetGameMain().UserInfo.CurrentCharacter.EquipmentLooksInfo.GauntletId);
				}
				else
				{
					ShowEquipmentDetail(GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.GauntletId);
				}
			}

			private void OnLongTap_EquipBoots()
			{
				if (equipment_fsm_.IsLooksMode)
				{
					ShowEquipmentDetail(GetGameMain().UserInfo.CurrentCharacter.EquipmentLooksInfo.BootsId);
				}
				else
				{
					ShowEquipmentDetail(GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.BootsId);
				}
			}

			private void OnLongTap_EquipShiled()
			{
				if (equipment_fsm_.IsLooksMode)
				{
					ShowEquipmentDetail(GetGameMain().UserInfo.CurrentCharacter.EquipmentLooksInfo.ShieldId);
				}
				else
				{
					ShowEquipmentDetail(GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.ShieldId);
				}
			}

			private void OnClick_Looks()
			{
				// The button entry plays the tap sound. EnterImpl_ calls the bool overload with
				// false instead.
				OnClick_Looks(true);
			}

			/// <summary>
			/// The is_play_se_ parameter lets Enter update the title without playing the tap sound.
			/// </summary>
			private void OnClick_Looks(bool is_play_se_)
			{
				if (is_play_se_)
				{
					equipment_fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				}
				// Only the title changes here. IsLooksMode itself is not toggled.
				var text_key = equipment_fsm_.IsLooksMode ? TextTablePeer.KEY.GAME_40053 : TextTablePeer.KEY.GAME_40052;
				equipment_fsm_.ChangeTitlePanel(TextTablePeer.GetText(text_key));
			}

			private void OnClick_SwitchThumbnail()
			{
				// Only the tap sound plays.
				equipment_fsm_.PlaySE(CpSoundEnum.kTapSoundId);
			}

			private void OnClick_ShowAttrView()
			{
				equipment_fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				// The attribute view is a plain GameObject toggle. com_pop_full_btn hides it
				// again.
				equipment_fsm_.AttributeView.SetActive(true);
			}

			private void OnClick_HideAttrView()
			{
				equipment_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				equipment_fsm_.AttributeView.SetActive(false);
			}

			private void OnClick_Help()
			{
				if (equipment_fsm_.IsLooksMode)
				{
					// The help topic follows the mode. The close callback does nothing.
					equipment_fsm_.ShowHelpDetail(HelpTablePeer.KEY.WHAT_IS_AVATAR_EQUIPMENT_57, () => { });
				}
				else
				{
					equipment_fsm_.ShowHelpDetail(HelpTablePeer.KEY.WHAT_IS_EQUIPMENT_47, () => { });
				}
			}

			private void OnClick_Menu()
			{
				equipment_fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				var param = new CharacterSetMenuSceneFsm.CharacterSetMenuSceneParam();
				// The pushed menu scene starts in its equipment menu state.
				param.NextState = CharacterSetMenuSceneFsm.NEXT_STATE.EquipMenu;
				equipment_fsm_.PushScene("CharacterSetMenu", param);
			}

			private void OnClick_Back()
			{
				// Back goes to BackState, which fades out and pops this scene.
				Fsm.SendEvent((int)StateEvent.Back);
			}

			protected override bool HitInDraggableArea(Vector3 vec)
			{
				// Every point counts as draggable in idle.
				return true;
			}

			/// <summary>
			/// Idle needs 2 mm of movement before a drag counts, compared with 1 mm in the base
			/// class, so taps on the model open view mode more reliably.
			/// </summary>
			protected override float GetDistanceToDetermineDragging()
			{
				return 2.0f;
			}

			protected override void OnTappedViewArea()
			{
				// A tap on the model view without a drag opens view mode.
				OnClick_ViewMode();
			}
		}
	}

	public partial class CpEquipmentChangeSceneFsm : CpSceneBaseWith3DModel
	{
		/// <summary>
		/// During the tutorial the confirm popup is skipped and any tutorial mask is popped first.
		/// Otherwise the change waits for the user's choice in the popup.
		/// </summary>
		protected class RecommendedState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			protected CpEquipmentChangeSceneFsm equipment_fsm_;
			protected CpGameMain game_main_;

			public override void Enter()
			{
				equipment_fsm_ = Owner as CpEquipmentChangeSceneFsm;
				game_main_ = equipment_fsm_.GetGameMain();

				if(false == equipment_fsm_.GetGameMain().UserInfo.IsFinishedTutorial)
				{
					var tuto_mask = GameObject.FindObjectOfType<CpTutorialMaskFsm>();
					if(null != tuto_mask)
					{
						// Pops only when a mask scene object is found. The routine below runs in
						// either case.
						equipment_fsm_.PopScene();
					}
					TutorialStepCall();
				}
				else
				{
					// Non-tutorial users see the shared two-button popup. Its fixed title, message
					// and button labels are set here.
					equipment_fsm_.common_popup_.SetUp("装備変更確認", "現在の装備が外れる場合があります。\n装備変更を続けますか？", "変更", "キャンセル", false);
					// Added only in this branch. Exit removes them under the same tutorial check.
					equipment_fsm_.common_popup_.OnClickOkEvent += this.OnClick_Ok;
					equipment_fsm_.common_popup_.OnClickCancelEvent += this.OnClick_Cancel;
					equipment_fsm_.common_popup_.Open();
				}
				// The back key cancels in both branches.
				equipment_fsm_.SetOnPressBackKeyCallback(OnClick_Cancel,false);
			}

		/// <summary>
		/// The popup handlers are removed only on the path where Enter subscribed them.
		/// </summary>
		public override void Exit()
        {
            // The back key callback is cleared first on every exit.
            equipment_fsm_.SetOnPressBackKeyCallback(null, false);
            // The tutorial check is repeated here. It matches Enter's branch as long as
            // IsFinishedTutorial has not changed while the state was active.
            if (equipment_fsm_.GetGameMain().UserInfo.IsFinishedTutorial)
			{
				equipment_fsm_.common_popup_.OnClickOkEvent -= this.OnClick_Ok;
				equipment_fsm_.common_popup_.OnClickCancelEvent -= this.OnClick_Cancel;
			}
        }

		protected void OnClick_Ok() //変更
            {
                // Clearing the back key first stops a back press during the close animation from
                // also cancelling.
                equipment_fsm_.SetOnPressBackKeyCallback(null, false);

                equipment_fsm_.PlaySE(CpSoundEnum.kOkSoundId);

                // Auto-equip starts only after the popup has finished closing.
                equipment_fsm_.common_popup_.Close(() =>
                {
                    RecommendedRoutine();
                });
            }

		protected void OnClick_Cancel()
            {
                equipment_fsm_.SetOnPressBackKeyCallback(null, false);

                equipment_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

                equipment_fsm_.common_popup_.Close(() =>
                {
                    // Back returns to IdleState with the gear unchanged.
                    Fsm.SendEvent((int)StateEvent.Back);
                });
            }

		/// <summary>
		/// Filters with is_recommended set, so the extra weapon slot accepts any weapon or
		/// protector.
		/// </summary>
		protected void ListupEquipableInfo(List<int> list_equipable, List<int> list_equip_kind, CpAvatarInfo avatar_info, int equip_count)
		{
			// Clears and refills list_equipable with container indexes that pass the filter for
			// the current ChoosePoint, always with is_recommended set to true.
			list_equipable.Clear();
			for (int i = 0; i < equip_count; i++)
			{
				if (equipment_fsm_.IsTargetEquipmentKind(list_equip_kind, i, avatar_info.Tribe, avatar_info.Gender,true))
				{
					list_equipable.Add(i);
				}
			}

			var work = new List<int>();

			foreach (var eq_idx in work)
			{
				var weapon = list_equipable.Where(i =>
				{
					var esi = equipment_fsm_.GetGameMain().UserInfo.EquipmentContainer.List[i];
	    			return (esi.EquipmentId == eq_idx);
				}).Distinct();
			}
		}

		private void TutorialStepCall()
		{
			// The tutorial path runs the same routine with no confirmation.
			RecommendedRoutine();
		}

        /// <summary>
        /// Picks the best gear by estimate value. First it finds the best left hand item per weapon
        /// position. Then it ranks weapons: slot 0 is the main weapon by total with its left hand,
        /// slots 1..4 are subs by their own value. Each armor slot takes its single best item.
        /// Finally the chosen items are equipped.
        /// </summary>
        private void RecommendedRoutine()
		{
			// Marks the scene as not destroyable, so ForceSyncState will send the new gear to the
			// server.
			equipment_fsm_.DontDestroy();
			int idx = equipment_fsm_.IndexCharacter;
			CpCharaSaveFormat chara_info = game_main_.UserInfo.CurrentCharacter;
			CpAvatarInfo avatar_info = game_main_.UserInfo.CurrentCharacter.AvatarInfo;
			int equip_count = game_main_.UserInfo.EquipmentContainer.List.Count;
			List<int> list_equipable = new List<int>(equip_count);
			// The owner's shared kind list, handed to IsTargetEquipmentKind in the weapon and
			// armor passes below.
			List<int> list_equip_kind = equipment_fsm_.ListEquipKind;
			List<int> work = new List<int>();
			// With is_recommended, the ExtraWeapon point accepts every weapon or protector that
			// passes the other checks. This pass therefore collects candidates of all positions,
			// and SetLeftArmInfo later reads only the key it picks for each weapon.
			equipment_fsm_.ChoosePoint = SelectPoint.ExtraWeapon;
			ListupEquipableInfo(list_equipable, work, avatar_info, equip_count);

			Dictionary<int, EstimateInfo> dict_left_weapon_id_sp = new Dictionary<int, EstimateInfo>();
			foreach (var item in list_equipable)
			{
				var es_info = game_main_.UserInfo.EquipmentContainer.List[item];
				// The estimate is computed from the same container entry as es_info.
				UInt32 info_estimate = CpEquipmentBuilder.Instance.CalcEquipmentEstimationValue(game_main_.UserInfo.EquipmentContainer.List[item]);
				// Keyed by EquipmentPosition and keeping the highest estimate per position.
				// Example: two shields worth 40 and 55 leave only the 55 one.
				if(dict_left_weapon_id_sp.ContainsKey(es_info.EquipmentData.EquipmentPosition))
				{
					if (dict_left_weapon_id_sp[es_info.EquipmentData.EquipmentPosition].Estimate < info_estimate)
	                {
	                    // A strict comparison keeps the first item seen when two estimates are
	                    // equal.
	                    dict_left_weapon_id_sp[es_info.EquipmentData.EquipmentPosition] = new EstimateInfo(es_info.UserEquipmentId, info_estimate);
	                }
				}
				else
				{
					dict_left_weapon_id_sp.Add(es_info.EquipmentData.EquipmentPosition, new EstimateInfo(es_info.UserEquipmentId, info_estimate));
				}
			}

			// The Weapon point excludes the two shield positions and the grip position, so this
			// pass yields main and sub weapon candidates only.
			equipment_fsm_.ChoosePoint = SelectPoint.Weapon;
			ListupEquipableInfo(list_equipable, list_equip_kind, avatar_info, equip_count);
			
			// Five ranking slots: index 0 is the main weapon and indexes 1..4 feed sub weapons
			// 1..4.
			int weapon_info_count = 5;
			// Each entry starts cleared, with every estimate at 0.
			List<WeaponRecommendedInfo> list_weapon_work = new List<WeaponRecommendedInfo>();
			for (int i = 0; i < weapon_info_count; i++)
			{
				list_weapon_work.Add(new WeaponRecommendedInfo());
			}

			// A weapon is mythic only if its rarity id is 7.
			Predicate<WeaponRecommendedInfo> predict_mythic = (x) => x.Mythic == true;

			foreach (var item in list_equipable)
			{
				var es_info = game_main_.UserInfo.EquipmentContainer.List[item];
				// wr holds the weapon's own estimate plus its best left hand partner from the
				// dictionary.
				WeaponRecommendedInfo wr = new WeaponRecommendedInfo(es_info);
				WeaponRecommendedInfo pre_wr_work = new WeaponRecommendedInfo();
				wr.SetLeftArmInfo(dict_left_weapon_id_sp);
				// When a weapon beats the current main on total, the old main moves into wr and is
				// ranked for the sub slots below. If both are mythic, the displaced one is dropped
				// so two mythic weapons are never kept.
				if (list_weapon_work[0].TotalEstima < wr.TotalEstima)
				{
                    // Example: slot 0 holds a total of 100 and wr has a total of 120. After the
                    // three copies, slot 0 holds the 120 weapon and wr holds the old 100 one,
                    // which the loop below may place among the subs.
                    pre_wr_work.Copy(list_weapon_work[0]);
                    list_weapon_work[0].Copy(wr);
                    wr.Copy(pre_wr_work);
                    if (list_weapon_work[0].Mythic && wr.Mythic)
                    {
                        wr.Clear();
                    }
				}

				// Only one mythic weapon may stay in the ranking. A higher new one replaces the
				// held one, which is removed and its slot refilled with an empty entry. Otherwise
				// the new one is cleared.
				pre_wr_work = list_weapon_work.Find(predict_mythic);
				// Find returns the first mythic entry in list order, or null when the ranking
				// holds none.
				if (wr.Mythic && pre_wr_work != null)
				{
					if (wr.Estima > pre_wr_work.Estima)
					{
						// Remove then Add keeps the list at five entries. Entries after the
						// removed one move up one index, and a cleared entry is appended at the
						// end.
						list_weapon_work.Remove(pre_wr_work);
						list_weapon_work.Add(new WeaponRecommendedInfo());
					}
					else
					{
						wr.Clear();
					}
				}

				// Inserts wr into sub ranks 1..4 in descending order of Estima, shifting lower
				// entries down. The entry at index 4 falls off. A cleared wr (Estima 0) never
				// enters.
				for (int i = 1; i < weapon_info_count; i++)
				{
					// Example: sub estimates 90, 70, 50, 0 and a wr of 60. The first smaller entry
					// is at index 3, so the list becomes 90, 70, 60, 50.
					if ( list_weapon_work[i].Estima < wr.Estima)
					{
						for(int j = weapon_info_count - 1; j > i;j--)
						{
							// Shifts from the bottom up, so no entry is overwritten before it has
							// been copied down.
							list_weapon_work[j].Copy(list_weapon_work[j - 1]);
						}
						list_weapon_work[i].Copy(wr);
						break;
					}
				}
			}

			// Every pass refills the same list_equipable, which ListupEquipableInfo clears first.
			equipment_fsm_.ChoosePoint = SelectPoint.EquipHead;
			ListupEquipableInfo(list_equipable, list_equip_kind, avatar_info, equip_count);
			ulong head_user_equipment_id = 0;
			UInt32 head_estimate = 0;
			foreach (var item in list_equipable)
			{
				var es_info = game_main_.UserInfo.EquipmentContainer.List[item];
				UInt32 info_estimate = CpEquipmentBuilder.Instance.CalcEquipmentEstimationValue(es_info);
				// The comparison is strict, so an item with estimate 0 is never chosen and the
				// slot stays 0. On a tie the earlier item wins.
				if(head_estimate < info_estimate)
                {
                    head_user_equipment_id = es_info.UserEquipmentId;
					head_estimate = info_estimate;
                }
			}
			
			equipment_fsm_.ChoosePoint = SelectPoint.EquipArmor;
			ListupEquipableInfo(list_equipable, list_equip_kind, avatar_info, equip_count);
			ulong armor_user_equipment_id = 0;
			UInt32 armor_estimate = 0;
			foreach (var item in list_equipable)
			{
				var es_info = game_main_.UserInfo.EquipmentContainer.List[item];
				UInt32 info_estimate = CpEquipmentBuilder.Instance.CalcEquipmentEstimationValue(es_info);
				if(armor_estimate < info_estimate)
                {
                    armor_user_equipment_id = es_info.UserEquipmentId;
					armor_estimate = info_estimate;
                }
			}
			
			equipment_fsm_.ChoosePoint = SelectPoint.EquipGauntlet;
			ListupEquipableInfo(list_equipable, list_equip_kind, avatar_info, equip_count);
			ulong gauntlet_user_equipment_id = 0;
			UInt32 gauntlet_estimate = 0;
			foreach (var item in list_equipable)
			{
				var es_info = game_main_.UserInfo.EquipmentContainer.List[item];
				UInt32 info_estimate = CpEquipmentBuilder.Instance.CalcEquipmentEstimationValue(es_info);
				if(gauntlet_estimate < info_estimate)
                {
                    gauntlet_user_equipment_id = es_info.UserEquipmentId;
					gauntlet_estimate = info_estimate;
                }
			}
			
			equipment_fsm_.ChoosePoint = SelectPoint.EquipBoots;
			ListupEquipableInfo(list_equipable, list_equip_kind, avatar_info, equip_count);
			ulong boots_user_equipment_id = 0;
			UInt32 boots_estimate = 0;
			foreach (var item in list_equipable)
			{
				var es_info = game_main_.UserInfo.EquipmentContainer.List[item];
				UInt32 info_estimate = CpEquipmentBuilder.Instance.CalcEquipmentEstimationValue(es_info);
				if(boots_estimate < info_estimate)
                {
                    boots_user_equipment_id = es_info.UserEquipmentId;
					boots_estimate = info_estimate;
                }
			}

			// Chosen items are removed from auxiliary equipment first, so no item sits in an
			// auxiliary slot and a main slot at once.
			equipment_fsm_.GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.RemoveAuxiliaryEquipment(list_weapon_work[0].UserEquipmentId);
			equipment_fsm_.GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.RemoveAuxiliaryEquipment(list_weapon_work[1].UserEquipmentId);
			equipment_fsm_.GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.RemoveAuxiliaryEquipment(list_weapon_work[2].UserEquipmentId);
			equipment_fsm_.GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.RemoveAuxiliaryEquipment(list_weapon_work[3].UserEquipmentId);
			equipment_fsm_.GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.RemoveAuxiliaryEquipment(list_weapon_work[4].UserEquipmentId);
			// Only the main weapon's left hand partner is equipped. The partners recorded with
			// ranks 1 to 4 are not used.
			equipment_fsm_.GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.RemoveAuxiliaryEquipment(list_weapon_work[0].LeftUserEquipmentId);
			equipment_fsm_.GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.RemoveAuxiliaryEquipment(head_user_equipment_id);
			equipment_fsm_.GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.RemoveAuxiliaryEquipment(armor_user_equipment_id);
			equipment_fsm_.GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.RemoveAuxiliaryEquipment(gauntlet_user_equipment_id);
			equipment_fsm_.GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.RemoveAuxiliaryEquipment(boots_user_equipment_id);
			
			// Real change (last argument false) of the main weapon to rank 0. The current id is
			// passed in, and the lambda writes the new id into the character.
			CpEquipmentBuilder.Instance.ChangeEquipment(idx,
				list_weapon_work[0].UserEquipmentId,
				chara_info.EquipmentInfo.MainWeaponId,
				(user_equipment_id) => { chara_info.EquipmentInfo.MainWeaponId = user_equipment_id; },
				CpCharacterModelContainer.Instance.EquipChangeContainer,
				false);

			// The nested checks equip sub weapon n only when at least n sub slots are unlocked.
			if(1 <= game_main_.UserInfo.SubWeaponEquipableCount)
			{
				CpEquipmentBuilder.Instance.ChangeEquipment(idx,
					list_weapon_work[1].UserEquipmentId,
					chara_info.EquipmentInfo.SubWeapon1Id,
					(user_equipment_id) => { chara_info.EquipmentInfo.SubWeapon1Id = user_equipment_id; },
					CpCharacterModelContainer.Instance.EquipChangeContainer,
					false);
				// Each deeper slot also requires the smaller counts checked by the enclosing
				// blocks.
				if(2 <= game_main_.UserInfo.SubWeaponEquipableCount)
				{
					CpEquipmentBuilder.Instance.ChangeEquipment(idx,
						list_weapon_work[2].UserEquipmentId,
						chara_info.EquipmentInfo.SubWeapon2Id,
						(user_equipment_id) => { chara_info.EquipmentInfo.SubWeapon2Id = user_equipment_id; },
						CpCharacterModelContainer.Instance.EquipChangeContainer,
						false);
					if(3 <= game_main_.UserInfo.SubWeaponEquipableCount)
					{
						CpEquipmentBuilder.Instance.ChangeEquipment(idx,
							list_weapon_work[3].UserEquipmentId,
							chara_info.EquipmentInfo.SubWeapon3Id,
							(user_equipment_id) => { chara_info.EquipmentInfo.SubWeapon3Id = user_equipment_id; },
							CpCharacterModelContainer.Instance.EquipChangeContainer,
							false);
						if(4 <= game_main_.UserInfo.SubWeaponEquipableCount)
						{
							CpEquipmentBuilder.Instance.ChangeEquipment(idx,
								list_weapon_work[4].UserEquipmentId,
								chara_info.EquipmentInfo.SubWeapon4Id,
								(user_equipment_id) => { chara_info.EquipmentInfo.SubWeapon4Id = user_equipment_id; },
								CpCharacterModelContainer.Instance.EquipChangeContainer,
								false);
						}
					}
				}
			}

			// The left hand is applied after the main weapon it was chosen for.
			CpEquipmentBuilder.Instance.ChangeEquipment(idx,
				list_weapon_work[0].LeftUserEquipmentId,
				chara_info.EquipmentInfo.ShieldId,
				(user_equipment_id) => { chara_info.EquipmentInfo.ShieldId = user_equipment_id; },
				CpCharacterModelContainer.Instance.EquipChangeContainer,
				false);

			CpEquipmentBuilder.Instance.ChangeEquipment(idx,
				head_user_equipment_id,
				chara_info.EquipmentInfo.HeadId,
				(user_equipment_id) => { chara_info.EquipmentInfo.HeadId = user_equipment_id; },
				CpCharacterModelContainer.Instance.EquipChangeContainer,
				false);
			CpEquipmentBuilder.Instance.ChangeEquipment(idx,
				armor_user_equipment_id,
				chara_info.EquipmentInfo.ArmorId,
				(user_equipment_id) => { chara_info.EquipmentInfo.ArmorId = user_equipment_id; },
				CpCharacterModelContainer.Instance.EquipChangeContainer,
				false);
			CpEquipmentBuilder.Instance.ChangeEquipment(idx,
				gauntlet_user_equipment_id,
				chara_info.EquipmentInfo.GauntletId,
				(user_equipment_id) => { chara_info.EquipmentInfo.GauntletId = user_equipment_id; },
				CpCharacterModelContainer.Instance.EquipChangeContainer,
				false);
			CpEquipmentBuilder.Instance.ChangeEquipment(idx,
				boots_user_equipment_id,
				chara_info.EquipmentInfo.BootsId,
				(user_equipment_id) => { chara_info.EquipmentInfo.BootsId = user_equipment_id; },
				CpCharacterModelContainer.Instance.EquipChangeContainer,
				false);
			
			// None makes IsNeedReload true for every slot when InitState rebuilds the screen.
			equipment_fsm_.ChoosePoint = SelectPoint.None;

			// Finished takes RecommendedState to InitState, which reloads the model and redraws
			// every slot.
			Fsm.SendEvent((int)StateEvent.Finished);
		}

		/// <summary>
		/// One ranked weapon with its best left hand partner. TotalEstima is the uint sum of the
		/// two estimates.
		/// </summary>
		private class WeaponRecommendedInfo
		{
			/// <summary>
			/// 0 marks an empty ranking entry.
			/// </summary>
			public UInt64 UserEquipmentId{get; private set;}
			public UInt32 Estima{get; private set;}
			public Boolean Mythic {get; private set;}

			public WeaponRecommendedInfo()
			{
				Clear();
			}

			/// <summary>
			/// Runs the parameterless constructor first, so the left hand fields start at 0.
			/// </summary>
			public WeaponRecommendedInfo(CpEquipmentStatusInfo eq) : this()
			{
				UserEquipmentId = eq.UserEquipmentId;
				Estima = CpEquipmentBuilder.Instance.CalcEquipmentEstimationValue(eq);
				// Mythic is true only for rarity MW.
				Mythic = (eq.RarityId == (int)EnumDefine.RARITY.MW ? true : false);
			}

			public UInt64 LeftUserEquipmentId{get; private set;}
			public UInt32 LeftEstima{get; private set;}
			public UInt32 TotalEstima{
				get{
					return Estima + LeftEstima;
				}
			}

			/// <summary>
			/// Clear sets Estima to 0, so a cleared entry loses every strict comparison in the
			/// ranking.
			/// </summary>
			public void Clear()
			{
				UserEquipmentId = 0;
				Estima = 0;
				Mythic = false;
				LeftUserEquipmentId = 0;
				LeftEstima = 0;
			}

			/// <summary>
			/// Picks the shield or grip position from the weapon. Grip is checked last, so it wins
			/// if both are true. Position 0 is used otherwise, and a partner is attached only if
			/// the dictionary has that key.
			/// </summary>
			public void SetLeftArmInfo(Dictionary<int, EstimateInfo> left_dict)
			{
				// Stays 0 when the weapon takes neither shield nor grip. The dictionary may still
				// hold a key 0 from the pass over all positions.
				int arm = 0;
				if(CpEquipmentBuilder.Instance.IsEquipableShield(UserEquipmentId, true))
				{
					arm = (int)(EnumDefine.WEAPON_POSITION.KNIGHT_SHIELD_5);
				}
				if(CpEquipmentBuilder.Instance.IsEquipableGrip(UserEquipmentId))
				{
					arm = (int)(EnumDefine.WEAPON_POSITION.KNIGHT_GRIP_8);
				}

				// When no candidate has that position, the left hand id and estimate stay 0.
				if(left_dict.ContainsKey(arm))
				{
					var ei = left_dict[arm];
					LeftUserEquipmentId = ei.UserEquipmentId;
					LeftEstima = ei.Estimate;
				}
			}

			/// <summary>
			/// Copies values into this object rather than replacing references, so the five list
			/// entries stay the same objects while their contents move.
			/// </summary>
			public void Copy(WeaponRecommendedInfo wr)
			{
				UserEquipmentId = wr.UserEquipmentId;
				Estima = wr.Estima;
				Mythic = wr.Mythic;
				LeftUserEquipmentId = wr.LeftUserEquipmentId;
				LeftEstima = wr.LeftEstima;
			}
		}
		
		/// <summary>
		/// Immutable pair of a user equipment id and its estimate, stored per left hand position.
		/// </summary>
		private class EstimateInfo
		{
			private ulong user_equipment_id_;
			public ulong UserEquipmentId { get { return user_equipment_id_; } }
			private uint estimate_;
			public uint Estimate { get { return estimate_; } }

			/// <summary>
			/// Private, so every instance is built with both values.
			/// </summary>
			private EstimateInfo()
			{

			}

			public EstimateInfo(ulong user_equipment_id, uint estimate)
			{
				user_equipment_id_ = user_equipment_id;
				estimate_ = estimate;
			}
		}
	};
	}

	public partial class CpEquipmentChangeSceneFsm : CpSceneBaseWith3DModel
	{
		/// <summary>
		/// Lists owned gear for one slot. Taps only simulate the change on a copy of the character.
		/// OK applies it for real and returns through InitState.
		/// </summary>
		protected class SelectState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, ICpTransitionEventListener
		{
			protected CpEquipmentChangeSceneFsm equipment_fsm_;
			protected CpGameMain game_main_;
			/// <summary>
			/// Cached on Enter. Every container lookup in this state goes through this user info.
			/// </summary>
			private CpUserInfo user_info_;
			protected Dictionary<string, Action> dict_bind_function_;

			/// <summary>
			/// Cell index of the last tap in the filtered list. While it is kInvalidIndex, OK plays
			/// the cancel sound and returns.
			/// </summary>
			protected int now_select_index_ = kInvalidIndex;
			/// <summary>
			/// Container index of the slot's current item, or -1 when that item is not in the
			/// container.
			/// </summary>
			protected int prev_select_index_ = kInvalidIndex;
			protected const int kInvalidIndex = -1;
			/// <summary>
			/// Copy of the current character that each preview change is applied to.
			/// </summary>
			protected CpCharaSaveFormat chara_info_after_;
			/// <summary>
			/// Status calculated from chara_info_after_ for the comparison panel.
			/// </summary>
			protected CharacterStatusDouble status_after_;
			/// <summary>
			/// Equip handler per slot: character index, user equipment id, target character and
			/// simulation flag, returning whether the change happened.
			/// </summary>
			protected Dictionary<SelectPoint, Func<int, ulong, CpCharaSaveFormat, Boolean, bool>> equip_command_func_;
			protected IEnumerator enumerator_update_thumbnail_;
			protected IEnumerator enumerator_update_ability_;
			/// <summary>
			/// Set only by OnClick_Sort and reset on Enter. Exit reads it to keep the select panel
			/// up under the sort scene.
			/// </summary>
			protected bool is_change_sort_state_;
			private bool is_show_details_;

			/// <summary>
			/// The cell remembered when OK is pressed, which is relaid after a detail popup closes.
			/// </summary>
			private int selected_cell_index_ = kInvalidIndex;

			/// <summary>
			/// Sort and filter settings for the current mode, read when the list is built.
			/// </summary>
			private SortAndFilterInfo sort_filter_info_;
			/// <summary>
			/// The list the view currently shows. Cell indexes from taps and long taps index into
			/// it.
			/// </summary>
			private List<CpEquipmentStatusInfo> filterd_list_ = new List<CpEquipmentStatusInfo>();

			/// <summary>
			/// Both maps are built once per state object.
			/// </summary>
			public SelectState()
			{
				SetupButtonCallback();
				SetupEquipExecFunc();
			}

            /// <summary>
            /// The list is built only after the special effects request responds.
            /// </summary>
            public override void Enter()
			{
				equipment_fsm_ = Owner as CpEquipmentChangeSceneFsm;
				game_main_ = equipment_fsm_.GetGameMain();
                user_info_ = game_main_.UserInfo;

				// Reset here because an exit to SortState left it true.
				is_change_sort_state_ = false;
				is_show_details_ = false;

				CpEquipmentDetailClient meri_client = new CpEquipmentDetailClient();
				// The response is not read. It only gates the list build.
				meri_client.DoRequestSpecialEffects((SpecialEffectsResponse e) =>
				{
					equipment_fsm_.StartCoroutineCall(DelayEnable());
				});
				
				// Gear mode and looks mode read separate saved sort settings.
				this.sort_filter_info_ = !equipment_fsm_.IsLooksMode
					? equipment_fsm_.GetGameMain().LocalData.SortEquipSelect : equipment_fsm_.GetGameMain().LocalData.SortAvatarEquipSelect;
			}

        protected IEnumerator DelayEnable()
			{
				// The selected id comes from the slot being edited. A hidden looks slot yields
				// GetInvisibleIconIndex, which is 0 here.
				equipment_fsm_.SelectedUserEquipmentId = GetSelectedUserEquipmentId(equipment_fsm_.ChoosePoint);
				// The slot's current item. Its IsValid result picks between the empty record and
				// the real one for the comparison panel below.
				CpEquipmentStatusInfo equipment_status_info = user_info_.EquipmentContainer.GetEquipment(equipment_fsm_.SelectedUserEquipmentId);

				// 初期化
				equipment_fsm_.ClearThmbnailLoadRequestAll();

				// Clears the owner's shared kind list before filtering.
				equipment_fsm_.SearchTargetEquipKind(equipment_fsm_.ListEquipKind);

				// Added on each entry and removed in Exit, which keeps one subscription per visit.
				equipment_fsm_.EquipmentListFsm.OnTapCell += OnTapEquipIcon;
				equipment_fsm_.EquipmentListFsm.OnLongTapCell += OnLongTapEquipIcon;

				// The list view is configured from the saved sort settings before the list is
				// built.
				equipment_fsm_.EquipmentListFsm.ListView.SetSortType(sort_filter_info_.SortType);
				equipment_fsm_.EquipmentListFsm.ListView.SetOrderType(sort_filter_info_.OrderType);

				// The list view's OK, sort, order, detach and invisible controls are routed to
				// this state's handlers.
				equipment_fsm_.EquipmentListFsm.ListView.SetOnClick(this.OnClick_Ok);
				equipment_fsm_.EquipmentListFsm.ListView.SetOnClickSort(this.OnClick_Sort);
				equipment_fsm_.EquipmentListFsm.ListView.SetOnClickUpdown(this.OnClick_Updown);
				equipment_fsm_.EquipmentListFsm.ListView.SetOnClickDetach(this.OnClick_Detach);
				equipment_fsm_.EquipmentListFsm.ListView.SetOnClickInvisible(this.OnClick_Invisible);

				CreateIconList();

				// Nothing is selected yet, so OK does nothing until a cell is tapped.
				now_select_index_ = kInvalidIndex;
				// IndexOf returns -1 when the current item is not in the container.
				// UpdateEquipmentPanel then keeps the empty record as the "before" side.
				prev_select_index_ = user_info_.EquipmentContainer.List.IndexOf(equipment_status_info);

                // Passive bonuses for the current character feed the initial comparison panel.
                CharacterStatusDouble passive_status = new CharacterStatusDouble();
                PassiveCorrectionValueCalculator.Calculate(
                    equipment_fsm_.GetGameMain().UserInfo,
                    equipment_fsm_.GetGameMain().UserInfo.CurrentCharacter,
                    out passive_status);

				if (false == equipment_status_info.IsValid())
				{
					// With no current item, both sides show the shared empty record over the
					// unchanged status.
					equipment_fsm_.equipment_status_view_script_.Setup(equipment_fsm_.StatusParameter, equipment_fsm_.EmptyEquipment, equipment_fsm_.StatusParameter, equipment_fsm_.EmptyEquipment,
						passive_status);
				}
				else
				{
					equipment_fsm_.equipment_status_view_script_.Setup(equipment_fsm_.StatusParameter, equipment_status_info, equipment_fsm_.StatusParameter, equipment_status_info,
						passive_status);
					selected_cell_index_ = this.GetSelectedCellIndexAtEquipmentIndex(prev_select_index_);
				}
				
                
                // One frame passes before the panels swap.
                yield return new WaitForEndOfFrame();

				// Select panel on and top panel off. The title names the slot being edited.
				equipment_fsm_.Activate(equipment_fsm_.EquipmentSelect);
                equipment_fsm_.SceneTitleBinderScript.ChangeSceneTitle(GetEquipmentTargetTitle(equipment_fsm_.ChoosePoint));
				equipment_fsm_.Inactivate(equipment_fsm_.EquipmentTop);

				// The comparison panel replaces the character status panel while the list is
				// shown.
				equipment_fsm_.character_status_view_script_.gameObject.SetActive(false);
				equipment_fsm_.equipment_status_view_script_.gameObject.SetActive(true);

				// Subscribed at the end of DelayEnable and removed in Exit. The detail popup can
				// also be opened from the comparison panel.
				equipment_fsm_.ButtonEventBinderSelect.onclick_delegater_ += new System.Action<UnityEngine.GameObject>(callback_func);
				equipment_fsm_.ButtonEventBinderTitle.onclick_delegater_ += new System.Action<UnityEngine.GameObject>(callback_func);
				equipment_fsm_.equipment_status_view_script_.OnSelectedEquipmentDetail += this.OnLongTap_EquipmentDetail;

				// The model is hidden while the list is shown and shown again on Exit.
				SetCharacterActive(false);
            }

			/// <summary>
			/// When leaving for SortState, the select panel stays up and the top panel stays
			/// hidden.
			/// </summary>
			public override void Exit()
			{
				// Removes each handler that DelayEnable added.
				equipment_fsm_.EquipmentListFsm.OnTapCell -= OnTapEquipIcon;
				equipment_fsm_.EquipmentListFsm.OnLongTapCell -= OnLongTapEquipIcon;
	            equipment_fsm_.equipment_status_view_script_ .OnSelectedEquipmentDetail -= this.OnLongTap_EquipmentDetail;
				equipment_fsm_.ClearThmbnailLoadRequestAll();
				equipment_fsm_.ButtonEventBinderTitle.onclick_delegater_ -= new System.Action<UnityEngine.GameObject>(callback_func);
				equipment_fsm_.ButtonEventBinderSelect.onclick_delegater_ -= new System.Action<UnityEngine.GameObject>(callback_func);

				// Going to sort keeps the list visible under the sort scene.
				if (false == is_change_sort_state_)
				{
					equipment_fsm_.Activate(equipment_fsm_.EquipmentTop);
					equipment_fsm_.Inactivate(equipment_fsm_.EquipmentSelect);
				}
				SetCharacterActive(true);
			}

			/// <summary>
			/// Acts on the model at index 0 of the container.
			/// </summary>
			public void SetCharacterActive(bool b)
			{
	            // Uses container index 0, not IndexCharacter.
	            CpCharacterModelContainer.Instance.ListContainer[0].Character.gameObject.SetActive(b);
			}

            ulong GetSelectedUserEquipmentId(SelectPoint equip_type)
			{
				CpCharaSaveFormat chara_info = user_info_.CurrentCharacter;
				switch(equip_type)
				{
				case SelectPoint.EquipHead		: return chara_info.EquipmentInfo.HeadId;
				case SelectPoint.EquipArmor		: return chara_info.EquipmentInfo.ArmorId;
				case SelectPoint.EquipGauntlet	: return chara_info.EquipmentInfo.GauntletId;
				case SelectPoint.EquipBoots		: return chara_info.EquipmentInfo.BootsId;
				case SelectPoint.ExtraWeapon	: return chara_info.EquipmentInfo.ShieldId;
				case SelectPoint.Weapon			: return chara_info.EquipmentInfo.MainWeaponId;
				case SelectPoint.SubWeapon1		: return chara_info.EquipmentInfo.SubWeapon1Id;
				case SelectPoint.SubWeapon2		: return chara_info.EquipmentInfo.SubWeapon2Id;
				case SelectPoint.SubWeapon3		: return chara_info.EquipmentInfo.SubWeapon3Id;
				case SelectPoint.SubWeapon4		: return chara_info.EquipmentInfo.SubWeapon4Id;
				// Invisible looks slots return GetInvisibleIconIndex instead of the stored id.
				case SelectPoint.LooksHead		: return chara_info.EquipmentLooksInfo.IsInvisibleHead ? GetInvisibleIconIndex() : chara_info.EquipmentLooksInfo.HeadId;
				case SelectPoint.LooksArmor		: return chara_info.EquipmentLooksInfo.IsInvisibleArmor ? GetInvisibleIconIndex() : chara_info.EquipmentLooksInfo.ArmorId;
				case SelectPoint.LooksGauntlet	: return chara_info.EquipmentLooksInfo.IsInvisibleGauntlet ? GetInvisibleIconIndex() : chara_info.EquipmentLooksInfo.GauntletId;
				case SelectPoint.LooksBoots		: return chara_info.EquipmentLooksInfo.IsInvisibleBoots ? GetInvisibleIconIndex() : chara_info.EquipmentLooksInfo.BootsId;
				case SelectPoint.LooksWeapon	: return chara_info.EquipmentLooksInfo.IsInvisibleMainWeapon ? GetInvisibleIconIndex() : chara_info.EquipmentLooksInfo.MainWeaponId;
				case SelectPoint.LooksExtraWeapon: return chara_info.EquipmentLooksInfo.IsInvisibleShield ? GetInvisibleIconIndex() : chara_info.EquipmentLooksInfo.ShieldId;
				}

				// Any point without a case, such as None or AuxiliaryEquipment, gives 0.
				return 0;
			}

			protected int GetSelectedCellIndexAtEquipmentIndex(int equipment_list_index)
			{
				int line = 0;
				return line / CpBaseItemListController.kNumberOfIconsInLine;
			}

			protected virtual string GetEquipmentTargetTitle(SelectPoint equip_type)
			{
				// All four sub weapon slots share one title text.
				switch(equip_type)
				{
				case SelectPoint.EquipHead		: return TextTablePeer.GetText(TextTablePeer.KEY.GAME_40054);
				case SelectPoint.EquipArmor		: return TextTablePeer.GetText(TextTablePeer.KEY.GAME_40055);
				case SelectPoint.EquipGauntlet	: return TextTablePeer.GetText(TextTablePeer.KEY.GAME_40056);
				case SelectPoint.EquipBoots		: return TextTablePeer.GetText(TextTablePeer.KEY.GAME_40057);
				case SelectPoint.ExtraWeapon	: return TextTablePeer.GetText(TextTablePeer.KEY.GAME_40064);
				case SelectPoint.Weapon			: return TextTablePeer.GetText(TextTablePeer.KEY.GAME_40058);
				case SelectPoint.SubWeapon1		: return TextTablePeer.GetText(TextTablePeer.KEY.GAME_40059);
				case SelectPoint.SubWeapon2		: return TextTablePeer.GetText(TextTablePeer.KEY.GAME_40059);
				case SelectPoint.SubWeapon3		: return TextTablePeer.GetText(TextTablePeer.KEY.GAME_40059);
				case SelectPoint.SubWeapon4		: return TextTablePeer.GetText(TextTablePeer.KEY.GAME_40059);
				default: return string.Empty;
				}
			}

			/// <summary>
			/// Virtual, so a subclass can supply another id for invisible looks slots.
			/// </summary>
			protected virtual ulong GetInvisibleIconIndex()
			{
				return 0;
			}

			/// <summary>
			/// filterd_list_ must be the same list the view shows, because tap and long-tap cell
			/// indexes are read from it.
			/// </summary>
			protected void CreateIconList()
			{
				CpCharaSaveFormat chara_info = user_info_.CurrentCharacter;
				CpAvatarInfo avatar_info = chara_info.AvatarInfo;
				var list_work = equipment_fsm_.ListForSort;
				list_work.Clear();
				// Filters the whole container using the current ChoosePoint, tribe and gender.
				foreach(var item in user_info_.EquipmentContainer.List)
				{
					if(equipment_fsm_.IsTargetEquipmentKind(equipment_fsm_.ListEquipKind, item, avatar_info.Tribe, avatar_info.Gender))
					{
						list_work.Add(item);
					}
				}
				// The view and filterd_list_ receive the same sorted list.
				var lst = ExecSortAndFilter(list_work);
				equipment_fsm_.EquipmentListFsm.SetEquipmentStatusList(lst);

				// The invisible button shows only in looks mode, and never for the looks weapon
				// slot.
				var active = true;
				if(equipment_fsm_.IsLooksMode == false || equipment_fsm_.ChoosePoint == SelectPoint.LooksWeapon)
				{
					active = false;
				}
                equipment_fsm_.EquipmentListFsm.ListView.SetInvisibleButton(active);
				

				// Stored right after the view is set, so tap indexes from the view resolve against
				// the same order.
				this.filterd_list_ = lst;
				equipment_fsm_.EquipmentListFsm.ListView.SetOrderType(this.sort_filter_info_.OrderType);
			}

        /// <summary>
        /// The sort utility returns keys only. Each key is mapped back to its item by
        /// UserEquipmentId, keeping the sorted order.
        /// </summary>
        public List<CpEquipmentStatusInfo> ExecSortAndFilter(List<CpEquipmentStatusInfo> equipment_list)
        {
            // The utility works on key records built from the list and the user info.
            List<SortAndFilterKeyInfo> keyinfo_list = SortAndFilterUtil.ExecSortAndFilter(
                this.sort_filter_info_, SortAndFilterUtil.ConvertToSortAndFilterKeyInfoList(equipment_list, equipment_fsm_.GetGameMain().UserInfo));
            List<CpEquipmentStatusInfo> list = new List<CpEquipmentStatusInfo>();
            keyinfo_list.ForEach((key_info) =>
            {
                // Each key scans the input list, so the cost grows with the product of the two
                // list sizes.
                list.Add(equipment_list.Find(item_info =>
                {
                    return item_info.UserEquipmentId == key_info.UniqueId;
                }));
            });
            return list;
        }

			protected string GetCellParameter(CpEquipmentStatusInfo esi)
			{
				// Cell text is the item level.
				return esi.Level.ToString();
			}

			/// <summary>
			/// The looks slots map to the same handlers. SelectLooksState overrides them to write
			/// to the looks info instead.
			/// </summary>
			protected void SetupEquipExecFunc()
			{	
				var self_ = this;
				var func = new System.Collections.Generic.Dictionary<SelectPoint, Func<int, ulong, CpCharaSaveFormat, bool, bool>>();

				func.Add(SelectPoint.EquipHead, ChangeHeadEquipment);
				func.Add(SelectPoint.EquipArmor, ChangeArmorEquipment);
				func.Add(SelectPoint.EquipGauntlet, ChangeGauntletEquipment);
				func.Add(SelectPoint.EquipBoots, ChangeBootsEquipment);
				func.Add(SelectPoint.ExtraWeapon, ChangeWeaponExtra);
				func.Add(SelectPoint.Weapon, ChangeMainWeapon);

				// Sub weapons have no looks entries, and their handlers are not virtual.
				func.Add(SelectPoint.SubWeapon1, ChangeSubWeapon1);
				func.Add(SelectPoint.SubWeapon2, ChangeSubWeapon2);
				func.Add(SelectPoint.SubWeapon3, ChangeSubWeapon3);
				func.Add(SelectPoint.SubWeapon4, ChangeSubWeapon4);

				func.Add(SelectPoint.LooksHead, ChangeHeadEquipment);
				func.Add(SelectPoint.LooksArmor, ChangeArmorEquipment);
				func.Add(SelectPoint.LooksGauntlet, ChangeGauntletEquipment);
				func.Add(SelectPoint.LooksBoots, ChangeBootsEquipment);
				func.Add(SelectPoint.LooksWeapon, ChangeMainWeapon);
				func.Add(SelectPoint.LooksExtraWeapon, ChangeWeaponExtra);

				// Only the points added above have handlers. The map is indexed with ChoosePoint
				// on each tap and on OK.
				self_.equip_command_func_ = func;
			}

			/// <summary>
			/// Only a real change (not a simulation) first removes the item from auxiliary
			/// equipment.
			/// </summary>
			private bool ChangeEquipment(int chara_index, ulong equip_user_equipment_id, Action<ulong> callback, ulong target, Boolean isSimulation)
			{
				if(false == isSimulation)
				{
					// A real change takes the item out of auxiliary equipment first.
					equipment_fsm_.GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.RemoveAuxiliaryEquipment(equip_user_equipment_id);
				}
				// The builder receives the reload queue, the current id in the slot and the setter
				// that writes the new id.
				return (CpEquipmentBuilder.Instance.ChangeEquipment(chara_index, equip_user_equipment_id, target, callback, CpCharacterModelContainer.Instance.EquipChangeContainer, isSimulation));
			}

			protected virtual bool ChangeHeadEquipment(int chara_index, ulong equip_user_equipment_id, CpCharaSaveFormat chara_info, Boolean isSimulation)
			{
				// chara_info is the preview copy on taps and the real character on OK. The setter
				// writes to whichever one was passed.
				return ChangeEquipment(chara_index, equip_user_equipment_id,
					user_equipment_id => { chara_info.EquipmentInfo.HeadId = user_equipment_id; },
					chara_info.EquipmentInfo.HeadId,
					isSimulation);
			}

			protected virtual bool ChangeArmorEquipment(int chara_index, ulong equip_user_equipment_id, CpCharaSaveFormat chara_info, Boolean isSimulation)
			{
				return ChangeEquipment(chara_index, equip_user_equipment_id,
					user_equipment_id => { chara_info.EquipmentInfo.ArmorId = user_equipment_id; },
					chara_info.EquipmentInfo.ArmorId,
					isSimulation);
			}

			protected virtual bool ChangeGauntletEquipment(int chara_index, ulong equip_user_equipment_id, CpCharaSaveFormat chara_info, Boolean isSimulation)
			{
				return ChangeEquipment(chara_index, equip_user_equipment_id,
					user_equipment_id => { chara_info.EquipmentInfo.GauntletId = user_equipment_id; },
					chara_info.EquipmentInfo.GauntletId,
					isSimulation);
			}

			protected virtual bool ChangeBootsEquipment(int chara_index, ulong equip_user_equipment_id, CpCharaSaveFormat chara_info, Boolean isSimulation)
			{
				return ChangeEquipment(chara_index, equip_user_equipment_id,
					user_equipment_id => { chara_info.EquipmentInfo.BootsId = user_equipment_id; },
					chara_info.EquipmentInfo.BootsId,
					isSimulation);
			}

			protected virtual bool ChangeWeaponExtra(int chara_index, ulong equip_user_equipment_id, CpCharaSaveFormat chara_info, Boolean isSimulation)
			{
				return ChangeEquipment(chara_index, equip_user_equipment_id,
					user_equipment_id => { chara_info.EquipmentInfo.ShieldId = user_equipment_id; },
					chara_info.EquipmentInfo.ShieldId,
					isSimulation);
			}

			/// <summary>
			/// Shared by the main and sub weapon handlers. It only reorders the arguments for
			/// ChangeEquipment.
			/// </summary>
			protected bool ChangeWeapon(int chara_index, ulong equip_user_equipment_id, ulong now_equip_user_equipment_id, Action<ulong> func_set_weapon, Boolean isSimulation)
			{
				return ChangeEquipment(chara_index, equip_user_equipment_id, func_set_weapon, now_equip_user_equipment_id,isSimulation);
			}

			/// <summary>
			/// The setter first removes the item from any other weapon slot, so one item is never
			/// equipped twice. After a successful change the left hand is removed if it no longer
			/// fits, and the mythic limit is enforced.
			/// </summary>
			protected virtual bool ChangeMainWeapon(int chara_index, ulong equip_user_equipment_id, CpCharaSaveFormat chara_info, Boolean isSimulation)
			{
				if (ChangeWeapon(chara_index, equip_user_equipment_id,
					chara_info.EquipmentInfo.MainWeaponId,
					(user_equipment_id) => {
						// RemoveWeapon runs inside the setter, before the new id is written into
						// the slot.
						RemoveWeapon(chara_info, user_equipment_id);
						chara_info.EquipmentInfo.MainWeaponId = user_equipment_id; },
					isSimulation))
				{
					// If the new main weapon no longer fits the current left hand, the left hand
					// is removed with the same simulation flag.
					if(CpEquipmentBuilder.Instance.IsRemoveLeftHandWeapon(chara_info.EquipmentInfo.MainWeaponId, chara_info.EquipmentInfo.ShieldId))
					{
						// 武器変更後、左手の装備を外す
						CpEquipmentBuilder.Instance.RemoveEquipment(chara_index
						,	chara_info.EquipmentInfo.ShieldId
						,	(user_equipment_id) => { chara_info.EquipmentInfo.ShieldId = user_equipment_id; }
						,	isSimulation);
					}

					// The mythic check runs on the selected id only after the change succeeded.
					UpdateEquipmentMythicWeapon(chara_index, chara_info, equip_user_equipment_id, isSimulation);
					return true;
				}

				return false;
			}

			/// <summary>
			/// Sub slots do not touch the left hand. They only enforce the mythic limit.
			/// </summary>
			protected bool ChangeSubWeapon1(int chara_index, ulong equip_user_equipment_id, CpCharaSaveFormat chara_info, Boolean isSimulation)
			{
				if (ChangeWeapon(chara_index, equip_user_equipment_id,
					chara_info.EquipmentInfo.SubWeapon1Id,
					(user_equipment_id) => {
						RemoveWeapon(chara_info, user_equipment_id);
						chara_info.EquipmentInfo.SubWeapon1Id = user_equipment_id; },
					isSimulation))
				{
					UpdateEquipmentMythicWeapon(chara_index, chara_info, equip_user_equipment_id, isSimulation);
					return true;
				}
				return false;
			}

			protected bool ChangeSubWeapon2(int chara_index, ulong equip_user_equipment_id, CpCharaSaveFormat chara_info, Boolean isSimulation)
			{
				if (ChangeWeapon(chara_index, equip_user_equipment_id,
					chara_info.EquipmentInfo.SubWeapon2Id,
					(user_equipment_id) => {
						RemoveWeapon(chara_info, user_equipment_id);
						chara_info.EquipmentInfo.SubWeapon2Id = user_equipment_id; },
					isSimulation))
				{
					UpdateEquipmentMythicWeapon(chara_index, chara_info, equip_user_equipment_id, isSimulation);
					return true;
				}
				return false;
			}

			protected bool ChangeSubWeapon3(int chara_index, ulong equip_user_equipment_id, CpCharaSaveFormat chara_info, Boolean isSimulation)
			{
				if (ChangeWeapon(chara_index, equip_user_equipment_id,
					chara_info.EquipmentInfo.SubWeapon3Id,
					(user_equipment_id) => {
						RemoveWeapon(chara_info, user_equipment_id);
						chara_info.EquipmentInfo.SubWeapon3Id = user_equipment_id; },
					isSimulation))
				{
					UpdateEquipmentMythicWeapon(chara_index, chara_info, equip_user_equipment_id, isSimulation);
					return true;
				}
				return false;
			}

			protected bool ChangeSubWeapon4(int chara_index, ulong equip_user_equipment_id, CpCharaSaveFormat chara_info, Boolean isSimulation)
			{
				if (ChangeWeapon(chara_index, equip_user_equipment_id,
					chara_info.EquipmentInfo.SubWeapon4Id,
					(user_equipment_id) => {
						RemoveWeapon(chara_info, user_equipment_id);
						chara_info.EquipmentInfo.SubWeapon4Id = user_equipment_id; },
					isSimulation))
				{
					UpdateEquipmentMythicWeapon(chara_index, chara_info, equip_user_equipment_id, isSimulation);
					return true;
				}
				return false;
			}

			/// <summary>
			/// Clears the main weapon slot and any sub slot that already hold this item.
			/// </summary>
			void RemoveWeapon(CpCharaSaveFormat chara_info, ulong user_equipment_id)
			{
				// Clears the main slot only when it holds this very item.
				if (chara_info.EquipmentInfo.MainWeaponId == user_equipment_id)
				{
					chara_info.EquipmentInfo.MainWeaponId = 0;
				}
				// Any sub slot holding the item is cleared by RemoveSubWeapon.
				chara_info.EquipmentInfo.RemoveSubWeapon(user_equipment_id);
			}

		    /// <summary>
		    /// Keeps at most one mythic weapon equipped. When the newly picked weapon is mythic,
		    /// every other slot holding a mythic weapon is emptied. Removing a mythic main also
		    /// removes the left hand and queues a model reload.
		    /// </summary>
		    void UpdateEquipmentMythicWeapon(int chara_index, CpCharaSaveFormat chara_info, ulong select_user_equipment_id, bool isSimulation)
			{
				// Nothing to do unless the selected weapon is mythic.
				if (CpEquipmentBuilder.Instance.IsMythicWeapon(select_user_equipment_id) == false) { return; }

				// 神器
				if (select_user_equipment_id != chara_info.EquipmentInfo.MainWeaponId
					&& CpEquipmentBuilder.Instance.IsMythicWeapon(chara_info.EquipmentInfo.MainWeaponId))
				{
					// メイン神器 -> 外す
					CpEquipmentBuilder.Instance.RemoveEquipment(chara_index
					,	chara_info.EquipmentInfo.MainWeaponId
					,	(user_equipment_id) => { chara_info.EquipmentInfo.MainWeaponId = user_equipment_id; }
					,	isSimulation);

					// 左手・外す
					CpEquipmentBuilder.Instance.RemoveEquipment(chara_index
					,	chara_info.EquipmentInfo.ShieldId
					,	(user_equipment_id) => { chara_info.EquipmentInfo.ShieldId = user_equipment_id; }
					,	isSimulation);
					
					// Queues this character for a model reload, since the main weapon and left
					// hand models change.
					CpCharacterModelContainer.Instance.EquipChangeContainer.Add(chara_index);
				}
				// Sub slots are checked in turn. Each is skipped when it holds the selected item
				// itself.
				if (select_user_equipment_id != chara_info.EquipmentInfo.SubWeapon1Id
					&& CpEquipmentBuilder.Instance.IsMythicWeapon(chara_info.EquipmentInfo.SubWeapon1Id))
				{
					// サブ１神器 -> 外す
					CpEquipmentBuilder.Instance.RemoveEquipment(chara_index
					,	chara_info.EquipmentInfo.SubWeapon1Id
					,	(user_equipment_id) => { chara_info.EquipmentInfo.SubWeapon1Id = user_equipment_id; }
					,	isSimulation);
				}
				if (select_user_equipment_id != chara_info.EquipmentInfo.SubWeapon2Id
					&& CpEquipmentBuilder.Instance.IsMythicWeapon(chara_info.EquipmentInfo.SubWeapon2Id))
				{
					// サブ２神器 -> 外す
					CpEquipmentBuilder.Instance.RemoveEquipment(chara_index
					,	chara_info.EquipmentInfo.SubWeapon2Id
					,	(user_equipment_id) => { chara_info.EquipmentInfo.SubWeapon2Id = user_equipment_id; }
					,	isSimulation);
				}
				if (select_user_equipment_id != chara_info.EquipmentInfo.SubWeapon3Id
					&& CpEquipmentBuilder.Instance.IsMythicWeapon(chara_info.EquipmentInfo.SubWeapon3Id))
				{
					// サブ３神器 -> 外す
					CpEquipmentBuilder.Instance.RemoveEquipment(chara_index
					,	chara_info.EquipmentInfo.SubWeapon3Id
					,	(user_equipment_id) => { chara_info.EquipmentInfo.SubWeapon3Id = user_equipment_id; }
					,	isSimulation);
				}
				if (select_user_equipment_id != chara_info.EquipmentInfo.SubWeapon4Id
					&& CpEquipmentBuilder.Instance.IsMythicWeapon(chara_info.EquipmentInfo.SubWeapon4Id))
				{
					// サブ４神器 -> 外す
					CpEquipmentBuilder.Instance.RemoveEquipment(chara_index
					,	chara_info.EquipmentInfo.SubWeapon4Id
					,	(user_equipment_id) => { chara_info.EquipmentInfo.SubWeapon4Id = user_equipment_id; }
					,	isSimulation);
				}
			}

			/// <summary>
			/// The "before" stats use the current character and the "after" stats use the simulated
			/// copy. Both need PassiveCorrectionValueCalculator so passive bonuses show in the
			/// preview.
			/// </summary>
			protected virtual void UpdateEquipmentPanel()
			{
				// Both sides default to the shared empty record.
				var before_info = equipment_fsm_.EmptyEquipment;
				var after_info = equipment_fsm_.EmptyEquipment;
                // The owner, cast again and used for the two passive calculations.
                var selectState = Owner as CpEquipmentChangeSceneFsm;
                CharacterStatusDouble before_passive_status = new CharacterStatusDouble();
                PassiveCorrectionValueCalculator.Calculate(
                    selectState.GetGameMain().UserInfo,
                    selectState.GetGameMain().UserInfo.CurrentCharacter,
                    out before_passive_status);

                CharacterStatusDouble passive_status = new CharacterStatusDouble();
                PassiveCorrectionValueCalculator.Calculate(
                    selectState.GetGameMain().UserInfo,
                    chara_info_after_,
                    out passive_status);

                // The before side uses the container entry found on entry, when there is one.
                if (0 <= prev_select_index_)
				{
					before_info = user_info_.EquipmentContainer.List[prev_select_index_];
				}

				// The test holds for every ulong, so the after side is looked up by
				// SelectedUserEquipmentId each time.
				if (0 <= equipment_fsm_.SelectedUserEquipmentId)
				{
	    			after_info = user_info_.EquipmentContainer.GetEquipment(equipment_fsm_.SelectedUserEquipmentId);
				}

				// Before uses the owner's StatusParameter and after uses status_after_. The
				// passive status passed is the one computed for the copy.
				equipment_fsm_.equipment_status_view_script_.Setup(equipment_fsm_.StatusParameter, before_info, status_after_, after_info,
					passive_status);
			}

			/// <summary>
			/// The change is simulated on a copy of the current character, so taps never change
			/// real gear. status_after_ is recalculated from that copy for the preview.
			/// </summary>
			protected void OnTapEquipIcon(int cell_index)
			{
				now_select_index_ = cell_index;
				equipment_fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				// The selected id comes from the filtered list at the tapped index.
				equipment_fsm_.SelectedUserEquipmentId = filterd_list_[cell_index].UserEquipmentId;
				// A new copy for each tap, so previews never build on one another.
				chara_info_after_ = new CpCharaSaveFormat(user_info_.CurrentCharacter);
				// The handler for ChoosePoint runs with simulation true on the copy, which also
				// skips the auxiliary removal.
				equip_command_func_[equipment_fsm_.ChoosePoint].Invoke(equipment_fsm_.IndexCharacter
					, equipment_fsm_.SelectedUserEquipmentId
					, chara_info_after_
					, true);

				status_after_ = CpStatusCalculator.Instance.CalculateStatusDoubleParameter(chara_info_after_);

				UpdateEquipmentPanel();
			}

			protected void OnLongTapEquipIcon(int index_equipment)
			{
				// Long taps resolve the cell through filterd_list_ and open that item's detail.
				OnLongTap_EquipmentDetail(filterd_list_[index_equipment]);
			}

			/// <summary>
			/// Redraws the remembered cell after the detail popup closes, then releases the
			/// double-open guard.
			/// </summary>
			private void ClosedDetailUI()
			{
				// The cell remembered at OK is relaid after the popup closes, then the guard is
				// released.
				equipment_fsm_.EquipmentListFsm.AddReLayoutSpecifiedTargetCellIndex(this.selected_cell_index_);
				equipment_fsm_.EquipmentListFsm.ReLayoutSpecifiedCell();

				is_show_details_ = false;
			}

			protected void OnClickBackButton()
			{
				// Sends StateEvent.Back, while the title back button sends -100.
				equipment_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				Fsm.SendEvent((int)StateEvent.Back);
			}

			protected void OnLongTap_EquipmentDetail(CpEquipmentStatusInfo esi)
			{
				if (is_show_details_) { return; }
				is_show_details_ = true;
                if (equipment_fsm_.IsLooksMode)
                {
                    equipment_fsm_.ShowEquipmentDetail(esi, this.ClosedDetailUI, false, true, "CharacterSet#Avatar");
                }
                else
                {
                    equipment_fsm_.ShowEquipmentDetail(esi, this.ClosedDetailUI, false, true, "CharacterSet#EquipmentChange");
                }
			}

			protected void SetupButtonCallback()
			{
				if( null == dict_bind_function_ )
				{ dict_bind_function_ = new Dictionary<string, Action>(); }
				
				dict_bind_function_.Add( "com_scene_title_btn_back",			this.OnClick_Back);
				dict_bind_function_.Add( "equ5021_bottom_bg_btn_ok",			this.OnClick_Ok);
				dict_bind_function_.Add( "equ5021_bottom_bg_btn_sort",			this.OnClick_Sort);
				dict_bind_function_.Add( "equ5021_bottom_bg_btn_detach",		this.OnClick_Detach);
				dict_bind_function_.Add( "equ5021_bottom_bg_btn_invisible",		this.OnClick_Invisible);
			}

			protected void callback_func( UnityEngine.GameObject target_object)
			{
				if( dict_bind_function_.ContainsKey( target_object.name))
				{
	            	dict_bind_function_[target_object.name]();
				}
			}

			protected void OnClick_Back()
			{
				// -100 leads to SelectBackState in the table.
				Fsm.SendEvent(-100);
			}
			
			/// <summary>
			/// Nothing happens until a cell has been tapped. A successful real change marks the
			/// scene for a server sync and rebuilds it through InitState.
			/// </summary>
			private void OnClick_Ok()
			{
				if (now_select_index_ == kInvalidIndex )
				{
					equipment_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
					return;
				}

				CpCharaSaveFormat chara_info = user_info_.CurrentCharacter;
				// Remembered so the cell can be relaid after a detail popup.
				this.selected_cell_index_ = now_select_index_;

				// The same handler as the preview, now applied for real to the current character.
				if (equip_command_func_[equipment_fsm_.ChoosePoint].Invoke(equipment_fsm_.IndexCharacter
					, equipment_fsm_.SelectedUserEquipmentId, chara_info, false))
				{
					// Id 0 plays the cancel sound. Any other id plays the tap sound.
					if (0 == equipment_fsm_.SelectedUserEquipmentId)
					{
						equipment_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
					}
					else
					{
						equipment_fsm_.PlaySE(CpSoundEnum.kTapSoundId);
					}

					// DontDestroy marks the scene for the server sync, and Init rebuilds
					// everything through InitState.
					equipment_fsm_.DontDestroy();
					Fsm.SendEvent((int)StateEvent.Init);
				}
				else
				{
					// A refused change plays the tap sound and stays in the list.
					equipment_fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				}

			}

			void OnClick_Detach()
			{
				CpCharaSaveFormat chara_info = user_info_.CurrentCharacter;
				equipment_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				// A plain detach of the current slot: neither simulation nor invisible.
				if (DetachEquipment(equipment_fsm_.ChoosePoint, equipment_fsm_.IndexCharacter, chara_info, false))
				{
					equipment_fsm_.DontDestroy();
					Fsm.SendEvent((int)StateEvent.Init);
				}
			}

			void OnClick_Invisible()
			{
				CpCharaSaveFormat chara_info = user_info_.CurrentCharacter;
				equipment_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				// Runs DetachEquipment with simulation true and isInvisible true. The looks flag
				// is written on the current character, and the removal runs in simulation mode.
				if (DetachEquipment(equipment_fsm_.ChoosePoint, equipment_fsm_.IndexCharacter, chara_info, true, true))
				{
					equipment_fsm_.DontDestroy();
					Fsm.SendEvent((int)StateEvent.Init);
				}
			}

			/// <summary>
			/// For looks slots the invisible flag is set before the removal, so a plain detach
			/// clears it and an invisible detach sets it. In simulation the model reload is queued
			/// here. For a real detach it is queued at the end.
			/// </summary>
			private bool DetachEquipment(SelectPoint selectPoint,int chara_index, CpCharaSaveFormat chara_info, Boolean isSimulation, bool isInvisible = false)
			{
				bool ret = false;
				ulong target_user_equipment_id = 0;
				// Points without a case leave the target at 0 and the setter null.
				Action<ulong> func_set_user_equipment_id = null;
				switch (selectPoint)
				{
				case SelectPoint.EquipHead		: 
					target_user_equipment_id = chara_info.EquipmentInfo.HeadId;
				    func_set_user_equipment_id = (user_equipment_id) => { chara_info.EquipmentInfo.HeadId = user_equipment_id; };
					break;
				case SelectPoint.EquipArmor		: 
					target_user_equipment_id = chara_info.EquipmentInfo.ArmorId;
				    func_set_user_equipment_id = (user_equipment_id) => { chara_info.EquipmentInfo.ArmorId = user_equipment_id; };
					break;
				case SelectPoint.EquipGauntlet	: 
					target_user_equipment_id = chara_info.EquipmentInfo.GauntletId;
				    func_set_user_equipment_id = (user_equipment_id) => { chara_info.EquipmentInfo.GauntletId = user_equipment_id; };
					break;
				case SelectPoint.EquipBoots		: 
					target_user_equipment_id = chara_info.EquipmentInfo.BootsId;
					func_set_user_equipment_id = (user_equipment_id) => { chara_info.EquipmentInfo.BootsId = user_equipment_id; };
					break;
				case SelectPoint.ExtraWeapon	: 
					target_user_equipment_id = chara_info.EquipmentInfo.ShieldId;
					func_set_user_equipment_id = (user_equipment_id) => { chara_info.EquipmentInfo.ShieldId = user_equipment_id; };
					break;
				case SelectPoint.Weapon			: 
					target_user_equipment_id = chara_info.EquipmentInfo.MainWeaponId;
					func_set_user_equipment_id = (user_equipment_id) => { chara_info.EquipmentInfo.MainWeaponId = user_equipment_id; };
					break;
				case SelectPoint.SubWeapon1		: 
					target_user_equipment_id = chara_info.EquipmentInfo.SubWeapon1Id;
					func_set_user_equipment_id = (user_equipment_id) => { chara_info.EquipmentInfo.SubWeapon1Id = user_equipment_id; };
					break;
				case SelectPoint.SubWeapon2		: 
					target_user_equipment_id = chara_info.EquipmentInfo.SubWeapon2Id;
					func_set_user_equipment_id = (user_equipment_id) => { chara_info.EquipmentInfo.SubWeapon2Id = user_equipment_id; };
					break;
				case SelectPoint.SubWeapon3		: 
					target_user_equipment_id = chara_info.EquipmentInfo.SubWeapon3Id;
					func_set_user_equipment_id = (user_equipment_id) => { chara_info.EquipmentInfo.SubWeapon3Id = user_equipment_id; };
					break;
				case SelectPoint.SubWeapon4		: 
					target_user_equipment_id = chara_info.EquipmentInfo.SubWeapon4Id;
					func_set_user_equipment_id = (user_equipment_id) => { chara_info.EquipmentInfo.SubWeapon4Id = user_equipment_id; };
					break;
				case SelectPoint.LooksHead		: 
					chara_info.EquipmentLooksInfo.IsInvisibleHead = isInvisible;
					target_user_equipment_id = chara_info.EquipmentLooksInfo.HeadId;
				    func_set_user_equipment_id = (user_equipment_id) => { chara_info.EquipmentLooksInfo.HeadId = user_equipment_id; };
					break;
				case SelectPoint.LooksArmor		: 
					chara_info.EquipmentLooksInfo.IsInvisibleArmor = isInvisible;
					target_user_equipment_id = chara_info.EquipmentLooksInfo.ArmorId;
				    func_set_user_equipment_id = (user_equipment_id) => { chara_info.EquipmentLooksInfo.ArmorId = user_equipment_id; };
					break;
				case SelectPoint.LooksGauntlet	: 
					chara_info.EquipmentLooksInfo.IsInvisibleGauntlet = isInvisible;
					target_user_equipment_id = chara_info.EquipmentLooksInfo.GauntletId;
				    func_set_user_equipment_id = (user_equipment_id) => { chara_info.EquipmentLooksInfo.GauntletId = user_equipment_id; };
					break;
				case SelectPoint.LooksBoots		: 
					chara_info.EquipmentLooksInfo.IsInvisibleBoots = isInvisible;
					target_user_equipment_id = chara_info.EquipmentLooksInfo.BootsId;
					func_set_user_equipment_id = (user_equipment_id) => { chara_info.EquipmentLooksInfo.BootsId = user_equipment_id; };
					break;
				case SelectPoint.LooksWeapon		: 
					chara_info.EquipmentLooksInfo.IsInvisibleMainWeapon = isInvisible;
					target_user_equipment_id = chara_info.EquipmentLooksInfo.MainWeaponId;
					func_set_user_equipment_id = (user_equipment_id) => { chara_info.EquipmentLooksInfo.MainWeaponId = user_equipment_id; };
					break;
				case SelectPoint.LooksExtraWeapon	: 
					chara_info.EquipmentLooksInfo.IsInvisibleShield = isInvisible;
					target_user_equipment_id = chara_info.EquipmentLooksInfo.ShieldId;
					func_set_user_equipment_id = (user_equipment_id) => { chara_info.EquipmentLooksInfo.ShieldId = user_equipment_id; };
					break;
				}

				if(isSimulation)
				{
					CpCharacterModelContainer.Instance.EquipChangeContainer.Add(chara_index);
				}
				// ret is the result of this removal. The looks weapon branch below may replace it.
				ret = CpEquipmentBuilder.Instance.RemoveEquipment( chara_index, target_user_equipment_id, func_set_user_equipment_id, isSimulation);
				
				// The shield's invisible flag follows the looks main weapon. Hiding the weapon
				// also hides and removes the left hand, and showing it again clears the flag.
				if (selectPoint == SelectPoint.LooksWeapon)
				{
					// Example: hiding the looks weapon (isInvisible true) ends with
					// IsInvisibleShield true and the shield removed. A plain detach of it ends
					// with the flag false.
					if (chara_info.EquipmentLooksInfo.IsInvisibleShield == true)
					{
						chara_info.EquipmentLooksInfo.IsInvisibleShield = false;
					}
					if (chara_info.EquipmentLooksInfo.IsInvisibleMainWeapon == true)
					{
						chara_info.EquipmentLooksInfo.IsInvisibleShield = true;
						func_set_user_equipment_id = (user_equipment_id) => { chara_info.EquipmentLooksInfo.ShieldId = user_equipment_id; };
						// ret now reflects the left hand removal.
						ret = CpEquipmentBuilder.Instance.RemoveEquipment(chara_index, chara_info.EquipmentLooksInfo.ShieldId, func_set_user_equipment_id, isSimulation);
					}
				}

				// Removing the main weapon, real or looks, always removes the matching left hand
				// item too.
				if(false == isSimulation)
				{

					// メイン武器からは左手装備を外す
					if (selectPoint == SelectPoint.Weapon)
					{
						CpEquipmentBuilder.Instance.RemoveEquipment(chara_index
						,	chara_info.EquipmentInfo.ShieldId
						,	(user_equipment_id) => { chara_info.EquipmentInfo.ShieldId = user_equipment_id; }
						,	isSimulation);
					}

					if (selectPoint == SelectPoint.LooksWeapon)
					{
						CpEquipmentBuilder.Instance.RemoveEquipment(chara_index
						,	chara_info.EquipmentLooksInfo.ShieldId
						,	(user_equipment_id) => { chara_info.EquipmentLooksInfo.ShieldId = user_equipment_id; }
						,	isSimulation);
					}

					CpCharacterModelContainer.Instance.EquipChangeContainer.Add(chara_index);
				}
				return ret;
			}

			protected void OnClick_Sort()
			{
				equipment_fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				// Tells Exit to keep the select panel up while the sort scene is shown.
				is_change_sort_state_ = true;
				// Sort leads to SortState, which pushes the sort scene.
				Fsm.SendEvent((int)StateEvent.Sort);
			}

			protected void OnClick_Updown()
			{
				equipment_fsm_.PlaySE(CpSoundEnum.kTapSoundId);

                // Flips between ascending and descending, then rebuilds the list so filterd_list_
                // matches the new order.
                this.sort_filter_info_.OrderType = this.sort_filter_info_.OrderType == SortAndFilterInfo.ORDER_TYPE.DESC
                    ? SortAndFilterInfo.ORDER_TYPE.ASC : SortAndFilterInfo.ORDER_TYPE.DESC;

                this.CreateIconList();
			}
			
			/// <summary>
			/// Empty body for ICpTransitionEventListener.
			/// </summary>
			public void OnTransitionEffectEnd()
			{
			}
		};

		protected class SelectBackState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			protected CpEquipmentChangeSceneFsm equipment_fsm_;
			public override void Enter()
			{
				equipment_fsm_ = Owner as CpEquipmentChangeSceneFsm;
	            // The cancel sound plays, one frame passes, and then Finished returns to
	            // IdleState.
	            equipment_fsm_.StartCoroutineCall(DelayEnable());
			}
			
			protected IEnumerator DelayEnable()
			{
				equipment_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				yield return new WaitForEndOfFrame();
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// In looks mode the change methods force isSimulation to true. Looks gear is never removed
		/// from auxiliary slots, and the looks ids are written through ChangeEquipId.
		/// </summary>
		protected class SelectLooksState : SelectState
		{
			/// <summary>
			/// Same entry as SelectState. The looks behaviour comes from the overrides below.
			/// </summary>
			public override void Enter()
			{
			    base.Enter();
			}

			/// <summary>
			/// Looks slots have their own titles. Any other point gives an empty string.
			/// </summary>
			protected override string GetEquipmentTargetTitle(CpEquipmentChangeSceneFsm.SelectPoint equip_type)
			{
				switch (equip_type)
				{
					case CpEquipmentChangeSceneFsm.SelectPoint.LooksHead: return TextTablePeer.GetText(TextTablePeer.KEY.GAME_40060);
					case CpEquipmentChangeSceneFsm.SelectPoint.LooksArmor: return TextTablePeer.GetText(TextTablePeer.KEY.GAME_40061);
					case CpEquipmentChangeSceneFsm.SelectPoint.LooksGauntlet: return TextTablePeer.GetText(TextTablePeer.KEY.GAME_40062);
					case CpEquipmentChangeSceneFsm.SelectPoint.LooksBoots: return TextTablePeer.GetText(TextTablePeer.KEY.GAME_40063);
					case CpEquipmentChangeSceneFsm.SelectPoint.LooksWeapon: return TextTablePeer.GetText(TextTablePeer.KEY.GAME_40072);
					case CpEquipmentChangeSceneFsm.SelectPoint.LooksExtraWeapon: return TextTablePeer.GetText(TextTablePeer.KEY.GAME_40073);
					default: return string.Empty;
				}
			}

			protected override bool ChangeHeadEquipment(int chara_index, ulong equip_user_equipment_id, CpCharaSaveFormat chara_info, Boolean isSimulation)
			{
				// The builder call always runs in simulation mode here. The looks id is still
				// written through ChangeEquipId.
				isSimulation = true;
				// Choosing an item clears the slot's invisible flag.
				chara_info.EquipmentLooksInfo.IsInvisibleHead = false;
				return CpEquipmentBuilder.Instance.ChangeEquipment(chara_index, equip_user_equipment_id,
					chara_info.EquipmentLooksInfo.HeadId,
					user_equipment_id => { ChangeEquipId(chara_index, ref chara_info, SelectPoint.LooksHead, user_equipment_id); },
					CpCharacterModelContainer.Instance.EquipChangeContainer,
					isSimulation);
			}

			protected override bool ChangeArmorEquipment(int chara_index, ulong equip_user_equipment_id, CpCharaSaveFormat chara_info, Boolean isSimulation)
			{
				isSimulation = true;
				chara_info.EquipmentLooksInfo.IsInvisibleArmor = false;
				return CpEquipmentBuilder.Instance.ChangeEquipment(chara_index, equip_user_equipment_id,
					chara_info.EquipmentLooksInfo.ArmorId,
					user_equipment_id => { ChangeEquipId(chara_index, ref chara_info, SelectPoint.LooksArmor, user_equipment_id); },
					CpCharacterModelContainer.Instance.EquipChangeContainer,
					isSimulation);
			}

			protected override bool ChangeGauntletEquipment(int chara_index, ulong equip_user_equipment_id, CpCharaSaveFormat chara_info, Boolean isSimulation)
			{
				isSimulation = true;
				chara_info.EquipmentLooksInfo.IsInvisibleGauntlet = false;
				return CpEquipmentBuilder.Instance.ChangeEquipment(chara_index, equip_user_equipment_id,
					chara_info.EquipmentLooksInfo.GauntletId,
					user_equipment_id => { ChangeEquipId(chara_index, ref chara_info, SelectPoint.LooksGauntlet, user_equipment_id); },
					CpCharacterModelContainer.Instance.EquipChangeContainer,
					isSimulation);
			}

			protected override bool ChangeBootsEquipment(int chara_index, ulong equip_user_equipment_id, CpCharaSaveFormat chara_info, Boolean isSimulation)
			{
				isSimulation = true;
				chara_info.EquipmentLooksInfo.IsInvisibleBoots = false;
				return CpEquipmentBuilder.Instance.ChangeEquipment(chara_index, equip_user_equipment_id,
					chara_info.EquipmentLooksInfo.BootsId,
					user_equipment_id => { ChangeEquipId(chara_index, ref chara_info, SelectPoint.LooksBoots, user_equipment_id); },
					CpCharacterModelContainer.Instance.EquipChangeContainer,
					isSimulation);
			}

			protected override bool ChangeMainWeapon(int chara_index, ulong equip_user_equipment_id, CpCharaSaveFormat chara_info, Boolean isSimulation)
			{
				isSimulation = true;
				chara_info.EquipmentLooksInfo.IsInvisibleMainWeapon = false;
				// When no looks main weapon was set, the shield's invisible flag is cleared too.
				if( chara_info.EquipmentLooksInfo.MainWeaponId == 0 )
				{
					chara_info.EquipmentLooksInfo.IsInvisibleShield = false;
				}
				if (CpEquipmentBuilder.Instance.ChangeEquipment(chara_index
						, equip_user_equipment_id
						, chara_info.EquipmentLooksInfo.MainWeaponId
						, user_equipment_id => { ChangeEquipId(chara_index, ref chara_info, SelectPoint.LooksWeapon, user_equipment_id); }
						, CpCharacterModelContainer.Instance.EquipChangeContainer
						, isSimulation))
				{
					// A left hand that no longer fits the new looks weapon is removed through
					// ChangeEquipId.
					if (CpEquipmentBuilder.Instance.IsRemoveLeftHandWeapon(chara_info.EquipmentLooksInfo.MainWeaponId, chara_info.EquipmentLooksInfo.ShieldId))
					{
						// 武器変更後、左手の装備を外す
						CpEquipmentBuilder.Instance.RemoveEquipment(chara_index
						, chara_info.EquipmentLooksInfo.ShieldId
						, user_equipment_id => { ChangeEquipId(chara_index, ref chara_info, SelectPoint.LooksExtraWeapon, user_equipment_id); }
						, isSimulation);
					}

					return true;
				}

				return false;
			}

			protected override bool ChangeWeaponExtra(int chara_index, ulong equip_user_equipment_id, CpCharaSaveFormat chara_info, Boolean isSimulation)
			{
				isSimulation = true;
				chara_info.EquipmentLooksInfo.IsInvisibleShield = false;
				return CpEquipmentBuilder.Instance.ChangeEquipment(chara_index, equip_user_equipment_id,
					chara_info.EquipmentLooksInfo.ShieldId,
					user_equipment_id => { ChangeEquipId(chara_index, ref chara_info, SelectPoint.LooksExtraWeapon, user_equipment_id); },
					CpCharacterModelContainer.Instance.EquipChangeContainer,
					isSimulation);
			}

			/// <summary>
			/// Looks items have no stat change, so before and after show the same item over the
			/// unchanged status.
			/// </summary>
			protected override void UpdateEquipmentPanel()
			{
				var before_info = equipment_fsm_.EmptyEquipment;
				// Both start as the shared empty record.
				var after_info = before_info;

				if (0 <= equipment_fsm_.SelectedUserEquipmentId)
				{
	    			var esi = game_main_.UserInfo.EquipmentContainer.GetEquipment(equipment_fsm_.SelectedUserEquipmentId);
					// The after side is a clone of the selected item. before_info is replaced as
					// well, but only after_info is passed below.
					after_info = esi.Clone();
					before_info = game_main_.UserInfo.EquipmentContainer.GetEquipment(equipment_fsm_.SelectedUserEquipmentId);
					
				}
                CharacterStatusDouble passive_status = new CharacterStatusDouble();
                PassiveCorrectionValueCalculator.Calculate(
                    equipment_fsm_.GetGameMain().UserInfo,
                    equipment_fsm_.GetGameMain().UserInfo.CurrentCharacter,
                    out passive_status);

				// The same item and the same status fill both sides of the comparison.
				equipment_fsm_.equipment_status_view_script_.Setup(equipment_fsm_.StatusParameter, after_info, equipment_fsm_.StatusParameter, after_info,
					passive_status);
			}

			/// <summary>
			/// Every looks id change also queues this character for a model reload.
			/// </summary>
			private void ChangeEquipId(int chara_index, ref CpCharaSaveFormat info, SelectPoint pos, ulong user_equipment_id)
			{
				// Other points change no id but still queue a reload.
				switch (pos)
				{
					case SelectPoint.LooksHead:
						info.EquipmentLooksInfo.HeadId = user_equipment_id;
						break;
					case SelectPoint.LooksArmor:
						info.EquipmentLooksInfo.ArmorId = user_equipment_id;
						break;
					case SelectPoint.LooksGauntlet:
						info.EquipmentLooksInfo.GauntletId = user_equipment_id;
						break;
					case SelectPoint.LooksBoots:
						info.EquipmentLooksInfo.BootsId = user_equipment_id;
						break;
					case SelectPoint.LooksWeapon:
						info.EquipmentLooksInfo.MainWeaponId = user_equipment_id;
						break;
					case SelectPoint.LooksExtraWeapon:
						info.EquipmentLooksInfo.ShieldId = user_equipment_id;
						break;
				}
				CpCharacterModelContainer.Instance.EquipChangeContainer.Add(chara_index);
			}
		}

		/// <summary>
		/// Behaves exactly like SelectBackState. A separate type lets the table route
		/// SelectLooksState's back through its own node.
		/// </summary>
		protected class SelectLooksBackState : SelectBackState
		{
		}

		/// <summary>
		/// Input is disabled until the sort scene reports it has initialized, so taps cannot reach
		/// this screen meanwhile. Results are saved separately for gear mode and looks mode.
		/// </summary>
		protected class SortState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			protected CpEquipmentChangeSceneFsm fsm_;
			private CpGameMain game_main_;

			public override void Enter()
			{
				fsm_ = Owner as CpEquipmentChangeSceneFsm;
				game_main_ = fsm_.GetGameMain();

                // Sort keys offered in the sort scene.
                var sortTypeList = new List<SortAndFilterInfo.SORT_TYPE>()
                {
                    SortAndFilterInfo.SORT_TYPE.GET_DATE,
                    SortAndFilterInfo.SORT_TYPE.EQUIPPED,
                    SortAndFilterInfo.SORT_TYPE.LEVEL,
                    SortAndFilterInfo.SORT_TYPE.RARITY,
                    SortAndFilterInfo.SORT_TYPE.IL,
                    SortAndFilterInfo.SORT_TYPE.HP,
                    SortAndFilterInfo.SORT_TYPE.STR,
                    SortAndFilterInfo.SORT_TYPE.INT,
                    SortAndFilterInfo.SORT_TYPE.VIT,
                    SortAndFilterInfo.SORT_TYPE.MND,
                    SortAndFilterInfo.SORT_TYPE.AGI,
                    SortAndFilterInfo.SORT_TYPE.HIT,
                    SortAndFilterInfo.SORT_TYPE.DODGE,
                    SortAndFilterInfo.SORT_TYPE.CRI,
                    SortAndFilterInfo.SORT_TYPE.FIRE,
                    SortAndFilterInfo.SORT_TYPE.WIND,
                    SortAndFilterInfo.SORT_TYPE.THUNDER,
                    SortAndFilterInfo.SORT_TYPE.ICE,
                    SortAndFilterInfo.SORT_TYPE.LIGHT,
                    SortAndFilterInfo.SORT_TYPE.DARK,
                };

                // Filter kinds offered in the sort scene.
                var filterTypeList = new List<SortAndFilterInfo.FILTER_TYPE>()
                {
                    SortAndFilterInfo.FILTER_TYPE.JOB,
                    SortAndFilterInfo.FILTER_TYPE.ELEMENT,
                    SortAndFilterInfo.FILTER_TYPE.EQUIPMENT_TYPE,
                };
				
				// 操作拒否
				fsm_.EventSystem.enabled = false;
                    
                // The sort scene starts from the saved settings for the current mode.
                var param = new SortAndFilterScene.SceneStartParameter()
                {
                    SortAndFilterInfo = !fsm_.IsLooksMode
					? fsm_.GetGameMain().LocalData.SortEquipSelect : fsm_.GetGameMain().LocalData.SortAvatarEquipSelect,
                    EnableSortList = sortTypeList,
                    EnableFilterList = filterTypeList,
                    InitializedCallback = () =>
                    {
						// 操作再開
						fsm_.EventSystem.enabled = true;
                    },
                    CompleteCallback = this.OnComplete,
                };

                // Pushed on top. The result comes back through OnComplete.
                fsm_.PushScene("SortAndFilter", param);
			}

			/// <summary>
			/// Back is sent even on cancel, so SelectState always rebuilds the list.
			/// </summary>
			private void OnComplete(bool is_success, SortAndFilterInfo info)
			{
				if(is_success)
				{
					if(!fsm_.IsLooksMode){
						// Saved for the current mode and written to local storage right away.
						game_main_.LocalData.SortEquipSelect = info;
					}else{
						game_main_.LocalData.SortAvatarEquipSelect = info;
					}
					game_main_.SaveLocalData();
				}

				// Back returns to SelectState, or to SelectLooksState for SortLooksState.
				Fsm.SendEvent((int)StateEvent.Back);
			}
		}

		/// <summary>
		/// Same behaviour. A separate type so looks mode returns to SelectLooksState.
		/// </summary>
		protected class SortLooksState : SortState
		{
		}

		/// <summary>
		/// Entering fades the UI out, tweening alpha from 1 to 0 while the camera moves closer. A
		/// tap tweens back from the current point and then finishes.
		/// </summary>
		protected class ViewModeState : CpModelViewStateBase, ICpGalsalorTweenListener
		{
			/// <summary>
			/// Each tween takes a quarter second.
			/// </summary>
			private static readonly float kAnimationDuration = 0.25f;
			private CpEquipmentChangeSceneFsm equipment_fsm_;

			/// <summary>
			/// Original pivot and camera positions, captured on entry and restored by the back
			/// button path.
			/// </summary>
			private Vector3 rotate_position_= Vector3.zero;
			private Vector3 locate_position_= Vector3.zero;
			/// <summary>
			/// Endpoints of the running tween. The return tween swaps them.
			/// </summary>
			private Vector3 rotate_position_from_ = Vector3.zero;
			private Vector3 rotate_position_to_ = Vector3.zero;
			private Vector3 locate_position_from_ = Vector3.zero;
			private Vector3 locate_position_to_ = Vector3.zero;

			private CpCharaLooksLocator looks_locator_;
			/// <summary>
			/// Last eased progress from OnTweenUpdate, set to 1 when a tween completes.
			/// </summary>
			private float called_rate_;
			/// <summary>
			/// Set by the first tap, so later taps are ignored and OnTweenComplete knows the return
			/// has finished.
			/// </summary>
			private bool is_finished_;

			protected override void EnterImpl_()
			{
				equipment_fsm_ = Owner as CpEquipmentChangeSceneFsm;
				camera_locator_ = equipment_fsm_.LocatorCameraRotation;
				// View mode listens on binder B. A is hidden so idle handlers get no input.
				modelview_event_binder_ = equipment_fsm_.ModelViewEventBinderB;
	            equipment_fsm_.ModelViewEventBinder.gameObject.SetActive(false);
	            equipment_fsm_.ModelViewEventBinderB.gameObject.SetActive(true);
				AttachEventHandler();

				is_finished_ = false;
				looks_locator_ = equipment_fsm_.GetLoooksLocator();

				// Positions are read from the locator for this character's tribe.
				rotate_position_ = looks_locator_.LocatorCameraRotation.localPosition;
				locate_position_ = looks_locator_.LocatorCamera.localPosition;
				// Guard collision is off while in view mode. Exit turns it back on.
				equipment_fsm_.equipment_top_script_.SetEnableGuardCollision(false);

				
				// Collecting the UI and starting the tween run in a coroutine on the owner.
				equipment_fsm_.StartCoroutineCall(DelayEnter());
			}

			protected override void ExitImpl_()
			{
				// Exit turns the guard on, removes the title handler, empties the image list and
				// detaches from the tween.
				equipment_fsm_.equipment_top_script_.SetEnableGuardCollision(true);
				equipment_fsm_.ButtonEventBinderTitle.onclick_delegater_ -= new System.Action<UnityEngine.GameObject>(callback_func);
				equipment_fsm_.dynamic_alpha_animation_binder_.ImageList.Clear();
				if(null != equipment_fsm_.tween_)
				{
					equipment_fsm_.tween_.Listener = null;
				}

				camera_locator_ = null;
				DetachEventHandler();
				modelview_event_binder_ = null;
			}

			protected IEnumerator DelayEnter()
			{
				// Without binders or a tween, nothing is subscribed and no fade starts.
				if (null == equipment_fsm_.list_alpha_animation_binder_) { yield break; }
				if (null == equipment_fsm_.tween_) { yield break; }
				equipment_fsm_.ButtonEventBinderTitle.onclick_delegater_ += new System.Action<UnityEngine.GameObject>(callback_func);

				// The image list is cleared before it is refilled with the character status
				// panel's images.
				equipment_fsm_.dynamic_alpha_animation_binder_.ImageList.Clear();

	            UnityEngine.UI.Image[] array_image = equipment_fsm_.character_status_view_script_.gameObject.GetComponentsInChildren<UnityEngine.UI.Image>();
	            foreach (var item in array_image)
	            {
					equipment_fsm_.dynamic_alpha_animation_binder_.ImageList.Add(item);
	            }

	            UnityEngine.UI.Text[] array_text = equipment_fsm_.character_status_view_script_.gameObject.GetComponentsInChildren<UnityEngine.UI.Text>();
	            foreach (var item in array_text)
	            {
					equipment_fsm_.dynamic_alpha_animation_binder_.TextList.Add(item);
	            }

				// The current alpha of the collected images becomes their baseline.
				equipment_fsm_.dynamic_alpha_animation_binder_.CaptureDefaultAlpha();

				rotate_position_from_ = rotate_position_;
				locate_position_from_ = locate_position_;
				// Over the tween the rotation pivot moves down 0.2 and the camera moves forward 1
				// in local units.
				rotate_position_to_ = rotate_position_ + new Vector3(0, -0.2f, 0);
				locate_position_to_ = locate_position_ + new Vector3(0, 0, 1);


				// This state listens to the tween until Exit clears the listener.
				equipment_fsm_.tween_.Listener = this;
				// Linear tween of the value from 1 to 0.
				equipment_fsm_.tween_.Tween = new CpGalsalorTweenValueTo() { From = 1.0f, To = 0.0f };
				equipment_fsm_.tween_.DurationTime = kAnimationDuration;
				equipment_fsm_.tween_.Ease = new CpEaseLinear();
				equipment_fsm_.tween_.Play();
			}
			
			protected IEnumerator WillExit()
			{
				// With no binders or tween, Finished is sent at once.
				if (null == equipment_fsm_.list_alpha_animation_binder_) { Fsm.SendEvent((int)StateEvent.Finished); yield break; }
				if (null == equipment_fsm_.tween_) { Fsm.SendEvent((int)StateEvent.Finished); yield break; }

				rotate_position_to_ = rotate_position_;
				locate_position_to_ = locate_position_;
				// The camera part of the return tween starts from where the camera is now and ends
				// at the captured originals.
				rotate_position_from_ = looks_locator_.LocatorCameraRotation.localPosition;
				locate_position_from_ = looks_locator_.LocatorCamera.localPosition;

				// The return tween starts from called_rate_ rather than 0, so a tap during the
				// first tween reverses from the current point without a jump.
				equipment_fsm_.tween_.Tween = new CpGalsalorTweenValueTo() { From = this.called_rate_, To = 1.0f };
				equipment_fsm_.tween_.DurationTime = kAnimationDuration;
				equipment_fsm_.tween_.Ease = new CpEaseLinear();
				equipment_fsm_.tween_.Play();
			}
			
			protected override void OnTappedViewArea()
			{
				// Only the first tap starts the return.
				if (false == is_finished_)
				{
					equipment_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
					is_finished_ = true;
					equipment_fsm_.StartCoroutineCall(WillExit());
				}
			}
			
			private void callback_func( UnityEngine.GameObject target_object)
			{
				// The title back button leaves the whole scene: guard on, fade out and title
				// closed, then DelayFadeOut pops.
				if (target_object.name == "com_scene_title_btn_back")
				{
					equipment_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

				    equipment_fsm_.EquipmentTopScript.SetEnableGuardCollision(true);
					equipment_fsm_.FadeOut(this.OnFinished_FadeOut, false);
					equipment_fsm_.SceneTitleBinderScript.Close();
				}
			}

			private void OnFinished_FadeOut()
			{
				equipment_fsm_.StartCoroutineCall(DelayFadeOut());
			}

			private IEnumerator DelayFadeOut()
			{
				// Alpha goes back to full before the scene is popped.
				var target_alpha = 1.0f;
				
				foreach (var item in equipment_fsm_.list_alpha_animation_binder_)
				{
					item.TopAlpha = target_alpha;
				}
				foreach (var item in equipment_fsm_.list_alpha_animation_binder_)
				{
					// The binders animate for one frame to apply the alpha, then stop.
					item.IsPlayAnimation = true;
				}
				yield return new WaitForEndOfFrame();
				foreach (var item in equipment_fsm_.list_alpha_animation_binder_)
				{
					item.IsPlayAnimation = false;
				}
				// Camera and pivot return to the positions captured on entry.
				looks_locator_.LocatorCameraRotation.localPosition = rotate_position_;
				looks_locator_.LocatorCamera.localPosition = locate_position_;
				equipment_fsm_.PopScene();
			}

			/// <summary>
			/// The tween end pins the alpha and camera at their targets. Finished is sent only
			/// after the return tween, when is_finished_ is set.
			/// </summary>
			void ICpGalsalorTweenListener.OnTweenComplete(CpGalsalorTween context)
			{
				CpGalsalorTweenValueTo value_to = context.Tween as CpGalsalorTweenValueTo;
				foreach (var item in equipment_fsm_.list_alpha_animation_binder_)
				{
					// Pins the alpha at the tween's To value and asks each binder to stop.
					item.TopAlpha = value_to.To;
					item.ReserveStop = true;
				}
				called_rate_ = 1.0f;
				looks_locator_.LocatorCameraRotation.localPosition = rotate_position_to_;
				looks_locator_.LocatorCamera.localPosition = locate_position_to_;

				if (is_finished_)
				{
					// Finished returns to IdleState.
					Fsm.SendEvent((int)StateEvent.Finished);
				}
			}

			void ICpGalsalorTweenListener.OnTweenPause(CpGalsalorTween context)
			{
			}

			/// <summary>
			/// The binders animate while the tween runs.
			/// </summary>
			void ICpGalsalorTweenListener.OnTweenStart(CpGalsalorTween context)
			{
				foreach (var item in equipment_fsm_.list_alpha_animation_binder_)
				{
					item.IsPlayAnimation = true;
				}
			}

			void ICpGalsalorTweenListener.OnTweenUpdate(float value, CpGalsalorTween context)
			{
				// Kept so a later tap can start the return from this progress.
				called_rate_ = value;
				CpGalsalorTweenValueTo value_to = context.Tween as CpGalsalorTweenValueTo;
				// Maps the eased 0..1 progress onto From..To. Example: with From 1, To 0 and
				// progress 0.25, the alpha becomes 0.75.
				var _val = value_to.From + (value_to.To - value_to.From) * value;
				foreach (var item in equipment_fsm_.list_alpha_animation_binder_)
				{
					item.TopAlpha = _val;
				}
				// Pivot and camera follow the same progress as the alpha.
				looks_locator_.LocatorCameraRotation.localPosition = Vector3.Lerp(rotate_position_from_, rotate_position_to_, value);
				looks_locator_.LocatorCamera.localPosition = Vector3.Lerp(locate_position_from_, locate_position_to_, value);
			}
		};
	}

	public partial class CpEquipmentChangeSceneFsm : CpSceneBaseWith3DModel
	{
		/// <summary>
		/// Shared pointer handling for the model view. A pointer up without a drag counts as a tap.
		/// After the drag threshold, horizontal movement turns the camera pivot.
		/// </summary>
		protected class CpModelViewStateBase : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			/// <summary>
			/// Turned by horizontal drags. When it is null, drags are ignored.
			/// </summary>
			[SerializeField]
			protected Transform camera_locator_;
			[SerializeField]
			protected float vertical_drag_interpolate_ = 0.25f;
			/// <summary>
			/// Degrees of yaw per unit of horizontal drag.
			/// </summary>
			[SerializeField]
			protected float horizontal_drag_interpolate_ = 0.5f;
			/// <summary>
			/// Pointer position at press. The drag threshold is measured from here.
			/// </summary>
			protected Vector2 start_position_ = Vector2.zero;
			/// <summary>
			/// Reset on press and set once the threshold is crossed. A release without it counts as
			/// a tap.
			/// </summary>
			protected bool is_dragged_;
			private static readonly float kRotateAngleLimit = 90f;
			/// <summary>
			/// angle_x_ is kept within 0..90, and the pitch applied is angle_x_ minus 45, giving
			/// -45..45. The start value 45 gives a level pitch of 0.
			/// </summary>
			protected float angle_x_ = kRotateAngleLimit * 0.5f;
			[SerializeField]
			protected float view_angle_limit_up_ = 45f;
			[SerializeField]
			protected float view_angle_limit_bottom_ = 315f;
			protected CpModelViewEventBinder modelview_event_binder_;

            /// <summary>
            /// Enter, Update and Exit forward to the Impl_ hooks that derived states override.
            /// </summary>
            public override void Enter()
			{
				EnterImpl_();
			}

			public override void Update()
			{
				UpdateImpl_();
			}

			public override void Exit()
			{
				ExitImpl_();
			}

			protected virtual void EnterImpl_()
			{
			}

			protected virtual void UpdateImpl_()
			{
			}

			protected virtual void ExitImpl_()
			{
			}

			/// <summary>
			/// Subscribes to whatever binder modelview_event_binder_ holds now. A null binder adds
			/// nothing.
			/// </summary>
			protected virtual void AttachEventHandler()
			{
				if (null != modelview_event_binder_)
				{
					modelview_event_binder_.OnPointerDownDelegater += new System.Action<PointerEventData>(OnPointerDown);
					modelview_event_binder_.OnPointerUpDelegater += new System.Action<PointerEventData>(OnPointerUp);
					modelview_event_binder_.OnBeginDragDelegater += new System.Action<PointerEventData>(OnBeginDrag);
					modelview_event_binder_.OnEndDragDelegater += new System.Action<PointerEventData>(OnEndDrag);
					modelview_event_binder_.OnDragDelegater += new System.Action<PointerEventData>(OnDrag);
				}
			}

			/// <summary>
			/// Removes, in reverse order, the handlers that AttachEventHandler added.
			/// </summary>
			protected virtual void DetachEventHandler()
			{
				if (null != modelview_event_binder_)
				{
					modelview_event_binder_.OnDragDelegater -= new System.Action<PointerEventData>(OnDrag);
					modelview_event_binder_.OnEndDragDelegater -= new System.Action<PointerEventData>(OnEndDrag);
					modelview_event_binder_.OnBeginDragDelegater -= new System.Action<PointerEventData>(OnBeginDrag);
					modelview_event_binder_.OnPointerUpDelegater -= new System.Action<PointerEventData>(OnPointerUp);
					modelview_event_binder_.OnPointerDownDelegater -= new System.Action<PointerEventData>(OnPointerDown);
				}
			}

			/// <summary>
			/// Every point is draggable by default.
			/// </summary>
			protected virtual bool HitInDraggableArea(Vector3 vec)
			{
				return true;
			}

			/// <summary>
			/// The drag threshold is 1 millimetre by default.
			/// </summary>
			protected virtual float GetDistanceToDetermineDragging()
			{
				return 1.0f;
			}

        protected virtual void OnTappedViewArea()
		{
		}

        protected void OnPointerDown(PointerEventData event_data)
		{
			// Each press resets the drag state.
			start_position_ = event_data.position;
			is_dragged_ = false;
		}

			public void OnPointerUp(PointerEventData event_data)
			{
				// No drag since the press means a tap.
				if (false == is_dragged_)
				{
					OnTappedViewArea();
				}
			}

			public void OnBeginDrag(PointerEventData event_data)
			{
			}

			public void OnEndDrag(PointerEventData event_data)
			{
			}

			public void OnDrag(PointerEventData event_data)
			{
				// Without a locator, drags are ignored and is_dragged_ stays false, so the release
				// still counts as a tap.
				if (null == camera_locator_)
				{
					return;
				}
				if (false == is_dragged_)
				{
					// Distance from the press point, in screen units.
					var delta = event_data.position - start_position_;
					var distance = delta.magnitude;
					// The threshold is in millimetres after conversion from screen units. Until it
					// is crossed the touch still counts as a tap.
					if (GetDistanceToDetermineDragging() > CpUtility.ConvertVecto3ToMilliMeter(distance))
					{
						return;
					}

					// Crossing the threshold only flags the drag. Rotation starts with the next
					// drag event.
					is_dragged_ = true;
				}
				else
				{
	    			// Starts from the locator's current world yaw.
	    			var angle_y = camera_locator_.eulerAngles.y;
		            // Example: a 10 unit horizontal drag with the default 0.5 factor turns the
		            // camera by 5 degrees.
		            angle_y += event_data.delta.x * horizontal_drag_interpolate_;

					// angle_x_ is clamped to 0..90 before use.
					if (0.0f > angle_x_)
					{
						angle_x_ = 0.0f;
					}
		            if (angle_x_ > kRotateAngleLimit)
	                {
	                    angle_x_ = kRotateAngleLimit;
	                }

					// Roll is kept at 0.
					camera_locator_.eulerAngles = new Vector3( angle_x_ - kRotateAngleLimit * 0.5f, angle_y, 0f);
				}
			}
		}
	}

	public partial class CpEquipmentChangeSceneFsm : CpSceneBaseWith3DModel
	{
		protected class BackState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpEquipmentChangeSceneFsm equipment_fsm_;

			public override void Enter()
			{
				// Runs in a coroutine so a frame can pass after the sound and guard.
				equipment_fsm_ = Owner as CpEquipmentChangeSceneFsm;
				equipment_fsm_.StartCoroutineCall(DelayEnter());
			}

			/// <summary>
			/// Guard collision is enabled before the fade so taps during it are blocked.
			/// </summary>
			private IEnumerator DelayEnter()
			{
				equipment_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				equipment_fsm_.EquipmentTopScript.SetEnableGuardCollision(true);
				yield return new WaitForEndOfFrame();
				// After one frame, fades out and closes the title. The pop happens when the fade
				// finishes.
				equipment_fsm_.FadeOut(OnComplete_FadeOut, false);
				equipment_fsm_.SceneTitleBinderScript.Close();
			}

			public void OnComplete_FadeOut()
			{
				// Pops this scene once the fade-out is done.
				equipment_fsm_.PopScene();
			}
		}

		/// <summary>
		/// Steps the character through tribe and gender for model checks. Gender goes 1 to 2 and
		/// then advances the tribe. Tribe 4 jumps to tribe 5 with gender 2. From tribe 5 with
		/// gender 2 it wraps to tribe 1 with gender 1.
		/// </summary>
		protected class CpEquipmentChangeScene_DebugTribeChange : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpEquipmentChangeSceneFsm equipment_fsm_;
			private CpGameMain game_main_;

			public override void Enter()
			{
				equipment_fsm_ = Owner as CpEquipmentChangeSceneFsm;
				game_main_ = equipment_fsm_.GetGameMain();
				// Calls StartCoroutine on the owner directly.
				equipment_fsm_.StartCoroutine(ChangeTribe());
			}

			public override void Exit()
			{
			}

			private IEnumerator ChangeTribe()
			{
				CpCharaSaveFormat chara_info = game_main_.UserInfo.CurrentCharacter;
				// Tribe 4 skips its own gender step and goes to tribe 5, gender 2.
				if (4 == chara_info.AvatarInfo.Tribe)
				{
					chara_info.AvatarInfo.Tribe = 5;
					chara_info.AvatarInfo.Gender = 2;
				}
				else
				{
					// Example: tribe 2, gender 2 becomes gender 3, which wraps to tribe 3, gender
					// 1.
					chara_info.AvatarInfo.Gender++;
					if (chara_info.AvatarInfo.Gender > 2)
					{
						chara_info.AvatarInfo.Gender = 1;
						chara_info.AvatarInfo.Tribe++;
						if (chara_info.AvatarInfo.Tribe > 4)
						{
							// Any tribe above 4, including the step out of tribe 5, wraps to tribe
							// 1.
							chara_info.AvatarInfo.Tribe = 1;
						}
					}
				}
				// Queues this character and reloads the model. Finished is sent once loading
				// completes.
				CpCharacterModelContainer.Instance.EquipChangeContainer.Add(equipment_fsm_.IndexCharacter);
				CpCharacterModelContainer.Instance.RequestModelReload();
				while (false == CpCharacterModelContainer.Instance.IsFinishedLoadModel())
				{
					yield return new WaitForEndOfFrame();
				}
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Sends the final gear or looks to the server once per scene, guarded by is_already_sync_.
		/// It runs only when gear changed (DontDestroy was called). AbleDestroy is called only
		/// after success or a reboot error.
		/// </summary>
		protected class ForceSyncState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, ICpEquipmentChangeClientListener, ICpEquipmentChangeAvatarClientListener
		{
			protected CpEquipmentChangeSceneFsm equipment_fsm_;
			/// <summary>
			/// The error dialog is created on the first failed response and reused afterwards.
			/// </summary>
			protected CpCommonPopS1Btn common_dialog_;
			/// <summary>
			/// Both clients are created on first use and kept for retries.
			/// </summary>
			protected CpEquipmentChanageClient equipchange_client_;
			protected CpEquipmentChanageAvatarClient avatar_client_;

			public override void Enter()
			{
				equipment_fsm_ = Owner as CpEquipmentChangeSceneFsm;
				equipment_fsm_.DumpNowState(false);
				// The flag is set before any request is sent, so any later entry returns here even
				// while a request is still pending.
				if (equipment_fsm_.is_already_sync_)
				{
					return;
				}
				equipment_fsm_.is_already_sync_ = true;
				if (false == equipment_fsm_.EnableDestroy)
				{
					// The overlay stays up until a success or a reboot error.
					equipment_fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
					equipment_fsm_.StartCoroutineCall(PostSaveRoutine(true));
				}
			}

			/// <summary>
			/// Only the first attempt registers the error handler. Retries pass false so OnError is
			/// not added twice.
			/// </summary>
			private IEnumerator PostSaveRoutine(bool register = true)
			{
				if (register)
				{
					// OnError is attached once for the whole sync.
					equipment_fsm_.GetWebApiErrorHandler().OnErrorCallback += OnError;
				}
				yield return new WaitForEndOfFrame();
				// Looks mode sends EquipmentLooksInfo and gear mode sends EquipmentInfo, each
				// through its own client.
				if (equipment_fsm_.IsLooksMode)
				{
					if (null == avatar_client_)
					{
						avatar_client_ = new CpEquipmentChanageAvatarClient();
					}
					avatar_client_.DoRequest(equipment_fsm_.GetGameMain().UserInfo.CurrentCharacter.EquipmentLooksInfo, this);
				}
				else
				{
					if (null == equipchange_client_)
					{
						equipchange_client_ = new CpEquipmentChanageClient();
					}
					equipchange_client_.DoRequest(equipment_fsm_.GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo, this);
				}
			}

			protected void ShowErrorMessage()
			{
				// Set up once. The message comes from GetNetworkErrMsg(null).
				if (null == common_dialog_)
				{
					common_dialog_ = MonoBehaviour.Instantiate<CpCommonPopS1Btn>(equipment_fsm_.GetCommonPopS1Btn());
					equipment_fsm_.AddForeGroundCanvas(common_dialog_);
					common_dialog_.SetUp(equipment_fsm_.GetNetworkErrMsg(null), "ＯＫ");
				}
				// The handler is added on every open and removed on click, so at most one
				// subscription is active.
				common_dialog_.OnClickOkEvent += HandleOnClickOkEvent;
				common_dialog_.Open();
			}

			protected void HandleOnClickOkEvent()
			{
				// Removed before closing, so a second click does nothing.
				common_dialog_.OnClickOkEvent -= HandleOnClickOkEvent;
				common_dialog_.Close(() =>
				{
					// Retries without registering OnError again.
					equipment_fsm_.StartCoroutineCall(PostSaveRoutine(false));
				});
			}

			/// <summary>
			/// Only a reboot error ends the sync. Other errors are left to the server error
			/// handler.
			/// </summary>
			protected void OnError(bool is_reboot)
			{
				if (is_reboot)
				{
					// Reboot: the handler is removed, the overlay hidden and the scene allowed to
					// be destroyed.
					equipment_fsm_.GetWebApiErrorHandler().OnErrorCallback -= OnError;
					equipment_fsm_.GetCommonLoading().Hide();
					equipment_fsm_.AbleDestroy();
				}
			}

			public void OnSucceeded_EquipmentChange(EquipmentChangeResponse response)
			{
				// A null response or a non-zero result shows the error dialog, and OK retries the
				// request.
				if (null == response || 0 != response.result)
				{
					ShowErrorMessage();
				}
				else
				{
					// Success releases the error handler, hides the overlay and calls AbleDestroy.
					equipment_fsm_.GetWebApiErrorHandler().OnErrorCallback -= OnError;
					equipment_fsm_.GetCommonLoading().Hide();
					equipment_fsm_.AbleDestroy();
				}
			}

			public void OnSucceeded_EquipmentChangeAvatar(EquipmentChangeAvatarResponse response)
			{
				// Same handling for the looks request.
				if (null == response || 0 != response.result)
				{
					ShowErrorMessage();
				}
				else
				{
					equipment_fsm_.GetWebApiErrorHandler().OnErrorCallback -= OnError;
					equipment_fsm_.GetCommonLoading().Hide();
					equipment_fsm_.AbleDestroy();
				}
			}
		}
	}
}
