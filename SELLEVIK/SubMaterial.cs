/*
 * Owns one runtime Material built from a chosen or default shader and exposes it through Material.
 * Awake calls InitMaterial, which looks the shader up by name if none is set. CreateMaterial then
 * builds and names the material through CheckShaderAndCreateMaterial. A missing or unsupported
 * shader disables the component. ExecuteInEditMode makes this run in the editor too. Renderer
 * visibility changes are passed on to the OnVisibilityChanged delegate.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode()]
public class SubMaterial : MonoBehaviour
{
	[SerializeField] protected Shader _shader;
	[SerializeField] protected string _materialName = "SubMaterial";
	
	private string _defaultShaderName = "Mobile/Unlit (Supports Lightmap)";
	
	protected Material _material;
	protected bool  _isSupported = true;	
	
	public Material Material		{ get { return _material; } }
	public string MaterialName	{
		get { return _materialName; }
		set { _materialName = value; }
	}
	public Shader Shader		{
		get { return _shader; }
		set { _shader = value; }
	}

	
	protected void NotSupported () {
		enabled = false;
		_isSupported = false;
	}
	/// <summary>
	/// Returns m2Create unchanged when it already uses a supported s. A missing shader only
	/// disables the component, while an unsupported one also clears _isSupported through
	/// NotSupported. Otherwise a new material is made from s.
	/// </summary>
	protected Material CheckShaderAndCreateMaterial (Shader s, Material m2Create) {	
		if (!s) {			
			enabled = false;
			return null;
		}	
		if (s.isSupported && m2Create && m2Create.shader == s)
			return m2Create;
		if (!s.isSupported) {
			NotSupported();	
			return null;
		}

		m2Create = new Material (s);	
		m2Create.hideFlags = HideFlags.None;	
		if (m2Create)
			return m2Create;

		return null;
	}
	
	/// <summary>
	/// Does nothing once _material exists, so the name is applied only at first creation. Returns
	/// whether a material is now available.
	/// </summary>
	protected bool CreateMaterial(Shader shader, string materialName){
		if(_material == null && shader != null)
		{
			_material = CheckShaderAndCreateMaterial(shader, _material);
			if(_material != null)
			{
				_material.name = materialName;
				_material.hideFlags = HideFlags.None;
			}
		}
		return (_material != null);
	}
	
	
	/// <summary>
	/// DestroyImmediate works in edit mode as well as play mode, which matters under
	/// ExecuteInEditMode.
	/// </summary>
	protected void DestroyMaterial(){
		if(_material != null) {
			DestroyImmediate(_material);
		}
	}
	
	// 初期化 Shaderは指定されたものを利用
	public virtual void InitMaterial()
	{
		if(_material == null) {
			if(_shader == null) {
				_shader = Shader.Find(_defaultShaderName);
			}
			
			CreateMaterial(_shader, _materialName);			
		}
	}
	
	// 初期化 Shaderは指定されない場合は引数のものを利用
	public virtual void InitMaterial(Shader initShader)
	{
		if(_material == null) {
			if(_shader == null) {
				_shader = (initShader != null ? initShader : Shader.Find(_defaultShaderName));
			}
			
			CreateMaterial(_shader, _materialName);			
		}
	}
	
	// 動的アタッチ
	public static SubMaterial AddComponent (GameObject dest, string matName, Shader shader)
	{
		SubMaterial subMaterial = dest.AddComponent<SubMaterial>();
		if(subMaterial.Material != null)
		{
			subMaterial.DestroyMaterial();
		}
		subMaterial.MaterialName = matName;
		subMaterial.Shader = shader;
		subMaterial.InitMaterial();
		
		return subMaterial;
	}
	
	// System function.
	protected virtual void Awake()
	{
		InitMaterial();
	}
	protected virtual void OnEnable()
	{
		// do nothing.
	}
	
	protected virtual void OnDisable()
	{
		// do nothing.
	}
	
	public virtual void OnDestroy()
	{
		// do nothing.
	}

	// カメラのレンダリング視野範囲内かどうか.
	public delegate void VisibilityChanged(GameObject go, bool isVisible);
	public VisibilityChanged OnVisibilityChanged;
	
	/// <summary>
	/// Unity calls these when the renderer becomes visible to, or hidden from, cameras. Listeners
	/// receive the GameObject and its new state.
	/// </summary>
	public virtual void OnBecameVisible()
	{
		if(OnVisibilityChanged != null) { OnVisibilityChanged(this.gameObject, true); }
	}
	public virtual void OnBecameInvisible()
	{
		if(OnVisibilityChanged != null) { OnVisibilityChanged(this.gameObject, false); }
	}
	
}
