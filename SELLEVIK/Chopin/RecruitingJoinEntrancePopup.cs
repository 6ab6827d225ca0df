/*
 * Fills a join popup for one recruitment entry and rebuilds its contents on every SetUp call.
 * SetUp finds child widgets under a fixed window path the first time and caches them in fields. It
 * also loads the banner, title and member-list cells from Resources once and refills them on later
 * calls. Host status and whether the current user has already joined decide which texts and
 * buttons are shown, and the buttons forward to the callbacks passed in. SetupStaminaNumber and
 * SetupTimeData rely on fsm_, stamina_bar_root_ and banner_cell_, which SetUp fills, so SetUp must
 * run first.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class RecruitingJoinEntrancePopup : CpApplicationPopupUIBase
	{
		/// <summary>
		/// Path prefix under this popup's transform; every lookup appends a child name to it, e.g.
		/// WINDOW + "btns/btn_yes".
		/// </summary>
		const string WINDOW = "cfjep_content/cfjep_win/";

		/// <summary>
		/// Parent for the three cells created in SetUp; Contents() returns the same cached
		/// reference.
		/// </summary>
		Transform contents_ = null;
		Transform stamina_bar_root_ = null;

		Button button_join_ = null;
		Button button_edit_ = null;
		Text text_join_ = null;

		Button button_cancel_ = null;

		// 挑戦対象の残スタミナ情報
		Text text_info_ = null;

		// 挑戦ボタンの上にある注意書きテキスト
		Text text_w_info_ = null;

		//画面上部にあるモノ1
		GameObject go_banner_ = null;
		RecruitingQuestListCell banner_cell_ = null;

		//画面上部にあるモノ2
		GameObject go_info_ = null;
		RecruitmentListCell info_component_ = null;

		RecruitmentListTitleCell title_cell_ = null;

		QuestStaminaBar stamina_bar_ = null;

		/// <summary>
		/// Stored by SetUp and read later by SetupStaminaNumber and SetupTimeData.
		/// </summary>
		ContentFinderSceneFsm fsm_;

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		public override void OpenAnimation(System.Action complete_open)
		{
			// Moving the popup to the last sibling makes it draw above its sibling UI before the
			// base open animation starts.
			gameObject.GetComponent<Transform>().SetAsLastSibling();
			base.OpenAnimation(complete_open);
		}

		/// <summary>
		/// id indexes member_data.recruitList; the join, edit and cancel callbacks are attached to
		/// buttons, and the job-icon callback is handed to the member-list cell.
		/// </summary>
		public void SetUp(ContentFinderSceneFsm fsm, int id, bool is_host, ContentsFinderRecruitmentMemberListResponse member_data, WorldAreaTable.WorldAreaData world_area_data, WorldDungeonTable.WorldDungeonData world_dungeon_data, System.Action<int, int> click_jobicon_callback, System.Action join_callback, System.Action edit_callback, System.Action cancel_callback)
		{
			fsm_ = fsm;

			var user_id = fsm.GetGameMain().UserInfo.UserId;
			// Computed once here and used only to decide whether text_info_ is shown.
			var is_my_joined = JoinedMember(user_id, id, member_data);

			{
				GameObject go = null;
				GameObject inst = null;

				if(contents_ == null)
				{
					// コンテンツへのパス
					// cfjep_content/cfjep_win/cfjep_item
					UnityExtensionMethod.TryFind(this.transform, WINDOW + "cfjep_item", trn =>
					{
						UnityExtensionMethod.TryGetComponent(trn, (Transform component)=>
						{
							contents_ = component;
						});
					});
				}

				if(stamina_bar_root_ == null)
				{
					// スタミナゲージへのパス
					// cfjep_content/cfjep_win/Bar_locator
					UnityExtensionMethod.TryFind(this.transform, WINDOW + "Bar_locator", trn =>
					{
						UnityExtensionMethod.TryGetComponent(trn, (Transform component)=>
						{
							stamina_bar_root_ = component;
						});
					});
				}

				//画面上部にあるモノ1について　=banner
				if(go_banner_ == null)
				{
					// 生成
					go = Resources.Load<GameObject>("UI/ContentsFinder/ContentsFinderRecruitmentQuestListCell");
					inst = UnityEngine.Object.Instantiate(go);
					fsm.Canvas.AddUI(inst);							//canvas
					// SetParent keeps the world transform by default, so Fitter then resets the
					// local position, scale and rotation inside contents_.
					inst.transform.SetParent(contents_);			//controle content
					this.Fitter(ref inst);									//controle
					UnityExtensionMethod.TryGetComponent(inst, (RecruitingQuestListCell c)=>
					{
						banner_cell_ = c;
					});
					banner_cell_.Show(false);
					// Width expansion is turned off so the banner's children keep their own widths
					// inside the horizontal layout.
					var layout = inst.AddComponent<HorizontalLayoutGroup>();
					layout.childForceExpandWidth = false;

					UnityExtensionMethod.TryGetComponent(inst, (Button c)=>
					{
						// ボタンが押せないようにして見た目にも影響させない
						c.enabled = false;
					});

					go_banner_ = inst;
				} // if(go_banner_ == null)

				//バナーをロード、生成したアセットにセットする
				fsm_.LoadSprite(world_area_data.RecruitBannerPrefabName, sps =>
				{
					if(sps != null && sps.Length > 0) {
						banner_cell_.SetupSprite( sps[0] );
					}
				});

				// A zero span is shown until SetupTimeData supplies the real remaining time.
				banner_cell_.SetupCloseTime(new TimeSpan(0));
			}

			if(title_cell_ == null)
			{
				// 生成
				var go = Resources.Load<GameObject>("UI/ContentsFinder/ContentsFinderRecruitmentListPopTitleCell");
				var inst = UnityEngine.Object.Instantiate(go);
				fsm.Canvas.AddUI(inst);							//canvas
				inst.transform.SetParent(contents_);			//controle content
				this.Fitter(ref inst);									//controle
				title_cell_ = inst.GetComponent<RecruitmentListTitleCell>();
			} // if(title_cell_ == null)

			title_cell_.SetupParamater(fsm, 0, world_dungeon_data.WorldDungeonName, world_dungeon_data.StaminaNumber, -1, null);

			if(go_info_ == null)
			{
				// 生成
				var go = Resources.Load<GameObject>("UI/ContentsFinder/ContentsFinderRecruitmentListPopCell");
				var inst = UnityEngine.Object.Instantiate(go);
				fsm.Canvas.AddUI(inst);							//canvas
				inst.transform.SetParent(contents_);			//controle content
				this.Fitter(ref inst);									//controle
				go_info_ = inst;
				info_component_ = go_info_.GetComponent<RecruitmentListCell>();
			} // if(go_info_ == null)
			// The ID is assigned before SetupParamater on every call, because the cell is reused
			// across calls.
			info_component_.ID = id;
			info_component_.SetupParamater(fsm, member_data, click_jobicon_callback, false);

			if(stamina_bar_root_ != null)
			{
				// A new bar is created on each call from the user's current stamina and this
				// dungeon's stamina cost.
				stamina_bar_ = QuestStaminaBar.Create(stamina_bar_root_.gameObject, fsm_.GetGameMain().UserInfo.StaminaInfo, world_dungeon_data.StaminaNumber);
				stamina_bar_.gameObject.SetActive(true);
			}

			if(text_info_ == null)
			{
				// 説明文テキストへのパス
				// cfjep_content/cfjep_win/cfjep_tx_1
				UnityExtensionMethod.TryFind(this.transform, WINDOW + "cfjep_tx_1", trn =>
				{
					UnityExtensionMethod.TryGetComponent(trn, (Text component)=>
					{
						text_info_ = component;
					});
				});
			}
			if(text_info_ != null)
			{
				// Shown only to a visitor who has not joined: host false and not joined makes it
				// active, and either host or joined hides it.
				text_info_.gameObject.SetActive(!is_my_joined && !is_host);
			}

			if(text_w_info_ == null)
			{
				// 参加ボタンの上にあるWARNINGへのパス
				// cfjep_content/cfjep_win/cfjep_tx_2_var
				UnityExtensionMethod.TryFind(this.transform, WINDOW + "cfjep_tx_2_var", trn =>
				{
					UnityExtensionMethod.TryGetComponent(trn, (Text component)=>
					{
						text_w_info_ = component;
					});
				});
			}
			if(text_w_info_ != null)
			{
				text_w_info_.text = TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23015);
			}

			if(button_join_ == null)
			{
				// 参加、再参加ボタンへのパス
				// cfjep_content/cfjep_win/btns/btn_yes
				UnityExtensionMethod.TryFind(this.transform, WINDOW + "btns/btn_yes", trn =>
				{
					UnityExtensionMethod.TryGetComponent(trn, (Button component)=>
					{
						button_join_ = component;
					});
				});
			}
			if(button_join_ != null)
			{
				if(text_join_ == null)
				{
					// 参加、再参加ボタンテキストへパス
					// Text
					UnityExtensionMethod.TryFind(button_join_.transform, "Text", trn =>
					{
						UnityExtensionMethod.TryGetComponent(trn, (Text component)=>
						{
							text_join_ = component;
						});
					});
				}
				// An earlier SetUp call may have hidden this button for a joined user, so it is
				// reactivated before the host and joined checks run again.
				if(!button_join_.gameObject.activeSelf)
				{
					button_join_.gameObject.SetActive(true);
				}
				if(text_join_ != null)
				{
					// Hosts get a fixed label literal on this button. A non-host who already
					// appears in the member list has the button hidden. Both steps happen only
					// when the label Text was found.
					if(is_host)
					{
						text_join_.text = "編集";
					} // is_host
					else
					{
						if(JoinedMember(user_id, id, member_data) && button_join_.gameObject.activeSelf)
						{
							button_join_.gameObject.SetActive(false);
						}
						text_join_.text = "参加する";
					}
				}
				// Old listeners are removed first so repeated SetUp calls do not stack handlers;
				// join_callback is null-checked at click time.
				button_join_.onClick.RemoveAllListeners();
				button_join_.onClick.AddListener(() =>
				{
					if(join_callback != null) join_callback();
				});
			}

			if(button_edit_ == null)
			{
				// 編集ボタンへのパス
				// cfjep_content/cfjep_win/btns/btn_yes2
				UnityExtensionMethod.TryFind(this.transform, WINDOW + "btns/btn_yes2", trn =>
				{
					UnityExtensionMethod.TryGetComponent(trn, (Button component)=>
					{
						button_edit_ = component;
					});
				});
			}
			if(button_edit_ != null)
			{
				// The edit button is visible only for the host.
				button_edit_.gameObject.SetActive(is_host);
				button_edit_.onClick.RemoveAllListeners();
				button_edit_.onClick.AddListener(() =>
				{
					if(edit_callback != null) edit_callback();
				});
			}

			if(button_cancel_ == null)
			{
				// 削除ボタンへのパス
				// cfjep_content/cfjep_win/btns/btn_no
				UnityExtensionMethod.TryFind(this.transform, WINDOW + "btns/btn_no", trn =>
				{
					UnityExtensionMethod.TryGetComponent(trn, (Button component)=>
					{
						button_cancel_ = component;
					});
				});
			}
			if(button_cancel_ != null)
			{
				button_cancel_.onClick.RemoveAllListeners();
				button_cancel_.onClick.AddListener(() =>
				{
					// Cancel closes the popup and passes cancel_callback on to Close.
					this.Close(cancel_callback);
				});
			}

		} // end func.

		/// <summary>
		/// Replaces stamina_bar_ with a bar built for the given cost; stamina_bar_root_ and fsm_
		/// must already be set by SetUp.
		/// </summary>
		public void SetupStaminaNumber(int stamina_num)
		{
			stamina_bar_ = QuestStaminaBar.Create(stamina_bar_root_.gameObject, fsm_.GetGameMain().UserInfo.StaminaInfo, stamina_num);
			stamina_bar_.gameObject.SetActive(true);
		} // end func.

		/// <summary>
		/// The close time is taken from fsm_.SelectData as a Unix timestamp, converted to a
		/// DateTime, and subtracted from now_time. For example, a close time of 12:30 and a
		/// now_time of 12:00 give a 30-minute span for the banner.
		/// </summary>
		public void SetupTimeData(DateTime now_time)
		{
			//募集クローズ時間を計算する
			var t = fsm_.SelectData.CloseDateTime;
			var close_time = CpGlobalTime.convertJSTDateTimeFromUnixtimeStamp(t);
			banner_cell_.SetupTime(close_time-now_time);
		} // end func.

		/// <summary>
		/// Scans the member list of recruitList[id] for user_id. If id is not below
		/// recruitList.Count, the loop condition fails at once and the result is false. The scan
		/// does not stop at the first match, and any match gives true.
		/// </summary>
		private bool JoinedMember(long user_id, int id, ContentsFinderRecruitmentMemberListResponse member_data)
		{
			var result = false;
			for(int i=0; member_data.recruitList.Count > id && i < member_data.recruitList[id].memmberList.Count; ++i)
			{
				// 自分が参加しているかの確認
				if(
					member_data.recruitList.Count          > id &&
					member_data.recruitList[id].memmberList.Count > i &&
					member_data.recruitList[id].memmberList[i].join_user_id == user_id
				)
				{
					result = true;
				}
			} // for
			return result;
		} // end func.

		//通常のリソースの位置、大きさ、角度を復活させる
		private void Fitter(ref GameObject obj)
		{
			// Resets the transform relative to the new parent so the instantiated cell sits at the
			// parent's origin at unit scale with no rotation.
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale    = Vector3.one;
			obj.transform.localRotation = Quaternion.identity;
		} // end func.

		/// <summary>
		/// Runs the same lazy lookup as SetUp, so it can be called before SetUp; it returns null if
		/// the path is not found.
		/// </summary>
		public Transform Contents()
		{
			if(contents_ == null)
			{
				// コンテンツへのパス
				// cfjep_content/cfjep_win/cfjep_item
				UnityExtensionMethod.TryFind(this.transform, WINDOW + "cfjep_item", trn =>
				{
					UnityExtensionMethod.TryGetComponent(trn, (Transform component)=>
					{
						contents_ = component;
					});
				});
			}
			return contents_;
		} // end func.

	} // end class.

} // end namespace.
