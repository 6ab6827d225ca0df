/*
 * Drives a glow and bloom material for a Unity component: it finds the GlowBloom shader by name,
 * creates a material, and holds per-property values in fields that it writes to that material, to
 * another Material or to a MaterialPropertyBlock. Each enable runs InitMaterial, ReAttachShader,
 * InitShaderProperties and ApplyGlowParams in that order, so the flags and property IDs exist
 * before any value is written. Values come from a serialized GlowParams instance. That instance is
 * filled from one of ten static presets, from another material, or from the component's own
 * material. Two blink routines animate glow and bloom power on the material, and
 * ResetPowerProperties writes the stored powers back.
 */
using System;
using UnityEngine;

#region GlowMaterial
[Serializable]
[ExecuteInEditMode]
public class GlowMaterial : SubMaterial
{

	/// <summary>
	/// InitBlink acts only on BlinkTypePulse, filling the pulse range when _autoSetPulseParams is
	/// set; BlinkSIN and BlinkPulse each produce their own power curve.
	/// </summary>
	public enum BlinkType
	{
		BlinkTypeNone = 0,
		BlinkTypePulse,
		BlinkTypeSIN,
	};

	/// <summary>
	/// Default (0) through Shield (9) double as indices into GlowPresets, so this enum and that
	/// array must keep the same order; None (-1) means no preset and is never used as an index.
	/// </summary>
	public enum GlowPresetType
	{
		None = -1,
		Default = 0,
		Background,
		Background_UV,
		Enemy,
		PlayerHair,
		PlayerEar,
		PlayerBody,
		Armor,
		Weapon,
		Shield,
	}

	// Shader property names.
	public static readonly string 
		MainTex_PropName = "_MainTex"
		,GlowColor_PropName = "_GlowColor"
		,GlowPower_PropName = "_GlowPower"
		,GlowSize_PropName = "_GlowSize"
		,GlowThickness_PropName = "_GlowThickness"
		,BloomColor_PropName = "_BloomColor"
		,BloomPower_PropName = "_BloomPower"
		,BloomThreshold_PropName = "_BloomThreshold"
		,BloomSize_PropName = "_BloomSize"
		,BloomThickness_PropName = "_BloomThickness"
		,SpecularColor_PropName = "_SpecularColor"
		,SpecularPower_PropName = "_SpecularPower"
		,SpecularGloss_PropName = "_SpecularGloss"
		,FresnelColor_PropName = "_FresnelColor"
		,FresnelPower_PropName = "_FresnelPower"
		,FresnelGain_PropName = "_FresnelGain"
		;

	/// <summary>
	/// 可以在编辑器内预览的办法
	/// </summary>
	[SerializeField]
	public bool _isBlink;
	/// <summary>
	/// InitBlink reads this on each enable, and OnEnable then copies it into _prevBlinkType.
	/// </summary>
	public BlinkType _blinkType;
	public BlinkType _prevBlinkType;
    
	/// <summary>
	/// 控制强弱变化
	/// </summary>
	[SerializeField]
	public bool _autoSetPulseParams = true;
	/// <summary>
	/// Range and speed for BlinkPulse: power bounces between min and max at speed units per second,
	/// so a half cycle lasts (max - min) / speed seconds. AutoSetBlinkPulseParams can overwrite the
	/// max and speed values.
	/// </summary>
	[SerializeField]
	public float _glowPulseMin;
	[SerializeField]
	public float _glowPulseMax = 1.0f;
	[SerializeField]
	public float _glowPulseSpeed = 1.0f;
	[SerializeField]
	public float _bloomPulseMin;
	[SerializeField]
	public float _bloomPulseMax = 1.0f;
	[SerializeField]
	public float _bloomPulseSpeed = 1.0f;

    /// <summary>
    /// Used by BlinkSIN: speed is the number of degrees added per call at 30 fps, and the power
    /// swings between _blinkMinPower and _blinkMaxPower.
    /// </summary>
    [SerializeField]
    public float _blinkSpeed = 5;
	[SerializeField]
	public float _blinkMaxPower = 2;
	[SerializeField]
	public float _blinkMinPower = 1;
	/// <summary>
	/// Accumulated phase of the sine blink in degrees, advanced on each BlinkSIN call and never
	/// reset in this class.
	/// </summary>
	float _blinkAngle;
	/// <summary>
	/// Reference frame rate for the sine step, and also the rate used when
	/// Application.targetFrameRate is not positive.
	/// </summary>
	float _blinkDefaultFPS = 30.0f;

	/// <summary>
	/// 可以在编辑器内预览的办法
	/// </summary>
	[SerializeField]
	public GlowPresetType _glowPreset = GlowPresetType.None;
	/// <summary>
	/// Last preset handled by UpdatePreset. OnEnable sets it to _glowPreset, so a preset already
	/// chosen at enable time is not re-applied until the choice changes.
	/// </summary>
	GlowPresetType _prevGlowPreset = GlowPresetType.None;

	/// <summary>
	/// Parameter holder for this component. Presets and source materials are copied into it through
	/// Init, and ApplyGlowParams then copies it into the fields below. InitMaterial creates it when
	/// it is null.
	/// </summary>
	[SerializeField]
	public GlowParams _glowParams; // Glow parameters.
	
	public Texture _MainTex;

	/// <summary>
	/// Working values that SetMaterialProperty and SetMaterialPropertyBlock write out.
	/// InitShaderProperties loads them from the material, and ApplyGlowParams overwrites them from
	/// a GlowParams, so these defaults last only until one of those runs.
	/// </summary>
	public Color _GlowColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	public float _GlowPower = 1.0f;
	public float _GlowSize = 1.005f;
	public float _GlowThickness = 1.0f;

	public Color _BloomColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	public float _BloomPower = 1.0f;
	public float _BloomThreshold = 1.0f;
	public float _BloomSize = 1.0f;
	public float _BloomThickness = 0.1f;

	/// <summary>
	/// These are private, so Unity does not serialize them, unlike the public fields around them.
	/// They are refreshed from the material or from a GlowParams on each enable.
	/// </summary>
	Color _SpecularColor = Color.white;
	float _SpecularPower = 50.0f;
	float _SpecularGloss;
	
	public Color _FresnelColor = new Color(100.0f / 255.0f, 100.0f / 255.0f, 100.0f / 255.0f, 0.0f);
    public float _FresnelPower = 6.0f;
    public float _FresnelGain = 1.0f;

