/*
 * Tracks whether this symbol is currently seen by a camera. Start attaches a CpSymbolMonitoring to
 * the first child Renderer and to the first child MeshRenderer, each feeding OnDrawing. IsDrawing
 * holds the last value reported and stays false until the first became-visible call.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin {
    public class CpSymbolData : MonoBehaviour {
        private CpFieldSymbolAI         ai_;
        private bool                    is_drowing_;
        
        public CpFieldSymbolAI          AiComponent {
            get { return ai_; }
            set { ai_   = value; }
        }
        public bool                     IsDrawing {
            get { return is_drowing_; }
        }
        void Start() {
            Renderer render = GetComponentInChildren<Renderer>();
            if (render != null) {
                CpSymbolMonitoring monitoring = render.gameObject.AddComponent<CpSymbolMonitoring>();
                monitoring.OnDrawing = OnDrawing;
            }
            // A MeshRenderer is also a Renderer, so both lookups can find the same object and give
            // it two monitors that set the same flag.
            MeshRenderer mesh_rend = GetComponentInChildren<MeshRenderer>();
            if (mesh_rend != null) {
                CpSymbolMonitoring monitoring = mesh_rend.gameObject.AddComponent<CpSymbolMonitoring>();
                monitoring.OnDrawing = OnDrawing;
            }
        }
        void OnDrawing(bool flg) {
            is_drowing_ = flg;
        }
    }
}
