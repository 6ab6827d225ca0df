// Stand-in for Unity's Standard Assets image effects (blur, bloom, motion blur, sepia, grayscale, noise):
// camera components that keep their settings;
// nothing is rendered here, so they draw nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : MonoBehaviour
	{
		public float blurSize = 3.0f;
		public Shader blurShader;
	}

	public class BloomOptimized : MonoBehaviour
	{
		public float intensity = 0.75f;
		public Shader fastBloomShader;
	}

	public class MotionBlur : MonoBehaviour
	{
		public float blurAmount = 0.8f;
		public Shader shader;
	}

	public class SepiaTone : MonoBehaviour
	{
		public Shader shader;
	}

	public class Grayscale : MonoBehaviour
	{
		public Shader shader;
		public Texture textureRamp;
	}

	public class NoiseAndScratches : MonoBehaviour
	{
		public Texture grainTexture;
		public Texture scratchTexture;
		public Shader shaderRGB;
		public Shader shaderYUV;
	}
}
