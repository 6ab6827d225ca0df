/*
 * Shows a speech balloon of text in the UI that follows a 3D character on screen, opens and closes
 * through animator triggers, closes itself after a set time and reports the finished close through
 * a callback. SetUp must run before Open: it gives Update the cameras, the parent rect and the
 * anchor that it projects into the UI each frame. Update also watches the animator and calls the
 * callback once the close animation ends. Reset cancels the timer, clears the character's link and
 * hides the object for reuse.
 */
using UnityEngine;
using UnityEngine.UI;

using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 吹き出しアイテム.
    /// </summary>
    public class CpBalloonChatItem : ICpUIBase
    {
        [Tooltip("本文")]
        [SerializeField]
        private Text balloon_chat_txt_var;

        [Tooltip("アニメータ")]
        [SerializeField]
        private Animator animator_;

        [Tooltip("マージン")]
        [SerializeField]
        private float     position_margin_y;  

        [Tooltip("表示時間")]
        [SerializeField]
        private float time_limit_;

        private int id_ = -1;

        private Camera camera_3d_;

        private GameObject target_obj;

        private Vector3    screen_pos;

        private bool   is_open_;
        private bool   is_animation_;
        /// <summary>
        /// Animator state that was playing when Close fired, so Update can tell when the animator
        /// has left it.
        /// </summary>
        private int    close_from_state_hash_;

        private RectTransform   parent_transform_;
        private System.Action<CpBalloonChatItem> OnClosed;

        private Transform root_;
        private CpUICamera   ui_camera_;

        public RectTransform ParentRectTransform
        {
            set { parent_transform_ = value; }
        }

        public int ID
        {
            get { return id_; }
            set { id_ = value; }
        }

        // Use this for initialization
        void Awake()
        {
            // Starts hidden; the pool activates it when a balloon is needed.
            gameObject.SetActive(false);
        }

        // Update is called once per frame
        void Update()
        {
            // 吹き出し座標更新
            if (camera_3d_ != null
                && target_obj != null)
            {
                Vector3 worldpos = Vector3.zero;

                // With a root, the balloon takes its horizontal position from the root and its
                // height from the locator: a root at (2,0,5) and a locator at y 1.7 give
                // (2,1.7,5).
                if (root_ != null)
                {
                    worldpos = root_.position;
                    worldpos.y = target_obj.transform.position.y;
                }
                else
                {
                    worldpos = target_obj.transform.position;
                }

                // Projects the world point to screen pixels with the main camera, then maps those
                // pixels into the parent rect's local space through the UI camera.
                Vector2 pos = RectTransformUtility.WorldToScreenPoint(camera_3d_, worldpos);

                // UIのワールド座標を算出.
                Vector2 myPosition;

                // スクリーン座標をワールド座標に変換.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(
                        parent_transform_,
                            pos,
                            ui_camera_.UICamera,
                            out myPosition);

                screen_pos.x = myPosition.x;
                screen_pos.y = myPosition.y;
                screen_pos.z = 0;
                screen_pos.y += position_margin_y;

                transform.localPosition = screen_pos;
            }

            if (is_animation_)
            {
                // アニメーションの終わりを刺す
                AnimatorStateInfo state_info = animator_.GetCurrentAnimatorStateInfo(0);
                // The end counts when the state is at least 95% played and no transition is
                // running. When closing, the state must also differ from the recorded one, so the
                // open state, which may already be past 0.95, does not count as the end of the
                // close.
                if (state_info.normalizedTime >= 0.95f
                    && !animator_.IsInTransition(0)
                    && (is_open_ || state_info.fullPathHash != close_from_state_hash_))
                {
                    // Clearing the flag first makes the callback fire once for each close.
                    is_animation_ = false;

                    // Callback runs only after the close animation, not after opening.
                    if (!is_open_
                        && OnClosed != null)
                    {
                        OnClosed(this);
                    }
                }
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="cont"></param>
        /// <param name="msg"></param>
        public void SetUp(CpCharacterController cont, string msg, GameObject character_go, int id, System.Action<CpBalloonChatItem> callback)
        {
            // Uses the "Hair_M" locator under the character as the anchor.
            SetUp(cont.transform, msg, character_go, id, callback, "Hair_M");
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="root"></param>
        /// <param name="msg"></param>
        public void SetUp(Transform root, string msg, GameObject character_go, int id, System.Action<CpBalloonChatItem> callback, string locator)
        {
            // Update uses this camera whenever the main camera and target exist, so the scene
            // needs a CpUICamera.
            ui_camera_ = FindObjectOfType<CpUICamera>();

            balloon_chat_txt_var.text = msg;

            target_obj = character_go;

            // メインとなる3DCamera取得.
            camera_3d_ = Camera.main;

            id_ = id;

            // Requires the parent to have a RectTransform and replaces any value given through
            // ParentRectTransform.
            parent_transform_ = transform.parent.GetComponent<RectTransform>();

            OnClosed = callback;
            root_ = root;

            // キャラクタの設定
            target_obj = CpUtility.FindTransform(root, locator).gameObject;
        }

        /// <summary>
        /// 表示.
        /// </summary>
        public override void Open()
        {
            animator_.SetTrigger("Open");
            is_open_ = true;
            is_animation_ = true;
            // Closes itself after time_limit_ seconds; Reset cancels this pending call.
            Invoke("Close", time_limit_);
        }

        /// <summary>
        /// 終了
        /// </summary>
        public override void Close()
        {
            is_open_ = false;
            is_animation_ = true;
            // Read before the trigger is set, so it names the state the close animation leaves
            // from.
            close_from_state_hash_ = animator_.GetCurrentAnimatorStateInfo(0).fullPathHash;
            animator_.SetTrigger( "Close" );
        }

        /// <summary>
        /// プーリング再利用
        /// </summary>
        public void Reset()
        {
            // Cancels a pending automatic Close, so an old timer cannot close the balloon after it
            // is reused.
            CancelInvoke();
            is_open_ = false;
            is_animation_ = false;
            CpCharacterController controller = null;
            // Clears the character's reference so it no longer points at a pooled balloon.
            if (root_ != null)
            {
                controller = root_.GetComponent<CpCharacterController>();
            }
            if (controller != null)
            {
                controller.BalloonChatItem = null;
            }
            // OnClosed is not called here; the balloon is just hidden.
            gameObject.SetActive( false );
        }
    }
}
