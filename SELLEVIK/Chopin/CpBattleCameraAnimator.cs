/*
 * Runs one camera action at a time on this object and copies this object's pose onto the parent
 * battle camera in every LateUpdate. UpdateDefault captures the camera's position, rotation and
 * field of view, along with the parent's own parent transform, and SetDefault restores them.
 * StartAnimation adds an animation-clip action component for animation resources and ignores other
 * resources. That action's OnExit event runs Exit, which unhooks itself, restores the defaults and
 * destroys the component. Camera must be set before UpdateDefault, or no defaults are captured.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/** 戦闘カメラアニメーション */
	public class CpBattleCameraAnimator : MonoBehaviour
	{
		// 親
		private CpBattleCamera parent_ = null;
		// 親のカメラ
		public CpBattleCamera Camera{set{parent_ = value;}}

		// 実行中アクション
		private ICpBattleCameraAction current_action_ = null;

		/// <summary>
		/// These stay at zero, identity and 0 until UpdateDefault runs with a parent set.
		/// </summary>
		private Vector3 default_position_ = Vector3.zero;
		private Quaternion default_rotation_ = Quaternion.identity;
		private float default_fov_ = 0f;

		private Transform root_ = null;

		/** デフォルト状態を更新 */
		public void UpdateDefault()
		{
			if(parent_ != null)
			{
				var camera = parent_.GetCamera();
				default_position_ = camera.transform.position;
				default_rotation_ = camera.transform.rotation;
				default_fov_ = camera.fieldOfView;
				// This grandparent is where SetDefault reparents this object.
				root_ = parent_.transform.parent;
			}
			SetDefault();
		}

		public void OnDestroy()
		{
			if(current_action_ != null)
				current_action_.Stop();
		}

		public void Update()
		{
			if(current_action_ != null)
				current_action_.OnUpdate();
		}

		public void LateUpdate()
		{
			if(current_action_ != null)
				current_action_.OnLateUpdate();

			// 親にコピー
			if(this.parent_ != null)
			{
				Vector3 p = this.transform.position;
				// Height is scaled by the world y scale before copying. For example, y of 2 under
				// a 0.5 scale gives a camera y of 1. Field of view is not copied here.
				p.y *= this.transform.lossyScale.y;

				this.parent_.GetCamera().transform.position = p;
				this.parent_.GetCamera().transform.rotation = this.transform.rotation;
			}
		}

		/** デフォルト状態に戻す */
		public void SetDefault()
		{
			this.transform.parent = root_;
			this.transform.position = default_position_;
			this.transform.rotation = default_rotation_;
			if( this.parent_ != null )
			{
				var camera = parent_.GetCamera();
				camera.fieldOfView = default_fov_;
			}
		}

		/** アニメーション開始 */
		public void StartAnimation(CpBattleCamera.IResource resource)
		{
			var anim = resource as CpBattleCamera.AnimationResource;
			if(anim != null)
			{
				CpBattleCameraAction_AnimationClip act = base.gameObject.AddComponent<CpBattleCameraAction_AnimationClip>();
				act.SetResource(anim.Clip);
				act.OnExit += Exit;
				current_action_ = act;
			}
		}

		private void Exit(ICpBattleCameraAction action)
		{
			action.OnExit -= Exit;
			SetDefault();
			// Clearing the field makes IsActive return false and stops further per-frame calls.
			Destroy(current_action_);
			current_action_ = null;
		}

		public void Stop()
		{
			if(current_action_ != null)
				current_action_.Stop();
		}

		public bool IsActive()
		{
			return current_action_ != null;
		}

		public void SetTarget(Transform trans)
		{
			if(current_action_ != null)
				current_action_.LookTransform = trans;
			// Reparents under the target and resets local scale to 1; the action's look target is
			// only updated when an action is running.
			this.transform.parent = trans;
			this.transform.localScale = Vector3.one;
		}

		public void SetAutoFinish(bool flg)
		{
			if(current_action_ != null)
				current_action_.SetAutoFinish(flg);
		}
	}

}
