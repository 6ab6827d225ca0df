/*
 * Scene that fetches one notice's details from the server and shows them in a popup. Its state
 * machine is built in InitStateTableImpl_ and runs Initialize, GetInformationDetailData,
 * ViewDetail and Exit in that order. Initialize takes the start parameter and creates the popup
 * once. The fetch state copies the response into InformationData and InformationDetailData, which
 * ViewDetail hands to the popup. An API failure, a close press or a back event leads to Exit,
 * which closes the popup, pops the scene and fires the caller's completion callback. Link presses
 * open a web view or start another scene named by the link text.
 */
using System;
using UnityEngine;

using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// お知らせ詳細表示シーン.
	/// </summary>
	public class CpInformationDetailScene : CpSceneBaseWithTitlePanelFsm
	{
		/// <summary>
		/// 初期化ステート.
		/// </summary>
		private class Initialize : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				var owner = Owner as CpInformationDetailScene;

				// The generic start parameter is consumed once and cleared, so a later Initialize
				// keeps the already stored SceneStartParameter.
				if (owner.StartParameter != null)
				{
					// The start parameter must be a CpSceneStartParameter; the explicit cast
					// throws otherwise.
					owner.SceneStartParameter = (CpInformationDetailScene.CpSceneStartParameter)owner.StartParameter;
					owner.StartParameter = null;
				}

				// The popup is instantiated from the serialized prefab only on the first run, then
				// reused.
				if (owner.InformationDetailUi == null)
				{
					owner.InformationDetailUi = UnityEngine.Object.Instantiate(owner.info_detail_list_ui_base_);
					owner.AddForeGroundCanvas(owner.InformationDetailUi);
				}

				// Kept hidden until ViewDetail has data to show.
				owner.InformationDetailUi.gameObject.SetActive(false);

				if (owner.SceneStartParameter != null && owner.SceneStartParameter.InitializedCallback != null)
				{
					owner.SceneStartParameter.InitializedCallback();
				}

				this.Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// お知らせ詳細取得ステート.
		/// </summary>
		private class GetInformationDetailData : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				var fsm = this.Owner as CpInformationDetailScene;

				fsm.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				GenericClient<InfoDetailRequest, InfoDetailResponse>.DoRequest(
					(request) =>
					{
						// SceneStartParameter must be set by now, since the request reads it
						// without a null check.
						request.informationId = fsm.SceneStartParameter.SelectedInformationId;
						request.gmFlag = fsm.SceneStartParameter.InfoGmFlg;
					},
					(response) =>
					{
						fsm.GetCommonLoading().Hide();

						// A null response means no usable reply and shows the network error
						// message; a non-zero result shows the server's own detail text. Both go
						// to Exit after OK.
						if (response == null)
						{
							fsm.ShowCommonPopS1Btn(fsm.GetNetworkErrMsg(null), () =>
							{
								this.Fsm.SendEvent((int)StateEvent.ApiError);
							}, "ＯＫ");
						}
						else if (response.result != 0)
						{
							fsm.ShowCommonPopS1Btn(response.detail, () =>
							{
								this.Fsm.SendEvent((int)StateEvent.ApiError);
							}, "ＯＫ");
						}
						else
						{
							// Only the fields shown here are filled; GmFlg, AlreadyRead,
							// SortWeight and SpriteName keep their defaults.
							var information_data = new InformationData();
							information_data.InformationId = response.informationDetail.information_id;
							information_data.Title = response.informationDetail.title;
							information_data.CategoryTitle = response.informationDetail.category_title;
							information_data.OpenDateTime = response.informationDetail.open_date_time;
							information_data.CloseDateTime = response.informationDetail.close_date_time;
							information_data.CategoryTitleColor = response.informationDetail.category_title_color;
							fsm.InformationData = information_data;

							var information_detail_data = new InformationDetailData();
							information_detail_data.InformationDetailId = response.informationDetail.information_detail_id;
							information_detail_data.InformationDetail = response.informationDetail.information_detail;
							information_detail_data.LinkBtnLabel = response.informationDetail.link_btn_label;
							information_detail_data.Link = response.informationDetail.link;
							fsm.InformationDetailData = information_detail_data;

							// Sent only after both data objects are stored, because ViewDetail
							// reads them on Enter.
							this.Fsm.SendEvent((int)StateEvent.Finished);
						}
					},
					true);
			}
		}

		/// <summary>
		/// お知らせ詳細表示ステート.
		/// </summary>
		private class ViewDetail : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				// Stored in a field because the click handlers below run later and need the scene.
				fsm_ = Owner as CpInformationDetailScene;

				fsm_.InformationDetailUi.SetUp(
					fsm_.InformationData,
					fsm_.InformationDetailData,
					OnClick_CloseDetail,
					OnClick_Link);
				// Open is skipped when the popup is already open, which avoids replaying its
				// opening.
				if ( !fsm_.InformationDetailUi.IsOpened )
				{
					fsm_.InformationDetailUi.Open();
				}
			}

			/// <summary>
			/// 詳細閉じる処理.
			/// </summary>
			private void OnClick_CloseDetail()
			{
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

				// Finished from ViewDetail leads to Exit.
				Fsm.SendEvent((int)StateEvent.Finished);
			}

			/// <summary>
			/// リンク押下時の処理.
			/// </summary>
			/// <param name="detail_data">Detail data.</param>
			private void OnClick_Link(InformationDetailData detail_data)
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				Uri source_uri = null;
				// An absolute http or https link opens the web view and leaves this scene as it
				// is; any other text is treated as a scene name below.
				if (Uri.TryCreate(detail_data.Link, UriKind.Absolute, out source_uri))
				{
					var scheme = source_uri.Scheme;
					if (scheme == Uri.UriSchemeHttp || scheme == Uri.UriSchemeHttps)
					{
						// 外部リンク
						fsm_.OpenWebView(detail_data.Link);
						return;
					}
				}

				// Any link containing "Quest" (case-sensitive) takes this branch.
				if (detail_data.Link.Contains("Quest"))
				{
					// When equipment is at or over the limit, the over-limit scene is pushed
					// instead of leaving for a quest.
					if (fsm_.GetGameMain().UserInfo.MaxEquipmentCount <= fsm_.GetGameMain().UserInfo.EquipmentContainer.EquipmentCount)
					{
						fsm_.PushScene("EquipmentPossessionOver", null);
					}
					else
					{
						fsm_.FadeOut(
							() =>
							{
								var sp = detail_data.Link.Split(',');
								// A link such as "Quest,3,5" starts scene "Quest" with world 3 and
								// area 5; int.Parse throws if those parts are not numbers. With
								// fewer than three parts, the whole link is used as the scene
								// name.
								if (sp.Length > 2)
								{
									fsm_.StartScene(sp[0], new CpQuestSceneFsm.CpQuestStartParameter()
									{
										ToWorldId = int.Parse(sp[1]),
										ToWorldAreaId = int.Parse(sp[2])
									});
									return;
								}
								else
								{
									fsm_.StartScene(detail_data.Link);
								}
							});
					}
				}
				else if (detail_data.Link == "Gacha" || detail_data.Link == "GachaAbility")
				{
					// Only the exact strings "Gacha" and "GachaAbility" reach here; each chooses
					// the gacha type the Gacha scene opens on.
					var start_param = new CpGachaSceneFsm.SceneStartParameter();
					if (detail_data.Link == "Gacha")
					{
						start_param.init_gacha_type = CpGachaSceneFsm.GACHA_TYPE.EQUIPMENT;
					}
					else if (detail_data.Link == "GachaAbility")
					{
						start_param.init_gacha_type = CpGachaSceneFsm.GACHA_TYPE.ABILITY;
					}

					fsm_.FadeOut(
						() =>
						{
							fsm_.StartScene("Gacha", start_param);
					});
				}
				else
				{
					// Any other link text is passed to StartScene as a scene name.
					fsm_.FadeOut(
						() =>
						{
							fsm_.StartScene(detail_data.Link);
					});
				}
			}

		  private CpInformationDetailScene fsm_;
		}

		/// <summary>
		/// クローズステート.
		/// </summary>
		private class Exit : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				var fsm = Owner as CpInformationDetailScene;

				// The scene is popped only after the close animation's callback runs.
				fsm.InformationDetailUi.Close(()=>
				{
					fsm.PopScene();

				    if (fsm.SceneStartParameter != null && fsm.SceneStartParameter.CompleteCallback != null)
				    {
				        fsm.SceneStartParameter.CompleteCallback();
				        // Cleared after the call so the completion callback fires at most once.
				        fsm.SceneStartParameter.CompleteCallback = null;
				    }
				});
			}
		}

		/// <summary>
		/// ステートイベント.
		/// </summary>
		private enum StateEvent
		{
			/// <summary>
			/// Cast to int for AddTransition and SendEvent.
			/// </summary>
			Finished,
			ApiError,
		}

		/// <summary>
		/// シーン開始時に渡すパラメータ.
		/// </summary>
		public class CpSceneStartParameter
		{
			/// <summary>
			/// 初期化完了時に呼ぶコールバック.
			/// </summary>
			/// <value>The complete callback.</value>
			public Action InitializedCallback
			{
				get;
				set;
			}

			/// <summary>
			/// 処理が完了した時に呼ぶコールバック.
			/// </summary>
			/// <value>The complete callback.</value>
			public Action CompleteCallback
			{
				get;
				set;
			}

			/// <summary>
			/// 選択したお知らせID.
			/// </summary>
			/// <value>The selected information identifier.</value>
			public int SelectedInformationId
			{
				get;
				set;
			}

			/// <summary>
			/// GMフラグ.
			/// </summary>
			/// <value>The selected information gat.</value>
			public int InfoGmFlg
			{
				get;
				set;
			}
		}

		/// <summary>
		/// 開始パラメータ.
		/// </summary>
		/// <value>The start parameter.</value>
		public CpSceneStartParameter SceneStartParameter
		{
			get;set;
		}

		/// <summary>
		/// お知らせデータ.
		/// </summary>
		/// <value>The information data.</value>
		public InformationData InformationData
		{
			get;
			set;
		}

		/// <summary>
		/// お知らせ詳細データ
		/// </summary>
		/// <value>The information detail data.</value>
		public InformationDetailData InformationDetailData
		{
			get;
			set;
		}

		/// <summary>
		/// お知らせ詳細UI.
		/// </summary>
		/// <value>The information detail UI.</value>
		public CpInformationDetailPopup InformationDetailUi
		{
			get;
			set;
		}

		[Tooltip("お知らせ詳細ポップアップ")]
		[SerializeField] private CpInformationDetailPopup info_detail_list_ui_base_;

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Drops the prefab reference after base teardown.
			info_detail_list_ui_base_ = null;
		}

		/// <summary>
		/// ステート初期化.
		/// </summary>
		protected override void InitStateTableImpl_()
		{
			// Both Finished from the fetch and ApiError are handled, so a failed request still
			// reaches Exit and closes the scene.
			AddTransition<Initialize, GetInformationDetailData>((int)StateEvent.Finished);
			AddTransition<GetInformationDetailData, ViewDetail>((int)StateEvent.Finished);
			AddTransition<GetInformationDetailData, Exit>((int)StateEvent.ApiError);
			AddTransition<ViewDetail, Exit>((int)StateEvent.Finished);
			// The scene base's Back also leaves ViewDetail for Exit, like Finished.
			AddTransition<ViewDetail, Exit>((int)CpSceneBaseFsm.StateEvent.Back);
			// Initialize is the entry state.
			SetStartState<Initialize>();
		}
	}
}
