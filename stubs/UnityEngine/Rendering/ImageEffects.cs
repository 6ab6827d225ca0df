// Stands in for the Unity engine's Standard Assets image effects (UnityStandardAssets.ImageEffects). Nothing is
// drawn; each effect keeps its shader and settings.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class PostEffectsBase : MonoBehaviour { }

    public class BlurOptimized : PostEffectsBase
    {
        public Shader blurShader;
        public float blurSize = 1f;
    }

    public class BloomOptimized : PostEffectsBase
    {
        public Shader fastBloomShader;
        public float intensity = 0.75f;
    }

    public class ImageEffectBase : MonoBehaviour
    {
        public Shader shader;
    }

    public class SepiaTone : ImageEffectBase { }

    public class Grayscale : ImageEffectBase
    {
        public Texture textureRamp;
    }

    public class MotionBlur : ImageEffectBase
    {
        public float blurAmount = 0.8f;
    }

    public class NoiseAndScratches : MonoBehaviour
    {
        public Shader shaderRGB;
        public Shader shaderYUV;
        public Texture grainTexture;
        public Texture scratchTexture;
    }
}