	// Shader property IDs.
	int _MainTex_ID     = -1;
	/// <summary>
	/// Cached shader property IDs, set to -1 when the material lacks the property. Every write in
	/// this class is guarded by the matching _hasProp flag, so a -1 ID is never passed to SetFloat,
	/// SetColor or SetTexture.
	/// </summary>
	int _GlowColor_ID   = -1;
	int _GlowPower_ID   = -1;
	int _GlowSize_ID	= -1;
	int _GlowThickness_ID = -1;
	int _BloomColor_ID  = -1;
	int _BloomPower_ID  = -1;
	int _BloomThreshold_ID = -1;
	int _BloomSize_ID = -1;
	int _BloomThickness_ID = -1;
	int _SpecularColor_ID = -1;
	int _SpecularPower_ID = -1;
	int _SpecularGloss_ID = -1;
	int _FresnelColor_ID = -1;
	int _FresnelPower_ID = -1;
	int _FresnelGain_ID = -1;


	/// <summary>
	/// Various Glow material presets定义
	/// </summary>
	private static readonly GlowParams _glowParamsDefault      	= new GlowParams(
	   /* _GlowColor:*/   	new Color(1.00f, 1.00f, 1.00f, 0.00f),
	   /* _GlowPower:*/		1.0f,
	   /* _GlowSize:*/ 		1.005f,
	   /* _GlowThickness:*/ 0.25f,

	   /* _BloomColor:*/    new Color(1.00f, 1.00f, 1.00f, 0.00f),
	   /* _BloomPower:*/ 	0.5f,
	   /* _BloomThreshold:*/1.0f,
	   /* _BloomScale:*/ 	1.0f,
	   /* _BloomThickness:*/ 0.1f,

	   /* _MainTexture:	*/ null);


	/// <summary>
	/// From here on, the presets also pass specular and fresnel values. The Default preset passes
	/// only glow, bloom and texture, so its other values are whatever that shorter GlowParams
	/// constructor sets.
	/// </summary>
	private static readonly GlowParams _glowParamsBackground   	= new GlowParams(
	   /* _GlowColor:*/   	new Color(0.00f, 0.00f, 0.00f, 0.00f),
	   /* _GlowPower:*/		0.0f,
	   /* _GlowScale:*/ 	0.0f,
	   /* _GlowThickness:*/ 0.0f,
	   
	   /* _BloomColor:*/    new Color(0.125f, 0.125f, 0.125f, 0.00f),
	   /* _BloomPower:*/ 	6.0f,
	   /* _BloomThreshold:*/2.5f,
	   /* _BloomScale:*/ 	1.001f,
	   /* _BloomThickness:*/ 6.0f,

	   /* _SpecularColor:*/	new Color(0.00f, 0.00f, 0.00f, 0.00f),
	   /* _SpecularPower:*/1.0f,
	   /* _SpecularGloss:*/0.0f,

	   /* _FresnelColor;   */new Color(0.25f, 0.25f, 0.25f, 0.00f),
	   /* _FresnelPower;	*/1.5f,
	   /* _FresnelScale;	*/2.0f,

	   /* _MainTexture:	*/ null);

	private static readonly GlowParams _glowParamsBackgroundUV  = new GlowParams(
	   /* _GlowColor:*/   	new Color(1.00f, 1.00f, 1.00f, 0.00f),
	   /* _GlowPower:*/		0.75f,
	   /* _GlowScale:*/ 	1.005f,
	   /* _GlowThickness:*/ 10.0f,
	   
	   /* _BloomColor:*/    new Color(1.00f, 1.00f, 1.00f, 0.00f),
	   /* _BloomPower:*/ 	10.0f,
	   /* _BloomThreshold:*/6.0f,
	   /* _BloomScale:*/ 	1.0f,
	   /* _BloomThickness:*/ 3.0f,

	   /* _SpecularColor:*/	new Color(0.00f, 0.00f, 0.00f, 0.00f),
	   /* _SpecularPower:*/1.0f,
	   /* _SpecularGloss:*/0.0f,

	   /* _FresnelColor;   */new Color(0.50f, 0.50f, 0.50f, 0.00f),
	   /* _FresnelPower;	*/3.0f,
	   /* _FresnelScale;	*/2.5f,

	   /* _MainTexture:	*/ null);

	private static readonly GlowParams _glowParamsEnemy        	= new GlowParams(
	   /* _GlowColor:*/   	new Color(0.25f, 0.25f, 0.25f, 0.00f),
	   /* _GlowPower:*/		0.0f,
	   /* _GlowScale:*/ 	1.005f,
	   /* _GlowThickness:*/ 1.5f,
	   
	   /* _BloomColor:*/    new Color(0.25f, 0.25f, 0.25f, 0.00f),
	   /* _BloomPower:*/ 	3.5f,
	   /* _BloomThreshold:*/2.0f,
	   /* _BloomScale:*/ 	1.0f,
	   /* _BloomThickness:*/ 1.0f,

	   /* _SpecularColor:*/	new Color(0.00f, 0.00f, 0.00f, 0.00f),
	   /* _SpecularPower:*/255.0f,
	   /* _SpecularGloss:*/0.0f,

	   /* _FresnelColor;   */new Color(0.25f, 0.25f, 0.25f, 0.00f),
	   /* _FresnelPower;	*/3.0f,
	   /* _FresnelScale;	*/4.0f,

	   /* _MainTexture:	*/ null);

	private static readonly GlowParams _glowParamsPlayerHair   	= new GlowParams(
	   /* _GlowColor:*/   	new Color(0.5f, 0.5f, 0.5f, 0.00f),
	   /* _GlowPower:*/		2.0f,
	   /* _GlowScale:*/ 	1.005f,
	   /* _GlowThickness:*/ 1.0f,
	   
	   /* _BloomColor:*/    new Color(1.00f, 1.00f, 1.00f, 0.00f),
	   /* _BloomPower:*/ 	1.25f,
	   /* _BloomThreshold:*/0.0f,
	   /* _BloomScale:*/ 	1.0f,
	   /* _BloomThickness:*/ 0.1f,

	   /* _SpecularColor:*/	new Color(0.00f, 0.00f, 0.00f, 0.00f),
	   /* _SpecularPower:*/255.0f,
	   /* _SpecularGloss:*/0.0f,

	   /* _FresnelColor;   */new Color(0.5f, 0.5f, 0.5f, 0.00f),
	   /* _FresnelPower;	*/3.0f,
	   /* _FresnelScale;	*/4.0f,

	   /* _MainTexture:	*/ null);

