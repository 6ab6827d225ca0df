using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.SERVANT;

namespace SELLEVIK.Chopin
{
    public class CpConfirmBinder : MonoBehaviour
    {
        public event System.Action OnCallbackYes;

        public event System.Action OnCallbackNo;

        private void OnClick_Yes()
        {
            if (OnCallbackYes != null)
                OnCallbackYes();
#if UNITY_EDITOR
            Debug.Log("Yes");
#endif
        }

        private void OnClick_No()
        {
            if (OnCallbackNo != null)
                OnCallbackNo();
#if UNITY_EDITOR
            Debug.Log("No");
#endif
        }

    }
}
