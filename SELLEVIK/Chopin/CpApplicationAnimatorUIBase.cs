/*
 * Drives an Animator through two layer-0 states, "Open" and "Close". OpenAnimation and
 * CloseAnimation start a state and set a flag. Update then polls until the state's normalized time
 * reaches 1. At that point it runs the callback given to OpenAnimation/CloseAnimation, then the
 * one stored by Open(Action)/Close(Action). Opened and Closed jump straight to a state's last
 * frame. The Animator is fetched lazily on first use. When the object is re-enabled after being
 * disabled, it snaps to the end of the direction last requested.
 */
using UnityEngine;
using System;

namespace SELLEVIK.Chopin
{
  /// <summary>
  /// Animatorを使用したアニメーションするアニメーション制御用クラス（アニメーションが１つのものにしか使用できない）
  /// </summary>
  [RequireComponent(typeof(Animator))]
  public class CpApplicationAnimatorUIBase : CpApplicationUIBase
  {
    public enum ANIMATION_TYPE
    {
      OPEN,
      CLOSE
    }
    /// <summary>
    /// State names played and queried on layer 0; the Animator controller must contain states with
    /// these exact names.
    /// </summary>
    const string STATE_BAME_OPEN = "Open";
    const string STATE_BAME_OPENED = "Opened";
    const string STATE_BAME_CLOSE = "Close";
    const string STATE_BAME_CLOSED = "Closed";

    private ANIMATION_TYPE animation_type_;
    private Action complete_animation_;
    private Animator animator_;

    /// <summary>
    /// Set by OpenAnimation/CloseAnimation and cleared by Update when the state ends; Update does
    /// nothing while it is false.
    /// </summary>
    private bool  now_animation_ = false;

    /// <summary>
    /// Recorded in OnDisable so that the next OnEnable can restore the final pose of the last
    /// requested direction.
    /// </summary>
    private bool changed_disable = false;

    private Action open_callback_ = null;
    private Action close_callback_ = null;

    void OnEnable()
    {
      // now_animation_ is not cleared here, so Update keeps polling and can still fire pending
      // callbacks once the snapped state reports its end.
      if (changed_disable == true)
      {
        changed_disable = false;
        if (animation_type_ == ANIMATION_TYPE.OPEN)
        {
          Opened();
        }
        else
        {
          Closed();
        }
      }
    }

    void OnDisable()
    {
      changed_disable = true;
    }

    /// <summary>
    /// オープンアニメーション
    /// </summary>
    public void Open(Action callback)
    {
      // Kept until CompleteOpenAnimation invokes it once and nulls it, so each Open(Action)
      // callback fires at most one time.
      open_callback_ = callback;
      Open();
    }

    /// <summary>
    /// クローズアニメーション
    /// </summary>
    public void Close(Action callback)
    {
      close_callback_ = callback;
      Close();
    }


    /// <summary>
    /// Openアニメーション後の状態にする
    /// </summary>
    public virtual void Opened()
    {
      if (animator_ == null)
      {
        animator_ = GetComponent<Animator>();
      }
      // Playing at normalizedTime 1.0 lands on the last frame of the Open state, showing the
      // opened pose without running the animation.
      animator_.Play(STATE_BAME_OPEN, 0, 1.0f);
    }

    /// <summary>
    /// Closeアニメーション後の状態にする
    /// </summary>
    public virtual void Closed()
    {
      if (animator_ == null)
      {
        animator_ = GetComponent<Animator>();
      }
      animator_.Play(STATE_BAME_CLOSE, 0, 1.0f);
    }

    /// <summary>
    /// 開いているか
    /// </summary>
    /// <value><c>true</c> if this instance is opened; otherwise, <c>false</c>.</value>
    public override bool IsOpened
    {
      get {
        // Before any open, close or snap call, animator_ is still null, so this reports false.
        if (animator_ == null)
        {
          return false;
        }
        AnimatorStateInfo info = animator_.GetCurrentAnimatorStateInfo(0);

        // True only after the Open state has finished, so halfway through (normalizedTime 0.5) or
        // in the Close state it returns false.
        if (info.IsName(STATE_BAME_OPEN) == true && info.normalizedTime >= 1.0f)
        {
          return true;
        }
        return false;
      }
    }


    public override void OpenAnimation(System.Action callback)
    {
      complete_animation_ = callback;
      animation_type_ = ANIMATION_TYPE.OPEN;
      if (animator_ == null)
      {
        animator_ = GetComponent<Animator>();
      }
      // Starting at time 0.0 makes a repeated open replay from the beginning instead of continuing
      // from where it was.
      animator_.Play(STATE_BAME_OPEN, 0, 0.0f);

      now_animation_ = true;
    }

    public virtual void CompleteOpenAnimation()
    {
      if (open_callback_ != null)
      {
        open_callback_();
        open_callback_ = null;
      }
    }

    public override void CloseAnimation(System.Action callback)
    {
      complete_animation_ = callback;
      animation_type_ = ANIMATION_TYPE.CLOSE;
      if (animator_ == null)
      {
        animator_ = GetComponent<Animator>();
      }
      animator_.Play(STATE_BAME_CLOSE);

      now_animation_ = true;
    }

    public virtual void CompleteCloseAnimation()
    {
      if (close_callback_ != null)
      {
        close_callback_();
        close_callback_ = null;
      }
    }

    protected virtual void Update()
    {
      // The flag is cleared before the callbacks run, so a callback that starts another animation
      // keeps its own flag set.
      if (now_animation_ == true)
      {
        if (animation_type_ == ANIMATION_TYPE.OPEN)
        {
          if (animator_.GetCurrentAnimatorStateInfo(0).IsName(STATE_BAME_OPEN))
          {
            if (animator_.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
            {
              now_animation_ = false;
              complete_animation_();
              CompleteOpenAnimation();
            }
          }

        }
        else
        {
          if (animator_.GetCurrentAnimatorStateInfo(0).IsName(STATE_BAME_CLOSE))
          {
            if (animator_.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
            {
              now_animation_ = false;
              complete_animation_();
              CompleteCloseAnimation();
            }
          }
        }
      }
    }
  }
}
