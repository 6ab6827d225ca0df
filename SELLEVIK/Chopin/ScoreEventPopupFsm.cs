/*
 * Runs a state machine with one start state that builds and opens the event-score result popup.
 * Initialize reads the passed scene parameter, loads the popup prefab, and fills its Cell
 * container in order with a title row and a score row per event, plus reward rows when an event
 * has rewards. Closing through the popup's single button plays a sound, closes the popup and then
 * calls the parameter's end_callback.
 */
using System;
using System.Linq;
using SELLEVIK.Chopin.Core;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace SELLEVIK.Chopin
{
	public class ScoreEventPopupFsm : CpSceneBaseWithTitlePanelFsm
	{
		/// <summary>
		/// シーンへの受け渡しパラメータ.
		/// </summary>
		public class ScoreEventPopupSceneParam
		{
			public CpPhotonServerRequest.CpInitFieldResponse	init_response;
			public CpPhotonServerRequest.CpQuestResultResponse	result_response;

			public System.Action end_callback;
		}

		public ScoreEventPopup ScoreEventPopup { get; set; }

		#region ステート
		private enum StateEvent : int
		{
			Finished	= 0		// 演出等の終了
		}
		protected class Initialize : StateBase
		{
			private ScoreEventPopupFsm fsm_;

			public override void Enter()
			{
				//------------------------------------------------------------
				// State Machine セットアップ.
				//------------------------------------------------------------
				// Owner はアタッチしている親Fsm
				fsm_ = Owner as ScoreEventPopupFsm;
				// StartParameter must be a ScoreEventPopupSceneParam; the cast yields null
				// otherwise.
				var param = fsm_.StartParameter as ScoreEventPopupSceneParam;

				fsm_.ScoreEventPopup = Object.Instantiate(Resources.Load<ScoreEventPopup>("UI/QuestResult/EventScoreResult"));
				// The title comes from the first event only. A list that is empty gives an empty
				// title.
				fsm_.ScoreEventPopup.Setup(param.result_response.EventScoreList != null && param.result_response.EventScoreList.Any() ? param.result_response.EventScoreList[0].eventName : string.Empty,
				                           string.Empty,
				                           TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10005),
				                           null,
				                           () =>
			                               {
				                               fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				                               // end_callback runs only after the close has
				                               // completed.
				                               fsm_.ScoreEventPopup.Close(()=> { param.end_callback(); });
			                               });
				// The popup is added to the foreground canvas before any rows are created under
				// its Cell.
				fsm_.GetForeGroundCanvas().AddUI(fsm_.ScoreEventPopup.gameObject);

				var score_base = Resources.Load<GameObject>("UI/QuestResult/ResultEventScore");
				var title_base = Resources.Load<GameObject>("UI/QuestResult/ResultTitle");
				var data_body_base = Resources.Load<GameObject>("UI/QuestResult/ResultBody");
				var data_icon_base = Resources.Load<GameObject>("UI/QuestResult/ResultItemIcon");

				// Rows are appended under Cell in creation order. For example, two events, where
				// only the second has rewards, give: title, score, title, score, reward title,
				// reward body.
				if (param.result_response.EventScoreList != null)
				{
					foreach (var item in param.result_response.EventScoreList)
					{
						//表示するデータを生成
						var title_component = CreateRewordTitle(title_base);
						var score_component = CreateScoreView(score_base);

						title_component.Setup(item.eventTypeName, fsm_.GetSpriteManager().GetSprite("title_sub_bg"));
						score_component.Setup(item.score);

						// An empty but non-null rewardList still produces a reward title and an
						// empty body.
						if (item.rewardList != null)
						{
							var reword_title_component = CreateRewordTitle(title_base);
							reword_title_component.Setup(item.rewardName, fsm_.GetSpriteManager().GetSprite("title_sub_bg2"));
							CreateRewordData(data_body_base, data_icon_base, item.rewardList);
						}
					}
				}

				// Scrolling is enabled only in the open-completion callback, after Setup has
				// disabled it.
				fsm_.ScoreEventPopup.Open(() =>
					                      {
						                      fsm_.ScoreEventPopup.EnableScrollRect(true);
					                      });
			}

			public override void Exit()
			{
			}

			private ResultEventScore CreateScoreView(GameObject score_base)
			{
				var result = Create(score_base, fsm_.ScoreEventPopup.Cell);
				// A new ResultEventScore script is added to the instance, and its Awake binds the
				// fields before Setup is called.
				return result.AddComponent<ResultEventScore>();
			}

			private ResultTitle CreateRewordTitle(GameObject title_base)
			{
				var result = Create(title_base, fsm_.ScoreEventPopup.Cell);
				return result.AddComponent<ResultTitle>();
			}

			private void CreateRewordData(GameObject body_base, GameObject item_icon_base, CpPhotonServerRequest.ItemData[] list)
			{
				var result = Create(body_base, fsm_.ScoreEventPopup.Cell);
				foreach (var item in list)
				{
					// Each icon is parented to the body row just created, not to Cell.
					var item_object = Create(item_icon_base, result.transform);
					var item_comp = item_object.GetComponent<CpResultThumbnailItem>();
					
					item_comp.SetItemImage((EnumDefine.ASSET_CATEGORY) item.acid, item.aid);
					item_comp.SetItemCount((EnumDefine.ASSET_CATEGORY) item.acid, item.num);
					SetButtonAction(item_comp, item);

					// Only ESSENCE items are given an element.
					if (item.acid == (int) EnumDefine.ASSET_CATEGORY.ESSENCE)
					{
						item_comp.SetElement((EnumDefine.Element) item.el);
					}
				}
			}

			private void SetButtonAction(CpResultThumbnailItem item, CpPhotonServerRequest.ItemData data)
			{
				item.SetButtonClickAction(obj =>
				                          {
					                          // The closure captures this item's data, so each
					                          // icon opens the detail for its own entry.
					                          fsm_.ShowAssetDetail((EnumDefine.ASSET_CATEGORY) data.acid, data.aid, data.num, null, (EnumDefine.Element) data.el);
				                          });
			}
			
			private GameObject Create(GameObject base_object, Transform parent)
			{
				var result = Object.Instantiate(base_object);
				// The instance is registered with the canvas first and then moved under the given
				// parent.
				fsm_.GetForeGroundCanvas().AddUI(result);
				result.transform.SetParent(parent);
				// SetParent keeps the world transform by default, which can change the local
				// scale, so the scale is reset to one afterwards.
				result.transform.localScale = Vector3.one;
				return result;
			}
		}
		#endregion

		#region MonoBehaviour

		protected override void InitStateTableImpl_()
		{
			// Initialize is the start state, so all popup building happens on entry.
			SetStartState<Initialize>();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		#endregion

	}
}