	private static readonly GlowParams _glowParamsPlayerEar    	= new GlowParams(
	   /* _GlowColor:*/   	new Color(0.5f, 0.5f, 0.5f, 0.00f),
	   /* _GlowPower:*/		0.75f,
	   /* _GlowScale:*/ 	1.005f,
	   /* _GlowThickness:*/ 0.75f,
	   
	   /* _BloomColor:*/    new Color(1.00f, 1.00f, 1.00f, 0.00f),
	   /* _BloomPower:*/ 	30.0f,
	   /* _BloomThreshold:*/6.0f,
	   /* _BloomScale:*/ 	1.0f,
	   /* _BloomThickness:*/ 0.1f,

	   /* _SpecularColor:*/	new Color(0.00f, 0.00f, 0.00f, 0.00f),
	   /* _SpecularPower:*/255.0f,
	   /* _SpecularGloss:*/0.0f,

	   /* _FresnelColor;   */new Color(0.5f, 0.5f, 0.5f, 0.00f),
	   /* _FresnelPower;	*/3.0f,
	   /* _FresnelScale;	*/4.0f,

	   /* _MainTexture:	*/ null);

	private static readonly GlowParams _glowParamsPlayerBody   	= new GlowParams(
	   /* _GlowColor:*/   	new Color(0.5f, 0.5f, 0.5f, 0.00f),
	   /* _GlowPower:*/		0.75f,
	   /* _GlowScale:*/ 	1.005f,
	   /* _GlowThickness:*/ 0.75f,
	   
	   /* _BloomColor:*/    new Color(1.00f, 1.00f, 1.00f, 0.00f),
	   /* _BloomPower:*/ 	0.75f,
	   /* _BloomThreshold:*/0.0f,
	   /* _BloomScale:*/ 	1.0f,
	   /* _BloomThickness:*/ 0.1f,

	   /* _SpecularColor:*/	new Color(0.00f, 0.00f, 0.00f, 0.00f),
	   /* _SpecularPower:*/255.0f,
	   /* _SpecularGloss:*/0.0f,

	   /* _FresnelColor;   */new Color(0.5f, 0.5f, 0.5f, 0.00f),
	   /* _FresnelPower;	*/5.0f,
	   /* _FresnelScale;	*/4.0f,

	   /* _MainTexture:	*/ null);

	private static readonly GlowParams _glowParamsArmor        	= new GlowParams(
	   /* _GlowColor:*/   	new Color(0.5f, 0.5f, 0.5f, 0.00f),
	   /* _GlowPower:*/		1.0f,
	   /* _GlowScale:*/ 	1.005f,
	   /* _GlowThickness:*/ 1.0f,
	   
	   /* _BloomColor:*/    new Color(0.25f, 0.25f, 0.25f, 0.00f),
	   /* _BloomPower:*/ 	2.75f,
	   /* _BloomThreshold:*/0.25f,
	   /* _BloomScale:*/ 	1.0f,
	   /* _BloomThickness:*/ 1.0f,

	   /* _SpecularColor:*/	new Color(0.00f, 0.00f, 0.00f, 0.00f),
	   /* _SpecularPower:*/255.0f,
	   /* _SpecularGloss:*/0.0f,

	   /* _FresnelColor;   */new Color(0.25f, 0.25f, 0.25f, 0.00f),
	   /* _FresnelPower;	*/3.0f,
	   /* _FresnelScale;	*/4.0f,

	   /* _MainTexture:	*/ null);

	private static readonly GlowParams _glowParamsWeapon      	= new GlowParams(
	   /* _GlowColor:*/   	new Color(0.0f, 0.0f, 0.0f, 0.00f),
	   /* _GlowPower:*/		0.0f,
	   /* _GlowScale:*/ 	1.025f,
	   /* _GlowThickness:*/ 1.5f,
	   
	   /* _BloomColor:*/    new Color(1.00f, 1.00f, 1.00f, 0.00f),
	   /* _BloomPower:*/ 	2.0f,
	   /* _BloomThreshold:*/0.0f,
	   /* _BloomScale:*/ 	1.0f,
	   /* _BloomThickness:*/ 0.5f,

	   /* _SpecularColor:*/	new Color(0.00f, 0.00f, 0.00f, 0.00f),
	   /* _SpecularPower:*/255.0f,
	   /* _SpecularGloss:*/0.0f,

	   /* _FresnelColor;   */new Color(0.5f, 0.5f, 0.5f, 0.00f),
	   /* _FresnelPower;	*/3.0f,
	   /* _FresnelScale;	*/2.0f,

	   /* _MainTexture:	*/ null);

	private static readonly GlowParams _glowParamsShield      	= new GlowParams(
	   /* _GlowColor:*/   	new Color(0.0f, 0.0f, 0.0f, 0.00f),
	   /* _GlowPower:*/		0.0f,
	   /* _GlowScale:*/ 	1.05f,
	   /* _GlowThickness:*/ 1.5f,

	   /* _BloomColor:*/    new Color(1.00f, 1.00f, 1.00f, 0.00f),
	   /* _BloomPower:*/ 	1.0f,
	   /* _BloomThreshold:*/0.0f,
	   /* _BloomScale:*/ 	1.0f,
	   /* _BloomThickness:*/ 0.5f,

	   /* _SpecularColor:*/	new Color(0.00f, 0.00f, 0.00f, 0.00f),
	   /* _SpecularPower:*/255.0f,
	   /* _SpecularGloss:*/0.0f,

	   /* _FresnelColor;   */new Color(0.5f, 0.5f, 0.5f, 0.00f),
	   /* _FresnelPower;	*/3.0f,
	   /* _FresnelScale;	*/2.0f,

	   /* _MainTexture:	*/ null);



	/// <summary>
	/// Static field initializers run in textual order, so this array must stay below the presets it
	/// lists. If it were moved above them, it would hold nulls and SetGlowPreset would skip those
	/// presets. Its order must also match GlowPresetType.
	/// </summary>
	private static readonly GlowParams[] GlowPresets = new GlowParams[]
	{ _glowParamsDefault
	, _glowParamsBackground
	, _glowParamsBackgroundUV
	, _glowParamsEnemy
	, _glowParamsPlayerHair
	, _glowParamsPlayerEar
	, _glowParamsPlayerBody
	, _glowParamsArmor
	, _glowParamsWeapon
	, _glowParamsShield
	};

