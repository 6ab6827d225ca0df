// Stand-in for Unity's Standard Assets image effects: camera components that keep their settings;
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
}
