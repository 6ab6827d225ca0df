/*
 * Swaps the materials of this object's renderers, or of its children's when it has none, between
 * copies of the originals and fade copies driven by one of three fade shaders, and animates
 * _FadeWeight between 0 and 1. Start copies the materials, sets the starting weight from the fade
 * direction and picks the shader set. Each LateUpdate re-picks the shaders if fadeType changed,
 * steps the weight and writes colors and weight to the active materials. OnDisable puts the
 * original copies back, and the component also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FadeEffect : MonoBehaviour {

	/// <summary>
	/// Off is -1 and the others 0 to 2, matching the fadeShaders indices used by the cast in
	/// SetFadeShaders.
	/// </summary>
	public enum FadeType {
		Off = -1,
		Alpha,
		AlphaAdd,
		AlphaGhost
	};

	public FadeType fadeType;
	/// <summary>
	/// Compared with fadeType each LateUpdate to detect a change.
	/// </summary>
	private FadeType prevFadeType;

	private	Shader[] fadeShaders;
	private Shader activeFadeShader;

	/// <summary>
	/// Indexed [renderer][material] in the order the renderers are found.
	/// </summary>
	private Material[][] originalMaterials;
	private Material[][] fadeMaterials;
	/// <summary>
	/// Refers to either originalMaterials or fadeMaterials itself, which SetMaterials tests by
	/// reference.
	/// </summary>
	private Material[][] activeMaterials;
	
	[Range (0f, 1f)]
	public float	_FadeWeight;

	public Color	_Color		= Color.white;
	public Color	_FadeColor	= new Color (1f, 1f, 1f, 0f);
	
	/// <summary>
	/// Passed to the shader as _GhostWeight only when the ghost shader is active.
	/// </summary>
	[Range (0f, 1f)]
	private float	_GhostWeight = 4.0f;

	public float	_FadeSpeed = 1.0f;

	public	bool	loop;
	public	bool	pingPong;

	/// <summary>
	/// Direction of the fade; pingPong flips it at each end.
	/// </summary>
	[SerializeField]
	private bool	fadeIn = true;

	private void CopyMaterials () {
		Renderer[] renderers = GetComponents<Renderer>();
		// Falls back to children only when the object itself has no renderer.
		if ( renderers.Length <= 0 )
			renderers = GetComponentsInChildren<Renderer>();

		int rendererCount = renderers.Length;

		originalMaterials = new Material[rendererCount][];
		fadeMaterials = new Material[rendererCount][];

		int i = 0;
		int j = 0;	

		foreach (Renderer r in renderers) {
	    	Material[] m = r.sharedMaterials;
			int materialCount = m.Length;

        	originalMaterials[i] = new Material[materialCount];
        	fadeMaterials[i] = new Material[materialCount];

			foreach (Material _m in m) {
				string shaderName = _m.shader.name;

				// New instances with copied properties, so later edits leave the shared assets
				// unchanged.
				Material oM = new Material (Shader.Find(shaderName));
				Material fM = new Material (Shader.Find(shaderName));

				oM.CopyPropertiesFromMaterial(_m);
				fM.CopyPropertiesFromMaterial(_m);

				originalMaterials[i][j] = oM;
				fadeMaterials[i][j] = fM;

				j++;
			}

        	i++;
			j = 0;
		}
	}

	private void SetMaterials () {
		Color _color = _Color;
		Color _fadeColor = _FadeColor;
		float weight = _FadeWeight;
		float ghostWeight = _GhostWeight;

		Renderer[] renderers = GetComponents<Renderer>();
		if ( renderers.Length <= 0 )
			renderers = GetComponentsInChildren<Renderer>();

		int i = 0;
		int j = 0;

		string ghostShaderName = "Sellevik/Fade/FadeAlphaGhost";

		foreach ( Renderer r in renderers ) {
	    	// Relies on the renderer order and count matching those seen in CopyMaterials.
	    	Material[] m = activeMaterials[i];

			// Array Equals is reference equality, so fade properties are set only when the fade
			// copies are active.
			if ( activeMaterials.Equals(fadeMaterials) ) {

		    	foreach ( Material _m in m ) {
					_m.shader = activeFadeShader;

					_m.SetColor("_Color", _color);
					_m.SetColor("_FadeColor", _fadeColor);
					_m.SetFloat("_FadeWeight", weight);

					if ( _m.shader.name.Equals(ghostShaderName) )
						_m.SetFloat("_GhostWeight", ghostWeight);

					j++;
				}

			}

			// With Off, this restores the untouched copies of the originals.
			r.sharedMaterials = activeMaterials[i];

        	i++;
			j = 0;
		}
	}

	private void SetFadeShaders () {
		// Shaders are looked up by name once and cached.
		if ( fadeShaders == null ) {
			string N_Alpha = "Sellevik/Fade/FadeAlpha";
			string N_AlphaAdd = "Sellevik/Fade/FadeAlphaAdd";
			string N_AlphaGhost = "Sellevik/Fade/FadeAlphaGhost";

			fadeShaders = new Shader[3];
			fadeShaders[0] = Shader.Find( N_Alpha );
			fadeShaders[1] = Shader.Find( N_AlphaAdd );
			fadeShaders[2] = Shader.Find( N_AlphaGhost );
		}

		if ( fadeType >= 0 ) { 
			activeFadeShader = fadeShaders[(int)fadeType];
			prevFadeType = fadeType;
			activeMaterials = fadeMaterials;

		}

		if ( fadeType == FadeType.Off ) {
			activeMaterials = originalMaterials;
			prevFadeType = fadeType;
		}
	}

	private void Reset () {
		// Fading in runs from weight 1 down to 0, fading out from 0 up to 1.
		_FadeWeight = ( fadeIn ) ? 1.0f : 0.0f;
	}

	private void FadeOut ( float timeLerp ) {
		// Aiming past 1 lets the weight reach the end: 0.9 with timeLerp 0.5 gives 1.2, clamped to
		// 1.
		_FadeWeight = Mathf.Lerp( _FadeWeight, 1.5f, timeLerp );

		_FadeWeight = Mathf.Clamp( _FadeWeight, 0f, 1f);

		if ( _FadeWeight >= 1f ) {
			_FadeWeight = 1.0f;

			// pingPong reverses direction; otherwise loop restarts from Reset's value.
			if ( pingPong ) {
				fadeIn = true;
			} else if ( loop ) {
				Reset();
			}
		}
	}

	private void FadeIn ( float timeLerp ) {
		// Aiming below 0 lets it finish: 0.1 with timeLerp 0.5 gives -0.2, clamped to 0.
		_FadeWeight = Mathf.Lerp( _FadeWeight, -0.5f, timeLerp );

		_FadeWeight = Mathf.Clamp( _FadeWeight, 0f, 1f );

		if ( _FadeWeight <= 0f ) {
			_FadeWeight = 0.0f;

			if ( pingPong ) {
				fadeIn = false;
			} else if ( loop ) {
				Reset();
			}
		}
	}

	void OnEnable () {
		// OnEnable runs before Start, so on the first enable both arrays are still null until
		// Start fills them.
		activeMaterials = ( fadeType == FadeType.Off ) ? originalMaterials : fadeMaterials;
	}

	void OnDisable () {
		// Put the original copies back before the component stops updating.
		activeMaterials = originalMaterials;
		SetMaterials();
	}

	void Start () {
		CopyMaterials ();

		Reset ();

		SetFadeShaders();
	}
	
	void Update () {
	}

	void LateUpdate () {

		if ( prevFadeType != fadeType )
			SetFadeShaders();

		float timeLerp = Time.deltaTime;

		// Mathf.Lerp clamps this factor to 0..1, so high speeds jump straight to the target.
		timeLerp *= _FadeSpeed;

		if ( !fadeIn )
			FadeOut ( timeLerp );
		
		else
			FadeIn ( timeLerp );

		// Pushes the current weight and colors every frame.
		SetMaterials ();
	}

}