	/// <summary>
	/// These public statics point to the same objects as the private presets and the GlowPresets
	/// array. Changing a field of one of these objects alters what SetGlowPreset applies for every
	/// component. Assigning a new object to one of these statics leaves the array unchanged.
	/// </summary>
	[HideInInspector]
	public static GlowParams PresetDefault = _glowParamsDefault;
	[HideInInspector]
	public static GlowParams PresetBackground = _glowParamsBackground; 
	[HideInInspector]
	public static GlowParams PresetBackgroundUV = _glowParamsBackgroundUV; 
	[HideInInspector]
	public static GlowParams PresetEnemy = _glowParamsEnemy; 
	[HideInInspector]
	public static GlowParams PresetPlayerHair = _glowParamsPlayerHair; 
	[HideInInspector]
	public static GlowParams PresetPlayerEar = _glowParamsPlayerEar; 
	[HideInInspector]
	public static GlowParams PresetPlayerBody = _glowParamsPlayerBody; 
	[HideInInspector]
	public static GlowParams PresetArmor = _glowParamsArmor; 
	[HideInInspector]
	public static GlowParams PresetWeapon = _glowParamsWeapon;
	[HideInInspector]
	public static GlowParams PresetShield = _glowParamsShield; 

	/// <summary>
	/// Records whether the component's own material has each property; InitShaderProperties fills
	/// these. All are false until that call, so every write is skipped before it. The setter
	/// methods test these flags even when they write to a different material or block.
	/// </summary>
	bool _hasPropMainTex = false;
	bool _hasPropGlowColor = false;
	bool _hasPropGlowPower = false;
	bool _hasPropGlowSize = false;
	bool _hasPropGlowThickness = false;
	bool _hasPropBloomColor = false;
	bool _hasPropBloomPower = false;
	bool _hasPropBloomThreshold = false;
	bool _hasPropBloomSize = false;
	bool _hasPropBloomThickness = false;
	bool _hasPropSpecularColor = false;
	bool _hasPropSpecularPower = false;
	bool _hasPropSpecularGloss = false;
	bool _hasPropFresnelColor = false;
	bool _hasPropFresnelPower = false;
	bool _hasPropFresnelGain = false;

	//========================================================================
	/// <summary>
	/// Property IDs of Shader.
	/// </summary>
	//========================================================================
	public int MainTex_ID                                            { get { return _MainTex_ID; } }
	
	/// <summary>
	/// Read-only access to the cached IDs. The IDs are valid after InitShaderProperties, and -1
	/// means the property was not found.
	/// </summary>
	public int GlowColor_ID                                          { get { return _GlowColor_ID; } }
	public int GlowPower_ID                                          { get { return _GlowPower_ID; } }
	public int GlowSize_ID                                           { get { return _GlowSize_ID; } }
	public int GlowThickness_ID                                      { get { return _GlowThickness_ID; } }

	public int BloomColor_ID                                         { get { return _BloomColor_ID; } }
	public int BloomPower_ID                                         { get { return _BloomPower_ID; } }
	public int BloomThreshold_ID                                     { get { return _BloomThreshold_ID; } }
	public int BloomSize_ID                                          { get { return _BloomSize_ID; } }
	public int BloomThickness_ID                                     { get { return _BloomThickness_ID; } }

	public int SpecularColor_ID                                      { get { return _SpecularColor_ID; } }
	public int SpecularPower_ID                                      { get { return _SpecularPower_ID; } }
    public int SpecularGloss_ID                                      { get { return _SpecularGloss_ID; } }

	public int FresnelColor_ID                                       { get { return _FresnelColor_ID; } }
	public int FresnelPower_ID                                       { get { return _FresnelPower_ID; } }
	public int FresnelGain_ID                                        { get { return _FresnelGain_ID; } }

	
	//========================================================================
	public override void InitMaterial()
	{
		// Runs on every enable and from AddComponent, so each step fills only what is missing: the
		// params holder, the shader (looked up by name only when none is set) and the material
		// (created only once a shader exists). The name comes from the GameObject, so an object
		// called Sword gives "GlowMaterial Sword". When no material exists and no shader is found,
		// _material stays null, and the methods that need it return early.
		if(_glowParams == null)
		{
			_glowParams = new GlowParams();
		}

		// Init shader.
		string shaderName = "Sellevik/Post/GlowBloom";
		_shader = (_shader == null) ? Shader.Find(shaderName) : _shader;

		// Init material name.
		string materialName = (gameObject != null) ? gameObject.name : string.Empty;
		_materialName = "GlowMaterial " + materialName;

		// Init material.
		if(_material == null && _shader != null)
		{
			// HideFlags.None gives the new material Unity's default visibility and saving
			// behaviour.
			CreateMaterial(_shader, _materialName);
			_material.hideFlags = HideFlags.None;
		}
	}

	/// <summary>
	/// On each enable, assigns the shader found by name to the existing material, whatever the
	/// _shader field holds, so a restored material is pointed back at GlowBloom.
	/// </summary>
	void ReAttachShader()
	{
		if(_material != null)
		{
			string shaderName = "Sellevik/Post/GlowBloom";
			_material.shader = Shader.Find(shaderName);
		}
	}

