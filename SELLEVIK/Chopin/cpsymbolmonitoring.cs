/*
 * Forwards Unity's visibility callbacks for the renderer on this GameObject to OnDrawing as true
 * or false, and does nothing while OnDrawing is unset.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpSymbolMonitoring : MonoBehaviour
    {
        public System.Action<bool> OnDrawing;

        void OnBecameInvisible() {
            if(OnDrawing != null) {
                OnDrawing(false);
            }
        }

        void OnBecameVisible() {
            if(OnDrawing != null) {
                OnDrawing(true);
            }
        }
    }
}
