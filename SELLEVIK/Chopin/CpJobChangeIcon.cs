/*
 * Controls one job icon in the job change row. Awake finds the icon's child objects by name: the
 * selection frame, lock mark, equipped mark and label, max-level text, and main/support markers.
 * It takes the root Image as the thumbnail. SetUp binds a JobInfo and a tap callback, resets lock,
 * equipped and selected states, and hooks the Button once. A tap or a direct OnClick call passes
 * the bound job to the callback. Awake must have run before SetUp, because SetUp and the property
 * setters use the children it found.
 */
using UnityEngine;
using UnityEngine.UI;


namespace SELLEVIK.Chopin
{
    public class CpJobChangeIcon : MonoBehaviour
    {
        /// <summary>
        /// Chosen by the caller of SetAttachType to show the main marker, the support marker, or
        /// neither.
        /// </summary>
        public enum AttachType
        {
            Non,
            Main,
            Sub,
        }

        #region private
        // job情報
        JobInfo job_;

        /// <summary>
        /// Fetched on the first SetUp; may stay null when the object has no Button.
        /// </summary>
        Button button_;

        bool is_equiped;
        bool is_locked;
        Image icon_equip_;
        Text equip_label_;
        Image icon_lock_;
        Text master_text_;

        Image selected_image_;
        Image thumb_image_; // サムネイル画像

        Transform main_job_icon_;
        Transform sub_job_icon_;
        #endregion

        System.Action<JobInfo> callback_;

        /// <summary>
        /// Depth-first walk matching exact child names. If a name repeats, the last visited child
        /// wins.
        /// </summary>
        void Traverse(Transform t)
        {
            foreach (Transform ct in t)
            {
                switch (ct.name)
                {
                    case "selected":
                        selected_image_ = ct.GetComponent<Image>();
                        break;
                    case "lock":
                        icon_lock_ = ct.GetComponent<Image>();
                        break;
                    case "IconE":
                        icon_equip_ = ct.GetComponent<Image>();
                        break;
                    case "Text":
                        equip_label_ = ct.GetComponent<Text>();
                        break;
                    case "mater_text_":
                        master_text_ = ct.GetComponent<Text>();
                        break;
                    case "job_main_var":
                        main_job_icon_ = ct;
                        break;
                    case "job_suport_var":
                        sub_job_icon_ = ct;
                        break;

                }
                Traverse(ct);
            }
        }

        void Awake()
        {
            // Skips the walk when the equipped mark is already assigned.
            if (icon_equip_ == null)
            {
                Traverse(this.transform);
            }

            if(thumb_image_ == null)
            {
                // The thumbnail is the root Image, the same Image that Locked tints. A locked icon
                // therefore shows a darkened thumbnail.
                thumb_image_ = GetComponent<Image>();
            }
        }

        public void SetUp(JobInfo job, System.Action<JobInfo> callback)
        {
            job_ = job;
            callback_ = callback;

            Locked = false;
            Equiped = false;
            // Max-level text is visible only when the job reports IsMaxLevel.
            master_text_.gameObject.SetActive(job.IsMaxLevel);

            // The listener is added once. It calls OnClick, which reads job_ and callback_ at tap
            // time, so later SetUp calls rebind the icon without re-adding it.
            if (button_ == null)
            {
                button_ = GetComponent<Button>();
                if (button_ != null)
                {
                    button_.onClick.AddListener(OnClick);
                }
            }

            // Clearing selection also makes the button clickable again.
            Selected = false;

        }

        /// <summary>
        /// 選択状態時に、ボタン操作を無効にします
        /// </summary>
        public bool Selected
        {
            // State is read from the frame's active flag, not stored separately.
            get { return selected_image_.gameObject.activeSelf; }
            set
            {
                if(button_ != null)
                {
                    // A selected icon cannot be tapped again until another selection clears it.
                    button_.interactable = !value;
                }
                selected_image_.gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// メイン用か、サブ用かのアイコンの表示を変更する
        /// </summary>
        /// <param name="attach_type"></param>
        public void SetAttachType(CpJobChangeIcon.AttachType attach_type)
        {
            switch (attach_type)
            {
                // Main and Sub show their own marker plus the equipped mark. Non hides all three.
                case AttachType.Main:
                    main_job_icon_.gameObject.SetActive(true);
                    sub_job_icon_.gameObject.SetActive(false);
                    icon_equip_.gameObject.SetActive(true);
                    break;
                case AttachType.Sub:
                    main_job_icon_.gameObject.SetActive(false);
                    sub_job_icon_.gameObject.SetActive(true);
                    icon_equip_.gameObject.SetActive(true);
                    break;
                case AttachType.Non:
                    main_job_icon_.gameObject.SetActive(false);
                    sub_job_icon_.gameObject.SetActive(false);
                    icon_equip_.gameObject.SetActive(false);
                    break;
            }
        }

        public void AddThumbnail(Sprite sp)
        {
            // Passing null clears the sprite.
            if(thumb_image_ != null)
            {
                thumb_image_.sprite = sp;
            }
        }

        /// <summary>
        /// 選択可能状態を取得、設定
        /// </summary>
        public bool Enable
        {
            // Reports false when there is no Button.
            get { return button_ != null ? button_.interactable : false ; }
            set
            {
                if(button_ != null)
                {
                    button_.interactable = value;
                }
            }
        }

        /// <summary>
        /// 装着中表示 フラグ
        /// </summary>
        public bool Equiped
        {
            get { return is_equiped; }
            set
            {
                is_equiped = value;
                // Only toggles the mark; label text and color are set through the two properties
                // below.
                icon_equip_.gameObject.SetActive(is_equiped);
            }
        }

        /// <summary>
        /// 装着中表示 ラベル
        /// </summary>
        public string EquipedLabel
        {
            // Write-only; the text lives on the child found as "Text".
            set { equip_label_.text = value; }
        }

        /// <summary>
        /// 装着中表示 ラベル
        /// </summary>
        public Color EquipedLabelColor
        {
            set { equip_label_.color = value; }
        }

        /// <summary>
        /// ロック表示
        /// </summary>
        public bool Locked
        {
            get { return is_locked; }
            set { is_locked = value;
                // Only changes visuals: the lock mark, plus a dark 0.2 grey tint on the root
                // Image, or white when unlocked. The button stays interactable, so locked icons
                // still call back when tapped.
                icon_lock_.gameObject.SetActive(is_locked);

                if (is_locked)
                {
                    GetComponent<Image>().color = new Color(0.2f, 0.2f, 0.2f, 1.0f);
                }
                else
                {
                    GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                }
            }
        }

        /// <summary>
        /// 装備job_info
        /// </summary>
        public int JobId
        {
            // Reads the bound job, so it is valid only after SetUp.
            get { return job_.JobId; }
        }

        /// <summary>
        /// Public so the owner can select an icon from code as if it were tapped.
        /// </summary>
        public void OnClick()
        {
            if (callback_ != null)
            {
                callback_(job_);
            }
        }

        void OnDestroy() {
            // Removes the listener added in SetUp along with any others on the button.
            if (button_ != null) {
                button_.onClick.RemoveAllListeners();
            }
        }

    }
}