	//========================================================================
	/// <summary>
	/// Init shader property names.
	/// </summary>
	//========================================================================
	public void InitShaderProperties(int index = -1)
	{
		// Must run after the material exists and before any write, because it fills the flags and
		// IDs that the writers depend on. It also reads the material's current values into the
		// fields and keeps a field's old value when the material lacks that property. With index
		// 2, IDs are taken for names such as _GlowColor2, while the HasProperty checks and value
		// reads still use the unsuffixed names, and _MainTex never gets a suffix.
		if(_material == null)
		{
			return;
		}

		// HasProperty.
		_hasPropMainTex = _material.HasProperty(MainTex_PropName);
		_hasPropGlowColor = _material.HasProperty(GlowColor_PropName);
		_hasPropGlowPower = _material.HasProperty(GlowPower_PropName);
		_hasPropGlowSize = _material.HasProperty(GlowSize_PropName);
		_hasPropGlowThickness = _material.HasProperty(GlowThickness_PropName);

		_hasPropBloomColor = _material.HasProperty(BloomColor_PropName);
		_hasPropBloomPower = _material.HasProperty(BloomPower_PropName);
		_hasPropBloomThreshold = _material.HasProperty(BloomThreshold_PropName);
		_hasPropBloomSize = _material.HasProperty(BloomSize_PropName);
		_hasPropBloomThickness = _material.HasProperty(BloomThickness_PropName);

		_hasPropSpecularColor = _material.HasProperty(SpecularColor_PropName);
		_hasPropSpecularPower = _material.HasProperty(SpecularPower_PropName);
		_hasPropSpecularGloss = _material.HasProperty(SpecularGloss_PropName);

		_hasPropFresnelColor = _material.HasProperty(FresnelColor_PropName);
		_hasPropFresnelPower = _material.HasProperty(FresnelPower_PropName);
		_hasPropFresnelGain = _material.HasProperty(FresnelGain_PropName);
		
		// Store the default properties.
		_MainTex = (_hasPropMainTex) ? (Texture2D)_material.GetTexture(MainTex_PropName) : null;

		_GlowColor = (_hasPropGlowColor) ? _material.GetColor(GlowColor_PropName) : _GlowColor;
		_GlowPower = (_hasPropGlowPower) ? _material.GetFloat(GlowPower_PropName) : _GlowPower;
		_GlowSize = (_hasPropGlowSize) ? _material.GetFloat(GlowSize_PropName) : _GlowSize;
		_GlowThickness = (_hasPropGlowThickness) ? _material.GetFloat(GlowThickness_PropName) : _GlowThickness;

		_BloomColor = (_hasPropBloomColor) ? _material.GetColor(BloomColor_PropName) : _BloomColor;
		_BloomPower = (_hasPropBloomPower) ? _material.GetFloat(BloomPower_PropName) : _BloomPower;
		_BloomThreshold = (_hasPropBloomThreshold) ? _material.GetFloat(BloomThreshold_PropName) : _BloomThreshold;
		_BloomSize = (_hasPropBloomSize) ? _material.GetFloat(BloomSize_PropName) : _BloomSize;
		_BloomThickness = (_hasPropBloomThickness) ? _material.GetFloat(BloomThickness_PropName) : _BloomThickness;
		
		_SpecularColor = (_hasPropSpecularColor) ? _material.GetColor(SpecularColor_PropName) : _SpecularColor;
		_SpecularPower = (_hasPropSpecularPower) ? _material.GetFloat(SpecularPower_PropName) : _SpecularPower;
		_SpecularGloss = (_hasPropSpecularGloss) ? _material.GetFloat(SpecularGloss_PropName) : _SpecularGloss;

		_FresnelColor = (_hasPropFresnelColor) ? _material.GetColor(FresnelColor_PropName) : _FresnelColor;
		_FresnelPower = (_hasPropFresnelPower) ? _material.GetFloat(FresnelPower_PropName) : _FresnelPower;
		_FresnelGain = (_hasPropFresnelGain) ? _material.GetFloat(FresnelGain_PropName) : _FresnelGain;
		
		// Shader.PropertyToID returns the same ID for the same name for the whole run, so these
		// IDs do not depend on the material they are used with.
		if(index < 0)
		{
			// Store the property IDs.
			_MainTex_ID = (_hasPropMainTex) ? Shader.PropertyToID(MainTex_PropName) : -1;
			_GlowColor_ID = (_hasPropGlowColor) ? Shader.PropertyToID(GlowColor_PropName) : -1;
			_GlowPower_ID = (_hasPropGlowPower) ? Shader.PropertyToID(GlowPower_PropName) : -1;
			_GlowSize_ID = (_hasPropGlowSize) ? Shader.PropertyToID(GlowSize_PropName) : -1;
			_GlowThickness_ID = (_hasPropGlowThickness) ? Shader.PropertyToID(GlowThickness_PropName) : -1;

			_BloomColor_ID = (_hasPropBloomColor) ? Shader.PropertyToID(BloomColor_PropName) : -1;
			_BloomPower_ID = (_hasPropBloomPower) ? Shader.PropertyToID(BloomPower_PropName) : -1;
			_BloomThreshold_ID = (_hasPropBloomThreshold) ? Shader.PropertyToID(BloomThreshold_PropName) : -1;
			_BloomSize_ID = (_hasPropBloomSize) ? Shader.PropertyToID(BloomSize_PropName) : -1;
			_BloomThickness_ID = (_hasPropBloomThickness) ? Shader.PropertyToID(BloomThickness_PropName) : -1;

			_SpecularColor_ID = (_hasPropSpecularColor) ? Shader.PropertyToID(SpecularColor_PropName) : -1;
			_SpecularPower_ID = (_hasPropSpecularPower) ? Shader.PropertyToID(SpecularPower_PropName) : -1;
			_SpecularGloss_ID = (_hasPropSpecularGloss) ? Shader.PropertyToID(SpecularGloss_PropName) : -1;

			_FresnelColor_ID = (_hasPropFresnelColor) ? Shader.PropertyToID(FresnelColor_PropName) : -1;
			_FresnelPower_ID = (_hasPropFresnelPower) ? Shader.PropertyToID(FresnelPower_PropName) : -1;
			_FresnelGain_ID = (_hasPropFresnelGain) ? Shader.PropertyToID(FresnelGain_PropName) : -1;
		}
		else
		{
			var suffix = index.ToString();

			// Store the property IDs.
			_MainTex_ID = (_hasPropMainTex) ? Shader.PropertyToID(MainTex_PropName) : -1;
			_GlowColor_ID = (_hasPropGlowColor) ? Shader.PropertyToID(GlowColor_PropName + suffix) : -1;
			_GlowPower_ID = (_hasPropGlowPower) ? Shader.PropertyToID(GlowPower_PropName + suffix) : -1;
			_GlowSize_ID = (_hasPropGlowSize) ? Shader.PropertyToID(GlowSize_PropName + suffix) : -1;
			_GlowThickness_ID = (_hasPropGlowThickness) ? Shader.PropertyToID(GlowThickness_PropName + suffix) : -1;
			
			_BloomColor_ID = (_hasPropBloomColor) ? Shader.PropertyToID(BloomColor_PropName + suffix) : -1;
			_BloomPower_ID = (_hasPropBloomPower) ? Shader.PropertyToID(BloomPower_PropName + suffix) : -1;
			_BloomThreshold_ID = (_hasPropBloomThreshold) ? Shader.PropertyToID(BloomThreshold_PropName + suffix) : -1;
			_BloomSize_ID = (_hasPropBloomSize) ? Shader.PropertyToID(BloomSize_PropName + suffix) : -1;
			_BloomThickness_ID = (_hasPropBloomThickness) ? Shader.PropertyToID(BloomThickness_PropName + suffix) : -1;

			_SpecularColor_ID = (_hasPropSpecularColor) ? Shader.PropertyToID(SpecularColor_PropName + suffix) : -1;
			_SpecularPower_ID = (_hasPropSpecularPower) ? Shader.PropertyToID(SpecularPower_PropName + suffix) : -1;
			_SpecularGloss_ID = (_hasPropSpecularGloss) ? Shader.PropertyToID(SpecularGloss_PropName + suffix) : -1;
			
			_FresnelColor_ID = (_hasPropFresnelColor) ? Shader.PropertyToID(FresnelColor_PropName + suffix) : -1;
			_FresnelPower_ID = (_hasPropFresnelPower) ? Shader.PropertyToID(FresnelPower_PropName + suffix) : -1;
			_FresnelGain_ID = (_hasPropFresnelGain) ? Shader.PropertyToID(FresnelGain_PropName + suffix) : -1;
		}
	}

