/*
 * Holds blur settings that can be serialized on a component and overwritten from one of four fixed
 * presets. BlurParams stores a down-sample amount, blur size, iteration count and render-texture
 * scale. SetPreset turns a BlurPresetType into an index into the static preset array and copies
 * that preset's four values.
 */
using UnityEngine;
using System;

public static class Blur {
	[Serializable]
	public class BlurParams {
		[Range(0.0f, 6f)]
		[SerializeField] private int _blurDownSample = 1;
		[Range(0.0f, 10f)]
		[SerializeField] private float _blurSize = 2.0f;
		[Range(1, 4)]
		[SerializeField] private int _blurIterations = 1;
		[Range(1, 4)]
		[SerializeField] private int _rtScale = 1;
	
	
	
		public BlurParams(int blurDownSample, float blurSize, int blurIter, int rtScale) {
			_blurDownSample = blurDownSample;
			_blurSize = blurSize;
			_blurIterations = blurIter;
			_rtScale = rtScale;
		}
	
		/// <summary>
		/// Copies values through the source's properties, so later edits to either instance leave
		/// the other unchanged.
		/// </summary>
		public BlurParams(BlurParams srcParams) {
			_blurDownSample = srcParams.BlurDownSample;
			_blurSize = srcParams.BlurSize;
			_blurIterations = srcParams.BlurIterations;
			_rtScale = srcParams.RTScale;
		}
	
		public int BlurDownSample {
			get { return _blurDownSample; }
			set { _blurDownSample = value; }
		}
	
		public float BlurSize {
			get { return _blurSize; }
			set { _blurSize = value; }
		}
	
		public int BlurIterations {
			get { return _blurIterations; }
			set { _blurIterations = value; }
		}
	
		public int RTScale {
			get { return _rtScale; }
			set { _rtScale = value; }
		}
	
		/// <summary>
		/// The enum value is the array index, so Medium (1) copies 2, 3.0, 1, 3 from
		/// _blurParamsMedium. Copying the fields rather than keeping the reference keeps later
		/// setter calls from altering the shared preset.
		/// </summary>
		public void SetPreset(BlurPresetType blurPresetType) {
			int blurParamIndex = (int)blurPresetType;
			BlurParams blurPreset = BlurPresets[blurParamIndex];
			_blurDownSample = blurPreset.BlurDownSample;
			_blurSize = blurPreset.BlurSize;
			_blurIterations = blurPreset.BlurIterations;
			_rtScale = blurPreset.RTScale;
		}
	}

	public enum BlurPresetType {
		Low,
		Medium,
		High,
		VeryHigh
	}
	[SerializeField] private static readonly BlurParams _blurParamsLow = new BlurParams(4, 2.0f, 1, 4);
	[SerializeField] private static readonly BlurParams _blurParamsMedium = new BlurParams(2, 3.0f, 1, 3);
	[SerializeField] private static readonly BlurParams _blurParamsHigh = new BlurParams(1, 2.0f, 1, 2);
	[SerializeField] private static readonly BlurParams _blurParamsVeryHigh = new BlurParams(0, 1.5f, 1, 1);

	/// <summary>
	/// The order here must match the BlurPresetType declaration order. Static initializers run in
	/// textual order, so the four preset fields are already built when this array is filled.
	/// </summary>
	private static readonly BlurParams[] BlurPresets = { _blurParamsLow, _blurParamsMedium, _blurParamsHigh, _blurParamsVeryHigh };

}
