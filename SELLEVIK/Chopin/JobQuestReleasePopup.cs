/*
 * Popup that lists quest rewards from the scene's RewardData in a recycling scroll list, with
 * close and OK buttons. SetUp looks up its child parts by path, creates the list with one cell per
 * reward, and turns the list's ScrollRect off. Update turns scrolling back on once layer 0 of the
 * animator is in release_loop, so the list cannot scroll before then. Close passes 0 and OK passes
 * 1 to the callback, and both then trigger release_close. Tapping a reward cell passes that cell's
 * data index to OnTap.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class JobQuestReleasePopup : CpApplicationUIBase
    {
        /// <summary>
        /// Path prefix shared by the window's child lookups.
        /// </summary>
        private const string WINDOW = "jqrp_content/jqrp_win/";

        private JobReleaseSceneFsm fsm_;
        private Animator animator_;
        private Button button_close_;
        private Button button_ok_;
        private Transform root_;
        private Text quest_title_;
        private CpDynamicScrollRectRecycle area_table_;
        private ScrollRect scroll_rect_;
        private AnimatorStateInfo animation_info_;

        /// <summary>
        /// Receives the data index of a tapped reward cell. It is a plain field, so assigning it
        /// replaces any earlier handler.
        /// </summary>
        public Action<int> OnTap;

        public void SetUp(JobReleaseSceneFsm scene, Action<int> close_callback, string dungeon_name)
        {
            fsm_ = scene;

            transform.TryFind(WINDOW + "jqrp_list_scroll/jqrp_list", (Transform t) =>
            {
                t.TryGetComponent<Transform>((c) => {
                    root_ = c;
                });
            });

            // The list is built under root_, so root_ has to be found by the lookup above before
            // this call.
            CpDynamicScrollRectRecycle.Create(root_.gameObject, "UI/QuestSelect/JobQuestRewardCell", (CpDynamicScrollRectRecycle list) =>
            {
                area_table_ = list;
                area_table_.SetCellInstantiateCallback(this.OnComplete_CellInstantiate);
                area_table_.SetCellShowCallback(this.OnShow_Cell);
                area_table_.ClearCell();
                // One cell per reward entry; each cell's DataIndex later indexes RewardData.
                area_table_.AddCell(fsm_.RewardData.Count);

                scroll_rect_ = root_.GetComponent<ScrollRect>();
                // Scrolling stays off until Update sees the animator reach release_loop.
                scroll_rect_.enabled = false;
            });

            transform.TryFind(WINDOW + "jqrp_title_1/jqrp_quest_title", (Transform t) =>
            {
                t.TryGetComponent<Text>((c) => {
                    quest_title_ = c;
                });
            });
            quest_title_.text = dungeon_name;

            transform.TryFind("jqrp_content", (Transform t) =>
            {
                t.TryGetComponent<Animator>((c) => {
                    animator_ = c;
                });
            });

            transform.TryFind(WINDOW + "jqrp_btns/jqrp_btn_close", (Transform t) =>
            {
                t.TryGetComponent<Button>((c) => {
                    button_close_ = c;
                });
            });

            // Listeners are cleared first so that calling SetUp again does not stack handlers.
            button_close_.onClick.RemoveAllListeners();
            button_close_.onClick.AddListener(delegate ()
            {
                // The handler removes itself, so a second tap during the closing animation does
                // nothing.
                button_close_.onClick.RemoveAllListeners();
                if (close_callback != null)
                {
                    // 0 reports the close button; the OK button below passes 1.
                    close_callback(0);
                }
                animator_.SetTrigger("release_close");
            });

            transform.TryFind(WINDOW + "jqrp_btns/jqrp_btn_ok", (Transform t) =>
            {
                t.TryGetComponent<Button>((c) => {
                    button_ok_ = c;
                });
            });

            button_ok_.onClick.RemoveAllListeners();
            button_ok_.onClick.AddListener(delegate ()
            {
                button_ok_.onClick.RemoveAllListeners();
                if (close_callback != null)
                {
                    close_callback(1);
                }
                animator_.SetTrigger("release_close");

            });
        }

        private void Update()
        {
            // Once scrolling is on, there is nothing left to do each frame.
            if (scroll_rect_ != null && scroll_rect_.enabled)
            {
                return;
            }

            if (animator_ != null)
            {
                animation_info_ = animator_.GetCurrentAnimatorStateInfo(0);

                // The hash is of the full state path, so the layer name "Base Layer" must be part
                // of the string.
                if (animation_info_.fullPathHash == Animator.StringToHash("Base Layer.release_loop"))
                {
                    if (scroll_rect_ == null)
                    {
                        // Covers a frame where the list callback in SetUp has not yet stored the
                        // ScrollRect.
                        scroll_rect_ = root_.GetComponent<ScrollRect>();
                    }

                    if (scroll_rect_ != null)
                    {
                        scroll_rect_.enabled = true;
                    }
                }


            }
        }

        public void StartAnimation()
        {
            // Finds the animator again, so it is set here even if SetUp has not stored it.
            transform.TryFind("jqrp_content", (Transform t) =>
            {
                t.TryGetComponent<Animator>((c) => {
                    animator_ = c;
                });
            });

            animator_.SetTrigger("release_open");
            animation_info_ = animator_.GetCurrentAnimatorStateInfo(0);
        }

        /// <summary>
        /// Cell creation callback given to the list; no per-cell setup is done at that point.
        /// </summary>
        private void OnComplete_CellInstantiate(GameObject cell_gameobject)
        {
        }

        /// <summary>
        /// Called when the list shows a cell. Reused cells get the click handler and the reward at
        /// their current DataIndex again each time.
        /// </summary>
        private void OnShow_Cell(CpScrollRectRecycleCellBase cell_base)
        {
            var cell = cell_base as CpJobQuestRewardCell;
            cell.SetOnClick(OnClickQuestClearRewardCell);
            cell.Show(fsm_.RewardData[cell.DataIndex]);
        }

        private void OnClickQuestClearRewardCell(CpScrollRectRecycleCellBase cell_base)
        {
            var cell = cell_base as CpJobQuestRewardCell;
            if (OnTap != null)
            {
                // Passes the data index, not the reward itself; a receiver can look it up in
                // RewardData.
                OnTap(cell.DataIndex);
            }
        }
    }
}
