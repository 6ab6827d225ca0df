/*
 * Shows a popup with details of one present: a reused present-box cell summarising the item, the
 * sender's message, and for some senders a player summary that opens that user's detail view.
 * Popup records the scene and close callback, fills the cell, then requests the present detail.
 * Depending on from_user_id, it either fetches the sender's profile first or goes straight to
 * Setup, which writes the message and opens the popup. The player summary is created once in
 * Awake, so GetUserDetail depends on Awake having run. Closing only invokes the caller's callback.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK
{
namespace Chopin
{
	public class CpPresentDetailPopup : CpApplicationPopupUIBase
	{
		/// <summary>
		/// Reused across popups and overwritten by Import on each sender lookup.
		/// </summary>
		FollowerInfo											saved_user_info_ = new FollowerInfo();

		[SerializeField]
		GameObject												present_attach_point_;

		[SerializeField]
		GameObject												player_attach_point_;

		[SerializeField]
		Text													gift_text_;

		[SerializeField]
		Text													text_;

		[SerializeField]
		GameObject												player_summary_prefab_;
		
		CpSceneBaseWithTitlePanelFsm							attached_scene_;

		Action													close_callback_;

		CpPresentBoxTableViewCell								present_summary_;
		PlayerSummary											player_summary_;

		PresentDetailResponse									saved_present_detail_;

		public CpPresentDetailPopup()
		{}

		public void	Popup(CpSceneBaseWithTitlePanelFsm parent_scene, PresentInfo present_info, Action close_callback)
		{
			attached_scene_		= parent_scene;
			close_callback_		= close_callback;
			
			// The cell is instantiated once and kept for later calls, with its buttons hidden or
			// disabled so it serves only as a display.
			if (present_summary_ == null)
			{
				present_summary_	= GameObject.Instantiate(Resources.Load<CpPresentBoxTableViewCell>("UI/PresentBox/PresentBoxCell"));
				present_summary_.transform.SetParent(present_attach_point_.GetComponent<RectTransform>(), false);
				
				present_summary_.SetDetailButtonEnable(false);
				present_summary_.SetReceiveButtonActive(false);
			}
			
			present_summary_.Show(present_info);
			
			Closed();

			GenericClient<PresentDetailRequest, PresentDetailResponse>.DoRequest
			(
				delegate (PresentDetailRequest request)
				{
					request.userPresentBoxId	= present_info.PresentBoxId;
				},
				delegate (PresentDetailResponse response)
				{
					// A null response leaves the popup unopened.
					if (response != null)
					{
						saved_present_detail_	= response;

						// Only a from_user_id above 1 shows the sender area and triggers a second
						// request, while any other value hides the sender widgets and opens at
						// once.
						if (saved_present_detail_.from_user_id > 1)
						{
							player_attach_point_.SetActive(true);
							gift_text_.gameObject.SetActive(true);

							GetUserDetail();
						}
						else
						{
							player_attach_point_.SetActive(false);
							gift_text_.gameObject.SetActive(false);

							Setup();
						}
					}
				},
				true
			);
		}

		public void	GetUserDetail()
		{
			GenericClient<UserDetailRequest, UserDetailResponse>.DoRequest
			(
				delegate(UserDetailRequest request)
				{
					// Requests the single sender id, and the callback reads the first entry of
					// userList.
					request.userIdList	= new List<long>(){ saved_present_detail_.from_user_id };
				},
				delegate(UserDetailResponse response)
				{
					if (response != null)
					{
						saved_user_info_.Import(response.userList[0]);

						player_summary_.Show(saved_user_info_, 0, this, -1, true);

						Setup();
					}
				},
				true
			);
		}

		public void OnClickPlayer(CpScrollRectRecycleCellBase cell)
		{
			// Uses the id imported in GetUserDetail.
			attached_scene_.ShowUserDetail(saved_user_info_.UserId, null, false, true, true, null);
		}
		
		public void	Setup()
		{	
			text_.text	= saved_present_detail_.message;

			// Activates the object before Open, which is given an empty completion callback.
			SetActive(true);

			Open
			(
				delegate ()
				{}
			);
		}
		
		public void OnClickClose()
		{
			if (close_callback_ != null)
			{
				close_callback_();
			}
		}

		void Awake()
		{
			player_summary_									= GameObject.Instantiate(player_summary_prefab_).AddComponent<PlayerSummary>();
			player_summary_.transform.SetParent(player_attach_point_.GetComponent<RectTransform>());
			player_summary_.transform.localRotation			= Quaternion.identity;
			player_summary_.transform.localPosition			= Vector3.zero;
			// Scaled to 0.9 in x and y, with z left at 1.
			player_summary_.transform.localScale			= new Vector3(0.9f, 0.9f, 1.0f);

			player_summary_.SetOnClick(OnClickPlayer);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}
	}
}
}