	/// <summary>
	/// Set Glow material parameters.
	/// </summary>
	public void SetMaterialProperty(ref Material material, bool doSetMainTex = true)
	{
		// Writes the stored main texture and the glow, bloom and fresnel values into the given
		// material. The flags that decide which properties are written come from this component's
		// material, not from the target. With doSetMainTex false, the target's texture is left as
		// it is.
		if(material == null)
		{
			return;
		}

		if(_hasPropMainTex)
		{
			// Main
			if(doSetMainTex) material.SetTexture(_MainTex_ID, _MainTex);
		}
		if(_hasPropGlowColor)
		{
			// Glow
			material.SetColor(_GlowColor_ID, _GlowColor);
		}
		if(_hasPropGlowPower)
		{
			material.SetFloat(_GlowPower_ID, _GlowPower);
		}
		if(_hasPropGlowSize)
		{
			material.SetFloat(_GlowSize_ID, _GlowSize);
		}
		if(_hasPropGlowThickness)
		{
			material.SetFloat(_GlowThickness_ID, _GlowThickness);
		}

		if(_hasPropBloomColor)
		{
			// Bloom
			material.SetColor(_BloomColor_ID, _BloomColor);
		}
		if(_hasPropBloomPower)
		{
			material.SetFloat(_BloomPower_ID, _BloomPower);
		}
		if(_hasPropBloomThreshold)
		{
			material.SetFloat(_BloomThreshold_ID, _BloomThreshold);
		}
		if(_hasPropBloomSize)
		{
			material.SetFloat(_BloomSize_ID, _BloomSize);
		}
		if(_hasPropBloomThickness)
		{
			material.SetFloat(_BloomThickness_ID, _BloomThickness);
		}
		if(_hasPropFresnelColor)
		{
			// fresnel
			material.SetColor(_FresnelColor_ID, _FresnelColor);
		}
		if(_hasPropFresnelPower)
		{
			material.SetFloat(_FresnelPower_ID, _FresnelPower);
		}
		if(_hasPropFresnelGain)
		{
			material.SetFloat(_FresnelGain_ID, _FresnelGain);
		}
	}
	
	/// <summary>
	/// Set materialPropertyBlock properties.
	/// </summary>
	public void SetMaterialPropertyBlock(ref MaterialPropertyBlock matPropBlock, bool doSetMainTex = true)
	{
		// Follows the same pattern as SetMaterialProperty, for a block that a renderer applies on
		// top of its shared material. It writes the texture, the glow values, bloom color, power,
		// size and thickness, and fresnel color and power.
		if(matPropBlock == null)
		{
			return;
		}
		
		if(_hasPropMainTex)
		{
			// Main
			if(doSetMainTex) matPropBlock.SetTexture(_MainTex_ID, _MainTex);
		}
		if(_hasPropGlowColor)
		{
			// Glow
			matPropBlock.SetColor(_GlowColor_ID, _GlowColor);
		}
		if(_hasPropGlowPower)
		{
			// Glow
			matPropBlock.SetFloat(_GlowPower_ID, _GlowPower);
		}
		if(_hasPropGlowSize)
		{
			// Glow
			matPropBlock.SetFloat(_GlowSize_ID, _GlowSize);
		}
		if(_hasPropGlowThickness)
		{
			// Glow
			matPropBlock.SetFloat(_GlowThickness_ID, _GlowThickness);
		}
		
		if(_hasPropBloomColor)
		{
			// Bloom
			matPropBlock.SetColor(_BloomColor_ID, _BloomColor);
		}
		if(_hasPropBloomPower)
		{
			// Bloom
			matPropBlock.SetFloat(_BloomPower_ID, _BloomPower);
		}
		if(_hasPropBloomSize)
		{
			// Bloom
			matPropBlock.SetFloat(_BloomSize_ID, _BloomSize);
		}
		if(_hasPropBloomThickness)
		{
			// Bloom
			matPropBlock.SetFloat(_BloomThickness_ID, _BloomThickness);
		}
		if(_hasPropFresnelColor)
		{
			// fresnel
			matPropBlock.SetColor(_FresnelColor_ID, _FresnelColor);
		}
		if(_hasPropFresnelPower)
		{
			matPropBlock.SetFloat(_FresnelPower_ID, _FresnelPower);
		}
	}

	/// <summary>
	/// Adds and configures a GlowMaterial on dest. When dest is active, Unity runs Awake and
	/// OnEnable inside AddComponent, so InitMaterial may already have built a material before the
	/// name and shader are assigned. That material is destroyed, and InitMaterial runs again after
	/// the assignment. If AddComponent returns null, setup is skipped and null is returned.
	/// </summary>
	public static GlowMaterial AddComponent(GameObject dest, string matName, Shader shader)
	{
		GlowMaterial component = dest.AddComponent<GlowMaterial>();
		
		if(component != null)	
		{
			component.MaterialName = matName;
			component.Shader = shader;
			
			// Destroy the old material.
			if(component.Material != null)
			{
				component.DestroyMaterial();
			}
			// Init material.
			component.InitMaterial();
		}

		return component;
	}

