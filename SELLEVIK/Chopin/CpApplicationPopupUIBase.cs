/*
 * Opens and closes a popup by tweening a single value: from 0 to 1 with CpEaseBackOut, or from 1
 * to 0 with CpEaseBackIn. The tween is a CpGalsalorTween added to this object, running for
 * anim_time. Each update scales the content by that value and sets the background alpha to half of
 * it. SetPopupObject runs at the start of every open or close path. It finds the "bg" image and
 * the "content" rect by child name if they were not assigned, and makes the background a Button
 * that calls the background callback only while IsOpened is true. When the tween finishes,
 * OnTweenComplete runs the direction's completion method, then the callback passed to
 * OpenAnimation/CloseAnimation.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UniRx;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
  /// <summary>
  /// 新しいバインダー世代からUIを制御するためのスクリプト
  /// </summary>
  public class CpApplicationPopupUIBase : CpApplicationUIBase, ICpGalsalorTweenListener
  {
    /// <summary>
    /// Child names looked up under this transform by SetPopupObject when the serialized fields are
    /// left empty.
    /// </summary>
    readonly string back_ground_name = "bg";
    readonly string popup_content_name = "content";

    [SerializeField]
    private Image back_ground_image = null;
    [SerializeField]
    private RectTransform content_transform = null;

    /// <summary>
    /// Duration given to the tween for both opening and closing.
    /// </summary>
    float anim_time = 0.25f;

    public enum ANIMATION_TYPE
    {
      OPEN,
      CLOSE
    }
    private ANIMATION_TYPE animation_type_;
    private CpGalsalorTween content_tween_;

    private Action complete_animation_;
    private Action complete_open_;
    private Action complete_close_;

    /// <summary>
    /// True while a tween runs; IsOpened reports false during that time, which also blocks
    /// background-button clicks mid-animation.
    /// </summary>
    private bool now_animation = false;

    private Action buckground_button_callback_ = null;

    /// <summary>
    /// Subscription to the background button's clicks; SetPopupObject disposes and replaces it on
    /// each call so repeated opens keep only one active subscription.
    /// </summary>
    private IDisposable disposable_OnClickBackgroundEvent_ = null;

    public void Attach(Image image, RectTransform rect)
    {
      back_ground_image = image;
      content_transform = rect;
    }

    public void Attach(Image image, RectTransform rect, Action buckground_button_callback)
    {
      back_ground_image = image;
      content_transform = rect;
      SetBackgroundButtonEvent(buckground_button_callback);
    }

    public void SetBackgroundButtonEvent(Action callback)
    {
      buckground_button_callback_ = callback;
    }

    /// <summary>
    /// Scroll locks taken here are released in CompleteOpenAnimation, which OnTweenComplete calls
    /// after an open tween; complete_open_ is stored before the parameterless Open is called.
    /// </summary>
    public void Open(Action complete_open)
    {
      //開いた時にスクロール出来なくするための、FlickSelectorのスクロールロック
      FlickSelector[] flicks = gameObject.GetComponentsInChildren<FlickSelector>();
      foreach (var s in flicks)
      {
        s.LockScroll();
      }

      //開いた時にスクロール出来なくするための、CpFlickSelectorのスクロールロック
      CpFlickSelector[] cpflicks = gameObject.GetComponentsInChildren<CpFlickSelector>();
      foreach (CpFlickSelector c in cpflicks)
      {
        c.LockScroll();
      }

      SetPopupObject();
      now_animation = true;
      complete_open_ = complete_open;
      Open();
    }

    public void Close(Action complete_close)
    {
      SetPopupObject();
      complete_close_ = complete_close;
      // When the popup is not opened, including while an open tween is still running (IsOpened is
      // false then), the close tween is skipped and complete_close_ runs immediately.
      if (IsOpened == true)
      {
        now_animation = true;
        Close();
      }
      else
      {
        CompleteCloseAnimation();
      }
    }

    #region implemented abstract members of CpApplicationUIBase

    /// <summary>
    /// 開いた状態にする
    /// </summary>
    public void Opened()
    {
      SetPopupObject();
      now_animation = false;

      animation_type_ = ANIMATION_TYPE.OPEN;
      // Final open pose without a tween: scale 1 and alpha 0.5, the same values OnTweenUpdate
      // produces at v = 1.
      content_transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
      Color col = back_ground_image.color;
      col.a = 0.5f;
      back_ground_image.color = col;
      SetActive(true);
    }

    /// <summary>
    /// 閉じた状態にする
    /// </summary>
    public void Closed()
    {
      SetPopupObject();
      now_animation = false;
      SetActive(false);
      animation_type_ = ANIMATION_TYPE.CLOSE;
      // Closed pose is zero scale on x and y with background alpha 0, matching OnTweenUpdate at v
      // = 0.
      content_transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
      Color col = back_ground_image.color;
      col.a = 0.0f;
      back_ground_image.color = col;
    }

    public override void OpenAnimation(Action callback)
    {
      SetPopupObject();

      complete_animation_ = callback;
      animation_type_ = ANIMATION_TYPE.OPEN;
      // Content starts at zero scale before the object is activated, so it does not show at full
      // size before the first tween update.
      content_transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);

      SetActive(true);

      // The tween component is added once and then reused; setting Listener to this routes the
      // OnTween* callbacks back into this class.
      if (null == content_tween_)
      {
        content_tween_ = gameObject.AddComponent<CpGalsalorTween>();
        content_tween_.Listener = this;
      }

      Color col = back_ground_image.color;
      col.a = 0.0f;
      back_ground_image.color = col;

      CpGalsalorTweenValueTo to = new CpGalsalorTweenValueTo();
      to.From = 0.0f;
      to.To = 1.0f;
      content_tween_.Tween = to;
      content_tween_.DurationTime = anim_time;
      content_tween_.Ease = new CpEaseBackOut();

      Wait(0, () => { content_tween_.Play(); });
    }

    public virtual void CompleteOpenAnimation()
    {
      FlickSelector[] flicks = gameObject.GetComponentsInChildren<FlickSelector>();
      foreach (var s in flicks)
      {
        s.UnLockScroll();
      }

      CpFlickSelector[] cpflicks = gameObject.GetComponentsInChildren<CpFlickSelector>();
      foreach (CpFlickSelector c in cpflicks)
      {
        c.UnLockScroll();
      }

      if (complete_open_ != null)
      {
        complete_open_();
        complete_open_ = null;
      }
    }

    public override void CloseAnimation(Action callback)
    {
      SetPopupObject();
      complete_animation_ = callback;
      animation_type_ = ANIMATION_TYPE.CLOSE;



      if (null == content_tween_)
      {
        content_tween_ = gameObject.AddComponent<CpGalsalorTween>();
        content_tween_.Listener = this;
      }

      CpGalsalorTweenValueTo to = new CpGalsalorTweenValueTo();
      to.From = 1.0f;
      to.To = 0.0f;
      content_tween_.Tween = to;
      content_tween_.DurationTime = anim_time;
      content_tween_.Ease = new CpEaseBackIn();

      Wait(0, () => { content_tween_.Play(); });
    }

    public virtual void CompleteCloseAnimation()
    {
      // The field is cleared before invoking, so a callback that calls Close(...) again can store
      // a new callback without it being wiped afterwards.
      if (complete_close_ != null)
      {
        var tmp = complete_close_;
        complete_close_ = null;
        tmp();
      }
    }
    #endregion

    public RectTransform ContentRect { get { return content_transform; } }

    public void OnTweenStart(CpGalsalorTween context)
    {
      
    }

    public void OnTweenUpdate(float value, CpGalsalorTween context)
    {
      // The scale comes from the tween's Value rather than the value parameter. For example, v =
      // 0.4 gives content scale (0.4, 0.4, 1) and background alpha 0.2.
      float v = (context.Tween as CpGalsalorTweenValueTo).Value;
      content_transform.localScale = new Vector3(v, v, 1.0f);
      Color col = back_ground_image.color;
      col.a = v/2;
      back_ground_image.color = col;
    }

    public void OnTweenComplete(CpGalsalorTween context)
    {
      // now_animation is cleared first, so IsOpened is already true when the open completion
      // callbacks run.
      now_animation = false;
      if (animation_type_ == ANIMATION_TYPE.CLOSE)
      {
        // For a close, the object is deactivated before the close callbacks run.
        SetActive(false);
        CompleteCloseAnimation();
      }
      else
      {
        CompleteOpenAnimation();
      }

      if (complete_animation_ != null)
      {
        complete_animation_();
        complete_animation_ = null;
      }
    }

    public void OnTweenPause(CpGalsalorTween context)
    {
    }

    /// <summary>
    ///  開いているか
    /// </summary>
    public override bool IsOpened
    {
      get
      {
        // Open requires three conditions together: the last direction was OPEN, no tween is
        // running, and the object is active itself.
        if (animation_type_ == ANIMATION_TYPE.OPEN && now_animation == false && gameObject.activeSelf == true)
        {
            return true;
        }
        return false;
      }
    }

    protected override void OnDestroy()
    {
      // Runs a still-pending animation callback on destruction, so a caller waiting for an open or
      // close is still notified.
      if (complete_animation_ != null)
      {
        complete_animation_();
        complete_animation_ = null;
      }
      base.OnDestroy();
    }

    private void SetPopupObject()
    {
      if (null == back_ground_image)
      {
        transform.TryFind(back_ground_name, (Transform t) =>
        {
          back_ground_image = t.GetComponent<Image>();
        });
      }
      if (null == content_transform)
      {
        transform.TryFind(popup_content_name, (Transform t) =>
        {
          content_transform = t.GetComponent<RectTransform>();
        });
      }
      if (null != back_ground_image)
      {
        Button btn = back_ground_image.gameObject.GetComponent<Button>();
        if (null == btn)
        {
          btn = back_ground_image.gameObject.AddComponent<Button>();
        }
        // With no transition and no navigation, the background reacts to clicks without a colour
        // tint and cannot take keyboard or gamepad focus.
        btn.transition = Selectable.Transition.None;
        Navigation nav = btn.navigation;
        nav.mode = Navigation.Mode.None;
        btn.navigation = nav;

        if (null != disposable_OnClickBackgroundEvent_)
        {
          disposable_OnClickBackgroundEvent_.Dispose();
        }

        // Clicks reach the callback only while the popup is fully opened and a callback has been
        // set.
        disposable_OnClickBackgroundEvent_ = btn.OnClickAsObservable().Where(_ => IsOpened && buckground_button_callback_ != null).Subscribe(_ =>
          {
            buckground_button_callback_();
          });
      }

    }
  }
}
