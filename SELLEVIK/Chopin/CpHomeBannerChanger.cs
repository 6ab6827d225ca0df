/*
 * Runs a two-slot banner carousel. SetUp shows the first entry of the list in one CpHomeBanner and
 * builds one pager Toggle per entry. Update then advances to the next entry every
 * bnr_change_interval_sec_ seconds. A CpBnrDragEvent on the container feeds drag callbacks, so the
 * user can drag the current banner up to max_move and swipe to Next or Back. Next and Back load
 * the incoming entry into the hidden slot, animate both slots, then swap which slot is current, so
 * the two banners alternate. Clicks on either banner are re-raised through OnClickBannerEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class CpHomeBannerChanger : CpApplicationUIBase
	{
		#region  SerializeField

		[Tooltip("バナークロールエリア")]
		[SerializeField] private float bnr_change_interval_sec_;

		[Tooltip("バナークロールエリア")]
		[SerializeField] private GameObject container_;

		[Tooltip("バナークロールエリア")]
		[SerializeField] private CpHomeBanner bnr_1_;

		[Tooltip("バナークロールエリア")]
		[SerializeField] private CpHomeBanner bnr_2_;

		[SerializeField] private GameObject pager_area_;

		[SerializeField] private Toggle pager_base_;

		#endregion

		public event System.Action<BannerTable.BannerData> OnClickBannerEvent;
		/// <summary>
		/// Speed threshold in pixels per second of drag; EndDrag treats a release at or above it as
		/// a swipe even when the distance is short.
		/// </summary>
		private float scroll_pow = 1000; 
		private float current_time_ = 0;
		/// <summary>
		/// Drag clamp in pixels; parked banners sit at ±(max_move + 10), that is 110, just beyond
		/// where a drag can reach.
		/// </summary>
		private float max_move = 100;
		private List<Toggle> pager_toggles_;
		private List<BannerTable.BannerData> banner_infos_ = new List<BannerTable.BannerData>();
		private CpBnrDragEvent scroll_event_;
		private float current_drag_time_;
		private bool draging = false;
		/// <summary>
		/// Index into banner_infos_ of the entry shown by CurrentBunnder; Next and Back wrap it
		/// around the list.
		/// </summary>
		private int current_index_;

		private CpHomeBanner CurrentBunnder{get;set;}
		/// <summary>
		/// Returns whichever slot is not current, so reassigning CurrentBunnder also flips this
		/// property.
		/// </summary>
		private CpHomeBanner NotCurrentBunnder{
			get{
				if (CurrentBunnder == bnr_1_){
					return bnr_2_;
				}
				return bnr_1_;
			}
		}

		private void SetBannerImage(CpHomeBanner target)
		{
			var wk_banner = target;
			// Shows the "invisible" sprite while the load is pending, so a reused slot never shows
			// the previous entry's image.
			wk_banner.SetBannerImage(GetSpriteManager().GetSprite("invisible"));

			LoadSprite( target.BannerData.ImgPath, (sps)=>
			{
				// The load callback can run after the banner is destroyed; Unity's overloaded null
				// check then skips it.
				if (wk_banner != null)
				{
                    if (sps != null && sps.Length > 0)
					{
	    				wk_banner.SetBannerImage(sps[0]);
					}
				    else 
				    {
	    				wk_banner.SetBannerImage(GetSpriteManager().GetSprite("invisible"));
				    }
				}
			});
		}

		public void SetUp(List<BannerTable.BannerData> banner_infos){
			current_time_ = 0;
			banner_infos_ = banner_infos;

			current_index_ = 0;
			// An empty list hides the whole carousel and skips all wiring; Next also returns early
			// on an empty list.
			if (banner_infos_.Count <= 0)
			{
				gameObject.SetActive(false);
				return;
			}

			// Removing before adding keeps exactly one handler per banner when SetUp runs more
			// than once.
			bnr_1_.OnClickBannerEvent -= OnClickBanner;
			bnr_2_.OnClickBannerEvent -= OnClickBanner;


			bnr_1_.OnClickBannerEvent += OnClickBanner;
			bnr_2_.OnClickBannerEvent += OnClickBanner;

			bnr_1_.SetUp();
			bnr_2_.SetUp();

			// Reuses a drag forwarder already on the container, or adds one the first time.
			scroll_event_ = container_.GetComponent<CpBnrDragEvent>();
			if (scroll_event_ == null)
			{
				scroll_event_ = container_.AddComponent<CpBnrDragEvent>();
			}

			scroll_event_.SetUp(BeginDrag, OnDrag, EndDrag);

			bnr_1_.SetBannerInfo(banner_infos[current_index_]);
			SetBannerImage(bnr_1_);
			CurrentBunnder = bnr_1_;

			bnr_1_.gameObject.SetActive(true);
			bnr_2_.gameObject.SetActive(false);
			pager_base_.gameObject.SetActive(false);

			// Pager toggles from a previous SetUp are destroyed before new ones are built.
			pager_toggles_ = pager_toggles_ ?? new List<Toggle>();
			// フラグリセット
			foreach(var toggle in pager_toggles_)
			{
				Destroy(toggle.gameObject);
			}
			pager_toggles_.Clear();

			Toggle new_toggle; 

			float width = 0;
			float offset = pager_base_.GetComponent<RectTransform>().sizeDelta.x;
			for (int i = 0; i < banner_infos.Count; i++)
			{
				new_toggle = GameObject.Instantiate(pager_base_);
				new_toggle.GetComponent<RectTransform>().SetParent(pager_area_.transform, false);
				// Pagers sit 5 pixels apart, for example with a base 20 wide and 3 banners at x 0,
				// 25 and 50, giving a final width of 25 * 2 + 20 = 70.
				new_toggle.GetComponent<RectTransform>().anchoredPosition = new Vector2((offset + 5) * i, 0);
				new_toggle.gameObject.SetActive(true);
				width = (offset + 5) * i + offset;

				pager_toggles_.Add(new_toggle);
				new_toggle.isOn = false;
			}

			ToggleOn(0);

			CurrentBunnder.Move(0, 1, null);
			// Parks the hidden slot off to the right at 110 so the first Next slides it in.
			NotCurrentBunnder.Move(max_move + 10, 0, null, 0);

			var size = pager_area_.GetComponent<RectTransform>().sizeDelta;
			size.x = width;
			pager_area_.GetComponent<RectTransform>().sizeDelta = size;
		}

		private void ToggleOn(int index)
		{
			foreach(var toggle in pager_toggles_)
			{
				toggle.isOn = false;
			}

			// Only the toggle at index is left on; index must be inside the pager list.
			pager_toggles_[index].isOn = true;
		}

		/// <summary>
		/// The auto-advance timer only runs while no drag is in progress, so holding a banner
		/// pauses the rotation.
		/// </summary>
		void Update () {
			if(draging){
				current_drag_time_ += Time.deltaTime;
			}else{
				current_time_ += Time.deltaTime;
				if (current_time_ >= bnr_change_interval_sec_)
				{
					current_time_ = 0;
					Next();
				}
			}
		}

		private void BeginDrag(PointerEventData eventData)
		{
			current_drag_time_ = 0;
			draging = true;

		}

		private void OnDrag(PointerEventData eventData)
		{
			var pos = CurrentBunnder.RectTransform.anchoredPosition;
			// The banner follows the horizontal distance from the press point, clamped to ±100; a
			// 150 pixel drag holds it at 100.
			pos.x = (eventData.position - eventData.pressPosition).x;

			if(pos.x > max_move){
				pos.x = max_move;
			}else if(pos.x < - max_move){
				pos.x = - max_move;
			}

			CurrentBunnder.RectTransform.anchoredPosition = pos;
		}

		private void EndDrag(PointerEventData eventData)
		{
			var dist = (eventData.position - eventData.pressPosition).x;

			var pow = dist / current_drag_time_;

			// A swipe needs a speed of at least 1000 or a distance of at least 50; for example -60
			// pixels goes to Next, and +30 in 0.02 s (1500) goes to Back. If no time passed during
			// the drag, float division gives infinity, which counts as a swipe unless dist is also
			// zero.
			if(Mathf.Abs(pow) >= scroll_pow ||  Mathf.Abs(dist) >= (max_move / 2)){
				current_time_ = 0;
				if(dist > 0){
					Back();
				}else{
					Next();
				}
			}else{
				current_time_ = 0;
				// Too short and too slow: the banner is sent back to offset 0 and stays current.
				CurrentBunnder.Move(0, -1, (me)=>
				{
				}, 0.5f);
			}


			current_drag_time_ = 0;
			draging = false;
		}

		private void Next()
		{
			if (banner_infos_.Count <= 0)
			{
				return;
			}

			int index = 0;
			index = current_index_ + 1;
			// Wraps past the end, for example with 3 entries index 2 goes to 0.
			if (banner_infos_.Count <= index)
			{
				index = 0;
			}

			NotCurrentBunnder.SetBannerInfo(banner_infos_[index]);
			SetBannerImage(NotCurrentBunnder);

			NotCurrentBunnder.gameObject.SetActive(true);
			CurrentBunnder.gameObject.SetActive(true);
			// The Move calls must run before CurrentBunnder is reassigned below, because
			// NotCurrentBunnder still means the incoming slot here.
			CurrentBunnder.Move(-(max_move + 10), 0, (me)=>
			{
				me.gameObject.SetActive(false);
			}, 0.5f);
			// The incoming slot is first placed at the right side (110), then moved to 0, while
			// the outgoing one leaves to the left.
			NotCurrentBunnder.Move(max_move + 10, 0, null, 0);
			NotCurrentBunnder.Move(0, 1, (me)=>
			{
				me.gameObject.SetActive(true);
			}, 0.5f);


			current_index_ = index;
			// After this swap, NotCurrentBunnder refers to the outgoing slot, which hides itself
			// when its move ends.
			CurrentBunnder = NotCurrentBunnder;
			ToggleOn(current_index_);

		}

		private void Back()
		{
			int index = 0;
			index = current_index_ - 1;
			// Wraps before the start, for example with 3 entries index 0 goes to 2.
			if (index < 0)
			{
				index = banner_infos_.Count - 1;
			}

			NotCurrentBunnder.SetBannerInfo(banner_infos_[index]);
			SetBannerImage(NotCurrentBunnder);

			NotCurrentBunnder.gameObject.SetActive(true);
			CurrentBunnder.gameObject.SetActive(true);


			// Mirrors Next: the outgoing slot leaves to the right and the incoming one enters from
			// the left.
			CurrentBunnder.Move(max_move + 10, 0, (me)=>
			{
				me.gameObject.SetActive(false);
			}, 0.5f);
			NotCurrentBunnder.Move(-(max_move + 10), 0, null, 0);
			NotCurrentBunnder.Move(0, 1, (me)=>
			{
				me.gameObject.SetActive(true);
			}, 0.5f);

			current_index_ = index;
			CurrentBunnder = NotCurrentBunnder;
			ToggleOn(current_index_);
		}

		private void OnClickBanner(BannerTable.BannerData bnr_info)
		{
			if(OnClickBannerEvent != null){
				OnClickBannerEvent(bnr_info);
			}
		}

        protected override void OnDestroy() {
			// Unsubscribes so the banners hold no handler of a destroyed carousel.
			bnr_1_.OnClickBannerEvent -= OnClickBanner;
			bnr_2_.OnClickBannerEvent -= OnClickBanner;
            base.OnDestroy();
        }
	}

	/// <summary>
	/// Turns Unity's begin, drag and end drag interfaces into plain callbacks; events that arrive
	/// before SetUp, or for callbacks passed as null, are ignored.
	/// </summary>
	public class CpBnrDragEvent : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		System.Action<PointerEventData> begin_callback_;
		System.Action<PointerEventData> end_callback_;
		System.Action<PointerEventData> on_drag_callback_;



		public void SetUp(System.Action<PointerEventData> begin, System.Action<PointerEventData> ondrag, System.Action<PointerEventData> end)
		{
			begin_callback_ = begin;
			on_drag_callback_ = ondrag;
			end_callback_ = end;
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			if (begin_callback_ != null)
			{
				begin_callback_(eventData);
			}
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (on_drag_callback_ != null)
			{
				on_drag_callback_(eventData);
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (end_callback_ != null)
			{
				end_callback_(eventData);
			}
		}
	}
}
