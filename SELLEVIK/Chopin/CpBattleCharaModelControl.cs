/*
 * Drives one character model in battle: its animator, tweened turns and moves, fades, shadow and
 * renderers. SetModel caches the Animator, event receiver, tween component and material changer
 * from the model. It also measures the model's center and height and sets up an AlphaAnimation
 * that adds its own tween component for fades. Look and move tweens share the cached tween, and a
 * ModelTweenListner reports the event id of a finished move to the callback given to
 * SetTweenEvent. In fade values, ENABLE (0) leaves renderers and shadow on and DISABLE (1) turns
 * them off once a fade ends there.
 */
using System;

using UnityEngine;

using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class CpBattleCharaModelControl
	{
		private Graphic.CpCharacter model_;

		/// <summary>
		/// These are fade values, not on/off flags: Enable(true) sets 0, and a fade that finishes
		/// exactly at 1 turns rendering off.
		/// </summary>
		private static readonly float DISABLE = 1.0f;
		private static readonly float ENABLE = 0.0f;

		private CpGalsalorTweenLookTo look_to_tween_ = new CpGalsalorTweenLookTo();
		private ICpEase ease_ = new CpEaseExpoOut();

		private CpGalsalorTweenMoveTo move_to_tween_ = new CpGalsalorTweenMoveTo();
		private ModelTweenListner listner_ = new ModelTweenListner();
		private ICpEase move_ease_ = new CpEaseLinear();

		private CpGalsalorTween tween_;

		private Animator animator_;

		private CpBattleAnimationEventReciever reciever_;

		private Vector3 center_ = Vector3.zero;
		private float height_;

		private AlphaAnimation alpha_ = new AlphaAnimation();
		private CpShadowObject shadow_;
		private CpMaterialChanger material_changer_;

		public enum Locator
		{
			UI,
			Effect1,
			Effect2,
			Effect3,
		}

		/// <summary>
		/// Maps a locator slot to its transform name. A value outside the four cases returns
		/// "NotSupport".
		/// </summary>
		public static string GetLocator(Locator loc)
		{
			switch (loc)
			{
				case Locator.UI: return "UILocator";
				case Locator.Effect1: return "EffectLocator1";
				case Locator.Effect2: return "EffectLocator2";
				case Locator.Effect3: return "EffectLocator3";
			}

			return "NotSupport";
		}

		/// <summary>
		/// Once these are nulled, SetMoveTo returns early because of its null checks. Fades,
		/// LookTarget and SetTweenEvent rely on these fields being set.
		/// </summary>
		public void Reset()
		{
			if (alpha_ != null)
			{
				alpha_.OnDestroy();
				alpha_ = null;
			}
			look_to_tween_ = null;
			ease_ = null;

			move_to_tween_ = null;
			if (listner_ != null)
			{
				listner_.OnFinishTween = null;
			}
			listner_ = null;
			move_ease_ = null;
		}

		/// <summary>
		/// Reuses a CpGalsalorTween on the model if one exists, otherwise adds one, so repeated
		/// SetModel calls do not stack components. Fade setup runs after the center is measured.
		/// </summary>
		public void SetModel(Graphic.CpCharacter mdl)
		{
			model_ = mdl;
			// The animator is cleared first, so passing null leaves the animator checks in IsAnime
			// and the other animator methods returning false or doing nothing.
			animator_ = null;

			if (model_ != null)
			{
				animator_ = model_.GetComponent<Animator>();
				reciever_ = model_.GetComponent<CpBattleAnimationEventReciever>();

			    tween_ = model_.GetComponent<CpGalsalorTween>();
			    if (tween_ == null)
			        tween_ = model_.gameObject.AddComponent<CpGalsalorTween>();

				material_changer_ = model_.GetComponent<CpMaterialChanger>();

				// Runs after the model is stored, because CalculateCenter reads model_.
				CalculateCenter();

				alpha_.SetUp(model_.gameObject, this);
			}
		}

		public Graphic.CpCharacter GetModel()
		{
			return model_;
		}

		public GameObject GetModelObject()
		{
			return model_.gameObject;
		}

		public CpBattleAnimationEventReciever GetEventReciever()
		{
			return reciever_;
		}

		public void Animate(string name)
		{
			if (model_ == null)
			{
				return;
			}

			if (model_.ActiveAnimator == null)
			{
				return;
			}

			// The receiver is re-initialised before each unique action starts.
			if (reciever_ != null)
			{
			    reciever_.Init();
			}
			model_.Action(Graphic.CpCharacter.ActionType.UniqueAction, name);
		}

		public bool IsAnime(string name, int layerid)
		{
			if (model_ == null)
			{
				return false;
			}

			if (animator_ == null)
			{
				return false;
			}

			// When the animator is not transitioning, the current state must match the name. A
			// looping state always counts as playing; otherwise normalizedTime 0.6 counts and 1.2
			// does not. During a transition only the transition's user name is checked.
			if (animator_.IsInTransition(layerid) == false)
			{
				AnimatorStateInfo info;
				info = animator_.GetCurrentAnimatorStateInfo(layerid);

				if (info.IsName(name) == false)
				{
					return false;
				}

				if (info.loop == true)
				{
					return true;
				}

				return info.normalizedTime < 1.0f;
			}

            return animator_.GetAnimatorTransitionInfo(layerid).IsUserName(name);
		}

		public bool IsAnimePlaying(string name)
		{
			if (model_ == null)
			{
				return false;
			}

			if (animator_ == null)
			{
				return false;
			}

			AnimatorStateInfo info;
			// Checks layer 0 only and ignores playback time, so a finished non-looping state still
			// matches.
			info = animator_.GetCurrentAnimatorStateInfo(0);

			bool result;
			result = info.IsName(name);

			return result;
		}

		public bool SetAnimationIntField(string key, int val)
		{
			if (model_ == null)
			{
				return false;
			}

			if (animator_ == null)
			{
				return false;
			}

			animator_.SetInteger(key, val);

			return true;
		}

		public bool SetAnimateFlg(string name, bool flg)
		{
			if (model_ == null)
			{
				return false;
			}

			if (animator_ == null)
			{
				return false;
			}

			animator_.SetBool(name, flg);

			return true;
		}

		public void SetForceAnimation(string name, int layerid, float normalized_frame)
		{
			if (animator_ == null)
			{
				return;
			}

			// Jumps straight to the state at the given normalized time, for example 0.5 for
			// halfway.
			animator_.Play(name, layerid, normalized_frame);
		}

		public void ResetTrigger(string trugger)
		{
			if (animator_ == null)
			{
				return;
			}

			animator_.ResetTrigger(trugger);
		}

		public void Rebind()
		{
			if (animator_ == null)
			{
				return;
			}

			animator_.Rebind();
		}


		public void LookTarget(CpBattleCharaAccessor target, float time)
		{
			if (model_ == null)
			{
				return;
			}

			CpBattleCharaModelControl cmodel = target.GetModelControl();

			Vector3 target_pos = cmodel.GetModel().transform.position;

			// The target height is replaced with this model's own height so that only the
			// horizontal direction is used.
			target_pos.y = model_.transform.position.y;

			look_to_tween_.LookPosition = target_pos;

			tween_.DurationTime = time;
			tween_.Tween = look_to_tween_;
			tween_.Ease = ease_;
			// This tween does not assign a listener. If SetMoveTo installed one earlier, finishing
			// this turn reports event id -1 to the tween-event callback.
			listner_.EventID = -1;

			tween_.Play();
		}

		public Transform FindLocator(string name)
		{
			if (model_ == null)
			{
				return null;
			}


			return CpUtility.FindTransform(model_.transform, name);
		}

		public void OverrideAnimation(string name, AnimationClip clip)
		{
		    if (clip == null)
		        return;

			if (model_ == null)
			{
				return;
			}

			if (model_.Overrider == null)
			{
				return;
			}

			model_.Overrider.OverrideAnimation(name, clip);
		}

		public void ResetOverrideAnimation()
		{
			if (model_ == null)
			{
				return;
			}

			if (model_.Overrider == null)
			{
				return;
			}

			model_.Overrider.ResetAnimationOverrideControllerHasAnimationClip();
		}

		public void SetPosition(float x, float y, float z)
		{
			if (model_ == null)
			{
				return;
			}

			model_.transform.localPosition = new Vector3(x,y,z);
		}

		public void SetMoveTo(float x, float y, float z, float time, bool islocal, int eventid)
		{
			if (model_ == null)
			{
				return;
			}

			if (move_to_tween_ == null)
			{
				return;
			}

			if (listner_ == null)
			{
				return;
			}

			if (tween_ == null)
			{
				return;
			}

			move_to_tween_.IsLocal = islocal;
			// The start point is taken in the same space as the end point, local or world, chosen
			// by islocal.
			move_to_tween_.Start = (islocal) ? model_.transform.localPosition : model_.transform.position;
			move_to_tween_.End = new Vector3(x,y,z);

			// When the tween completes, this id goes to the callback installed by SetTweenEvent.
			listner_.EventID = eventid;

			tween_.DurationTime = time;
			tween_.Ease = move_ease_;
			tween_.Tween = move_to_tween_;
			tween_.Listener = listner_;
			tween_.Play();
		}

		public void StopMove()
		{
			if (model_ == null)
			{
				return;
			}

			// Stop is called only while the tween component is enabled.
			if (tween_.enabled == true)
			{
				tween_.Stop();
			}
		}

		public void SetTweenEvent(Action<int> callback)
		{
			listner_.OnFinishTween = callback;
		}

		void CalculateCenter()
		{
			if (model_ == null)
			{
				return;
			}

			Vector3 c = Vector3.zero;
			float h = 0.0f;
			center_ = Vector3.zero;
			height_ = 0.0f;

		    // The true argument includes inactive children. Renderer bounds are world-space boxes,
		    // so the result reflects where the model stood when SetModel ran.
		    SkinnedMeshRenderer[] ary = model_.GetComponentsInChildren<SkinnedMeshRenderer>(true);

			int cnt = 0;

			if (ary == null)
			{
				return;
			}

			foreach (SkinnedMeshRenderer renderer in ary)
			{
				if (renderer == null)
				{
					continue;
				}

				if (renderer.sharedMesh == null)
				{
					continue;
				}

				// Centers are summed and only the tallest box height is kept. For two meshes with
				// centers y=1 and y=3 and heights 1.5 and 2.0, the result is center y=2 and height
				// 2.0.
				c = renderer.bounds.center;
				h = renderer.bounds.size.y;
				center_ += c;
				if (height_ < h)
				{
					height_ = h;
				}

				cnt++;

			}

			// With one mesh the sum is already that mesh's center, and with none the center stays
			// zero.
			if (cnt > 1)
			{
				center_ /= cnt;
			}
		}

		public Vector3 Center
		{
			get { return center_; }
		}

		public float Height
		{
			get { return height_; }
		}


		public void Alpha(float v, float time)
		{
			alpha_.StartAlpha(v,time, null);
		}

		public void Alpha(float v, float time, TweenCallBack callback)
		{
			alpha_.StartAlpha(v,time,callback);
		}

		public void SetShadow(CpShadowObject shadow)
		{
			shadow_ = shadow;
		}

		public void ChangeMaterial(CpMaterialChanger.Mode mode)
		{
			if (material_changer_ != null)
			{
				material_changer_.ChangeMode(mode);
			}
		}
		/// <summary>
		/// Applies immediately with no tween: renderers and shadow are switched, and the stored
		/// fade value jumps to 0 or 1.
		/// </summary>
		public void Enable(bool flg)
		{
			EnableRenders(flg);
			alpha_.SetAlpha((flg)?ENABLE:DISABLE);
		}

		private void EnableRenders(bool flg)
		{
			EnableShadow(flg);

			if (material_changer_ != null)
			{
				material_changer_.RenderEnable(flg);
			}
		}

		private void EnableShadow(bool flg)
		{
			CpShadowAttachRoot attachroot = null;
			// When the model has an attach root, the shadow follows it; otherwise it attaches with
			// a null root.
			attachroot = model_.GetComponent<CpShadowAttachRoot>();
			if (shadow_ != null)
			{
				if (flg == true)
				{
					if (attachroot != null)
					{
						shadow_.SetShadow(model_.transform, attachroot.AttachRoot);
					}
					else
					{
						shadow_.SetShadow(model_.transform, null);
					}
				}
				else
				{
					shadow_.Reset();
				}
			}
		}

		/// <summary>
		/// Subclass this and override CallBack to run code after a fade completes. Only the
		/// alpha-helper listener invokes it.
		/// </summary>
		public class TweenCallBack
		{
			public virtual void CallBack(CpBattleCharaModelControl model)
			{
			}
		}

		/// <summary>
		/// Fades through a tween component of its own, separate from the move and look tween. The
		/// listener is chosen once per SetUp, based on whether the model carries a
		/// CpAlphaValueSetUpper.
		/// </summary>
		class AlphaAnimation
		{
			class TweenListener : ICpGalsalorTweenListener
			{
				public virtual float GetFrom()
				{
					return 1.0f;
				}

				public virtual void SetValue(float val)
				{
				}

				public virtual void SetCallBack(TweenCallBack callback)
				{
				}

				public virtual void OnTweenComplete(CpGalsalorTween context)
				{}
				public virtual void OnTweenPause(CpGalsalorTween context)
				{}
				public virtual void OnTweenStart(CpGalsalorTween context)
				{}
				public virtual void OnTweenUpdate(float value, CpGalsalorTween context)
				{}
				public virtual void Destroy()
				{}

			}

			/// <summary>
			/// Used when the model has no alpha helper: it only tracks the value and switches the
			/// shadow. Its SetCallBack is the empty base version, so fade callbacks are not run.
			/// </summary>
			class EnableTweenListner : TweenListener
			{
				public CpBattleCharaModelControl parent_;
				public float value_;
				public override float GetFrom()
				{
					return value_;
				}

				public override void SetValue(float val)
				{
					value_ = val;
				}

				public override void OnTweenComplete(CpGalsalorTween context)
				{
					var tween = context.Tween as CpGalsalorTweenValueTo;
					if (tween == null)
					{
						return;
					}

					value_ = tween.To;

					// Exact float comparison: only a fade that ends at exactly 1.0 hides the
					// shadow.
					if (value_ == DISABLE)
					{
						parent_.EnableShadow(false);
					}
				}


				public override void OnTweenPause( CpGalsalorTween context )
				{
				}
				public override void OnTweenStart(CpGalsalorTween context)
				{
					var tween = context.Tween as CpGalsalorTweenValueTo;
					if ( tween == null)
					{
						return ;
					}

					// When a fade starts from the hidden value, the shadow is turned back on
					// before the fade in.
					if (value_ == DISABLE)
					{
						parent_.EnableShadow(true);
					}
				}

				public override void OnTweenUpdate(float value, CpGalsalorTween context)
				{
					var tween = context.Tween as CpGalsalorTweenValueTo;
					if (tween == null)
					{
						return;
					}

					value_ = tween.Value;
				}


			}

			class AlphaTweenListner : TweenListener
			{
				private TweenCallBack callback_;
				public CpAlphaValueSetUpper alpha_;
				public CpBattleCharaModelControl parent_;

				public override float GetFrom()
				{
					return alpha_.AlphaValue;
				}

			    public override void SetValue(float val)
			    {
			        alpha_.AlphaValue = val;
			    }

			    public override void SetCallBack(TweenCallBack callback)
				{
					callback_ = callback;
				}
				public override void OnTweenComplete( CpGalsalorTween context )
				{
					var tween = context.Tween as CpGalsalorTweenValueTo;
					if ( tween == null)
					{
						return ;
					}

					alpha_.AlphaValue = tween.To;

					// Exact comparison with 1.0: a fade to 0.99 leaves renderers on.
					if (alpha_.AlphaValue == DISABLE)
					{
						parent_.EnableRenders(false);
					}

					if (callback_ != null)
					{
						callback_.CallBack(parent_);
					}

					// Cleared after the call, so each callback fires at most once.
					callback_ = null;
				}

				public override void OnTweenPause(CpGalsalorTween context)
				{
				}
				public override void OnTweenStart(CpGalsalorTween context)
				{
					var tween = context.Tween as CpGalsalorTweenValueTo;
					if (tween == null)
					{
						return;
					}

					// Renderers are switched back on at the start of a fade that begins from the
					// hidden value, so the fade in is visible.
					if (alpha_.AlphaValue == DISABLE)
					{
						parent_.EnableRenders(true);
					}
				}

				public override void OnTweenUpdate(float value, CpGalsalorTween context)
				{
					var tween = context.Tween as CpGalsalorTweenValueTo;
					if (tween == null)
					{
						return;
					}

					alpha_.AlphaValue = tween.Value;
				}

			}

			CpGalsalorTween tween_main_;
			TweenListener listner_;
			ICpEase ease_;

		    CpGalsalorTweenValueTo tween_ = null;

			public void OnDestroy()
			{
				if (tween_main_ != null)
				{
					UnityEngine.Object.Destroy(tween_main_);
					tween_main_ = null;
				}

				if (listner_ != null)
				{
					listner_.Destroy();
					listner_ = null;
				}

				ease_ = null;
				tween_ = null;
			}

			public void SetUp(GameObject target, CpBattleCharaModelControl parent)
			{
				if (tween_main_ == null)
				{
					// The tween component is added only the first time, while the listener, ease
					// and value tween are rebuilt on every SetUp.
					tween_main_ = target.AddComponent<CpGalsalorTween>();
				}

				listner_ = CreateListener(target, parent); 

				ease_ = new CpEaseQuadIn();

			    tween_ = new CpGalsalorTweenValueTo();
			}

			public void StartAlpha(float v, float time)
			{
				StartAlpha(v,time,null);
			}

			public void StartAlpha(float v, float time, TweenCallBack callback)
			{
				// SetUp must have run first; otherwise the call is ignored.
				if (tween_main_ == null)
				{
					return;
				}

				listner_.SetCallBack(callback);

				// The fade starts from the listener's current value, so a new fade carries on from
				// wherever the previous one stopped.
				tween_.From = listner_.GetFrom();
				tween_.To = v;

				tween_main_.DurationTime = time;
				tween_main_.Tween = tween_;
				tween_main_.Ease = ease_;
				tween_main_.Listener = listner_;

				tween_main_.Play();
			}

			public void SetAlpha(float v)
			{
				if (listner_ != null)
				{
					listner_.SetValue(v);
				}
			}

			TweenListener CreateListener(GameObject target, CpBattleCharaModelControl parent)
			{
				TweenListener listener = null;

				CpAlphaValueSetUpper helper = target.GetComponent<CpAlphaValueSetUpper>();

				if (helper == null)
				{
					listener = new EnableTweenListner();
					(listener as EnableTweenListner).parent_ = parent;
				}
				else
				{
					listener = new AlphaTweenListner();
					(listener as AlphaTweenListner).alpha_ = helper;
					(listener as AlphaTweenListner).parent_ = parent;
				}

				return listener;
			}
		}

		class ModelTweenListner : ICpGalsalorTweenListener
		{
			/// <summary>
			/// Defaults to -1, the same id LookTarget sets, until SetMoveTo supplies one.
			/// </summary>
			private int event_id_ = -1;
			public Action<int> OnFinishTween;

			public int EventID { set { event_id_ = value; } }
			public void OnTweenComplete(CpGalsalorTween context)
			{
				if (OnFinishTween != null)
				{
					OnFinishTween(event_id_);
				}
			}

			public void OnTweenPause(CpGalsalorTween context)
			{}
			public void OnTweenStart(CpGalsalorTween context)
			{
			}

			public void OnTweenUpdate(float value, CpGalsalorTween context)
			{}
		}
	}

}
