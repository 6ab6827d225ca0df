/*
 * Lays out a list of RectTransform pages side by side in a horizontal ScrollRect and pages between
 * them with wraparound, so moving past the last page reaches the first. Setup must run first: it
 * configures the scroll, lays out the pages, builds one pager toggle per page, adds the tween
 * component and hooks the drag callbacks. Drag callbacks feed CheckNextPage, which picks a target
 * index for SetIndex. SetIndex repositions one page for looping, tweens the content through MoveX
 * to that page's precomputed x in page_x_, and on completion ReSizeScrollForLoop rebuilds the
 * layout around the new current page. Subclasses observe changes through OnChangeIndex and
 * OnBeginChange.
 */
using System.Collections.Generic;
using System.Linq;
using SELLEVIK.Chopin.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// F`g
    /// </summary>
    public class CpFlickSelector : CpApplicationUIBase, ICpGalsalorTweenListener
    {
        /// <summary>
        /// eZtB{bNX
        /// </summary>
        [Tooltip("中身として表示するオブジェクトを設定")]
        [SerializeField] protected List<RectTransform> content_rects = new List<RectTransform>();

        /// <summary>
        /// ȗilj쐬RectTransform
        /// </summary>
        protected List<Toggle> pager_toggles_ = new List<Toggle>();

        /// <summary>
        /// veZCfbNX
        /// </summary>
        public int CurrentIndex { get; private set; }

        /// <summary>
        /// Xeu
        /// </summary>
        [Tooltip("スクロールエリア")]
        [SerializeField] private float margin_;

        /// <summary>
        /// Xeu
        /// </summary>
        public float Margin
        {
            get { return margin_; }
            set { margin_ = value; }
        }

        /// <summary>
        /// Xޗ̃XNC
        /// </summary>
        [Tooltip("スクロールエリア")]
        [SerializeField] private CpFlickSelectorScroll scroll_rect;

        /// <summary>
        /// Xޗ̃XNC
        /// </summary>
        public CpFlickSelectorScroll FlickSelectorScroll
        {
            get { return scroll_rect; }
            set { scroll_rect = value; }
        }

        /// <summary>
        /// Ǘ̈̑GIuWFNg
        /// </summary>
        [Tooltip("ページャエリア")]
        [SerializeField] private GameObject pager_area_;
        /// <summary>
        /// Ǘ̈̑GIuWFNg
        /// </summary>
        public GameObject PagerArea
        {
            get { return pager_area_; }
            set { pager_area_ = value; }
        }

        /// <summary>
        /// yۂɕ\ToggleR|[lg
        /// </summary>
        [Tooltip("ページャ用Toggle")]
        [SerializeField] private Toggle pager_base_;
        /// <summary>
        /// Ǘ̈̑GIuWFNg
        /// </summary>
        public Toggle PagerBase
        {
            get { return pager_base_; }
            set { pager_base_ = value; }
        }

        /// <summary>
        /// Xscroll̕ϐ
        /// </summary>
        private List<float> page_x_ = new List<float>();

        /// <summary>
        /// Zbgbvϐ
        /// </summary>
        private float cell_width_;

        /// <summary>
        /// feFbNXT[̏ʒuvZɎgpI
        /// </summary>
        private float scroll_content_position_offset_;

        /// <summary>
        /// f[^݌̂݁feFbNX̏
        /// </summary>
        public bool IsSetuped { get; private set; }

        /// <summary>
        /// True from the start of a SetIndex move until its MoveX completion callback runs; a
        /// SetIndex call that arrives meanwhile first snaps the layout with ReSizeScrollForLoop.
        /// </summary>
        private bool now_moving_;

        /// <summary>
        /// While true, SetScroll only records the wanted enabled state in tmp_scroll_; UnLockScroll
        /// applies it.
        /// </summary>
        private bool scroll_lock_;

        /// <summary>
        /// Stores the scroll component's current enabled state in tmp_scroll_ before disabling it,
        /// so UnLockScroll can put it back.
        /// </summary>
        public void LockScroll()
        {
            scroll_lock_ = true;
            if (null != scroll_rect)
            {
                tmp_scroll_ = scroll_rect.enabled;
                scroll_rect.enabled = false;
            }
        }

        /// <summary>
        /// Does nothing unless LockScroll ran since the last unlock.
        /// </summary>
        public void UnLockScroll()
        {
            if (!scroll_lock_)
            {
                return;
            }

            scroll_lock_ = false;
            if (null != scroll_rect)
            {
                scroll_rect.enabled = tmp_scroll_;
            }
        }

        /// <summary>
        /// Called by Setup with true only when there are at least two pages, so a single page
        /// cannot be dragged.
        /// </summary>
        private void SetScroll(bool en)
        {
            tmp_scroll_ = en;
            if (scroll_lock_)
            {
                return;
            }

            if (null != scroll_rect)
            {
                scroll_rect.enabled = tmp_scroll_;
            }
        }

        /// <summary>
        /// ZbgbvftHglۑ<see cref="SetIndex(int , float )"/>̐ʒu`ۂ̏ʒu̍Vtgtu
        /// </summary>
        private float default_content_position_;

        /// <summary>
        /// ſǗ̊֐@@@bMoveX֐ʂ̊֐s^Cvgr
        /// </summary>
        private System.Action complete_move_callback_ = () => { };

        /// <summary>
        /// Added once by Setup; MoveX and SetIndex need Setup to have run first.
        /// </summary>
        private CpGalsalorTween tween_;

        /// <summary>
        /// Drag strength: each OnDrag adds 100, OnBeginDrag resets it, and Update divides it by 10
        /// each frame, e.g. 100 becomes 10 and then 1, so only a recent drag leaves it above the
        /// flick threshold of 10 checked in CheckNextPage.
        /// </summary>
        private float pow_;

        /// <summary>
        /// Runs once unless force_setup is true; scroll_rect must be assigned before this call.
        /// </summary>
        public virtual void Setup(bool force_setup = false)
        {
            if (IsSetuped && !force_setup)
            {
                return;
            }

            IsSetuped = true;
            CurrentIndex = 0;
            scroll_rect.horizontal = true;
            scroll_rect.vertical = false;
            scroll_rect.inertia = false;
            scroll_rect.movementType = ScrollRect.MovementType.Clamped;

            // Page layout must come before the pager, which creates one toggle per entry of
            // content_rects.
            CreateLoopContent();
            CreatePager();

            if (null == tween_)
            {
                tween_ = gameObject.AddComponent<CpGalsalorTween>();
                tween_.Listener = this;
            }

            scroll_rect.OnBeginDragEvent = OnBeginDrag;
            scroll_rect.OnEndDragEvent = OnEndDrag;
            scroll_rect.OnDragEvent = OnDrag;

            SetScroll(1 < content_rects.Count);
            // Zero duration makes MoveX run the completion callback at once, which lays the pages
            // out around index 0.
            SetIndex(CurrentIndex, 0);
        }

        private void Update()
        {
            if (0 < pow_)
                pow_ = pow_ / 10;
        }

        /// <summary>
        /// Clears pow_ so that only movement from this drag counts toward a flick.
        /// </summary>
        private void OnBeginDrag(PointerEventData data)
        {
            OnBeginChange();
            pow_ = 0.0f;
        }

        private void OnEndDrag(PointerEventData data)
        {
            this.CheckNextPage(pow_, data);
        }

        private bool tmp_scroll_;

        /// <summary>
        /// Each drag event prepares the loop: dragging left places the current page after the
        /// previous one, dragging right places the previous page before the current one.
        /// </summary>
        private void OnDrag(PointerEventData data)
        {
            if ((data.position - data.pressPosition).x < 0)
            {
                ToLast();
            }
            else
            {
                ToFront();
            }

            // A drag longer than one page width ends the gesture early; the EventSystem is
            // disabled around the forced OnEndDrag and enabled again afterwards.
            if (Mathf.Abs((data.position - data.pressPosition).x) > this.cell_width_)
            {
                var s = FindObjectOfType<EventSystem>();
                s.enabled = false;
                OnEndDrag(data);
                s.enabled = true;
            }

            pow_ += 100f;
        }

        /// <summary>
        /// Puts the previous page (LastIndex) one slot, cell_width_ + margin_, to the left of the
        /// current page and sets its target x so it lines up where the current page does; e.g. cell
        /// 100, margin 10, current page at x 50 and content at -160: the previous page moves to -60
        /// and its target becomes -50. With two or fewer pages the rect stays where it is and only
        /// its target changes.
        /// </summary>
        private void ToFront()
        {
            RectTransform first_rect = GetFirst();
            RectTransform last_rect = GetLast();
            Vector2 last_position = last_rect.anchoredPosition;

            if (content_rects.Count > 2)
            {
                last_position.x = (first_rect.anchoredPosition.x - (this.cell_width_ + this.margin_));
            }

            last_rect.anchoredPosition = last_position;

            page_x_[LastIndex()] = this.default_content_position_ + scroll_content_position_offset_;
        }

        /// <summary>
        /// Moves the current page one slot past the previous page and sets the previous page's
        /// target to default_content_position_ minus one slot.
        /// </summary>
        private void ToLast()
        {
            RectTransform first_rect = GetFirst();
            RectTransform last_rect = GetLast();
            Vector2 first_position = first_rect.anchoredPosition;
            first_position.x = (last_rect.anchoredPosition.x + (this.cell_width_ + this.margin_));
            first_rect.anchoredPosition = first_position;

            page_x_[LastIndex()] = this.default_content_position_ - scroll_content_position_offset_;
        }

        /// <summary>
        /// Ō̃CfbNX擾̂ŁAe<see cref="GetCurrent()"/>ҁi<see cref="GetLast"/>Ŏgj
        /// </summary>
        /// <returns></returns>
        private int LastIndex()
        {
            // Wraps to the last index when the current index is 0, e.g. 2 for three pages.
            if (0 == CurrentIndex)
            {
                return content_rects.Count - 1;
            }

            return CurrentIndex - 1;
        }

        /// <summary>
        /// vftRectTransform̎擾
        /// </summary>
        /// <returns></returns>
        private RectTransform GetFirst()
        {
            return content_rects[CurrentIndex];
        }

        /// <summary>
        /// Ōx̎擾
        /// </summary>
        /// <returns></returns>
        private RectTransform GetLast()
        {
            return content_rects[LastIndex()];
        }

        /// <summary>
        /// Xަpx̂ݔF
        /// </summary>
        /// <param name="data"></param>
        private void CheckNextPage(float pow, PointerEventData data)
        {
            // Flick case: dragging right (release point right of press point) goes to the previous
            // page, otherwise to the next; SetIndex wraps out-of-range values.
            if (10 < pow)
            {
                if (data.pressPosition.x < data.position.x)
                {
                    SetIndex(CurrentIndex - 1, 0.25f);
                }
                else
                {
                    SetIndex(CurrentIndex + 1, 0.25f);
                }
            }
            else
            {
                // Slow-drag case: the page changes only when the drag covers more than a quarter
                // of a page width, e.g. 25 for a 100-wide page; the index wraps here before
                // SetIndex sees it.
                int index = CurrentIndex;

                if ((data.position - data.pressPosition).x < 0)
                {
                    if (Mathf.Abs((data.position - data.pressPosition).x) > this.cell_width_ / 4f)
                    {
                        index++;
                        if (content_rects.Count <= index)
                        {
                            index = 0;
                        }
                    }
                }
                else
                {
                    if (Mathf.Abs((data.position - data.pressPosition).x) > this.cell_width_ / 4f)
                    {
                        index--;
                        if (index < 0)
                        {
                            index = content_rects.Count - 1;
                        }
                    }
                }

                this.SetIndex(index, 0.25f);
            }
        }

        /// <summary>
        /// ޗ̈̒ɎgpC<see cref="CurrentIndex"/>̉ACfbNX
        /// </summary>
        public void SetIndex(int index, float anim_Sec = 0.25f)
        {
            // With zero or one page there is nothing to scroll; subclasses are still notified.
            if (content_rects.Count <= 1)
            {
                OnChangeIndex(CurrentIndex);
                return;
            }

            if (now_moving_)
            {
                ReSizeScrollForLoop();
            }

            // The direction is judged on the unwrapped index, so -1 counts as a move back and
            // Count as a move forward.
            if (index < CurrentIndex)
            {
                ToFront();
            }
            else if (index > CurrentIndex)
            {
                ToLast();
            }

            this.now_moving_ = true;
            // Wraps the index, e.g. -1 becomes Count - 1 and Count becomes 0.
            if (0 > index)
            {
                index = content_rects.Count - 1;
            }
            else if (index >= content_rects.Count)
            {
                index = 0;
            }

            CurrentIndex = index;
            ToggleOn(CurrentIndex);

            float x = page_x_[CurrentIndex];
            // After the tween ends, the content is reset and the pages rebuilt around the new
            // CurrentIndex.
            MoveX(x, () =>
            {
                this.now_moving_ = false;
                ReSizeScrollForLoop();
            }, anim_Sec);

            OnChangeIndex(CurrentIndex);
        }

        private void OnEnable()
        {
            OnChangeIndex(CurrentIndex);
        }

        /// <summary>
        /// Returns the content to default_content_position_ and moves every page so the current one
        /// sits in the first slot and the rest follow in index order with wraparound; e.g. 3 pages,
        /// current 1, cell 100, margin 10: page 1 at 50, page 2 at 160, page 0 at 270, and page 1's
        /// target equals the default position -160.
        /// </summary>
        private void ReSizeScrollForLoop()
        {
            Vector2 offset = scroll_rect.content.anchoredPosition;

            offset.x = default_content_position_;

            scroll_rect.content.anchoredPosition = offset;

            int index = 0;
            int index_plus = 0;
            foreach (var rect in content_rects)
            {
                index_plus = index - CurrentIndex;
                if (0 > index_plus)
                {
                    index_plus = content_rects.Count + index_plus;
                }

                Vector2 pos = rect.anchoredPosition;
                pos.x = (cell_width_ + margin_) * index_plus + cell_width_ / 2;
                rect.anchoredPosition = pos;

                // Each target x is the negated page centre minus one slot offset, matching the
                // formula in CreateLoopContent.
                page_x_[index] = -(pos.x + scroll_content_position_offset_);

                index++;
            }
        }

        protected virtual void OnChangeIndex(int index) { }

        protected virtual void OnBeginChange() { }

        private void CreateLoopContent()
        {
            if (content_rects.Count <= 1)
            {
                return;
            }

            // Every page is assumed to share the width of the first one.
            cell_width_ = content_rects[0].sizeDelta.x;

            ResetContentRectsAncher();

            // feFbNX̑ft[ɂPXNԂ
            scroll_content_position_offset_ = cell_width_ + margin_;

            // Moves the last page to the front so one page lies before the starting page.
            RectTransform last = content_rects.Last();
            content_rects.Remove(last);
            content_rects.Insert(0, last);

            // ŐS̍ɂȂfޗX
            float max_height = 0;
            float total_width = 0;

            page_x_.Clear();
            // Lays pages left to right with their centres at i * (cell + margin) + cell / 2, e.g.
            // cell 100, margin 10: 50, 160, 270; targets -160, -270, -380.
            content_rects.ForEach((rect) =>
            {
                Vector2 p = rect.anchoredPosition;
                p.x = total_width + cell_width_ / 2;

                // MergeĂ͉^]Ōvlma9CBNS搔̑oQxɊ܂܂^]evۂfiĄǉB
                total_width = p.x + margin_ + cell_width_ / 2;

                if (max_height < rect.sizeDelta.y)
                {
                    max_height = rect.sizeDelta.y;
                }

                rect.anchoredPosition = p;
                page_x_.Add(-(p.x + scroll_content_position_offset_));

                rect.gameObject.SetActive(true);
            });

            // With cell 100 and margin 10 this is -(50 + 110) = -160, the same value as
            // page_x_[0].
            default_content_position_ =
                -(cell_width_ * 0.5f + // ̎cܑfXN
                  scroll_content_position_offset_); // feFbNX̑ft[ɂPXNԂŕR
            Vector2 s = scroll_rect.content.sizeDelta;
            // Total content width, e.g. three pages of 100 with margin 10: 330 + 100 - 10 = 420.
            s.x = total_width + cell_width_ - margin_; // margin_͂Ȃƌsȏɂ炯d' 
            s.y = max_height;
            scroll_rect.content.sizeDelta = s;

            //FlickSelectorScroll̃S{^@m̓sv

            //tCFLO[ʒuࡂ∉
            scroll_rect.content.anchoredPosition = new Vector2(default_content_position_, 0);
        }

        /// <summary>
        /// FlickSelectorScrollŁ@ShifN[~SṼ̏oډɗ ^YĠnái̓s
        /// @meؼ,meSEϐKv
        ///  AIl̎̃`FbN
        /// SGSs
        /// MvȂ̂ŕύX
        /// </summary>
        private void ResetContentRectsAncher()
        {
            // Anchors every page to the left edge, vertically centred, and moves it under the
            // scroll content without keeping its world position, so anchoredPosition.x is measured
            // from the content's left edge.
            content_rects.ForEach((rect) =>
            {
                // Anchor̈ʒuvYɃZbg(10͐fɕςpx)
                Vector2 min = rect.anchorMin;
                min.x = 0;
                min.y = 0.5f;
                rect.anchorMin = min;

                Vector2 max = rect.anchorMax;
                max.x = 0;
                max.y = 0.5f;
                rect.anchorMax = max;

                rect.SetParent(scroll_rect.content.transform, false);
            });
        }


        /// <summary>
        /// Without both a template toggle and an area, no pager is built and ToggleOn does nothing.
        /// </summary>
        private void CreatePager()
        {
            if (pager_base_ == null || pager_area_ == null)
                return;

            // pager_base [WpݒON̏ꍇ͔
            pager_base_.gameObject.SetActive(false);

            // WeKiOĂщْZbg
            pager_toggles_.ForEach((toggle) => { Destroy(toggle.gameObject); });
            pager_toggles_.Clear();

            // Toggle n_H developer
            Toggle pager;
            float w = 0;
            // Toggles are spaced by their own width plus 5, e.g. width 20: x 0, 25, 50; the area
            // then becomes 70 wide.
            float size = pager_base_.GetComponent<RectTransform>().sizeDelta.x;

            for (int i = 0; i < content_rects.Count; i++)
            {
                pager = Instantiate(pager_base_);
                pager.GetComponent<RectTransform>().SetParent(pager_area_.transform, false);
                pager.GetComponent<RectTransform>().anchoredPosition = new Vector2((size + 5) * i, 0f);
                pager.gameObject.SetActive(true);
                w = ((size + 5) * i) + size;
                pager_toggles_.Add(pager);
                pager.isOn = false;
            }

            // ˗عˌ  Ј ߱ҹ  ѡވˈްŰ  شӴ۸  "Ϸ"ĂƂ
            ToggleOn(CurrentIndex);

            Vector2 pos = pager_area_.GetComponent<RectTransform>().sizeDelta;
            pos.x = w;
            pager_area_.GetComponent<RectTransform>().sizeDelta = pos;


        }

        /// <summary>
        /// Clears every toggle, then turns on the one at index if it exists.
        /// </summary>
        private void ToggleOn(int index)
        {
            pager_toggles_.ForEach((toggle) => { toggle.isOn = false; });
            if (pager_toggles_.Count > index)
            {
                pager_toggles_[index].isOn = true;
            }
        }

        /// <summary>
        /// Set by every MoveX call; OnTweenComplete then discards the next completion notice and
        /// clears the flag instead of running the stored callback.
        /// </summary>
        private bool is_stop_ = false;

        public void MoveX(float to, System.Action complete_callback = null, float time = 0.5f)
        {
            is_stop_ = true;

            tween_.Stop();
            // A null callback is replaced with an empty action so it can always be invoked.
            complete_move_callback_ = complete_callback == null ? () => { } : complete_callback;

            // A zero or negative duration skips the tween and runs the callback immediately,
            // leaving the content position unchanged.
            if (time > 0)
            {
                var tween_scale_x = new CpGalsalorTweenValueTo();
                tween_scale_x.From = scroll_rect.content.anchoredPosition.x;
                tween_scale_x.To = to;
                tween_.Tween = tween_scale_x;
                tween_.DurationTime = time;
                tween_.Ease = new CpEaseCubicOut();
                tween_.Play();
            }
            else
            {
                complete_move_callback_();
                complete_move_callback_ = () => { }; 
            }
        }

        /// <summary>
        /// Runs the stored callback once and replaces it with an empty action so it cannot fire
        /// twice.
        /// </summary>
        public void OnTweenComplete(CpGalsalorTween context)
        {
            if (is_stop_)
            {
                is_stop_ = false;
                return;
            }

            complete_move_callback_();
            complete_move_callback_ = () => { };
        }

        public void OnTweenPause(CpGalsalorTween context)
        {
        }

        public void OnTweenStart(CpGalsalorTween context)
        {
        }


        /// <summary>
        /// Copies the tweened value into the content's x each tween step, keeping y.
        /// </summary>
        public void OnTweenUpdate(float value, CpGalsalorTween context)
        {
            Vector2 offset = scroll_rect.content.anchoredPosition;
            // Assumes the tween is the CpGalsalorTweenValueTo that MoveX installs.
            offset.x = (context.Tween as CpGalsalorTweenValueTo).Value;
            scroll_rect.content.anchoredPosition = offset;
        }

        /// <summary>
        /// Drops the page list and references to the scroll, pager area and template.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            content_rects.Clear();

            scroll_rect = null;
            pager_area_ = null;
            pager_base_ = null;
        }
    }
}
