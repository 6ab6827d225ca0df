/*
 * A cell that shows one job icon and job name, and gives access to a badge container under it. The
 * child parts are found by name the first time they are needed and then cached. If a part is
 * missing, its setter is skipped and its getter returns null.
 */
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    public class RecruitingJoinPartyDetailCell : MonoBehaviour
    {
        /// <summary>
        /// Serialized so the id can be set in the inspector; CellItemID reads and writes the same
        /// value.
        /// </summary>
        [SerializeField]
        private int                     cell_item_id_       = 0;
        private Image                   image_icon_         = null;
        private Text                    text_job_name_      = null;
        private const string            BADGE_ROOT          = "cfrpsp_jobs_badges";
        private Transform               badge_root_         = null;
        public int CellItemID
        {
            get { return cell_item_id_; }
            set { cell_item_id_ = value; }
        }

        /// <summary>
        /// Either part may be missing; the part that is found is still set.
        /// </summary>
        public void Setup(Sprite sprite, string name)
        {
            if (image_icon_ == null)
            {
                transform.TryFind("cfrpsp_jobs_c_icon_var", (t) => t.TryGetComponent<Image>((c) =>
                {
                    image_icon_ = c;
                }));
            }
            if (image_icon_ != null)
            {
                image_icon_.sprite = sprite;
            }

            if (text_job_name_ == null)
            {
                transform.TryFind("cfrpsp_jobs_c_tx_var", (t) => t.TryGetComponent<Text>((c) =>
                {
                    text_job_name_ = c;
                }));
            }
            if (text_job_name_ != null)
            {
                text_job_name_.text = name;
            }
        }

        /// <summary>
        /// Looked up lazily and cached; returns null if cfrpsp_jobs_badges is not a child.
        /// </summary>
        public Transform BadgeRoot()
        {
            if (badge_root_ == null)
            {
                transform.TryFind(BADGE_ROOT, (t) => t.TryGetComponent<Transform>((c) 
                                                                                  => badge_root_ = c));
            }
            return badge_root_;
        }
    }
}
