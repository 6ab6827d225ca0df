/*
 * Builds a flick-through row of faith set cells and reports the chosen set through OnSelectEvent.
 * Awake binds the controls, creates a FlickSelector at the locator, turns its index changes into
 * the FaithSetInfo at that index, and wires the arrow buttons to step the index. Setup creates one
 * cell per set. Each cell's completion callback, fired from the cell's Start, fills the cell and
 * collects its RectTransform; once every cell has reported, it hands all the rects to the selector
 * along with the index of the current set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace SELLEVIK.Chopin {
/// <summary>
/// 信仰セットセレクター.
/// </summary>
public class QuestDetailFaithSetSelector : MonoBehaviour {
    /// <value>The faith set container.</value>
    public FaithSetContainer FaithSetContainer {
        get;
        private set;
    }

    public readonly Subject<FaithSetInfo> OnSelectEvent = new Subject<FaithSetInfo> ();

    /// <summary>
    /// Components.
    /// </summary>
    private class Components : ITransformToClassBinder {
        public Transform flick_selector_locator;
        public FlickSelector flick_selector;
        public Button arrow_next_btn;
        public Button arrow_back_btn;
    }

    private readonly Components ui_ = new Components ();

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake () {
        ui_.Bind (transform);

        // Ties the subject's disposal to the destruction of this GameObject.
        OnSelectEvent.AddTo (gameObject);

        ui_.flick_selector = FlickSelector.Create (ui_.flick_selector_locator.gameObject, false, 0.0f);
        ui_.flick_selector.OnChangeIndex
            .Where (_ => FaithSetContainer != null)
            .Subscribe (index => {
                OnSelectEvent.OnNext (FaithSetContainer.List[index]);
            });

        ui_.arrow_next_btn.OnClickAsObservable ()
            .Subscribe (_ => {
                ui_.flick_selector.NextIndex ();
            });

        ui_.arrow_back_btn.OnClickAsObservable ()
            .Subscribe (_ => {
                ui_.flick_selector.PrevIndex ();
            });
    }

    /// <summary>
    /// Setup the specified owner, faith_container and current_faith_set_no.
    /// </summary>
    /// <param name="owner">生成元.</param>
    /// <param name="faith_set_container">信仰セットコンテナ.</param>
    /// <param name="current_faith_set_no">現在の信仰セットNo.</param>
    /// <param name="faith_container">信仰コンテナ.</param>
    public void Setup (CpApplicationUIBase owner, FaithSetContainer faith_set_container, int current_faith_set_no, FaithContainer faith_container) {
        FaithSetContainer = faith_set_container;

        int count_create = 0;
        var content_rects = new List<RectTransform> ();
        FaithSetContainer.List.ForEach (faith_set_info => {
            QuestDetailFaithSetCell.Create (owner, gameObject, -1, cell => {

                var faith_info_list = new List<FaithInfo> ();
                faith_set_info.CharacterFaithInfoList.ForEach (chara_faith_info => {
                    // Looks up each character's faith by UserFaithId in list order, so the cell's
                    // icons follow CharacterFaithInfoList.
                    faith_info_list.Add (faith_container.GetFaith (chara_faith_info.UserFaithId));
                });

                cell.Setup (faith_set_info, faith_info_list);
                content_rects.Add (cell.GetComponent<RectTransform> ());

                ++count_create;
                // The selector is set up once, on the last callback, e.g. on the fourth for four
                // sets. An empty list creates no cells, so this never runs. If no set has
                // current_faith_set_no, FindIndex passes -1.
                if (count_create == FaithSetContainer.List.Count) {
                    ui_.flick_selector.Setup (content_rects, FaithSetContainer.List.FindIndex (info => info.SetNo == current_faith_set_no));
                }
            });
        });
    }
}
}
