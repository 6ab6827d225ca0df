/*
 * Pushes per-renderer shader parameters from public fields that the inspector or an animation can
 * change: colour, contrast, UV translation, rotation, scale and offset. Start checks for a
 * MeshRenderer, creates a property block and resolves the shader property IDs. Each LateUpdate
 * clears the block, writes the current field values and applies the block to the renderer. When
 * the component sits on skinned-mesh bones, MaterialAnimationIndexed calls
 * InitPropertyBlockParameters with the bone index and fills its own block through
 * SetMaterialPropertyBlock.
 */
using UnityEngine;

public class MaterialAnimation : MonoBehaviour
{
	public Color _Color = new Color(1f, 1f, 1f, 1f);
	public float _Contrast = 1.0f;
	public Vector2 _UVTranslate = Vector2.zero;
	public float _UVRotation = 0.0f;
	public Vector2 _UVOffset = Vector2.zero;
	public Vector2 _UVScale = Vector2.one;

	// 以下は頂点シェーダのプログラム内から利用するのでの初期参照。
	private int _Color_ID;
	private int _Contrast_ID;
	private int _UVTranslate_ID;
	private int _UVRotation_ID;
	private int _UVScaleOffset_ID;
	
	public int ColorID		{ get{ return _Color_ID; } }
	public int ContrastID	{ get{ return _Contrast_ID; } }
	public int UVTranslateID{ get{ return _UVTranslate_ID; } }
	public int UVRotationID { get{ return _UVRotation_ID; } }
	public int UVScaleOffsetID { get{ return _UVScaleOffset_ID; } }
	
	// ----------------------------------------------------
	private MaterialPropertyBlock props;
	private bool needRender;

	/// <summary>
	/// Writes with the cached IDs, so InitPropertyBlockParameters must run first. Scale and offset
	/// are packed as (scaleX, scaleY, offsetX, offsetY), the layout of a texture _ST property;
	/// scale (2,1) with offset (0.5,0) gives (2,1,0.5,0).
	/// </summary>
	public void SetMaterialPropertyBlock(MaterialPropertyBlock matPropBlock) {
		matPropBlock.SetVector(_Color_ID, _Color);
		matPropBlock.SetFloat(_Contrast_ID, _Contrast);
		matPropBlock.SetVector(_UVTranslate_ID, _UVTranslate);
		matPropBlock.SetFloat(_UVRotation_ID, _UVRotation);
		matPropBlock.SetVector(_UVScaleOffset_ID, new Vector4(_UVScale.x, _UVScale.y, _UVOffset.x, _UVOffset.y));
	}

	// カスケード化されている場合に親から設定する為のインデックス化。
	public void InitPropertyBlockParameters(int index = -1) {
		if(index < 0) {
			_Color_ID = Shader.PropertyToID("_Color");
			_Contrast_ID = Shader.PropertyToID("_Contrast");
			_UVTranslate_ID = Shader.PropertyToID("_UVTranslate");
			_UVRotation_ID = Shader.PropertyToID("_UVRotation");
			_UVScaleOffset_ID = Shader.PropertyToID("_MainTex_ST");
		} else {
			string idx = index.ToString();
			_Color_ID = Shader.PropertyToID("_Color" + idx); // Color0 ～ 
			_Contrast_ID = Shader.PropertyToID("_Contrast" + idx); // Contrast0 ～ 
			_UVTranslate_ID = Shader.PropertyToID("_UVTranslate" + idx); // UVTranslate0 ～ 
			_UVRotation_ID = Shader.PropertyToID("_UVRotation" + idx); // UVRotation0 ～ 
			_UVScaleOffset_ID = Shader.PropertyToID("_MainTex_ST" + idx); // MainTex_ST0 ～ 
		}
	}

	// ----------------------------------------------------
	void Start () {
		MeshRenderer mr = GetComponent<MeshRenderer>();
		needRender = (mr == null ? false : true);
		if(needRender == true) {
			props = new MaterialPropertyBlock();
			InitPropertyBlockParameters();
		}
	}
	
	/// <summary>
	/// Clearing drops the previous frame's values before the current fields are written and the
	/// block is applied.
	/// </summary>
	void LateUpdate () {
		if(needRender == false) { return; }
		
		MeshRenderer mr = GetComponent<MeshRenderer>();
		if(mr != null) {
			props.Clear();
			SetMaterialPropertyBlock(props);
			mr.SetPropertyBlock(props);
		}
	}
}
