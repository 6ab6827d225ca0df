/*
 * Scales a set of marker transforms to the horizontal footprint of a model. UpdateSetting finds
 * the first CpModel below this object and hands its transform to Setup. Setup activates every
 * listed object, measures the model through CalcST and CalcLen, and writes the result into each
 * object's localScale. CalcST merges the skinned renderers' boxes, and CalcLen turns the merged x
 * and z spans into a size according to the chosen Type.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin {
    public partial class CpSizeFitter : MonoBehaviour {
        public enum Type{
            Free        =   0,
            MaxRadius   =   1,
            MinRadius   =   2,
            LenRadius   =   3,
        }

        public enum CalcType{
            Shared  =   0,
            Local   =   1,
            Bound   =   2,
            Max     =   3,
        }

        /// <summary>
        /// Defaults to Free, the enum's zero value.
        /// </summary>
        [SerializeField]
        private Type                type_           = new Type();
        /// <summary>
        /// Every entry must be non-null, because Setup dereferences each one.
        /// </summary>
        [SerializeField]
        private List<Transform>     object_list_    = new List<Transform>(4);
        [SerializeField]
        private CalcType            calc_           = CalcType.Local;
        /// <summary>
        /// Multiplied together with the model's x scale, so 0.5 turns a 4-unit span into 2 at scale
        /// 1.
        /// </summary>
        [SerializeField]
        private float               size_rate_      = 0.5f;
        
        public void Setup(Transform model_transform){
            for (int i = 0; i < this.object_list_.Count; ++i) {
                this.object_list_[i].gameObject.SetActive(true);
            }
            Vector3 temp_size   = Vector3.zero;
            CalcST(model_transform, out temp_size);
            for (int i = 0; i < this.object_list_.Count; ++i) {
                // The scale is written as (x, z, z), so the measured z span feeds both y and z.
                // Each axis is held at 1 or more, so a model with no measurable renderer leaves
                // every object at scale 1.
                this.object_list_[i].gameObject.transform.localScale = new Vector3(    
                    Mathf.Max(temp_size.x, 1.0f), Mathf.Max(temp_size.z, 1.0f), Mathf.Max(temp_size.z, 1.0f)
                );
            }
        }
        /// <summary>
        /// The model's size on x/z from its skinned renderers' boxes (mesh, local or world boxes as
        /// calc_ says), scaled by size_rate_ and the model's scale, never below zero.
        /// </summary>
        private void CalcST(Transform target, out Vector3 len) {
            float xmax = 0f, xmin = 0f, zmax = 0f, zmin = 0f;
            bool first = true;
            foreach (var renderer in target.GetComponentsInChildren<SkinnedMeshRenderer>(true)) {
                Bounds bounds = calc_ == CalcType.Shared ? renderer.sharedMesh.bounds
                              : calc_ == CalcType.Bound ? renderer.localBounds : renderer.bounds;
                // Renderers with empty boxes are ignored; if all of them are empty, the spans stay
                // zero.
                if (bounds.extents == Vector3.zero) { continue; }
                xmax = first ? bounds.max.x : Mathf.Max(xmax, bounds.max.x);
                xmin = first ? bounds.min.x : Mathf.Min(xmin, bounds.min.x);
                zmax = first ? bounds.max.z : Mathf.Max(zmax, bounds.max.z);
                zmin = first ? bounds.min.z : Mathf.Min(zmin, bounds.min.z);
                first = false;
            }
            // lossyScale.x alone scales both axes.
            len = CalcLen(xmax, xmin, zmax, zmin) * (size_rate_ * target.lossyScale.x);
            len = Vector3.Max(len, Vector3.zero);
        }
        private Vector3 CalcLen(float xmax, float xmin, float zmax, float zmin) {
            Vector3 temp_size   = Vector3.zero;
            float len_x     = xmax - xmin;
            float len_z     = zmax - zmin;
            float len_max   = Mathf.Max(len_x, len_z);
            float len_min   = Mathf.Min(len_x, len_z);

            temp_size.y     = 1.0f;

            // With an x span of 3 and a z span of 4, Free gives 3 and 4, MaxRadius gives 4 and 4,
            // MinRadius gives 3 and 3, and LenRadius gives the diagonal, 5 and 5.
            if (type_ == Type.Free) {
                temp_size.x      = xmax - xmin;
                temp_size.z      = zmax - zmin;
            }
            else if (type_ == Type.MaxRadius) {
                temp_size.x      = len_max;
                temp_size.z      = len_max;
            }
            else if (type_ == Type.MinRadius) {
                temp_size.x      = len_min;
                temp_size.z      = len_min;
            }
            else {
                // This else branch covers LenRadius and any other value.
                Vector2 temp = new Vector2(xmax - xmin, zmax - zmin);
                temp_size.x  = temp.magnitude;
                temp_size.z  = temp.magnitude;
            }
            return temp_size;
        }
        public void UpdateSetting(){
            CpModel[] models = this.GetComponentsInChildren<CpModel>(true);
            // Inactive children count; the method does nothing if no CpModel is found.
            if (models == null || models.Length == 0) { return; }
            if (models[0] == null) { return; }
            Setup(models[0].transform);
        }
        void OnValidate() {
           
        }
    }
}
