/*
 * Holds glow, bloom, specular and fresnel settings that Unity can serialize, and gives ways to
 * fill them. Constructors build an instance from another instance or from explicit values, and the
 * Init methods overwrite an existing instance from another instance or from a Material. Most field
 * names match the shader property names that Init(Material) reads, so a material's values map
 * straight onto fields. Any value a constructor or Init does not set keeps its field-initializer
 * default or its earlier value.
 */
using UnityEngine;

/// <summary>
/// Serializable lets Unity store an instance inline inside a component or asset and show its fields
/// in the Inspector.
/// </summary>
[System.Serializable]
public class GlowParams
{
    [SerializeField]
    public Texture _MainTex;
    [SerializeField]
    public Color _GlowColor = new Color(1.0f,1.0f,1.0f,0.0f);
    [SerializeField]
    public float _GlowPower = 1.0f;
    [SerializeField]
    public float _GlowSize = 1.005f;
    [SerializeField]
    public float _GlowThickness = 1.0f;
    [SerializeField]
    public Color _BloomColor = new Color(1.0f,1.0f,1.0f,0.0f);
    [SerializeField]
    public float _BloomPower = 1.0f;
    [SerializeField]
    public float _BloomThreshold = 1.0f;
    [SerializeField]
    public float _BloomSize = 1.0f;
    [SerializeField]
    public float _BloomThickness = 0.1f;
    [SerializeField]
    public Color _SpecularColor = Color.white;
    [SerializeField]
    public float _SpecularPower = 50.0f;
    [SerializeField]
    public float _SpecularGloss;
    [SerializeField]
    public Color _FresnelColor = new Color( (100f/255f), (100f/255f), (100f/255f), 0.0f);
    [SerializeField]
    public float _FresnelPower = 6.0f;
    [SerializeField]
    public float _FresnelGain = 1.0f;

    public GlowParams(){}

    /// <summary>
    /// Copies every value except _MainTex, which is copied only when setMainTex is true and
    /// otherwise stays null. A null src throws NullReferenceException on the first field read.
    /// </summary>
    public GlowParams(GlowParams src, bool setMainTex = false)
    {
        if(setMainTex)
        {
            this._MainTex      = src._MainTex;
        }

        // Color is a struct, so each assignment copies the value and later changes to src do not
        // show here; _MainTex is a reference, so both instances share one Texture.
        this._GlowColor      = src._GlowColor;
        this._GlowPower      = src._GlowPower;
        this._GlowSize       = src._GlowSize;
        this._GlowThickness  = src._GlowThickness;
        this._BloomColor     = src._BloomColor;
        this._BloomPower     = src._BloomPower;
        this._BloomThreshold = src._BloomThreshold;
        this._BloomSize      = src._BloomSize;
        this._BloomThickness = src._BloomThickness;
        this._SpecularColor  = src._SpecularColor;
        this._SpecularPower  = src._SpecularPower;
        this._SpecularGloss  = src._SpecularGloss;
        this._FresnelColor   = src._FresnelColor;
        this._FresnelPower   = src._FresnelPower;
        this._FresnelGain    = src._FresnelGain;
    }

    /// <summary>
    /// Sets only the texture and the glow and bloom values; specular and fresnel fields keep their
    /// initializer defaults, so _SpecularPower stays 50 and _FresnelPower stays 6.
    /// </summary>
    public GlowParams(Color glowColor, float glowPower, float glowSize, float glowThickness, Color bloomColor, float bloomPower, float bloomThreshold, float bloomSize, float bloomThickness, Texture srcTex = null)
    {
        this._MainTex        = srcTex;
        this._GlowColor      = glowColor;
        this._GlowPower      = glowPower;
        this._GlowSize       = glowSize;
        this._GlowThickness  = glowThickness;
        this._BloomColor     = bloomColor;
        this._BloomPower     = bloomPower;
        this._BloomThreshold = bloomThreshold;
        this._BloomSize      = bloomSize;
        this._BloomThickness = bloomThickness;
    }

