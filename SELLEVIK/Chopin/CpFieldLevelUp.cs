/*
 * Spawns a level-up UI popup and a ground effect, parents them under a given transform or the
 * field scene object, and fires their "LevelUp" animations when a level-up starts. Initialize must
 * run before the start methods and LateUpdate can do anything, because they use the instances it
 * creates. Every frame LateUpdate keeps the effect under this object at height 0.1 and places the
 * popup over the head bone. A queue of animators plays one at a time. UserLevelUp shows the front
 * one, and LateUpdate hides it when it ends and starts the next.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin {
	public class CpFieldLevelUp : MonoBehaviour {
		/// <summary>
		/// Added to the popup's local y after projection. For example, a local point of (10, 20)
		/// with a margin of 30 gives (10, 50).
		/// </summary>
		[SerializeField]
		float position_margin_y;
		[SerializeField]
		GameObject ui_job_level_up_prefab_;
		[SerializeField]
		GameObject effect_level_up_prefab_;

		GameObject ui_job_level_up_;
		GameObject effect_level_up_;
		Animator ui_job_level_up_anim_;
		Animator effect_level_up_anim_;
		Animator effect_Kirakira_anim_;

		Transform head_;
		CpUICamera ui_camera_;
		bool is_animation_;
		Vector3 screen_pos = Vector3.zero;
		/// <summary>
		/// Played front to back. The capacity of 2 is only an initial size and grows if needed.
		/// </summary>
		Queue<Animator> animation_list_ = new Queue<Animator>(2);

		/// <summary>
		/// Initialize parents both instances elsewhere, so unless the passed parent lies under this
		/// object they would outlive it without these calls.
		/// </summary>
		private void OnDestroy() {
			Destroy(ui_job_level_up_);
			Destroy(effect_level_up_);
		}

		public void Initialize(Transform parent = null) {
			CpFieldSceneFsm fs = FindObjectOfType<CpFieldSceneFsm>();
			ui_job_level_up_ = Instantiate(ui_job_level_up_prefab_);
			effect_level_up_ = Instantiate(effect_level_up_prefab_);
			// A null parent falls back to the CpFieldSceneFsm found in the scene, which must exist
			// or this line throws.
			ui_job_level_up_.transform.SetParent(parent == null ? fs.transform : parent);
			effect_level_up_.transform.SetParent(parent == null ? fs.transform : parent);
			ui_job_level_up_.transform.localPosition = Vector3.zero;
			ui_job_level_up_.transform.localRotation = Quaternion.identity;
			effect_level_up_.transform.localPosition = Vector3.zero;
			effect_level_up_.transform.localRotation = Quaternion.identity;
			ui_job_level_up_anim_ = ui_job_level_up_.GetComponent<Animator>();
			// The effect prefab needs child objects named "LevelUp" and "Kirakira", each with an
			// Animator.
			effect_level_up_anim_ = effect_level_up_.GetComponent<Transform>().Find("LevelUp").GetComponent<Animator>();
			effect_Kirakira_anim_ = effect_level_up_.GetComponent<Transform>().Find("Kirakira").GetComponent<Animator>();
			fs.Canvas.AddUI(ui_job_level_up_);
			ui_job_level_up_.SetActive(false);
			effect_level_up_.SetActive(false);
		}

		public void UserLevelUp() {
			// An empty queue does nothing and leaves is_animation_ unchanged.
			if (animation_list_.Count == 0) {
				return;
			}
			is_animation_ = true;
			animation_list_.Peek().gameObject.SetActive(true);
			animation_list_.Peek().SetTrigger("LevelUp");
		}

		//レベルアップ演出を開始
		public void StartLevelUp(bool flg) {
			if (ui_camera_ == null) {
				ui_camera_ = FindObjectOfType<CpUICamera>();
			}
			if (head_ == null) {
				head_ = CpUtility.FindTransform(transform, "Hair_M");
			}
			// The head is cached across calls. If it is not found, nothing is shown.
			if (head_ == null) {
				return;
			}
			effect_level_up_.SetActive(true);
			ui_job_level_up_.SetActive(true);
			effect_level_up_.GetComponent<Transform>().position = new Vector3(GetComponent<Transform>().position.x, 0.1f, GetComponent<Transform>().position.z);
			effect_level_up_anim_.SetTrigger("LevelUp");
			effect_Kirakira_anim_.SetTrigger("LevelUp");
			ui_job_level_up_anim_.SetTrigger("LevelUp");
			ui_job_level_up_anim_.SetBool("AbilityGet", flg);
			// Starting a level-up discards any queued animators.
			animation_list_.Clear();
			// Places the popup right away, so its first frame does not appear at the origin.
			WorldToScreenPoint(ui_job_level_up_.GetComponent<Transform>());
		}
		//加護レベルアップ演出を開始
		public void StartFaithLevelUp(bool flg) {
			if (ui_camera_ == null) {
				ui_camera_ = FindObjectOfType<CpUICamera>();
			}
			if (head_ == null) {
				head_ = CpUtility.FindTransform(transform, "Hair_M");
			}
			if (head_ == null) {
				// The faith variant also accepts a "UILocator" child when there is no "Hair_M".
				head_ = CpUtility.FindTransform(transform, "UILocator");
			}
			if (head_ == null) {
				return;
			}
			effect_level_up_.SetActive(true);
			ui_job_level_up_.SetActive(true);
			effect_level_up_.GetComponent<Transform>().position = new Vector3(GetComponent<Transform>().position.x, 0.1f, GetComponent<Transform>().position.z);
			effect_level_up_anim_.SetTrigger("LevelUp");
			effect_Kirakira_anim_.SetTrigger("LevelUp");
			ui_job_level_up_anim_.SetTrigger("LevelUpF");
			ui_job_level_up_anim_.SetBool("AbilityGetF", flg);
			animation_list_.Clear();
			WorldToScreenPoint(ui_job_level_up_.GetComponent<Transform>());
		}

		void WorldToScreenPoint(Transform transform) {
			if (transform == null || ui_camera_ == null || Camera.main == null || head_ == null ||ui_camera_ == null) {
				return;
			}
			// The popup's own rectangle is the conversion space, so it is zeroed first. Otherwise
			// its old offset would skew the local point.
			transform.localPosition = Vector3.zero;
			Vector2 uiPos = RectTransformUtility.WorldToScreenPoint(Camera.main, head_.position);
			Vector2 localPos = Vector2.zero;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.GetComponent<RectTransform>(), uiPos, ui_camera_.UICamera, out localPos);
			screen_pos = localPos;
			screen_pos.y += position_margin_y;
			transform.localPosition = screen_pos;
		}

		void LateUpdate() {
			if (effect_level_up_ != null) {
				effect_level_up_.GetComponent<Transform>().position = new Vector3(GetComponent<Transform>().position.x, 0.1f, GetComponent<Transform>().position.z);
			}
			if (ui_job_level_up_ != null) {
				WorldToScreenPoint(ui_job_level_up_.GetComponent<Transform>());
			}
			// Placement above runs every frame, and only the queue stepping waits on
			// is_animation_.
			if (!is_animation_) {
				return;
			}
			if (animation_list_.Count > 0) {
				// On layer 0, a normalizedTime of 1 or more means the current state has played
				// through once.
				if (animation_list_.Peek().GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f) {
					animation_list_.Peek().gameObject.SetActive(false);
					animation_list_.Dequeue();
					if (animation_list_.Count > 0) {
						animation_list_.Peek().gameObject.SetActive(true);
						animation_list_.Peek().SetTrigger("LevelUp");
					} else {
						is_animation_ = false;
					}
				}
			}
		}
	}
}
