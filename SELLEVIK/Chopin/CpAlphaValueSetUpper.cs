/*
 * Pushes one float into the "_FadeWeight" shader property of every renderer under this object
 * through one shared MaterialPropertyBlock, so each renderer gets the value without its materials
 * being changed. Start caches the block, the property id and the child renderer arrays. SetAlpha,
 * called directly or through the AlphaValue setter, does nothing until Start has run.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpAlphaValueSetUpper : MonoBehaviour
    {
        private const string ShaderParam_ = "_FadeWeight";

        [SerializeField]
        private float alpha_cut_;

        private MaterialPropertyBlock property_block_;

        private int color_property_id_ = -1;

        private Renderer[] renderers_;

        private SkinnedMeshRenderer[] skind_renderers_;

        public float AlphaValue
        {
            get { return alpha_cut_; }
            set
            {
                alpha_cut_ = value;
                // The value is stored before SetAlpha runs, so a value set before Start is kept
                // even though it is not yet applied; Start does not apply it.
                SetAlpha(alpha_cut_);
            }
        }

        private void Start()
        {
            property_block_ = new MaterialPropertyBlock();
            color_property_id_ = Shader.PropertyToID(ShaderParam_);
            renderers_ = transform.GetComponentsInChildren<Renderer>();
            skind_renderers_ = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
        }

        public void SetAlpha(float alpha_value)
        {
            // The block is only created in Start, so any call before Start returns without
            // touching alpha_cut_ or any renderer.
            if(property_block_ == null)
            {
                return;
            }
            alpha_cut_ = alpha_value;
            // SetPropertyBlock replaces a renderer's whole block, so clearing first means each
            // renderer receives only _FadeWeight from this component.
            property_block_.Clear();
            property_block_.SetFloat(color_property_id_, alpha_cut_);
            for (int cnt = 0; cnt < renderers_.Length; ++cnt)
            {
                renderers_[cnt].SetPropertyBlock(property_block_);
                
            }
            for (int cnt = 0; cnt < skind_renderers_.Length; ++cnt)
            {
                skind_renderers_[cnt].SetPropertyBlock(property_block_);
            }
        }
    }
}