    /// <summary>
    /// Every field, including the optional texture, comes from the arguments.
    /// </summary>
    public GlowParams(Color glowColor, float glowPower, float glowSize, float glowThickness, Color bloomColor, float bloomPower, float bloomThreshold, float bloomSize, float bloomThickness, Color specularColor, float specularPower, float specularGloss, Color fresnelColor, float fresnelPower, float fresnelGain, Texture srcTex = null)
    {
        this._MainTex        = srcTex;
        this._GlowColor      = glowColor;
        this._GlowPower      = glowPower;
        this._GlowSize       = glowSize;
        this._GlowThickness  = glowThickness;
        this._BloomColor     = bloomColor;
        this._BloomPower     = bloomPower;
        this._BloomThreshold = bloomThreshold;
        this._BloomSize      = bloomSize;
        this._BloomThickness = bloomThickness;
        this._SpecularColor  = specularColor;
        this._SpecularPower  = specularPower;
        this._SpecularGloss  = specularGloss;
        this._FresnelColor   = fresnelColor;
        this._FresnelPower   = fresnelPower;
        this._FresnelGain    = fresnelGain;
    }

    /// <summary>
    /// Same copy as the copying constructor but onto an existing instance, so with setMainTex false
    /// the current _MainTex is kept rather than cleared.
    /// </summary>
    public void Init(GlowParams src, bool setMainTex = false )
    { 
        if(setMainTex)
        {
            Texture srcTex = src._MainTex;
            this._MainTex  = srcTex;
        }

        this._GlowColor      = src._GlowColor;
        this._GlowPower      = src._GlowPower;
        this._GlowSize       = src._GlowSize;
        this._GlowThickness  = src._GlowThickness;
        this._BloomColor     = src._BloomColor;
        this._BloomPower     = src._BloomPower;
        this._BloomThreshold = src._BloomThreshold;
        this._BloomSize      = src._BloomSize;
        this._BloomThickness = src._BloomThickness;
        this._SpecularColor  = src._SpecularColor;
        this._SpecularPower  = src._SpecularPower;
        this._SpecularGloss  = src._SpecularGloss;
        this._FresnelColor   = src._FresnelColor;
        this._FresnelPower   = src._FresnelPower;
        this._FresnelGain    = src._FresnelGain;
    }

    /// <summary>
    /// Each property is read only when the material's shader has it, so a missing one leaves the
    /// current field value untouched; the three specular fields are not read here and keep whatever
    /// they held.
    /// </summary>
    public void Init(Material srcGlowMaterial, bool setMainTex = false )
    {
        if(setMainTex)
        {
            // With setMainTex true but no _MainTex property, the texture becomes null, dropping
            // any texture set earlier.
            Texture srcTex   = (srcGlowMaterial.HasProperty("_MainTex")) ? srcGlowMaterial.GetTexture("_MainTex")  : null;
            this._MainTex    = srcTex;
        }

        if(srcGlowMaterial.HasProperty("_GlowColor"))     this._GlowColor      = srcGlowMaterial.GetColor("_GlowColor");
        if(srcGlowMaterial.HasProperty("_GlowPower"))     this._GlowPower      = srcGlowMaterial.GetFloat("_GlowPower");
        if(srcGlowMaterial.HasProperty("_GlowSize"))      this._GlowSize       = srcGlowMaterial.GetFloat("_GlowSize");
        if(srcGlowMaterial.HasProperty("_GlowThickness")) this._GlowThickness  = srcGlowMaterial.GetFloat("_GlowThickness");
        if(srcGlowMaterial.HasProperty("_BloomColor"))    this._BloomColor     = srcGlowMaterial.GetColor("_BloomColor");
        if(srcGlowMaterial.HasProperty("_BloomPower"))    this._BloomPower     = srcGlowMaterial.GetFloat("_BloomPower");
        if(srcGlowMaterial.HasProperty("_BloomThreshold"))this._BloomThreshold = srcGlowMaterial.GetFloat("_BloomThreshold");
        if(srcGlowMaterial.HasProperty("_BloomSize"))     this._BloomSize      = srcGlowMaterial.GetFloat("_BloomSize");
        if(srcGlowMaterial.HasProperty("_BloomThickness"))this._BloomThickness = srcGlowMaterial.GetFloat("_BloomThickness");
        if(srcGlowMaterial.HasProperty("_FresnelColor"))  this._FresnelColor   = srcGlowMaterial.GetColor("_FresnelColor");
        if(srcGlowMaterial.HasProperty("_FresnelPower"))  this._FresnelPower   = srcGlowMaterial.GetFloat("_FresnelPower");
        if(srcGlowMaterial.HasProperty("_FresnelGain"))   this._FresnelGain    = srcGlowMaterial.GetFloat("_FresnelGain");
    }
}