	//========================================================================
	public GlowParams GetGlowParams()
	{
		// Returns the component's own instance, not a copy, so edits to it reach the material only
		// when it is applied again.
		return _glowParams;
	}

	/// <summary>
	/// Copies srcParams into _glowParams through Init instead of replacing the reference, so a
	/// shared preset object never becomes the component's own params. It then pushes the values
	/// into the fields and the material. It needs _glowParams to be non-null, which InitMaterial
	/// ensures.
	/// </summary>
	public void SetGlowParams(GlowParams srcParams, bool setMainTex)
	{
		// Copy.
		_glowParams.Init(srcParams, setMainTex);

		ApplyGlowParams(_glowParams);
	}

	/// <summary>
	/// Works like the overload above, but reads the values from another material, so one material's
	/// settings can be carried over to this component.
	/// </summary>
	public void SetGlowParams(Material srcGlowMaterial, bool setMainTex)
	{
		// Copy.
		_glowParams.Init(srcGlowMaterial, setMainTex);

		ApplyGlowParams(_glowParams);
	}

	/// <summary>
	/// Apply Glow parameters.
	/// </summary>
	public void ApplyGlowParams(GlowParams glowParams)
	{
		// Copies every value, specular included, from glowParams into the fields, then writes them
		// to the component's material with the main texture. With no material, it returns before
		// copying, so the fields keep their old values.
		if(_material == null)
		{
			return;
		}
		
		_MainTex = glowParams._MainTex;

		// Glow
		_GlowColor = glowParams._GlowColor;
		_GlowPower = glowParams._GlowPower;
		_GlowSize = glowParams._GlowSize;
		_GlowThickness = glowParams._GlowThickness;
		
		// Bloom
		_BloomColor = glowParams._BloomColor;
		_BloomPower = glowParams._BloomPower;
		_BloomThreshold = glowParams._BloomThreshold;
		_BloomSize = glowParams._BloomSize;
		_BloomThickness = glowParams._BloomThickness;

		// Specular
		_SpecularColor = glowParams._SpecularColor;
		_SpecularPower = glowParams._SpecularPower;
		_SpecularGloss = glowParams._SpecularGloss;

		// Fresnel
		_FresnelColor = glowParams._FresnelColor;
		_FresnelPower = glowParams._FresnelPower;
        _FresnelGain = glowParams._FresnelGain;

		// Set the parameters.
		SetMaterialProperty(ref _material, true);
	}

	/// <summary>
	/// Save Glow parameters
	/// </summary>
	public void SaveMaterialParams()
	{
        // Passes the component's material to _glowParams.Init and applies the result back, so the
        // serialized params, the fields and the material hold the same values afterward.
        if (_material == null)
		{
			return;
		}

		bool doSetMainTex = true;
		_glowParams.Init(_material, doSetMainTex);

		ApplyGlowParams(_glowParams);
	}

	/// <summary>
	/// Returns the shared static preset object, not a copy, so modifying the result changes that
	/// preset for every component. None and any other unlisted value give null.
	/// </summary>
	public static GlowParams GlowParamPreset(GlowPresetType glowPreset)
	{
        GlowParams ret;
		// Every preset has a case here, matching SetGlowPreset, which reaches every entry
		// through the array.
		switch(glowPreset)
		{
		case GlowPresetType.Default:		ret = _glowParamsDefault;		break;
		case GlowPresetType.Background:		ret = _glowParamsBackground;	break;
		case GlowPresetType.Background_UV:	ret = _glowParamsBackgroundUV;	break;
		case GlowPresetType.Enemy:			ret = _glowParamsEnemy;			break;
		case GlowPresetType.PlayerHair:		ret = _glowParamsPlayerHair;	break;
		case GlowPresetType.PlayerEar:		ret = _glowParamsPlayerEar;		break;
		case GlowPresetType.PlayerBody:		ret = _glowParamsPlayerBody;	break;
		case GlowPresetType.Armor:			ret = _glowParamsArmor;			break;
		case GlowPresetType.Weapon:			ret = _glowParamsWeapon;		break;
		case GlowPresetType.Shield:			ret = _glowParamsShield;		break;
		default:							ret = null;						 break;
		}
		
		return ret;
	}

	//========================================================================
	/// <summary>
	/// Apply the specified preset.
	/// </summary>
	//========================================================================
	public void SetGlowPreset(GlowPresetType glowPreset)
	{
		// None is skipped. Any other value indexes GlowPresets directly; for example, Enemy (3)
		// picks _glowParamsEnemy. An enum value outside 0 to 9 would throw
		// IndexOutOfRangeException. The preset is applied with setMainTex false, which is passed
		// on to GlowParams.Init.
		GlowParams glowParamPreset = null;
		if(glowPreset != GlowPresetType.None)
		{
			var index = (int)(glowPreset);
			glowParamPreset = GlowPresets[index];
		
			if(glowParamPreset != null)
			{
				// Set the parameters.
				bool doSetMainTex = false;
				SetGlowParams(glowParamPreset, doSetMainTex);
			}
		}
	}

	//========================================================================
	/// <summary>
	/// Init blink.
	/// </summary>
	//========================================================================
	void InitBlink()
	{
		// Acts only for pulse blinking with auto setup. It rebuilds the pulse ranges from the
		// current powers, which ApplyGlowParams has just set during OnEnable.
		if(_autoSetPulseParams && _blinkType == BlinkType.BlinkTypePulse)
		{
			AutoSetBlinkPulseParams();
		}
	}
	
