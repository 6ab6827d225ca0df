using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Base component for camera actions that are driven from outside through OnUpdate and
    /// OnLateUpdate rather than Unity's own Update. The default OnUpdate turns the object to face
    /// LookTransform whenever one is set. Subclasses raise OnExit through ExitCallBack when they
    /// end, and check auto_finish_, true by default, to decide whether to end on their own.
    /// </summary>
    public class ICpBattleCameraAction : MonoBehaviour
    {
        [SerializeField]
        private Transform look_trans_ = null;

        protected bool auto_finish_ = true;

        public Transform LookTransform
        {
            set { look_trans_ = value; }
        }

        public event System.Action<ICpBattleCameraAction> OnExit;
        protected void ExitCallBack()
        {
            if (OnExit != null)
            {
                OnExit(this);
            }
        }

        public virtual void Stop()
        {

        }

        public virtual void OnUpdate()
        {
            if (look_trans_ != null)
            {
                transform.LookAt(look_trans_);
            }
        }

        public virtual void OnLateUpdate()
        {
        }

        public void SetAutoFinish(bool flg)
        {
            auto_finish_ = flg;
        }
    }
}