	//========================================================================
	/// <summary>
	/// Blink in editor.
	/// </summary>
	//========================================================================
	void BlinkSIN()
	{
		// Advances the sine phase and writes the resulting power to both glow and bloom power on
		// the material. It leaves the stored _GlowPower and _BloomPower fields unchanged, and
		// those are the values ResetPowerProperties restores.
		float blinkSpeed = _blinkSpeed;

		float blinkMax = _blinkMaxPower;
		float blinkMin = _blinkMinPower;
		// Scales the step so the blink runs at the same rate as at 30 fps. Example: speed 5 at a
		// target of 60 fps adds 2.5 degrees per call. Application.targetFrameRate is -1 when no
		// target is set, and then the default rate is used.
		float targetFPS = (Application.targetFrameRate > 0) ? Application.targetFrameRate : _blinkDefaultFPS;
		_blinkAngle += blinkSpeed * (_blinkDefaultFPS / targetFPS); // Adjust speed.

		float angle = (_blinkAngle / 180.0f) * Mathf.PI;
		float power = 0;
		
		// power = a * sin + a + min ranges from min to max. With the defaults min 1 and max 2, a
		// is 0.5: power is 2 at 90 degrees and 1 at 270 degrees. At speed 5 and 30 fps, a full
		// cycle takes 72 calls.
		float a = (blinkMax - blinkMin) / 2.0f; // sin amplitude.
		power = Mathf.Sin(angle) * a + a + blinkMin;

		// Glow.
		float GlowPower = power;

		// Bloom.
		float BloomPower = power;

		if(_material != null)
		{
			// Glow.
			if(_hasPropGlowPower)
			{
				_material.SetFloat(_GlowPower_ID, GlowPower);
			}

			// Bloom.
			if(_hasPropBloomPower)
			{
				_material.SetFloat(_BloomPower_ID, BloomPower);
			}
		}
	}

	//========================================================================
	/// <summary>
	/// Blink in editor.
	/// </summary>
	//========================================================================
	void BlinkPulse()
	{
		// Glow and bloom each ping-pong over their own range, driven by Time.time, so the result
		// depends on elapsed time rather than on the number of calls. Like BlinkSIN, it writes
		// only to the material and leaves the stored powers as they are.
		float t = Time.time;
		
		float Pulse1Min = _glowPulseMin;
		float Pulse1Max = _glowPulseMax;
		float Pulse1Speed = _glowPulseSpeed;
		float pingpong0 = t * Pulse1Speed; // PingPong zero time.
		float pingpong1 = Pulse1Max - Pulse1Min; // PingPong distance.
		// Glow.
		float GlowPower = _GlowPower;
		// When time times speed is not positive, or max is not above min, the stored power is used
		// instead. Example: min 0, max 1 and speed 1 at t 1.5 give PingPong(1.5, 1) = 0.5, so the
		// power is 0.5.
		if(pingpong0 > 0.0f && pingpong1 > 0.0f)
		{
			GlowPower = Pulse1Min + Mathf.PingPong(pingpong0, pingpong1);
		}

		float Pulse2Min = _bloomPulseMin;
		float Pulse2Max = _bloomPulseMax;
		float Pulse2Speed = _bloomPulseSpeed;
		float pingpong20 = t * Pulse2Speed; // PingPong zero time.
		float pingpong21 = Pulse2Max - Pulse2Min; // PingPong distance.
		// Bloom.
		float BloomPower = _BloomPower;
		if(pingpong20 > 0.0f && pingpong21 > 0.0f)
		{
			BloomPower = Pulse2Min + Mathf.PingPong(pingpong20, pingpong21);
		}
		
		if(_material != null)
		{
			// Glow.
			if(_hasPropGlowPower)
			{
				_material.SetFloat(_GlowPower_ID, GlowPower);
			}
			// Bloom.
			if(_hasPropBloomPower)
			{
				_material.SetFloat(_BloomPower_ID, BloomPower);
			}
		}
	}

	//========================================================================
	/// <summary>
	/// ブリンクプレビューのためにパルスパラメータを自動設定する
	/// </summary>
	//========================================================================
	public void AutoSetBlinkPulseParams()
	{
		// Sets each max to the current power and each speed to max minus min. Distance over speed
		// is then 1, so one rise from min to max takes one second whatever the power. Example:
		// _GlowPower 2 with min 0 gives max 2 and speed 2. If the power is not above min, speed
		// becomes zero or negative, and BlinkPulse falls back to the stored power.
		_glowPulseMax = _GlowPower;
		_glowPulseSpeed = _glowPulseMax - _glowPulseMin;
        
		_bloomPulseMax = _BloomPower;
		_bloomPulseSpeed = _bloomPulseMax - _bloomPulseMin;
	}


	//========================================================================
	public void ResetPowerProperties()
	{
		// Writes the stored glow, bloom and fresnel powers back to the material, undoing any
		// values the blink routines wrote there. Before InitShaderProperties has run, the flags
		// are false and nothing is written.
		if(_material != null)
		{
			// Reset the power properties.
			if(_hasPropGlowPower)
			{
				_material.SetFloat(_GlowPower_ID, _GlowPower);
			}
			if(_hasPropBloomPower)
			{
				_material.SetFloat(_BloomPower_ID, _BloomPower);
			}
			if(_hasPropFresnelPower)
			{
				_material.SetFloat(_FresnelPower_ID, _FresnelPower);
			}
		}
	}

	//========================================================================
	#region === UNITY overrides ===
	protected override void Awake()
	{
	}
	
	/// <summary>
	/// The order of these calls matters. The material must exist before the shader is reattached
	/// and the properties are probed, and the flags and IDs must exist before ApplyGlowParams
	/// writes. ApplyGlowParams then replaces the values that InitShaderProperties read from the
	/// material with those in _glowParams.
	/// </summary>
	protected override void OnEnable()
	{
		// Init Material.
		InitMaterial();

		ReAttachShader();
		// Init Shader propertie.
		InitShaderProperties();
		
		// Set parameters.
		ApplyGlowParams(_glowParams);
		
		// Init the blink.
		InitBlink();
		// Recording the current choices here means UpdatePreset reacts only to changes made after
		// the enable.
		_prevGlowPreset = _glowPreset;
        _prevBlinkType = _blinkType;
	}
	
	/// <summary>
	/// Empty and does not call the base method, so disabling the component leaves the material from
	/// InitMaterial in place.
	/// </summary>
	protected override void OnDisable()
	{

	}
	
	public override void OnDestroy()
	{
	}
	#endregion === UNITY overrides ===
	
	public void UpdatePreset()
	{
		// Returns at once unless _glowPreset differs from the last handled value, so calling this
		// repeatedly costs little.
		if(_prevGlowPreset == _glowPreset)
		{
			return;
		}
	
        // The powers are restored first, so values left by a blink are cleared before the preset
        // is applied. Choosing None restores the powers and records None without applying
        // anything.
        ResetPowerProperties();
		SetGlowPreset(_glowPreset);
		_prevGlowPreset = _glowPreset;    
	}
}
#endregion // GlowMaterial
