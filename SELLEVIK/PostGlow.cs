/*
 * Adds a glow-bloom effect to the camera it sits on. Scene objects are sorted into six render
 * lists: background, enemy, and four player groups. Each list records DrawRenderer calls for its
 * visible items into a command buffer, and each frame those buffers draw into a reduced-size color
 * target that is blurred and composited over the camera image. Init, run from OnEnable, checks
 * device and shader support, switches the camera to glow settings, creates or reuses a hidden
 * child depth camera that carries the blur, glow, composite and depth-pass sub materials, and
 * finally resets the render lists. Objects enter the lists through name-keyword searches (Add*,
 * AutoAdd*) or through per-user model lists from a character builder, and leave through Remove*,
 * Clear* or ClearPlayer. OnPreRender polls inspector fields against stored previous values, and
 * OnRenderImage falls back to a plain copy when support, materials or visible content are missing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using System.Diagnostics;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

using System.Linq.Expressions;
using System;
using System.Linq;

using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Graphic;


[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class PostGlow : MonoBehaviour
{
	/// <summary>
	/// Raised from Update and OnPreRender while no glow pass is marked in progress, and from
	/// OnPostRender every frame, so a subscriber can be called more than once per frame.
	/// </summary>
	public event Action<PostGlow> Callback_OnRenderFinished;


	/// <summary>
	/// Lowest Android SDK_INT that CheckShaderSupportAndroid accepts; a lower value makes
	/// IsShaderSupported return false.
	/// </summary>
	private static readonly int kShaderSupportAndroidOSAPILevel = 17;
	private static readonly string kShaderPath = "Shader/Support/";
	/// <summary>
	/// LoadShaders joins kShaderPath with each entry to form a Resources path, for example
	/// Shader/Support/GlowBlur.
	/// </summary>
	private static readonly string[] kShaderList = new string[] { "DepthPass", "GlowBloom", "GlowBlur", "GlowComposite" };


	/// <summary>
	/// Holds the four camera fields that ApplyGlowCameraSetting overwrites; SaveCameraSetting fills
	/// it and RestoreCameraSetting writes it back on disable or destroy.
	/// </summary>
	private struct CameraSetting
	{
		public DepthTextureMode _depthTextureMode;
		public CameraClearFlags _cameraClearFlags;
		public OpaqueSortMode _opaqueSortMode;
		public TransparencySortMode _transparencySortMode;
	}
	private CameraSetting camera_setting_memory_ = new CameraSetting();

	/// <summary>
	/// Values are handed to Graphics.Blit in BlurTarget as the pass index: 0 for the first copy,
	/// then 1 and 2 alternate in each iteration.
	/// </summary>
	private enum BlurPass
	{
		Downsample = 0,
		BlurVertical = 1,
		BlurHorizontal = 2,
	}

	private enum BlurType
	{
		SgxGauss = 1,
	}

	/// <summary>
	/// Inspector switch that OnPreRender compares with _prevIsBlink; ToggleBlink runs only on the
	/// frame the two differ.
	/// </summary>
	[SerializeField]
	public bool _isBlink = false;
	private bool _prevIsBlink = false;

	/// <summary>
	/// Filled in Init through Shader.Find, and only while still null, so a shader found by an
	/// earlier Init is kept.
	/// </summary>
	private Shader _submatBlurShader = null;
	private Shader _submatGlowShader = null;
	private Shader _submatCompositeShader = null;
	private Shader _submatDepthPassShader = null;

	/// <summary>
	/// Sub material components on the depth camera object; Init reuses existing ones by
	/// MaterialName and adds the missing ones, and _isMaterialsReady needs all four with a
	/// Material.
	/// </summary>
	private SubMaterial _submatBlur = null;
	private GlowMaterial _submatGlow = null;
	private SubMaterial _submatComposite = null;
	private SubMaterial _submatDepthPass = null;

	/// <summary>
	/// MaterialName keys that Init matches against existing SubMaterial components; if a key
	/// changes, the old component is no longer found and a new one is added next to it.
	/// </summary>
	private readonly string _submatBlurName = "Blur";
	private string _submatBlurShaderName = "Sellevik/Post/Blur";
	private readonly string _submatGlowName = "Glow";
	private string _submatGlowShaderName = "Sellevik/Post/GlowBloom";
	private readonly string _submatCompositeName = "Composite";
	private string _submatCompositeShaderName = "Sellevik/Post/GlowComposite";
	private readonly string _submatDepthPassName = "Depth Pass";
	private string _submatDepthPassShaderName = "Sellevik/Post/DepthPass";
	/// <summary>
	/// Child name that Init looks for under the glow camera before it creates a new depth camera
	/// object.
	/// </summary>
	private string _depthCameraName = "Depth Camera";
	protected int _depthBitValue = 24;

	public GameObject _goSceneRootPlayer = null;

	/// <summary>
	/// Set in Init to this object's Camera; the depth camera copies its culling mask, clip planes,
	/// rect and field of view.
	/// </summary>
	private Camera _glowCamera = null;
	/// <summary>
	/// Child object with a disabled camera that is only driven through RenderWithShader, and the
	/// home of the four sub material components; OnDestroy destroys it.
	/// </summary>
	private GameObject _depthCamGO = null;

	/// <summary>
	/// Both are set by Init; a false device flag makes OnPreRender return at once and OnRenderImage
	/// copy the source unchanged.
	/// </summary>
	private bool _isShaderSupported = true;
	private bool _isDeviceSupported = true;

	private bool _isShaderLoaded = false;
	/// <summary>
	/// True only when all four sub materials exist and each has a Material; while false,
	/// OnRenderImage copies the source unchanged.
	/// </summary>
	private bool _isMaterialsReady = false;

	/// <summary>
	/// Passed into AutoApplyGlowMaterial by the scene-wide shield, weapon and armor searches, where
	/// it replaces the glow color with a random one.
	/// </summary>
	private bool _enableAutoAura = false;    // flag to enable aura auto add
	/// <summary>
	/// _reloadRenderBuffers makes the next OnPreRender rebuild all six command buffers once;
	/// _resetGlowMaterials applies to that rebuild only and is cleared after it.
	/// </summary>
	private bool _resetGlowMaterials = false;
	private bool _reloadRenderBuffers = false;
	/// <summary>
	/// When set, the next OnPreRender runs AutoAddGameScene once, clears this flag and schedules a
	/// buffer reload.
	/// </summary>
	public bool _autoAddGameScene = false;
	/// <summary>
	/// Passed to every add path; when false, objects without a GlowMaterial are left out rather
	/// than given one.
	/// </summary>
	public bool _applyDefaultGlowMaterial = false;

	/// <summary>
	/// A change is detected in OnPreRender against _prev_enableCullVisibility, pushed to every
	/// list's _enableCullVisibility, and followed by a buffer reload.
	/// </summary>
	private bool _enableCullVisibility = true;
	private bool _prev_enableCullVisibility = true;

	// Render switches per subject group
	public bool _renderBackground = true;
	/// <summary>
	/// Read in RenderModelsAndBlur; a list whose switch is off keeps its items but is not drawn
	/// that frame.
	/// </summary>
	public bool _renderEnemy = true;
	public bool _renderPlayer = true;
	/// <summary>
	/// Lets OnPreRender see a change to _renderPlayer and copy it once to the four sub-switches, so
	/// edits to a single sub-switch afterwards are not overwritten every frame.
	/// </summary>
	private bool _prevRenderPlayer = true;
	public bool _renderPlayerBody = true;
	public bool _renderPlayerArmor = true;
	public bool _renderPlayerLH = true;
	public bool _renderPlayerRH = true;


	// List of game objects to be glowed ( Reference ) >>>
	[SerializeField] private RenderList _renderListBG = null;
	/// <summary>
	/// Serialized with the component; Init creates any that are null and, once the materials are
	/// ready, RenderList.Init empties them, so registrations do not survive re-enabling.
	/// </summary>
	[SerializeField] private RenderList _renderListEnemy = null;

	// Player will be split into 4 groups to give us more granular control	
	// The default priority by which parts get rendered:  Hair > Ears > Body > hands,feet > Costume > Gloves, Boots > Head > Weapon , Shield        
	[SerializeField] private RenderList _renderListPlayerBody = null;    // hair roots, ears body
	[SerializeField] private RenderList _renderListPlayerArmor = null;   //  cap, body, hands, gaunt, boots, foot
	[SerializeField] private RenderList _renderListPlayerLH = null;
	[SerializeField] private RenderList _renderListPlayerRH = null;
	// Reference <<<
	//---------

	// Target render buffer format
	private RenderTextureFormat _colorRTFormat = RenderTextureFormat.ARGB32;

	// Render texture as blur source
	// This holds the target render texture as blur source
	// before glow, so to be added to the final composite.
	private RenderTexture _blurRT = null;
	/// <summary>
	/// Temporary textures held for one frame: color and depth from RenderBloomAndGlow, the blur
	/// result from BlurTarget, all returned by ReleaseRT.
	/// </summary>
	private RenderTexture _colorRT = null;

	// Render texture for model self complement if no depth buffer
	// is supported.
	private RenderTexture _depthRT = null;
	/// <summary>
	/// Init chooses Depth when the device supports it, else ARGB32, else Default together with
	/// marking the device unsupported.
	/// </summary>
	private RenderTextureFormat _depthRTFormat = RenderTextureFormat.Depth;


	// Flag is performing glow image render 
	private bool _isRenderingGlow = false;

	/// <summary>
	/// Set true in OnRenderImage before drawing, and false in OnPostRender and OnDisable.
	/// </summary>
	public bool IsRenderingGlow
	{
		get
		{
			return _isRenderingGlow;
		}
	}

	public Camera GlowCamera
	{
		get
		{
			return _glowCamera;
		}
	}

	public bool EnableAutoAura
	{
		get
		{
			return _enableAutoAura;
		}
		set
		{
			_enableAutoAura = value;
		}
	}


	/// <summary>
	/// Blur settings for each blur quality level
	/// </summary>
	[SerializeField]
	public Blur.BlurPresetType _blurPreset = Blur.BlurPresetType.High;
	/// <summary>
	/// OnPreRender reapplies the preset through BlurQualityLevel whenever _blurPreset differs from
	/// this value.
	/// </summary>
	private Blur.BlurPresetType _prevBlurPreset = Blur.BlurPresetType.High;


	/// <summary>
	/// Blur preset to apply
	/// </summary>
	public Blur.BlurPresetType BlurQualityLevel
	{
		set
		{
			// Stores the preset and hands it to _blurParams.SetPreset; Init and OnPreRender both
			// go through this setter, so inspector blur values are replaced by the preset at those
			// points.
			_blurPreset = value;
			_blurParams.SetPreset(_blurPreset);
		}
	}


	/// <summary>
	/// Glow blur radius from preset
	/// </summary>
	public Blur.BlurParams GlowBlurParams
	{
		get
		{
			return _blurParams;
		}
		set
		{
			_blurParams = value;
		}
	}

	/// <summary>
	/// Glow blur radius from preset
	/// </summary>
	[SerializeField]
	public Blur.BlurParams _blurParams = new Blur.BlurParams(0, 0, 0, 0);


	public float BlurDownsample
	{
		get
		{
			return _blurParams.BlurDownSample;
		}
		set
		{
			// The int cast truncates toward zero, so 2.7 becomes 2.
			_blurParams.BlurDownSample = (int)value;
		}
	}

	public float BlurSize
	{
		get
		{
			return _blurParams.BlurSize;
		}
		set
		{
			_blurParams.BlurSize = value;
		}
	}

	public float BlurIterations
	{
		get
		{
			return _blurParams.BlurIterations;
		}
		set
		{
			// Truncated like BlurDownsample; with 0 iterations BlurTarget returns only its first
			// downsample copy.
			_blurParams.BlurIterations = (int)value;
		}
	}

	public float BlurRTScale
	{
		get
		{
			return _blurParams.RTScale;
		}
		set
		{
			// RTScale divides the source size in RenderBloomAndGlow, so it must be at least 1; 0
			// makes that integer division throw.
			_blurParams.RTScale = (int)value;
		}
	}

	public PostGlow.RenderList RenderListBG
	{
		get
		{
			return _renderListBG;
		}
	}

	public PostGlow.RenderList RenderListEnemy
	{
		get
		{
			return _renderListEnemy;
		}
	}

	public PostGlow.RenderList RenderListPlayerBody
	{
		get
		{
			return _renderListPlayerBody;
		}
	}

	public PostGlow.RenderList RenderListPlayerArmor
	{
		get
		{
			return _renderListPlayerArmor;
		}
	}

	public PostGlow.RenderList RenderListPlayerLH
	{
		get
		{
			return _renderListPlayerLH;
		}
	}

	public PostGlow.RenderList RenderListPlayerRH
	{
		get
		{
			return _renderListPlayerRH;
		}
	}




	/// <summary>
	/// Returns the PostGlow already on dest, or adds one, so repeated calls never add a second
	/// component.
	/// </summary>
	public static PostGlow AddComponent(UnityEngine.GameObject dest)
	{
		PostGlow postGlow = dest.GetComponent<PostGlow>();

		if (postGlow == null)
		{
			postGlow = dest.AddComponent<PostGlow>();
		}

		return postGlow;
	}

	public bool IsRenderBackground
	{
		get
		{
			return _renderBackground;
		}
		set
		{
			_renderBackground = value;
		}
	}


	public bool IsRenderEnemy
	{
		get
		{
			return _renderEnemy;
		}
		set
		{
			_renderEnemy = value;
		}
	}
	public bool IsRenderPlayer
	{
		get
		{
			return _renderPlayer;
		}
		set
		{
			// Sets the four sub-switches and _prevRenderPlayer together, so OnPreRender sees no
			// change and does not copy the value again.
			_renderPlayer = value;

			_renderPlayerBody = value;
			_renderPlayerArmor = value;
			_renderPlayerLH = value;
			_renderPlayerRH = value;
			_prevRenderPlayer = value;
		}
	}

	public bool IsRenderPlayerBody
	{
		get
		{
			return _renderPlayerBody;
		}
		set
		{
			_renderPlayerBody = value;
		}
	}

	public bool IsRenderPlayerArmor
	{
		get
		{
			return _renderPlayerArmor;
		}
		set
		{
			_renderPlayerArmor = value;
		}
	}
	public bool IsRenderPlayerLH
	{
		get
		{
			return _renderPlayerLH;
		}
		set
		{
			_renderPlayerLH = value;
		}
	}

	public bool IsRenderPlayerRH
	{
		get
		{
			return _renderPlayerRH;
		}
		set
		{
			_renderPlayerRH = value;
		}
	}


	/// <summary>
	/// Scans CpModel components under goRoot when given, or in the whole scene otherwise, and keeps
	/// those whose name contains namePartial and that are active in the hierarchy.
	/// </summary>
	public List<GameObject> FindSceneChopinModelByKeyword(string namePartial, GameObject goRoot = null, bool includeInactive = false)
	{
		List<GameObject> foundObjList = new List<GameObject>();

		CpModel[] objs = null;

		if (goRoot != null)
		{
			objs = goRoot.GetComponentsInChildren<CpModel>(includeInactive);
		}
		else
		{
			// FindObjectsOfType returns only active objects; includeInactive is not used on this
			// path.
			objs = GameObject.FindObjectsOfType<CpModel>();
		}



		foreach (var obj in objs)
		{
			GameObject goMatch = obj.gameObject;
			if (goMatch.name.Contains(namePartial) && goMatch.activeInHierarchy == true)
			{

				// An object named exactly Field also contributes its child at path namePartial,
				// listed before the Field object itself; with namePartial Field this picks a child
				// named Field.
				if (goMatch.name == "Field")
				{
					Transform trFieldObject = goMatch.transform.Find(namePartial);
					GameObject goFieldObject = (trFieldObject != null) ? trFieldObject.gameObject : null;
					if (goFieldObject != null && goFieldObject.activeInHierarchy == true)
					{
						foundObjList.Add(goFieldObject);
					}
				}

				foundObjList.Add(goMatch);
			}
		}
		return foundObjList;

	}

	/// <summary>
	/// Same filter and Field rule as FindSceneChopinModelByKeyword, but over every active
	/// GameObject in the scene, so each keyword costs a full-scene scan.
	/// </summary>
	public List<GameObject> FindSceneObjectsByKeyword(string namePartial)
	{
		List<GameObject> foundObjList = new List<GameObject>();

		GameObject[] objs = GameObject.FindObjectsOfType<GameObject>();
		foreach (var obj in objs)
		{
			GameObject goMatch = obj.gameObject;
			if (goMatch.name.Contains(namePartial) && goMatch.activeInHierarchy == true)
			{

				if (goMatch.name == "Field")
				{
					Transform trFieldObject = goMatch.transform.Find(namePartial);
					GameObject goFieldObject = (trFieldObject != null) ? trFieldObject.gameObject : null;
					if (goFieldObject != null && goFieldObject.activeInHierarchy == true)
					{
						foundObjList.Add(goFieldObject);
					}
				}

				foundObjList.Add(goMatch);
			}
		}
		return foundObjList;

	}

	/// <summary>
	/// Runs one recursive search per keyword into a shared list; an object matching several
	/// keywords appears once, at the place it was first found.
	/// </summary>
	public List<GameObject> FindChildrenByKeyword(Transform aParent, params string[] keywordList)
	{
		int numKeywordsFilter = keywordList.Length;
		List<GameObject> foundChildrenList = new List<GameObject>();

		// If transform name contains keyword, add object to the listing
		for (int i = 0; i < numKeywordsFilter; i++)
		{
			string sKeyword = keywordList[i];
			FindAllChildrenMatchingKeyword(aParent, sKeyword, ref foundChildrenList);
		}

		return foundChildrenList;
	}

	/// <summary>
	/// Depth-first walk that tests aParent before its children; the test is a case-sensitive
	/// ordinal substring match, which is why callers list both ground and Ground.
	/// </summary>
	public void FindAllChildrenMatchingKeyword(Transform aParent, string keyword, ref List<GameObject> foundChildrenList)
	{
		GameObject goChild = null;
		if (aParent.name.Contains(keyword))
		{
			goChild = aParent.transform.gameObject;
			if (goChild != null && foundChildrenList.Contains(goChild) == false)
			{
				foundChildrenList.Add(goChild);
			}
		}

		// Enumerating a Transform yields its direct children, inactive ones included.
		foreach (Transform child in aParent)
		{
			FindAllChildrenMatchingKeyword(child, keyword, ref foundChildrenList);
		}
	}



	/// <summary>
	/// Gives partGO a GlowMaterial from the glow bloom shader and a preset, then copies a texture
	/// and, for certain name tokens, the material's surface color; an object that already has a
	/// GlowMaterial is returned untouched, and a null partGO gives null.
	/// </summary>
	public GlowMaterial AutoApplyGlowMaterial(GameObject partGO, GlowMaterial.GlowPresetType defaultGlowPreset, bool enableAutoAura)
	{
		if (partGO == null)
		{
			return null;
		}
		GlowMaterial glowMat = partGO.GetComponent<GlowMaterial>();

		if (glowMat == null)
		{
			string pt_name = partGO.name;
			string glow_mat_name = "Glow Bloom " + pt_name;
			Shader glowShader = _submatGlowShader;
			// The shader comes from _submatGlowShader, which Init fills through Shader.Find.
			glowMat = GlowMaterial.AddComponent(partGO, glow_mat_name, glowShader);


			// Default
			glowMat._glowPreset = defaultGlowPreset;

			glowMat.UpdatePreset();
			// gp is edited below and written back through SetGlowParams and ApplyGlowParams at the
			// end.
			GlowParams gp = glowMat.GetGlowParams();

			// Get default attributes for setting this shader
			// Renderer handlers 
			Renderer renderer = partGO.GetComponent<Renderer>();

			// shader params for copy of render
			bool isMainTex = renderer.sharedMaterial.HasProperty("_MainTex");
			bool isDetailTex = renderer.sharedMaterial.HasProperty("_DetailTex");
			bool isSurfaceColor = renderer.sharedMaterial.HasProperty("_SurfaceColor");

			// partGO itself must carry a Renderer with a sharedMaterial; _MainTex wins when it is
			// set, else _DetailTex is tried, and a material with neither leaves the texture null.
			Texture texMatch = isMainTex ? renderer.sharedMaterial.GetTexture("_MainTex") : null;
			texMatch = texMatch == null && isDetailTex ? renderer.sharedMaterial.GetTexture("_DetailTex") : texMatch;

			if (enableAutoAura)
			{
				// Set default for this object
				Color[] colorRandomList = new Color[]
				{
					Color.red, Color.green, Color.blue, Color.yellow, Color.magenta, Color.white
				};

				// Integer Random.Range excludes its upper bound, so the index is 0 to 4 and picks
				// one of the first five colors.
				int randColorIndex = UnityEngine.Random.Range(0, 5);
				Color newColor = gp._GlowColor;
				newColor = colorRandomList[randColorIndex];
				newColor.a = 0.0f;
				gp._GlowColor = newColor;
				gp._GlowThickness = 3.0f;

			}

			// Set when partGO's name contains any token below; the loop breaks at the first hit,
			// so a later token cannot reset it to false.
			bool isArmorSurface = false;

			string[] comArmorList = new string[]
			{
			"_bhd_", "_ear_", "_fac_", "_hed_",
			"Pa_com_bdy_com", "Pa_com_hnd_com", "Pa_com_fot_com"
			};
			for (int i = 0, numInputs = comArmorList.Length; i < numInputs; i++)
			{
				string armorName = comArmorList[i];
				isArmorSurface = partGO.name.Contains(armorName);
				if (isArmorSurface)
				{
					break;
				}

			}


			// Only a token match on a material with _SurfaceColor takes glow, bloom and fresnel
			// colors from the material; e.g. surface (0.8, 0.6, 0.2) gives fresnel (0.4, 0.3, 0.1,
			// 0).
			if (isArmorSurface && isSurfaceColor)
			{
				// * Assumption !!!    All armor items set their material color
				// to their desired metal type ( gold, silver, bronze, etc )
				Color surfaceColor = isSurfaceColor ? renderer.sharedMaterial.GetColor("_SurfaceColor") : gp._BloomColor;

				gp._GlowColor = surfaceColor;
				gp._GlowColor.a = 0.0f;

				gp._BloomColor = surfaceColor;
				gp._BloomColor.a = 0.0f;

				gp._FresnelColor = new Color(surfaceColor.r * 0.5f, surfaceColor.g * 0.5f, surfaceColor.b * 0.5f, 0.0f);

			}

			// Assigned after both branches, so the texture found above (or null) is set in every
			// case.
			gp._MainTex = texMatch;

			bool isForced = true;
			// The edited parameters are stored with the forced flag set and then applied to the
			// new component.
			glowMat.SetGlowParams(gp, isForced);


			if (glowMat != null)
			{
				glowMat.ApplyGlowParams(gp);
			}


		}

		return glowMat;
	}

	/// <summary>
	/// For each source that has a CpModel or Pathfinder on itself or its parent, gathers its active
	/// child renderers, drops those whose name contains an exception string, optionally attaches a
	/// GlowMaterial, and returns the renderer objects that end up with one.
	/// </summary>
	public List<GameObject> AddSceneGlowObjects(GameObject[] sceneGOList, string[] objNameExceptionList, GlowMaterial.GlowPresetType defaultGlowPreset, bool applyDefaultGlowMaterial = false, bool enableAutoAura = false)
	{
		int numSceneObjs = (sceneGOList != null) ? sceneGOList.Length : 0;
		int numExceptListItems = (objNameExceptionList != null) ? objNameExceptionList.Length : 0;

		List<Renderer> foundRendererList = new List<Renderer>();
		List<GameObject> foundObjList = new List<GameObject>();


		for (int i = 0; i < numSceneObjs; i++)
		{
			GameObject goFieldOnly = sceneGOList[i];

			// CpModel is tried first, on the source and then its parent; Pathfinder is only looked
			// for when no CpModel is found.
			CpModel cpModel = goFieldOnly.GetComponent<CpModel>();
			if (cpModel == null && goFieldOnly.transform.parent != null)
			{
				GameObject goParent = goFieldOnly.transform.parent.gameObject;
				cpModel = goParent.GetComponent<CpModel>();
			}

			Pathfinder pathfinder = null;
			if (cpModel == null)
			{
				pathfinder = goFieldOnly.GetComponent<Pathfinder>();
				if (pathfinder == null && goFieldOnly.transform.parent != null)
				{
					GameObject goParent = goFieldOnly.transform.parent.gameObject;
					pathfinder = goParent.GetComponent<Pathfinder>();
				}
			}

			// A source that has no CpModel or Pathfinder on itself or its parent is skipped, and
			// the scan goes on with the next source.
			if (cpModel == null && pathfinder == null)
			{
				continue;
			}

			Renderer[] objs = (goFieldOnly != null) ? goFieldOnly.GetComponentsInChildren<Renderer>() : null;

			int numObjsFound = (objs != null) ? objs.Length : 0;
			if (numObjsFound > 0)
			{
				// foundRendererList keeps growing across sources, so with two sources the first
				// source's renderers are visited again on the second pass; RenderList.Add ignores
				// a GameObject it already holds, so the repeats add no items.
				foundRendererList.AddRange(objs);
			}

			int numGlowObjsFound = (foundRendererList != null) ? foundRendererList.Count : 0;
			for (int j = 0; j < numGlowObjsFound; j++)
			{
				Renderer renderer = foundRendererList[j];
				GameObject goRenderer = renderer.gameObject;

				bool isExceptionItem = false;
				for (int k = 0; k < numExceptListItems; k++)
				{
					string nameExwption = objNameExceptionList[k];

					if (goRenderer.name.Contains(nameExwption))
					{
						isExceptionItem = true;
						break;
					}
				}
				if (isExceptionItem)
				{
					continue;
				}

				if (renderer == null)
				{
					continue;
				}
				GlowMaterial glowMat = (renderer != null && goRenderer != null) ? goRenderer.GetComponent<GlowMaterial>() : null;
				// A missing GlowMaterial is created only when applyDefaultGlowMaterial is true;
				// otherwise the renderer is left out of the result.
				if (glowMat == null && applyDefaultGlowMaterial == true)
				{
					glowMat = AutoApplyGlowMaterial(goRenderer, defaultGlowPreset, enableAutoAura);
				}

				if (glowMat != null)
				{
					// Valid renderer with material for draw
					foundObjList.Add(goRenderer);
				}
			}
		}
		return foundObjList;
	}

	/// <summary>
	/// Scene-wide counterpart of AddSceneGlowObjects: each keyword is matched against all active
	/// object names, only CpModel holders and objects named Field are kept, and their renderers go
	/// through the same exception, GlowMaterial and result steps.
	/// </summary>
	public List<GameObject> GetSceneGlowObjects(string[] objNameList, string[] objNameExceptionList, GlowMaterial.GlowPresetType defaultGlowPreset, bool applyDefaultGlowMaterial = false, bool enableAutoAura = false)
	{
		int numInputs = (objNameList != null) ? objNameList.Length : 0;
		int numExceptListItems = (objNameExceptionList != null) ? objNameExceptionList.Length : 0;

		List<GameObject> primaryObjList = new List<GameObject>();

		for (int i = 0; i < numInputs; i++)
		{
			string sKeyword = objNameList[i];
			List<GameObject> sceneObjs = FindSceneObjectsByKeyword(sKeyword);
			primaryObjList.AddRange(sceneObjs);
		}

		List<Renderer> foundRendererList = new List<Renderer>();
		int numPrimaryObjects = (primaryObjList != null) ? primaryObjList.Count : 0;
		// Unlike AddSceneGlowObjects, inactive child renderers are collected here as well.
		bool includeInactive = true;
		for (int i = 0; i < numPrimaryObjects; i++)
		{
			GameObject goPrimaryItem = primaryObjList[i];

			CpModel cpModel = goPrimaryItem.GetComponent<CpModel>();
			if (cpModel == null && goPrimaryItem.name != "Field")
			{
				// Only process models and fields
				continue;
			}

			Renderer[] objs = (goPrimaryItem != null) ? goPrimaryItem.GetComponentsInChildren<Renderer>(includeInactive) : null;

			int numObjsFound = (objs != null) ? objs.Length : 0;
			if (numObjsFound > 0)
			{
				foundRendererList.AddRange(objs);
			}

		}

		List<GameObject> foundObjList = new List<GameObject>();

		int numGlowObjsFound = (foundRendererList != null) ? foundRendererList.Count : 0;

		for (int i = 0; i < numGlowObjsFound; i++)
		{
			Renderer renderer = foundRendererList[i];
			GameObject goRenderer = renderer.gameObject;

			bool isExceptionItem = false;
			for (int j = 0; j < numExceptListItems; j++)
			{
				string nameExwption = objNameExceptionList[j];

				if (goRenderer.name.Contains(nameExwption))
				{
					isExceptionItem = true;
					break;
				}
			}
			if (isExceptionItem)
			{
				continue;
			}

			if (renderer == null)
			{
				continue;
			}
			GlowMaterial glowMat = (renderer != null && goRenderer != null) ? goRenderer.GetComponent<GlowMaterial>() : null;
			if (glowMat == null && applyDefaultGlowMaterial)
			{
				glowMat = AutoApplyGlowMaterial(goRenderer, defaultGlowPreset, enableAutoAura);
			}

			if (glowMat != null)
			{
				foundObjList.Add(goRenderer);
			}
		}
		return foundObjList;
	}


	/// <summary>
	/// Registers field, background, enemies and players by whole-scene searches, since every call
	/// passes no root; OnPreRender runs it once when _autoAddGameScene is set.
	/// </summary>
	public void AutoAddGameScene()
	{
		AutoAddSceneField();
		AutoAddSceneBackground();
		AutoAddAllSceneEnemy();
		AutoAddAllScenePlayer();
	}


	/// <summary>
	/// Returns the first active CpModel whose name contains BG_, or null when there is none.
	/// </summary>
	public GameObject FindSceneBackground(GameObject goRoot = null, bool includeInactive = false)
	{
		GameObject goSceneBackground = null;

		List<GameObject> foundObjList = FindSceneChopinModelByKeyword("BG_", goRoot, includeInactive);
		if (foundObjList != null && foundObjList.Count > 0)
		{
			goSceneBackground = foundObjList[0];
		}
		return goSceneBackground;
	}

	/// <summary>
	/// With a root, the field is the object of the first Pathfinder under it; without one, it is
	/// the first active CpModel whose name contains Field.
	/// </summary>
	public GameObject FindSceneField(GameObject goSceneRootField = null, bool includeInactive = false)
	{
		GameObject goSceneField = null;
		if (goSceneRootField != null)
		{
			Pathfinder pathfinder = goSceneRootField.GetComponentInChildren<Pathfinder>(includeInactive);
			goSceneField = (pathfinder != null) ? pathfinder.gameObject : null;
		}
		else
		{
			List<GameObject> foundObjList = FindSceneChopinModelByKeyword("Field", goSceneRootField, includeInactive);
			if (foundObjList != null && foundObjList.Count > 0)
			{
				goSceneField = foundObjList[0];
			}
		}
		return goSceneField;
	}


	/// <summary>
	/// Returns the object of every CpPlayerCharacter under the root; a null root gives an empty
	/// list.
	/// </summary>
	public List<GameObject> FindAllScenePlayer(GameObject goSceneRootPlayer, bool includeInactive)
	{
		List<GameObject> foundObjList = new List<GameObject>();

		if (goSceneRootPlayer != null)
		{
			CpPlayerCharacter[] model_list = goSceneRootPlayer.GetComponentsInChildren<CpPlayerCharacter>(includeInactive);

			int numModels = (model_list != null) ? model_list.Length : 0;
			for (int i = 0; i < numModels; i++)
			{
				CpPlayerCharacter cpPlayerCharCpModel = model_list[i];
				GameObject goModel = cpPlayerCharCpModel.gameObject;

				foundObjList.Add(goModel);
			}
		}


		return foundObjList;
	}

	/// <summary>
	/// Collects CpEnemyCharacter objects under the root, then also CpModel objects whose name
	/// contains Moogle, Orc or Rabbit.
	/// </summary>
	public List<GameObject> FindAllSceneEnemy(GameObject goSceneRootEnemy, bool includeInactive)
	{
		List<GameObject> foundObjList = new List<GameObject>();

		if (goSceneRootEnemy != null)
		{
			CpEnemyCharacter[] enemy_list = goSceneRootEnemy.GetComponentsInChildren<CpEnemyCharacter>(includeInactive);
			int numEnemies = (enemy_list != null) ? enemy_list.Length : 0;
			for (int i = 0; i < numEnemies; i++)
			{
				CpEnemyCharacter cpEnemyCharCpModel = enemy_list[i];
				GameObject goEnemy = cpEnemyCharCpModel.gameObject;
				foundObjList.Add(goEnemy);
			}


			CpModel[] models = goSceneRootEnemy.GetComponentsInChildren<CpModel>(includeInactive);
			int numModels = (models != null) ? models.Length : 0;
			for (int i = 0; i < numModels; i++)
			{
				CpModel cpModel = models[i];
				GameObject goModel = cpModel.gameObject;
				if (goModel.name.Contains("Moogle") || goModel.name.Contains("Orc") || goModel.name.Contains("Rabbit"))
				{
					foundObjList.Add(goModel);
				}
			}



		}


		return foundObjList;
	}


	/// <summary>
	/// Finds the background model and registers its parts through AddBackground; nothing happens
	/// when none is found.
	/// </summary>
	public void AutoAddSceneBackground(GameObject goSceneRootBackground = null, bool includeInactive = false)
	{
		GameObject goBackground = FindSceneBackground(goSceneRootBackground, includeInactive);

		if (goBackground != null)
		{
			AddBackground(goBackground);
		}

	}

	/// <summary>
	/// The field is registered through AddBackground too, so its ground and propeller parts are
	/// searched as well as the structure and UV ones.
	/// </summary>
	public void AutoAddSceneField(GameObject goSceneRootField = null, bool includeInactive = false)
	{
		GameObject goField = FindSceneField(goSceneRootField, includeInactive);

		if (goField != null)
		{
			AddBackground(goField);
		}

	}

	/// <summary>
	/// With a root, each CpPlayerCharacter below it goes through AddPlayer; without one, parts are
	/// found by name keywords across the whole scene and split into the left hand, right hand,
	/// armor and body lists.
	/// </summary>
	public void AutoAddAllScenePlayer(GameObject goSceneRootPlayer = null, bool includeInactive = false)
	{
		if (goSceneRootPlayer != null)
		{
			List<GameObject> players = FindAllScenePlayer(goSceneRootPlayer, includeInactive);

			int numPlayers = (players != null) ? players.Count : 0;
			for (int i = 0; i < numPlayers; i++)
			{
				GameObject goPlayer = players[i];
				AddPlayer(goPlayer);
			}
		}
		else
		{
			string[] objLHNameList = new string[]
			{
			"shield"
			};
			string[] objNameExceptionList = new string[]
			{
			};
			GlowMaterial.GlowPresetType defaultGlowPreset = GlowMaterial.GlowPresetType.Shield;
			// Only the shield, weapon and armor searches pass _enableAutoAura; the head, ear and
			// body searches below leave it at its default false.
			List<GameObject> foundObjsLH = GetSceneGlowObjects(objLHNameList, objNameExceptionList, defaultGlowPreset, _applyDefaultGlowMaterial, _enableAutoAura);
			// The lists are created in Init, and RenderList.Add needs its own Init to have run, so
			// this path needs Init to have completed.
			_renderListPlayerLH.Add(foundObjsLH.ToArray());


			string[] objRHNameList = new string[]
			{
			"weapon"
			};

			defaultGlowPreset = GlowMaterial.GlowPresetType.Weapon;
			List<GameObject> foundObjsRH = GetSceneGlowObjects(objRHNameList, objNameExceptionList, defaultGlowPreset, _applyDefaultGlowMaterial, _enableAutoAura);
			_renderListPlayerRH.Add(foundObjsRH.ToArray());


			string[] objPlayerArmorNameList = new string[]
			{
			"_cap_", "_bdy_", "_gnt_", "_hnd_", "_bot_", "_fot_"
			};
			// Names containing Pa_com_ are kept out of the armor list; the Pa_com_ body parts are
			// picked up by the body search below.
			string[] objPlayerArmorNameExceptionList = new string[]
			{
			"Pa_com_"
			};

			defaultGlowPreset = GlowMaterial.GlowPresetType.Armor;
			List<GameObject> foundObjsArmor = GetSceneGlowObjects(objPlayerArmorNameList, objPlayerArmorNameExceptionList, defaultGlowPreset, _applyDefaultGlowMaterial, _enableAutoAura);
			_renderListPlayerArmor.Add(foundObjsArmor.ToArray());



			string[] objPlayerHeadNameList = new string[] { "_hed_" };
			string[] objPlayerEarNameList = new string[] { "_ear_" };


			string[] objPlayerBodyNameList = new string[]
			{
			"_bhd_", "_fac_",
			"Pa_com_bdy_com", "Pa_com_hnd_com", "Pa_com_fot_com"
			};

			// assume no exception items for above body parts
			string[] objPlayerBodyNameExceptionList = new string[] { }; // body exception list


			// The head keyword uses the PlayerHair preset, the ear keyword PlayerEar and the rest
			// PlayerBody; all three results go into the player body list.
			defaultGlowPreset = GlowMaterial.GlowPresetType.PlayerHair;
			GlowMaterial.GlowPresetType presetPlayerHead = GlowMaterial.GlowPresetType.PlayerEar;
			GlowMaterial.GlowPresetType presetPlayerBody = GlowMaterial.GlowPresetType.PlayerBody;

			List<GameObject> foundObjsHead = GetSceneGlowObjects(objPlayerHeadNameList, objPlayerBodyNameExceptionList, defaultGlowPreset, _applyDefaultGlowMaterial);
			List<GameObject> foundObjsEar = GetSceneGlowObjects(objPlayerEarNameList, objPlayerBodyNameExceptionList, presetPlayerHead, _applyDefaultGlowMaterial);
			List<GameObject> foundObjsBody = GetSceneGlowObjects(objPlayerBodyNameList, objPlayerBodyNameExceptionList, presetPlayerBody, _applyDefaultGlowMaterial);

			_renderListPlayerBody.Add(foundObjsHead.ToArray());
			_renderListPlayerBody.Add(foundObjsEar.ToArray());
			_renderListPlayerBody.Add(foundObjsBody.ToArray());
		}
	}

	/// <summary>
	/// With a root, each object from FindAllSceneEnemy goes through AddEnemy; without one, scene
	/// objects whose name contains EN_ or BS_ are added with the Enemy preset.
	/// </summary>
	public void AutoAddAllSceneEnemy(GameObject goSceneRootEnemy = null, bool includeInactive = false)
	{
		if (goSceneRootEnemy != null)
		{
			List<GameObject> enemies = FindAllSceneEnemy(goSceneRootEnemy, includeInactive);

			int numEnemies = (enemies != null) ? enemies.Count : 0;
			for (int i = 0; i < numEnemies; i++)
			{
				GameObject goEnemy = enemies[i];
				AddEnemy(goEnemy);
			}
		}
		else
		{
			string[] objNameList = new string[]
			{
			"EN_", "BS_"
			};
			string[] objNameExceptionList = new string[]
			{
			};
			GlowMaterial.GlowPresetType defaultGlowPreset = GlowMaterial.GlowPresetType.Enemy;
			List<GameObject> foundObjsEnemy = GetSceneGlowObjects(objNameList, objNameExceptionList, defaultGlowPreset, _applyDefaultGlowMaterial);
			_renderListEnemy.Add(foundObjsEnemy.ToArray());



		}

	}

	/// <summary>
	/// Finds descendants of charaGO whose name contains shield and registers their renderer objects
	/// in the left-hand list; a descendant without CpModel or Pathfinder on itself or its parent is
	/// skipped by AddSceneGlowObjects.
	/// </summary>
	public void AddShield(GameObject charaGO)
	{
		string[] objLHNameList = new string[]
		{
			"shield"
		};
		string[] objNameExceptionList = new string[]
		{
		};
		GlowMaterial.GlowPresetType defaultGlowPreset = GlowMaterial.GlowPresetType.Shield;
		List<GameObject> foundObjChilds = FindChildrenByKeyword(charaGO.transform, objLHNameList);
		if (foundObjChilds != null && foundObjChilds.Count > 0)
		{
			GameObject[] objSources = foundObjChilds.ToArray();

			List<GameObject> foundObjsLH = AddSceneGlowObjects(objSources, objNameExceptionList, defaultGlowPreset, _applyDefaultGlowMaterial);
			_renderListPlayerLH.Add(foundObjsLH.ToArray());
		}
	}

	/// <summary>
	/// Same as AddShield, with the weapon keyword, the Weapon preset and the right-hand list.
	/// </summary>
	public void AddWeapon(GameObject charaGO)
	{
		string[] objRHNameList = new string[]
		{
			"weapon"
		};
		string[] objNameExceptionList = new string[]
		{
		};
		GlowMaterial.GlowPresetType defaultGlowPreset = GlowMaterial.GlowPresetType.Weapon;
		List<GameObject> foundObjChilds = FindChildrenByKeyword(charaGO.transform, objRHNameList);
		if (foundObjChilds != null && foundObjChilds.Count > 0)
		{
			GameObject[] objSources = foundObjChilds.ToArray();

			List<GameObject> foundObjsRH = AddSceneGlowObjects(objSources, objNameExceptionList, defaultGlowPreset, _applyDefaultGlowMaterial);
			_renderListPlayerRH.Add(foundObjsRH.ToArray());
		}
	}

	/// <summary>
	/// Armor keyword matches go into the armor list, with renderers whose name contains Pa_com_
	/// dropped.
	/// </summary>
	public void AddArmor(GameObject charaGO)
	{
		string[] objPlayerArmorNameList = new string[]
		{
			"_cap_", "_bdy_", "_gnt_", "_hnd_", "_bot_", "_fot_"
		};
		string[] objNameExceptionList = new string[]
		{
			"Pa_com_"
		};
		GlowMaterial.GlowPresetType defaultGlowPreset = GlowMaterial.GlowPresetType.Armor;
		List<GameObject> foundObjChilds = FindChildrenByKeyword(charaGO.transform, objPlayerArmorNameList);
		if (foundObjChilds != null && foundObjChilds.Count > 0)
		{
			GameObject[] objSources = foundObjChilds.ToArray();

			List<GameObject> foundObjsArmor = AddSceneGlowObjects(objSources, objNameExceptionList, defaultGlowPreset, _applyDefaultGlowMaterial);
			_renderListPlayerArmor.Add(foundObjsArmor.ToArray());
		}
	}

	/// <summary>
	/// Three keyword searches with their own presets, all into the player body list; a search with
	/// no match adds nothing.
	/// </summary>
	public void AddBody(GameObject charaGO)
	{
		string[] objPlayerHeadNameList = new string[] { "_hed_" };
		string[] objPlayerEarNameList = new string[] { "_ear_" };

		string[] objPlayerBodyNameList = new string[]
		{
			"_bhd_",
			"_fac_",
			"Pa_com_bdy_com", "Pa_com_hnd_com", "Pa_com_fot_com"
		};

		// assume no exception items for above body parts
		string[] objPlayerBodyNameExceptionList = new string[] { }; // body exception list

		GlowMaterial.GlowPresetType defaultGlowPreset = GlowMaterial.GlowPresetType.PlayerHair;
		GlowMaterial.GlowPresetType presetPlayerHead = GlowMaterial.GlowPresetType.PlayerEar;
		GlowMaterial.GlowPresetType presetPlayerBody = GlowMaterial.GlowPresetType.PlayerBody;
		List<GameObject> foundObjChilds = FindChildrenByKeyword(charaGO.transform, objPlayerHeadNameList);
		if (foundObjChilds != null && foundObjChilds.Count > 0)
		{
			GameObject[] objSources = foundObjChilds.ToArray();

			List<GameObject> foundObjsHead = AddSceneGlowObjects(objSources, objPlayerBodyNameExceptionList, defaultGlowPreset, _applyDefaultGlowMaterial);
			_renderListPlayerBody.Add(foundObjsHead.ToArray());
		}

		foundObjChilds = FindChildrenByKeyword(charaGO.transform, objPlayerEarNameList);
		if (foundObjChilds != null && foundObjChilds.Count > 0)
		{
			GameObject[] objSources = foundObjChilds.ToArray();

			List<GameObject> foundObjsEar = AddSceneGlowObjects(objSources, objPlayerBodyNameExceptionList, presetPlayerHead, _applyDefaultGlowMaterial);
			_renderListPlayerBody.Add(foundObjsEar.ToArray());
		}

		foundObjChilds = FindChildrenByKeyword(charaGO.transform, objPlayerBodyNameList);
		if (foundObjChilds != null && foundObjChilds.Count > 0)
		{
			GameObject[] objSources = foundObjChilds.ToArray();

			List<GameObject> foundObjsBody = AddSceneGlowObjects(objSources, objPlayerBodyNameExceptionList, presetPlayerBody, _applyDefaultGlowMaterial);
			_renderListPlayerBody.Add(foundObjsBody.ToArray());
		}
	}

	/// <summary>
	/// Each step searches charaGO's children on its own; RemovePlayer undoes them in the same
	/// order.
	/// </summary>
	public void AddPlayer(GameObject charaGO)
	{
		AddBody(charaGO);
		AddArmor(charaGO);
		AddWeapon(charaGO);
		AddShield(charaGO);
	}

	/// <summary>
	/// The enemy object is the only source, so it or its parent must carry a CpModel or Pathfinder,
	/// and all its active child renderers are considered.
	/// </summary>
	public void AddEnemy(GameObject enemyGO)
	{
		string[] objNameExceptionList = new string[]
		{
		};
		GlowMaterial.GlowPresetType defaultGlowPreset = GlowMaterial.GlowPresetType.Enemy;

		GameObject[] objSources = new GameObject[]{ enemyGO };

		List<GameObject> foundObjsEnemy = AddSceneGlowObjects(objSources, objNameExceptionList, defaultGlowPreset, _applyDefaultGlowMaterial);
		_renderListEnemy.Add(foundObjsEnemy.ToArray());
	}


	/// <summary>
	/// Three keyword groups: structure names with the Background preset, UV names with
	/// Background_UV, and propeller names with Background; renderers whose name contains a sky,
	/// shadow, Eff_ or Cursor string are dropped.
	/// </summary>
	public void AddBackground(GameObject backgroundGO)
	{
		string[] objNameList = new string[]{"assets", "cliff", "ground", "Ground", "outfield"};
		// UV already matches UV1 and UV2 as a substring, so those entries find the same objects
		// again and FindChildrenByKeyword keeps one copy.
		string[] objNameListUV = new string[]{"UV", "UV1", "UV2"};
		string[] objNameListPropels  = new string[]{"propeller01", "propeller02", "propeller03", "propeller04"};

		string[] objNameExceptionList = new string[]{"sky", "Sky","shadow","Eff_", "Cursor"};

		GlowMaterial.GlowPresetType defaultGlowPreset = GlowMaterial.GlowPresetType.Background;
		GlowMaterial.GlowPresetType defaultGlowPresetUV = GlowMaterial.GlowPresetType.Background_UV;


		List<GameObject> foundBGObjs = FindChildrenByKeyword(backgroundGO.transform, objNameList);
		if(foundBGObjs != null && foundBGObjs.Count > 0)
		{
			GameObject[] objSources = foundBGObjs.ToArray();		
			List<GameObject> foundObjsBG = AddSceneGlowObjects(objSources, objNameExceptionList, defaultGlowPreset, _applyDefaultGlowMaterial);
			_renderListBG.Add(foundObjsBG.ToArray());
		}
		
		foundBGObjs = FindChildrenByKeyword(backgroundGO.transform, objNameListUV);
		if(foundBGObjs != null && foundBGObjs.Count > 0)
		{
			GameObject[] objSources = foundBGObjs.ToArray();		
			List<GameObject> foundObjsBG = AddSceneGlowObjects(objSources, objNameExceptionList, defaultGlowPresetUV, _applyDefaultGlowMaterial);
			_renderListBG.Add(foundObjsBG.ToArray());
		}
		
		foundBGObjs = FindChildrenByKeyword(backgroundGO.transform, objNameListPropels);
		if(foundBGObjs != null && foundBGObjs.Count > 0)
		{
			GameObject[] objSources = foundBGObjs.ToArray();		
			List<GameObject> foundObjsBG = AddSceneGlowObjects(objSources, objNameExceptionList, defaultGlowPreset, _applyDefaultGlowMaterial);
			_renderListBG.Add(foundObjsBG.ToArray());
		}


	}

	/// <summary>
	/// Like AddBackground without the ground and propeller keywords.
	/// </summary>
	public void AddField(GameObject fieldGO)
	{
		string[] objNameList = new string[]{"assets", "cliff","outfield"};
		string[] objNameListUV = new string[]{"UV", "UV1", "UV2"};

		string[] objNameExceptionList = new string[]{"sky", "Sky","shadow","Eff_", "Cursor"};

		GlowMaterial.GlowPresetType defaultGlowPreset = GlowMaterial.GlowPresetType.Background;
		GlowMaterial.GlowPresetType defaultGlowPresetUV = GlowMaterial.GlowPresetType.Background_UV;


		List<GameObject> foundBGObjs = FindChildrenByKeyword(fieldGO.transform, objNameList);
		if(foundBGObjs != null && foundBGObjs.Count > 0)
		{
			GameObject[] objSources = foundBGObjs.ToArray();		
			List<GameObject> foundObjsBG = AddSceneGlowObjects(objSources, objNameExceptionList, defaultGlowPreset, _applyDefaultGlowMaterial);
			_renderListBG.Add(foundObjsBG.ToArray());
		}
		
		foundBGObjs = FindChildrenByKeyword(fieldGO.transform, objNameListUV);
		if(foundBGObjs != null && foundBGObjs.Count > 0)
		{
			GameObject[] objSources = foundBGObjs.ToArray();		
			List<GameObject> foundObjsBG = AddSceneGlowObjects(objSources, objNameExceptionList, defaultGlowPresetUV, _applyDefaultGlowMaterial);
			_renderListBG.Add(foundObjsBG.ToArray());
		}

	}

	/// <summary>
	/// Looks up every keyword AddBackground uses and removes the matches from the background list.
	/// </summary>
	public void RemoveBackground(GameObject backgroundGO)
	{
		string[] objNameList = new string[]
		{
			"assets", "cliff", "ground", "Ground", "outfield",
			"UV",
			"UV1",
			"UV2",
			"propeller01", "propeller02", "propeller03", "propeller04"
		};

		string[] objNameExceptionList = new string[]
		{
			"sky", "Sky","shadow","Eff_", "Cursor"
		};


		List<GameObject> foundBGObjs = FindChildrenByKeyword(backgroundGO.transform, objNameList);
		int numFound = (foundBGObjs != null) ? foundBGObjs.Count : 0;

		if (numFound > 0)
		{
			foreach (string exceptionName in objNameExceptionList)
			{
				// Exceptions are dropped here only on an exact name match, while
				// AddSceneGlowObjects drops any name that contains the string.
				foundBGObjs.RemoveAll(go => go.name == exceptionName);
			}

			GameObject[] removeObjs = foundBGObjs.ToArray();
			// RenderList.Remove compares against RenderItem.GO, so only items registered for these
			// exact objects are removed.
			_renderListBG.Remove(removeObjs);
		}
	}


	/// <summary>
	/// Field counterpart of RemoveBackground, limited to the three structure keywords.
	/// </summary>
	public void RemoveField(GameObject fieldGO)
	{
		string[] objNameList = new string[]
		{
			"assets", "cliff",  "outfield",

		};

		string[] objNameExceptionList = new string[]
		{
			"sky", "Sky","shadow","Eff_", "Cursor"
		};


		List<GameObject> foundBGObjs = FindChildrenByKeyword(fieldGO.transform, objNameList);
		int numFound = (foundBGObjs != null) ? foundBGObjs.Count : 0;

		if (numFound > 0)
		{
			foreach (string exceptionName in objNameExceptionList)
			{
				foundBGObjs.RemoveAll(go => go.name == exceptionName);
			}

			GameObject[] removeObjs = foundBGObjs.ToArray();
			_renderListBG.Remove(removeObjs);
		}
	}


	public void RemoveEnemy(GameObject enemyGO)
	{
		if (enemyGO != null)
		{
			// The items registered for this object and for its renderer children are removed.
			List<GameObject> removeObjs = enemyGO.GetComponentsInChildren<Renderer>().Select(r => r.gameObject).ToList();
			removeObjs.Add(enemyGO);
			_renderListEnemy.Remove(removeObjs.ToArray());
		}
	}

	/// <summary>
	/// Removes left-hand items registered for shield-named descendants of playerGO; the exception
	/// list is empty, so nothing is filtered.
	/// </summary>
	public void RemoveShield(GameObject playerGO)
	{
		string[] removeLeftNameList = new string[]
		{
			"shield"
		};
		string[] removeLeftExceptionList = new string[]
		{
		};

		List<GameObject> foundObjLeftChilds = FindChildrenByKeyword(playerGO.transform, removeLeftNameList);
		int numLeftFound = (foundObjLeftChilds != null) ? foundObjLeftChilds.Count : 0;
		if (numLeftFound > 0)
		{
			foreach (string exceptionName in removeLeftExceptionList)
			{
				foundObjLeftChilds.RemoveAll(go => go.name == exceptionName);
			}
			GameObject[] removeObjsLH = foundObjLeftChilds.ToArray();
			_renderListPlayerLH.Remove(removeObjsLH);
		}

	}

	/// <summary>
	/// Right-hand counterpart of RemoveShield for weapon-named descendants.
	/// </summary>
	public void RemoveWeapon(GameObject playerGO)
	{
		string[] removeRightNameList = new string[]
		{
			"weapon"
		};
		string[] removeRightExceptionList = new string[]
		{
		};

		List<GameObject> foundObjRightChilds = FindChildrenByKeyword(playerGO.transform, removeRightNameList);
		int numRightFound = (foundObjRightChilds != null) ? foundObjRightChilds.Count : 0;
		if (numRightFound > 0)
		{
			foreach (string exceptionName in removeRightExceptionList)
			{
				foundObjRightChilds.RemoveAll(go => go.name == exceptionName);
			}
			GameObject[] removeObjsRH = foundObjRightChilds.ToArray();
			_renderListPlayerRH.Remove(removeObjsRH);
		}
	}

	/// <summary>
	/// Removes armor-keyword matches from the armor list, except objects named exactly Pa_com_.
	/// </summary>
	public void RemoveArmor(GameObject playerGO)
	{
		string[] removeArmorNameList = new string[]
		{
			"_cap_", "_bdy_", "_gnt_", "_hnd_", "_bot_", "_fot_"
		};
		string[] removeArmorExceptionList = new string[]
		{
			"Pa_com_"
		};

		List<GameObject> foundObjArmorChilds = FindChildrenByKeyword(playerGO.transform, removeArmorNameList);
		int numArmorFound = (foundObjArmorChilds != null) ? foundObjArmorChilds.Count : 0;
		if (numArmorFound > 0)
		{
			foreach (string exceptionName in removeArmorExceptionList)
			{
				foundObjArmorChilds.RemoveAll(go => go.name == exceptionName);
			}
			GameObject[] removeObjsArmor = foundObjArmorChilds.ToArray();
			_renderListPlayerArmor.Remove(removeObjsArmor);
		}
	}

	/// <summary>
	/// Uses all seven body, head and ear tokens that AddBody searches, and removes the matches from
	/// the player body list.
	/// </summary>
	public void RemoveBody(GameObject playerGO)
	{
		string[] removeBodyNameList = new string[]
		{
			"_bhd_", "_ear_", "_fac_", "_hed_",
			"Pa_com_bdy_com", "Pa_com_hnd_com", "Pa_com_fot_com"
		};
		string[] removeBodyExceptionList = new string[]
		{
		};

		List<GameObject> foundObjBodyChilds = FindChildrenByKeyword(playerGO.transform, removeBodyNameList);
		int numBodyFound = (foundObjBodyChilds != null) ? foundObjBodyChilds.Count : 0;
		if (numBodyFound > 0)
		{
			foreach (string exceptionName in removeBodyExceptionList)
			{
				foundObjBodyChilds.RemoveAll(go => go.name == exceptionName);
			}
			GameObject[] removeObjsBody = foundObjBodyChilds.ToArray();
			_renderListPlayerBody.Remove(removeObjsBody);
		}
	}

	/// <summary>
	/// Removes in the order AddPlayer adds.
	/// </summary>
	public void RemovePlayer(GameObject goPlayer)
	{
		RemoveBody(goPlayer);
		RemoveArmor(goPlayer);
		RemoveWeapon(goPlayer);
		RemoveShield(goPlayer);
	}



	/// <summary>
	/// Each Clear method checks for null first, because a list exists only after Init or
	/// deserialization.
	/// </summary>
	public void ClearAllBG()
	{
		if (_renderListBG != null)
		{
			_renderListBG.Clear();
		}
	}
	public void ClearAllPlayerArmor()
	{
		if (_renderListPlayerArmor != null)
		{
			_renderListPlayerArmor.Clear();
		}
	}
	public void ClearAllPlayerBody()
	{
		if (_renderListPlayerBody != null)
		{
			_renderListPlayerBody.Clear();
		}
	}
	public void ClearAllPlayerLH()
	{
		if (_renderListPlayerLH != null)
		{
			_renderListPlayerLH.Clear();
		}
	}

	public void ClearAllPlayerRH()
	{
		if (_renderListPlayerRH != null)
		{
			_renderListPlayerRH.Clear();
		}
	}

	public void ClearAllEnemy()
	{
		if (_renderListEnemy != null)
		{
			_renderListEnemy.Clear();
		}
	}

	/// <summary>
	/// Empties the four player lists and leaves background and enemy as they are.
	/// </summary>
	public void ClearAllPlayer()
	{
		if (_renderListPlayerArmor != null)
		{
			_renderListPlayerArmor.Clear();
		}
		if (_renderListPlayerBody != null)
		{
			_renderListPlayerBody.Clear();
		}
		if (_renderListPlayerLH != null)
		{
			_renderListPlayerLH.Clear();
		}
		if (_renderListPlayerRH != null)
		{
			_renderListPlayerRH.Clear();
		}
	}


	/// <summary>
	/// Empties all six lists and their command buffers; each list raises OnListContentsChanged.
	/// </summary>
	public void ClearAll()
	{
		if (_renderListBG != null)
		{
			_renderListBG.Clear();
		}

		if (_renderListPlayerArmor != null)
		{
			_renderListPlayerArmor.Clear();
		}
		if (_renderListPlayerBody != null)
		{
			_renderListPlayerBody.Clear();
		}
		if (_renderListPlayerLH != null)
		{
			_renderListPlayerLH.Clear();
		}
		if (_renderListPlayerRH != null)
		{
			_renderListPlayerRH.Clear();
		}
		if (_renderListEnemy != null)
		{
			_renderListEnemy.Clear();
		}



	}



	public enum ModelType
	{
		Field,
		Background,
		Enemy,
		Player,
		All,
	}



	/// <summary>
	/// Sets the blink flag on the GlowMaterials of visible items in every list; OnPreRender calls
	/// it when _isBlink changes.
	/// </summary>
	public void ToggleBlink(bool isBlink)
	{
		if (_renderListBG != null)
		{
			_renderListBG.SetBlink(isBlink);
		}
		if (_renderListPlayerArmor != null)
		{
			_renderListPlayerArmor.SetBlink(isBlink);
		}
		if (_renderListPlayerBody != null)
		{
			_renderListPlayerBody.SetBlink(isBlink);
		}
		if (_renderListPlayerLH != null)
		{
			_renderListPlayerLH.SetBlink(isBlink);
		}
		if (_renderListPlayerRH != null)
		{
			_renderListPlayerRH.SetBlink(isBlink);
		}
		if (_renderListEnemy != null)
		{
			_renderListEnemy.SetBlink(isBlink);
		}



	}



	/// <summary>
	/// Reads android.os.Build.VERSION.SDK_INT through JNI and accepts values at or above
	/// kShaderSupportAndroidOSAPILevel; only called when running on Android.
	/// </summary>
	private static bool CheckShaderSupportAndroid()
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("android.os.Build$VERSION"))
		{
			int dk_int = jc.GetStatic<int>("SDK_INT");
			if (dk_int >= kShaderSupportAndroidOSAPILevel)
			{
				return true;
			}
		}
		return false;
	}

	/// Add device specific internal control for selected device models where it will not Matter
	public static bool IsShaderSupported()
	{
		// Only Android is version-checked; every other platform reports true.
		bool supported = false;

		if (Application.platform == RuntimePlatform.Android)
		{
			supported = CheckShaderSupportAndroid();
		}
		else
			supported = true;

		return supported;
	}


	/// Device supported for Post Process Glow
	/// 
	/// Check specifically if min support for render target and render texture format
	public static bool IsDeviceSupported()
	{
		bool supported = false;

		// Needs at least one render target, ARGB32 textures, and Depth or ARGB32 for depth,
		// matching Init's depth fallback; e.g. a device with ARGB32 but no Depth format still
		// passes.
		int isDeviceSupportedMRT = SystemInfo.supportedRenderTargetCount;
		bool isDeviceSupportedARGB = SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB32);
		bool isDeviceSupportedDepth = SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth);
		bool isDeviceSupportARGB = isDeviceSupportedARGB;
		bool isDeviceSupportDepth = (isDeviceSupportedDepth || isDeviceSupportedARGB) ? true : false;
		supported = ((isDeviceSupportedMRT >= 1) &&
					(isDeviceSupportARGB == true && isDeviceSupportDepth == true));



		return supported;
	}


	/// <summary>
	/// Calls Resources.Load for each kShaderList entry under kShaderPath; Init itself obtains its
	/// shaders by name through Shader.Find.
	/// </summary>
	public static void LoadShaders()
	{
		foreach (var shaderName in kShaderList)
		{
			var key = kShaderPath + shaderName;

			Shader sharedShader = Resources.Load<Shader>(key);

			if (sharedShader != null)
			{
				continue;
			}

		}


	}


	public bool IsInit
	{
		get
		{
			return is_init_;
		}
	}

	/// <summary>
	/// Set at the very start of Init, so IsInit is true even when Init returns early on unsupported
	/// hardware.
	/// </summary>
	bool is_init_;

	/// <summary>
	/// Copies four camera fields into camera_setting_memory_; OnEnable calls it, and Init calls it
	/// again right before applying the glow settings.
	/// </summary>
	public void SaveCameraSetting()
	{
		Camera cam = GetComponent<Camera>();
		if (cam != null)
		{
			camera_setting_memory_._depthTextureMode = cam.depthTextureMode;
			camera_setting_memory_._cameraClearFlags = cam.clearFlags;
			camera_setting_memory_._opaqueSortMode = cam.opaqueSortMode;
			camera_setting_memory_._transparencySortMode = cam.transparencySortMode;
		}
	}

	/// <summary>
	/// Writes the saved fields back to the camera; settings never saved are the struct defaults.
	/// </summary>
	public void RestoreCameraSetting()
	{
		Camera cam = GetComponent<Camera>();
		if (cam != null)
		{
			cam.depthTextureMode = camera_setting_memory_._depthTextureMode;
			cam.clearFlags = camera_setting_memory_._cameraClearFlags;
			cam.opaqueSortMode = camera_setting_memory_._opaqueSortMode;
			cam.transparencySortMode = camera_setting_memory_._transparencySortMode;
		}
	}


	/// <summary>
	/// Glow settings: depth texture on, solid color clear, front-to-back opaque sorting and
	/// perspective transparency sorting.
	/// </summary>
	protected void ApplyGlowCameraSetting()
	{
		Camera cam = GetComponent<Camera>();
		if (cam != null)
		{
			cam.depthTextureMode = DepthTextureMode.Depth;
			cam.clearFlags = CameraClearFlags.SolidColor;
			cam.opaqueSortMode = OpaqueSortMode.FrontToBack;
			cam.transparencySortMode = TransparencySortMode.Perspective;
		}
	}




	/// <summary>
	/// Runs in a fixed order: support checks, shader loading, blur preset, camera settings and
	/// texture formats, depth camera, sub materials, then the render lists. Later steps depend on
	/// earlier ones; for example, the sub materials live on the depth camera object created just
	/// before them.
	/// </summary>
	public virtual void Init()
	{
		is_init_ = true;

		_isShaderSupported = PostGlow.IsShaderSupported();
		_isDeviceSupported = PostGlow.IsDeviceSupported();

		// Check device compatibility and shader support ( not device specific )
		if (_isShaderSupported == false || _isDeviceSupported == false)
		{
			// Returning here leaves _glowCamera, the depth camera, the sub materials and the
			// render lists unset.
			return;
		}

		// If shader can be loaded ( not device specific )
		if (_isShaderLoaded == false)
		{
			PostGlow.LoadShaders();
			_isShaderLoaded = true;
		}

		// Init according to default preset
		BlurQualityLevel = _blurPreset;


		// Set up glow camera render dependencies
		_glowCamera = GetComponent<Camera>();
		if (_glowCamera != null)
		{
			SaveCameraSetting();
			ApplyGlowCameraSetting();

			// Make color texture and depth texture
			bool isDeviceSupportedARGB = SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB32);
			bool isDeviceSupportedDepth = SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth);

			// Color target
			_colorRTFormat = (isDeviceSupportedARGB == true) ? RenderTextureFormat.ARGB32 : RenderTextureFormat.Default;

			// Prioritize depth format if supported
			if (isDeviceSupportedDepth == true)
			{
				// Depth format is preferred; ARGB32 is the fallback, and with neither the device
				// is marked unsupported.
				_depthRTFormat = RenderTextureFormat.Depth;
			}
			// ARGB32 as last option
			else if (isDeviceSupportedARGB == true)
			{
				_depthRTFormat = RenderTextureFormat.ARGB32;
			}

			// Format not supported
			else
			{
				_depthRTFormat = RenderTextureFormat.Default;
				_isDeviceSupported = false;
			}

		}

		// Set up depth camera and its render texture
		if (_depthCamGO == null && _glowCamera != null)
		{
			// Reuses a child named by _depthCameraName left from an earlier run, so re-enabling
			// does not stack new cameras.
			Transform cr = _glowCamera.transform.Find(_depthCameraName);
			_depthCamGO = (cr != null) ? cr.gameObject : null;
		}

		if (_depthCamGO == null)
		{
			_depthCamGO = new GameObject();
			_depthCamGO.AddComponent<Camera>();
			_depthCamGO.name = _depthCameraName;
			_depthCamGO.hideFlags = HideFlags.None;
			_depthCamGO.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
			_depthCamGO.transform.rotation = Quaternion.identity;
			_depthCamGO.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			_depthCamGO.transform.localRotation = Quaternion.identity;
			// Parenting first and then resetting the local values places the child exactly at the
			// glow camera's position and rotation.
			_depthCamGO.transform.parent = _glowCamera.transform;
			_depthCamGO.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			_depthCamGO.transform.localRotation = Quaternion.identity;
		}

		if (_depthCamGO != null)
		{
			// UI layer is excluded from the glow
			int layerNoGlow = LayerMask.NameToLayer("UI");

			Camera cameraSpirit = _depthCamGO.GetComponent<Camera>();
			// The camera is disabled and its object deactivated below, so Unity never renders it
			// by itself; RenderBloomAndGlow drives it through RenderWithShader.
			cameraSpirit.enabled = false;
			// CopyFrom takes every setting from the glow camera first, and the lines after it
			// override projection, mask and clearing.
			cameraSpirit.CopyFrom(_glowCamera);
			cameraSpirit.orthographic = false;
			cameraSpirit.orthographicSize = 5.0f;
			cameraSpirit.cullingMask = _glowCamera.cullingMask;
			// NameToLayer returns -1 when no UI layer exists; C# masks the shift count to five
			// bits, so 1 << -1 clears bit 31 instead.
			cameraSpirit.cullingMask &= ~(1 << layerNoGlow);                								// except UI for no glow
			cameraSpirit.clearFlags = CameraClearFlags.Depth;      										// clear depth only
			cameraSpirit.nearClipPlane = _glowCamera.nearClipPlane;     								// duplicate from main camera
			cameraSpirit.farClipPlane = _glowCamera.farClipPlane;       								// duplicate from main camera
			cameraSpirit.rect = _glowCamera.rect;       												// duplicate from main camera
			cameraSpirit.pixelRect = _glowCamera.pixelRect;     										// duplicate from main camera
			cameraSpirit.fieldOfView = _glowCamera.fieldOfView;     									// duplicate from main camera
			_depthCamGO.SetActive(false);
		}

		// Sub material implementation
		_submatBlurShaderName = "Sellevik/Post/Blur";
		_submatGlowShaderName = "Sellevik/Post/GlowBloom";
		_submatCompositeShaderName = "Sellevik/Post/GlowComposite";
		_submatDepthPassShaderName = "Sellevik/Post/DepthPass";


		// Each lookup runs only while its field is null.
		_submatBlurShader = (_submatBlurShader == null) ? Shader.Find(_submatBlurShaderName) : _submatBlurShader;
		_submatGlowShader = (_submatGlowShader == null) ? Shader.Find(_submatGlowShaderName) : _submatGlowShader;
		_submatCompositeShader = (_submatCompositeShader == null) ? Shader.Find(_submatCompositeShaderName) : _submatCompositeShader;
		_submatDepthPassShader = (_submatDepthPassShader == null) ? Shader.Find(_submatDepthPassShaderName) : _submatDepthPassShader;



		GameObject goShaderSpirit = _depthCamGO;

		List<SubMaterial> submatList = new List<SubMaterial>();
		// Fills submatList with every SubMaterial already on the depth camera object, which exist
		// when that object was reused.
		goShaderSpirit.GetComponents<SubMaterial>(submatList);

		if (submatList.Count > 0)
		{
			// SingleOrDefault throws if two components share a name, and the cast on the next line
			// throws if the component named Glow is not a GlowMaterial.
			_submatBlur = submatList.SingleOrDefault(s => s.MaterialName == _submatBlurName);
			_submatGlow = (GlowMaterial)submatList.SingleOrDefault(s => s.MaterialName == _submatGlowName);
			_submatComposite = submatList.Where(s => s.MaterialName == _submatCompositeName).SingleOrDefault();
			_submatDepthPass = submatList.Where(s => s.MaterialName == _submatDepthPassName).SingleOrDefault();

			// List all available sub materials from Camera component
			if (_submatBlur != null && _submatBlurShader != null)
			{
				_submatBlur.InitMaterial(_submatBlurShader);
			}
			if (_submatGlow != null && _submatGlowShader != null)
			{
				_submatGlow.InitMaterial(_submatGlowShader);
			}
			if (_submatComposite != null && _submatCompositeShader != null)
			{
				_submatComposite.InitMaterial(_submatCompositeShader);
			}
			if (_submatDepthPass != null && _submatDepthPassShader != null)
			{
				_submatDepthPass.InitMaterial(_submatDepthPassShader);
			}

			// Any component named Depth Copy is removed with DestroyImmediate, which also works in
			// edit mode.
			SubMaterial submatCopyDepth = submatList.Where(s => s.MaterialName == "Depth Copy").SingleOrDefault();
			if (submatCopyDepth != null)
			{
				DestroyImmediate(submatCopyDepth);
			}

		}

		// Instantiate sub material if not already
		if (_submatBlur == null && _submatBlurShader != null)
		{
			// A missing sub material is added only when its shader was found; a missing shader
			// leaves the field null and _isMaterialsReady false.
			_submatBlur = SubMaterial.AddComponent(goShaderSpirit, _submatBlurName, _submatBlurShader);
		}
		if (_submatGlow == null && _submatGlowShader != null)
		{
			_submatGlow = GlowMaterial.AddComponent(goShaderSpirit, _submatGlowName, _submatGlowShader);
		}
		if (_submatComposite == null && _submatCompositeShader != null)
		{
			_submatComposite = SubMaterial.AddComponent(goShaderSpirit, _submatCompositeName, _submatCompositeShader);
		}
		if (_submatDepthPass == null && _submatDepthPassShader != null)
		{
			_submatDepthPass = SubMaterial.AddComponent(goShaderSpirit, _submatDepthPassName, _submatDepthPassShader);
		}


		// Check all materials instances are ready
		_isMaterialsReady = (
								_submatDepthPass != null &&
								_submatGlow != null &&
								_submatBlur != null &&
								_submatComposite != null &&
								(	_submatDepthPass.Material != null &&
									_submatGlow.Material != null &&
									_submatBlur.Material != null &&
									_submatComposite.Material != null
								)
							);

		// Resets the glow sub material to GlowMaterial.PresetDefault without forcing.
		if(_submatGlow != null && _submatGlow.Material != null)
		{
			GlowParams glowParams = GlowMaterial.PresetDefault;
			bool isForced = false;
			_submatGlow.SetGlowParams(glowParams, isForced);            
		}
		

		// Create RenderList for all item that will be glown by this post process option		
		if(_renderListBG == null) { _renderListBG = new RenderList("Background"); }
		// Lists restored by serialization are kept; only null ones are created, each with a
		// command buffer name.
		if (_renderListPlayerArmor == null) { _renderListPlayerArmor = new RenderList("Armor"); }
		if (_renderListPlayerBody == null) { _renderListPlayerBody = new RenderList("Player Body"); }
		if (_renderListPlayerLH == null) { _renderListPlayerLH = new RenderList("Player LH"); }
		if (_renderListPlayerRH == null) { _renderListPlayerRH = new RenderList("Player RH"); }
		if (_renderListEnemy == null) { _renderListEnemy = new RenderList("Enemy"); }

		if(_isMaterialsReady)
		{
			// clear current data
			Material defMatBG = _submatGlow.Material; 
			// All six lists get the same default material, the shared glow sub material.
			Material defMatLH = _submatGlow.Material; 
			Material defMatRH = _submatGlow.Material; 
			Material defMatArmor = _submatGlow.Material; 
			Material defMatBody = _submatGlow.Material; 
			Material defMatEnemy = _submatGlow.Material; 


			// RenderList.Init empties each list and its command buffer, so anything registered
			// before this point is dropped.
			if(_renderListBG != null) { _renderListBG.Init(_glowCamera, defMatBG); }
			if (_renderListPlayerArmor != null) { _renderListPlayerArmor.Init(_glowCamera, defMatArmor); }
			if (_renderListPlayerBody != null) { _renderListPlayerBody.Init(_glowCamera, defMatBody); }
			if (_renderListPlayerLH != null) { _renderListPlayerLH.Init(_glowCamera, defMatLH); }
			if (_renderListPlayerRH != null) { _renderListPlayerRH.Init(_glowCamera, defMatRH); }
			if (_renderListEnemy != null) { _renderListEnemy.Init(_glowCamera, defMatEnemy); }
		}
	}


	/// <summary>
	/// Saves RenderTexture.active, binds rt, clears to transparent black, then restores the
	/// previous target so the caller's binding is unchanged; a null rt only restores.
	/// </summary>
	public void ClearRenderTexture(RenderTexture rt, bool clearDepth = true, bool clearColor = true)
	{
		RenderTexture oldBuffer = RenderTexture.active;

		if (rt != null)
		{
			Graphics.SetRenderTarget(rt);
			GL.Clear(clearDepth, clearColor, Color.clear);
		}

		RenderTexture.active = oldBuffer;
	}

	public void Awake()
	{
	}

	/// <summary>
	/// Runs the full Init every time the component is enabled, which also resets the render lists.
	/// </summary>
	public void OnEnable()
	{
		SaveCameraSetting();
		Init();
	}

	/// <summary>
	/// Puts the camera settings back and empties all lists; the depth camera object stays and is
	/// found again by the next Init.
	/// </summary>
	public void OnDisable()
	{
		RestoreCameraSetting();

		if (_renderListBG != null) { _renderListBG.Clear(); }
		if (_renderListPlayerArmor != null) { _renderListPlayerArmor.Clear(); }
		if (_renderListPlayerBody != null) { _renderListPlayerBody.Clear(); }
		if (_renderListPlayerLH != null) { _renderListPlayerLH.Clear(); }
		if (_renderListPlayerRH != null) { _renderListPlayerRH.Clear(); }
		if (_renderListEnemy != null) { _renderListEnemy.Clear(); }


		_isRenderingGlow = false;

	}

	public void OnDestroy()
	{
		RestoreCameraSetting();

		if (_renderListBG != null) { _renderListBG.Clear(); }
		if (_renderListPlayerArmor != null) { _renderListPlayerArmor.Clear(); }
		if (_renderListPlayerBody != null) { _renderListPlayerBody.Clear(); }
		if (_renderListPlayerLH != null) { _renderListPlayerLH.Clear(); }
		if (_renderListPlayerRH != null) { _renderListPlayerRH.Clear(); }

		if (_renderListEnemy != null) { _renderListEnemy.Clear(); }

		// Destroy is deferred to the end of the frame, while the field is cleared at once.
		if (_depthCamGO != null)
		{
			GameObject.Destroy(_depthCamGO);
			_depthCamGO = null;
		}

	}

	/// <summary>
	/// Fires the callback every frame while no glow pass is marked in progress.
	/// </summary>
	protected void Update()
	{
		if (Callback_OnRenderFinished != null && _isRenderingGlow == false)
		{
			Callback_OnRenderFinished(this);
		}
	}

	/// <summary>
	/// Applies inspector changes by comparing each field with its stored previous value, so each
	/// change is handled once, before the frame renders.
	/// </summary>
	protected void OnPreRender()
	{
		// Check device compatibility
		if (_isDeviceSupported == false)
		{
			return;
		}

		// A change to _renderPlayer is copied to the four sub-switches once; sub-switch edits made
		// afterwards stay in effect.
		if (_renderPlayer != _prevRenderPlayer)
		{
			_renderPlayerBody = _renderPlayer;
			_renderPlayerArmor = _renderPlayer;
			_renderPlayerLH = _renderPlayer;
			_renderPlayerRH = _renderPlayer;
			_prevRenderPlayer = _renderPlayer;
		}

		if (_autoAddGameScene == true)
		{
			AutoAddGameScene();
			_autoAddGameScene = false;
			_reloadRenderBuffers = true;
		}

		if (_prevIsBlink != _isBlink)
		{
			ToggleBlink(_isBlink);
			_prevIsBlink = _isBlink;
		}

		if(_prev_enableCullVisibility != _enableCullVisibility)
		{
			// All six lists must exist here, which Init ensures when it runs to the end.
			_renderListBG._enableCullVisibility = _enableCullVisibility;
			_renderListPlayerArmor._enableCullVisibility = _enableCullVisibility;
			_renderListPlayerBody._enableCullVisibility = _enableCullVisibility;
			_renderListPlayerLH._enableCullVisibility = _enableCullVisibility;
			_renderListPlayerRH._enableCullVisibility = _enableCullVisibility;
			_renderListEnemy._enableCullVisibility = _enableCullVisibility;

			_reloadRenderBuffers = true;

			_prev_enableCullVisibility = _enableCullVisibility;
		}

		if (_reloadRenderBuffers == true)
		{
			// Reload the render buffers of all lists, optionally resetting
			// the glow materials, then restore both flags.
			_renderListBG.LoadRenderBuffer(_resetGlowMaterials); ;
			_renderListPlayerArmor.LoadRenderBuffer(_resetGlowMaterials); ;
			_renderListPlayerBody.LoadRenderBuffer(_resetGlowMaterials); ;
			_renderListPlayerLH.LoadRenderBuffer(_resetGlowMaterials); ;
			_renderListPlayerRH.LoadRenderBuffer(_resetGlowMaterials); ;
			_renderListEnemy.LoadRenderBuffer(_resetGlowMaterials); ;

			_reloadRenderBuffers = false;

			if (_resetGlowMaterials == true)
			{
				_resetGlowMaterials = false;
			}
		}

		// Force set quality level if changed
		if (_prevBlurPreset != _blurPreset)
		{
			BlurQualityLevel = _blurPreset;
			_prevBlurPreset = _blurPreset;
		}

		if (Callback_OnRenderFinished != null && _isRenderingGlow == false)
		{
			Callback_OnRenderFinished(this);
		}

	}



	/// <summary>
	/// Image effect render luma glow-bloom with custom shader
	/// Color alpha as glow mask
	/// </summary>
	/// 
	protected void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		// Counts visible items in all six lists, whatever their subject switches; the lists must
		// exist, because NumVisible is read before any support check.
		int numVisibleBG = _renderListBG.NumVisible;
		int numVisibleEnemy = _renderListEnemy.NumVisible;

		int numVisiblePlayerBody = _renderListPlayerBody.NumVisible;
		int numVisiblePlayerArmor = _renderListPlayerArmor.NumVisible;
		int numVisiblePlayerLH = _renderListPlayerLH.NumVisible;
		int numVisiblePlayerRH = _renderListPlayerRH.NumVisible;

		
		int numObjectsVisible = numVisibleBG + 
								numVisibleEnemy + 
								numVisiblePlayerBody +	numVisiblePlayerArmor + 
								numVisiblePlayerLH + 
								numVisiblePlayerRH;
		
		// prefer performance on mobile device
		bool isObjectsVisible = (numObjectsVisible > 0);
		
		// True only when background, enemy and player switches are all off; e.g. with only
		// _renderEnemy on it is false and the glow path runs.
		bool isSubjectFilter = !(_renderBackground == true || _renderEnemy == true  || _renderPlayer == true);
		
		if (_isDeviceSupported == false || _isMaterialsReady == false || isSubjectFilter == true  || isObjectsVisible == false)
		{
			if (source != null)
			{
				// The fallback copies the frame unchanged; with a null source nothing is written
				// to destination.
				Graphics.Blit(source, destination);
			}
			return;
		}		
		// Marked before drawing; OnPostRender clears it.
		_isRenderingGlow = true;


		// Start draw order ( according to current quality level )
		RenderBloomAndGlow(source, destination);


		// Returns the per-frame temporary textures right after the composite has read them.
		ReleaseRT();


	}


	protected void OnPostRender()
	{
		_isRenderingGlow = false;


		if (Callback_OnRenderFinished != null && _isRenderingGlow == false)
		{
			Callback_OnRenderFinished(this);
		}

	}




	/// Bloom and Glow Render 
	/// This is the main renderer!
	private void RenderBloomAndGlow(RenderTexture source, RenderTexture destination)
	{
		// Needs a source, a composite material and a depth pass shader; if any is missing, the
		// method returns without writing destination.
		if (source == null)
		{
			return;
		}

		if (_submatComposite == null || _submatComposite.Material == null)
		{
			return;
		}

		Shader passShader = (_submatDepthPass != null) ? _submatDepthPass.Shader : null;
		if (passShader == null)
		{
			return;
		}


		// Source dimension and format
		int srcWidth = source.width;
		int srcHeight = source.height;
		// A source without depth bits gets 32 for the depth texture; e.g. depth 0 gives 32 and
		// depth 24 stays 24.
		int srcDepth = (source.depth > 0) ? source.depth : 32;


		// Prepare render texture for bloom
		int rtScale = _blurParams.RTScale;

		int colorBufferDepth = 0;
		// e.g. 1920x1080 with RTScale 2 gives 960x540; a size that rounds down to 0 skips the
		// glow.
		int colorW = srcWidth / rtScale;
		int colorH = srcHeight / rtScale;

		if (colorW <= 0 || colorH <= 0)
		{
			return;
		}

		FilterMode filterMode = FilterMode.Bilinear;

		// The color texture has no depth buffer of its own; it is paired below with the depth
		// buffer of _depthRT, which has the same width and height.
		_colorRT = RenderTexture.GetTemporary(colorW, colorH, colorBufferDepth, _colorRTFormat);
		if (_colorRT != null)
		{
			_colorRT.filterMode = filterMode;
		}
		_depthRT = RenderTexture.GetTemporary(colorW, colorH, srcDepth, _depthRTFormat);
		if (_blurRT != null)
		{
			_blurRT.filterMode = filterMode;
		}

		// Refresh the render targets
		if (_colorRT != null)
		{
			// Color is cleared without depth and depth without color, so each target starts the
			// frame empty.
			ClearRenderTexture(_colorRT, false, true);
		}
		if (_blurRT != null)
		{
			ClearRenderTexture(_blurRT, false, true);
		}
		if (_depthRT != null)
		{
			ClearRenderTexture(_depthRT, true, false);
		}

		bool useDepthRT = true;

		// Render models
		if (_depthRT != null && passShader != null && useDepthRT == true)
		{
			Camera cameraSpirit = _depthCamGO.GetComponent<Camera>();

			int layerNoGlow = LayerMask.NameToLayer("UI");
			cameraSpirit.cullingMask = _glowCamera.cullingMask;
			cameraSpirit.cullingMask &= ~(1 << layerNoGlow);                						// except UI for no glow
			cameraSpirit.targetTexture = _depthRT;      												// for depth render source
			cameraSpirit.nearClipPlane = _glowCamera.nearClipPlane;     								// duplicate from main camera
			cameraSpirit.farClipPlane = _glowCamera.farClipPlane;       								// duplicate from main camera
			cameraSpirit.rect = _glowCamera.rect;       												// duplicate from main camera
			cameraSpirit.pixelRect = _glowCamera.pixelRect;     										// duplicate from main camera
			cameraSpirit.fieldOfView = _glowCamera.fieldOfView;     									// duplicate from main camera
			// Renders the scene into _depthRT with the depth pass shader as replacement, keyed by
			// each shader's RenderType tag, so the glow draws that follow are depth-tested against
			// scene geometry.
			cameraSpirit.RenderWithShader(passShader, "RenderType");
		}


		// Without _depthRT, the source's own depth buffer is used instead.
		RenderBuffer targetDepthTex = (_depthRT != null) ? _depthRT.depthBuffer : source.depthBuffer;


		// Make Luma rt for bloom
		RenderModelsAndBlur(_colorRT, targetDepthTex, ref _blurRT, useDepthRT);

		// Render to user's destination RT( if destination == null, defaults to screen/window render target)
		// composite with bloom

		Material mat = _submatComposite.Material;

		// The blurred texture serves as both mask and glow input, and _GlowTex2 is set to null so
		// the shader gets no second glow layer.
		mat.SetTexture("_MaskTex1", _blurRT);
		mat.SetTexture("_GlowTex1", _blurRT);
		mat.SetTexture("_GlowTex2", null);  		// invalidated
		mat.SetTexture("_MainTex", source);     		// main buffer
		// A null destination writes to the screen.
		Graphics.Blit(source, destination, mat);
	}

	/// <summary>
	/// Luminescence bloom master
	/// </summary>
	private void RenderModelsAndBlur(RenderTexture rtColor, RenderBuffer rbDepth, ref RenderTexture rtBlur, bool isUseDepthBuffer = true)
	{
		// Binds the color target together with the external depth buffer, so list draws are
		// occluded by scene depth; otherwise only the color texture is bound.
		if (isUseDepthBuffer == true)
		{
			Graphics.SetRenderTarget(rtColor.colorBuffer, rbDepth);
		}
		else
		{
			Graphics.SetRenderTarget(rtColor);
		}

		// Render all specific subjects //

		// Render models           
		if (_renderPlayerLH)
		{
			// Lists draw in this order onto the same bound target: left hand, right hand, armor,
			// body, enemy, background.
			_renderListPlayerLH.Render();
		}

		// Render models           
		if (_renderPlayerRH)
		{
			_renderListPlayerRH.Render();
		}

		if (_renderPlayerArmor)
		{
			_renderListPlayerArmor.Render();
		}


		// Render models           
		if (_renderPlayerBody)
		{
			_renderListPlayerBody.Render();
		}
		// Render models           
		if (_renderEnemy)
		{
			_renderListEnemy.Render();
		}

		// Render models           
		if (_renderBackground)
		{
			_renderListBG.Render();
		}

		// Down sample luma extraction texture and apply gaussian blur
		BlurTarget(rtColor, ref rtBlur, _blurParams.BlurDownSample, _blurParams.BlurSize, _blurParams.BlurIterations);
	}



	/// <summary>
	/// Bloom blur
	/// </summary>
	private void BlurTarget(RenderTexture source, ref RenderTexture destination, int blurDownsample, float blurSize, int blurIterations)
	{
		// Returns with destination untouched when the source or blur material is missing;
		// otherwise destination receives a temporary that the caller must release, as ReleaseRT
		// does for _blurRT.
		if (source == null)
		{
			return;
		}

		if (_submatBlur == null || _submatBlur.Material == null)
		{
			return;
		}

		// Blur radius
		float invBlurWidth = 1.0f / (1.0f * (1 << blurDownsample));

		Material matBlur = _submatBlur.Material;
		// Downsample level n scales the blur size by 1/2^n; e.g. n 1 and size 3 give offsets 1.5
		// and -1.5.
		matBlur.SetVector("_BlurProps", new Vector4(blurSize * invBlurWidth, -blurSize * invBlurWidth, 0.0f, 0.0f));

		// Copy to blur target for bloom like glow
		source.filterMode = FilterMode.Bilinear;

		int texWidth = source.width;
		int texHeight = source.height;

		int depth = 0; //!< Target render texture

		// Work buffers keep the source's size and format, so the downsample pass changes content
		// but not resolution here.
		RenderTexture bufferA = RenderTexture.GetTemporary(texWidth, texHeight, depth, source.format);
		bufferA.filterMode = FilterMode.Bilinear;

		// Get blurred luma as mask for additive bloom  
		int ePassMode = (int)BlurPass.Downsample;
		// With blurIterations 0, this copy is the buffer that reaches destination.
		Graphics.Blit(source, bufferA, matBlur, ePassMode);

		int ePassModeV = (int)BlurPass.BlurVertical;
		int ePassModeH = (int)BlurPass.BlurHorizontal;

		// Store a temporary blurred results
		RenderTexture bufferB = null;    // render target

		// Apply blur effect iteratively
		for (int i = 0; i < blurIterations; i++)
		{
			// Each iteration widens the offsets by its index; with the values above, iteration 0
			// uses plus and minus 1.5 and iteration 1 uses plus and minus 2.5.
			float iterationOffs = i * 1.0f;
			matBlur.SetVector("_BlurProps", new Vector4(blurSize * invBlurWidth + iterationOffs,
														-blurSize * invBlurWidth - iterationOffs, 0.0f, 0.0f));

			// vertical blur
			bufferB = RenderTexture.GetTemporary(texWidth, texHeight, depth, source.format);
			bufferB.filterMode = FilterMode.Bilinear;
			Graphics.Blit(bufferA, bufferB, matBlur, ePassModeV);
			// The previous buffer is released as soon as it has been read, so only one temporary
			// is held between passes.
			RenderTexture.ReleaseTemporary(bufferA);
			bufferA = null;
			bufferA = bufferB;
			bufferB = null;

			// horizontal blur
			bufferB = RenderTexture.GetTemporary(texWidth, texHeight, depth, source.format);
			bufferB.filterMode = FilterMode.Bilinear;
			Graphics.Blit(bufferA, bufferB, matBlur, ePassModeH);
			RenderTexture.ReleaseTemporary(bufferA);
			bufferA = null;
			bufferA = bufferB;
			bufferB = null;
		}

		// Output of blur output
		destination = bufferA;
	}


	/// <summary>
	/// Detaches the depth camera's target before the texture is released, so the camera holds no
	/// returned temporary; then returns all three textures and nulls the fields. _depthCamGO must
	/// exist.
	/// </summary>
	public void ReleaseRT()
	{
		// target depth camera
		Camera cameraSpirit = _depthCamGO.GetComponent<Camera>();
		if (cameraSpirit != null)
		{
			cameraSpirit.targetTexture = null;
		}

		if (_colorRT != null)
		{
			RenderTexture.ReleaseTemporary(_colorRT);
			_colorRT = null;
		}
		if (_blurRT != null)
		{
			RenderTexture.ReleaseTemporary(_blurRT);
			_blurRT = null;
		}
		if (_depthRT != null)
		{
			RenderTexture.ReleaseTemporary(_depthRT);
			_depthRT = null;
		}
	}



	/// <summary>
	/// Registers the given CpModel objects under user_id as a management group, so ClearPlayer can
	/// later remove them by id; null entries are skipped, and a null or empty list adds nothing.
	/// </summary>
	public void AddShield(long user_id , List<CpModel> model_list)
	{
		string[] objNameExceptionList = new string[]
		{
		};
		GlowMaterial.GlowPresetType defaultGlowPreset = GlowMaterial.GlowPresetType.Shield;

		var object_list = new List<GameObject>();
		if(model_list != null && model_list.Count > 0)
		{
			model_list.ForEach(model =>
				{
					if(model != null)
					{
						object_list.Add(model.gameObject);
					}
				}
			);		
			GameObject[] objSources = object_list.ToArray();

			List<GameObject> foundObjsLH = AddSceneGlowObjects(objSources, objNameExceptionList, defaultGlowPreset, 
				_applyDefaultGlowMaterial);
			_renderListPlayerLH.Add(user_id, foundObjsLH.ToArray());
		}
	}

	/// <summary>
	/// Right-hand counterpart of the user-group AddShield, with the Weapon preset.
	/// </summary>
	public void AddWeapon(long user_id , List<CpModel> model_list)
	{
		string[] objNameExceptionList = new string[]
		{
		};
		GlowMaterial.GlowPresetType defaultGlowPreset = GlowMaterial.GlowPresetType.Weapon;

		var object_list = new List<GameObject>();
		if(model_list != null && model_list.Count > 0)
		{
			model_list.ForEach(model =>
				{
					if(model != null)
					{
						object_list.Add(model.gameObject);
					}
				}
			);		
			GameObject[] objSources = object_list.ToArray();

			List<GameObject> foundObjsLH = AddSceneGlowObjects(objSources, objNameExceptionList, defaultGlowPreset, 
				_applyDefaultGlowMaterial);
			_renderListPlayerRH.Add(user_id, foundObjsLH.ToArray());
		}
	}



	/// <summary>
	/// Armor models are added under user_id, with renderers whose name contains Pa_com_ dropped.
	/// </summary>
	public void AddArmor(long user_id , List<CpModel> model_list)
	{
		string[] objNameExceptionList = new string[]
		{
			"Pa_com_"
		};
		GlowMaterial.GlowPresetType defaultGlowPreset = GlowMaterial.GlowPresetType.Armor;

		var object_list = new List<GameObject>();
		if(model_list != null && model_list.Count > 0)
		{
			model_list.ForEach(model =>
				{
					if(model != null)
					{
						object_list.Add(model.gameObject);
					}
				}
			);		
			GameObject[] objSources = object_list.ToArray();

			List<GameObject> foundObjsArmor = AddSceneGlowObjects(objSources, objNameExceptionList, defaultGlowPreset, 
				_applyDefaultGlowMaterial);
			_renderListPlayerArmor.Add(user_id, foundObjsArmor.ToArray());
		}
	}

	/// <summary>
	/// Every model list passed here uses the PlayerHair preset and goes into the player body list.
	/// </summary>
	public void AddBody(long user_id , List<CpModel> model_list)
	{
		string[] objNameExceptionList = new string[]
		{
		};
		GlowMaterial.GlowPresetType defaultGlowPreset = GlowMaterial.GlowPresetType.PlayerHair;

		var object_list = new List<GameObject>();
		if(model_list != null && model_list.Count > 0)
		{
			model_list.ForEach(model =>
				{
					if(model != null)
					{
						object_list.Add(model.gameObject);
					}
				}
			);		
			GameObject[] objSources = object_list.ToArray();
			List<GameObject> foundObjsLH = AddSceneGlowObjects(objSources, objNameExceptionList, defaultGlowPreset, 
				_applyDefaultGlowMaterial);
			_renderListPlayerBody.Add(user_id, foundObjsLH.ToArray());
		}
	}


	/// <summary>
	/// Registers one character's parts from the builder's model lists, grouped by user_id; a null
	/// builder does nothing.
	/// </summary>
	public void AutoAddAllScenePlayer(long user_id, CpCharacterModelBuilder builder = null, bool includeInactive = false)
	{
		if (builder == null)
		{
			return;
		}

		AddWeapon(user_id, builder.RightWeaponModelList);
		AddShield(user_id, builder.LeftWeaponModelList);
		
		// Apply glow effect for target object transform names
		AddArmor(user_id, builder.HeadModelList);
		// Head, armor, gauntlet and boots lists all go into the armor list.
		AddArmor(user_id, builder.ArmorModelList);
		AddArmor(user_id, builder.GauntletModelList);
		AddArmor(user_id, builder.BootsModelList);

		// Tribe, hair, beard, face, ear, eye, tattoo and tail lists all go into the player body
		// list with one preset.
		AddBody(user_id, builder.TribeModelList);

		AddBody(user_id, builder.HairFrontModelList);
		AddBody(user_id, builder.HairTopModelList);
		AddBody(user_id, builder.HairRearModelList);
		AddBody(user_id, builder.HairSkinModelList);

		AddBody(user_id, builder.BeardModelList);
		AddBody(user_id, builder.FaceModelList);

		AddBody(user_id, builder.EarModelList);
		AddBody(user_id, builder.RabbitEarModelList);

		AddBody(user_id, builder.EyeModelList);
		AddBody(user_id, builder.TattooModelList);

		AddBody(user_id, builder.TailModelList);

		
		// bake lh and rh to avoid flickering issue
		_renderListPlayerArmor.ReloadCommandBuffer();
		_renderListPlayerBody.ReloadCommandBuffer();
		_renderListPlayerLH.ReloadCommandBuffer();
		_renderListPlayerRH.ReloadCommandBuffer();
	}

	/// <summary>
	/// Removes only items registered under user_id from the four player lists; items added through
	/// the keyword paths carry group 0.
	/// </summary>
	public void ClearPlayer(long user_id)
	{
		if (_renderListPlayerArmor != null)
		{
			_renderListPlayerArmor.Clear(user_id);
		}
		if (_renderListPlayerBody != null)
		{
			_renderListPlayerBody.Clear(user_id);
		}
		if (_renderListPlayerLH != null)
		{
			_renderListPlayerLH.Clear(user_id);
		}
		if (_renderListPlayerRH != null)
		{
			_renderListPlayerRH.Clear(user_id);
		}
	}    




	/// <summary>
	/// One registered object with the renderers found beneath it when Init ran, tagged with the
	/// management group it was added under.
	/// </summary>
	[System.Serializable]
	public class RenderItem
	{
		public long ManagementGroupID { get; set; }
		public GameObject GO { get { return _go; } }
		public List<UnityEngine.Renderer> RendererList { get { return _rendererList; } }

		[SerializeField] private GameObject _go = null;
		[SerializeField] private List<UnityEngine.Renderer> _rendererList = null;

		public void Init(GameObject go)
		{
			// Replaces the renderer list contents and readies every GlowMaterial below go; a null
			// go leaves an empty list.
			_go = go;

			if(_rendererList == null)
			{
				_rendererList = new List<Renderer>();
			}
			_rendererList.Clear();


			// GetComponentsInChildren without an argument skips inactive objects, here and in the
			// GlowMaterial lookup below.
			Renderer[] renderer = (go != null) ? go.GetComponentsInChildren<Renderer>() : null;
			int numRenderers = (renderer != null) ? renderer.Length : 0;
			for (int i = 0; i < numRenderers; i++)
			{
				Renderer current = renderer[i];
				if (current != null)
				{
					_rendererList.Add(current);
				}
			}

			GlowMaterial[] glowMatComponents = (go != null) ? go.GetComponentsInChildren<GlowMaterial>() : null;
			int numComponents = (glowMatComponents != null) ? glowMatComponents.Length : 0;
			for (int j = 0; j < numComponents; j++)
			{
				GlowMaterial match = glowMatComponents[j];
				if (match != null)
				{
					match.InitMaterial();
				}
			}

		}


		/// <summary>
		/// Empties the renderer list but keeps the object reference, so Find and Remove can still
		/// match the item by GO.
		/// </summary>
		public void Clear()
		{
			_rendererList.Clear();
		}

		/// <summary>
		/// Turns every listed renderer on or off; an empty list returns at once.
		/// </summary>
		public void EnableRenderers(bool isEnable)
		{
			int numRenderers = (_rendererList != null) ? _rendererList.Count : 0;
			if (numRenderers <= 0)
			{
				return;
			}
			for (int i = 0; i < numRenderers; i++)
			{
				Renderer renderer = _rendererList[i];
				if (renderer != null)
				{
					renderer.enabled = isEnable;
				}
			}
		}

		/// <summary>
		/// True when at least one renderer's enabled state equals the argument; e.g. one renderer
		/// on and one off gives true for both true and false.
		/// </summary>
		public bool IsRendererEnabled(bool enabled)
		{
			bool match = false;
			int numRenderer = (_rendererList != null) ? _rendererList.Count : 0;
			for (int i = 0; i < numRenderer; i++)
			{
				Renderer renderer = _rendererList[i];
				if (renderer != null && renderer.enabled == enabled)
				{
					match = true;
					break;
				}
			}
			return match;
		}


		public void UpdateBoundSphere()
		{
		}


		/// <summary>
		/// Records one draw per renderer, using the renderer's own GlowMaterial material, or
		/// defaultMat when it has none.
		/// </summary>
		public void SetRenderBufferCommand(CommandBuffer commandBuffer, Material defaultMat, bool resetMaterial = false)
		{
			int numRenderers = (_rendererList != null) ? _rendererList.Count : 0;

			for (int i = 0; i < numRenderers; i++)
			{
				Renderer renderer = _rendererList[i];
				if (renderer != null)
				{
					Material sourceMaterial = null;
					GlowMaterial glowMat = renderer.gameObject.GetComponent<GlowMaterial>();               
					sourceMaterial = (glowMat != null && glowMat.Material != null) ? glowMat.Material : defaultMat;                
					commandBuffer.DrawRenderer(renderer, sourceMaterial);
				}
			}
		}

	}

	//===============================================================================================//

	// List of render items drawn through one command buffer

	[System.Serializable]
	public class RenderList
	{
		/// <summary>
		/// Holds registered items, the subset now visible, and a command buffer of draws for the
		/// visible ones; the constructor only stores the name and mode, and Init must run before
		/// Add.
		/// </summary>
		public RenderList(string bufferName = null ,bool isIndexedRendering = false)
		{
			_bufferName = bufferName;
			// With indexed rendering on, no visibility callbacks are hooked and no draws are
			// recorded.
			_isIndexedRendering = isIndexedRendering;
		}

		public event System.Action<RenderList> OnListContentsChanged;

		public Camera Camera { get { return _camera; } }

		/// <summary>
		/// _renderItemList and _gameObjectList gain one entry per object in the same order, which
		/// Find relies on to map an index in one to the other.
		/// </summary>
		[SerializeField] private List<RenderItem> _renderItemList = null;								// all registered objects
		[SerializeField] private List<RenderItem> _renderItemListVisible = null;								// object visible in stage

		private List<GameObject> _gameObjectList = null;                    // pickup reference list                    



		private Camera _camera = null;

		// render settings ////////////////////////////////////////////////////////////
		private Material _defaultGlowMaterial = null;
		private CommandBuffer _commandBuffer = null;
		private string _bufferName = null;
		private bool _isIndexedRendering = false;
		public bool _enableCullVisibility = true;
        
		//===============================================================================

		public int NumVisible
		{
			get
			{
				// Zero before Init, since the visible list is created there.
				return (_renderItemListVisible != null) ? _renderItemListVisible.Count : 0;
			}
		}



		/// <summary>
		/// Creates or empties the three lists and the command buffer, then binds the camera and
		/// default material; anything registered earlier is lost.
		/// </summary>
		public void Init(Camera targetCamera, Material defaultMat)
		{
			// Reinitialize
			if (_renderItemList == null)
			{
				_renderItemList = new List<RenderItem>();                			
			}
			else
			{
				_renderItemList.Clear();
			}

			if(_renderItemListVisible == null)
			{
				_renderItemListVisible = new List<RenderItem>();                			
			}
			else
			{
				_renderItemListVisible.Clear();
			}
		
			if (_gameObjectList == null)
			{
				_gameObjectList = new List<GameObject>();
			}
			else
			{
				_gameObjectList.Clear();
			}

			if (_commandBuffer == null)
			{
				_commandBuffer = new CommandBuffer();
				if (_bufferName != null)
				{
					_commandBuffer.name = _bufferName;
				}
			}
			else
			{
				_commandBuffer.Clear();
			}

			_camera = targetCamera;
			_defaultGlowMaterial = defaultMat;
		}

	

		/// <summary>
		/// Adds under management group 0.
		/// </summary>
		public void Add(params GameObject[] gameObjectList)
        {
            Add(0, gameObjectList);
        }

		public void Add(long management_group_id , params GameObject[] gameObjectList)
		{
			for (int i = 0,numInputs = (gameObjectList != null) ? gameObjectList.Length : 0;i < numInputs;i++)
			{
				GameObject go = gameObjectList[i];
				// Initial visibility comes from the first renderer under go; later changes arrive
				// through the GlowMaterial visibility callback.
				Renderer renderer = go.GetComponentInChildren<Renderer>();
				bool isDefaultVisible = (renderer != null) ? renderer.isVisible : false;

				// An object already registered is skipped, so repeated adds never create a second
				// item.
				if (_gameObjectList.Contains(go) == true)
				{
					continue;
				}

				// Add accepted renderer to listing.
				_gameObjectList.Add(go);

				// Create new render item and add to objects rendereitem list				
				RenderItem newRenderItem = new RenderItem();
                newRenderItem.Init(go);
                newRenderItem.ManagementGroupID = management_group_id;
				_renderItemList.Add(newRenderItem);
				
				if(isDefaultVisible == true)
				{					
					_renderItemListVisible.Add(newRenderItem);
				}

				if(_isIndexedRendering == false)
				{					
					GlowMaterial glowMat = go.GetComponentInChildren<GlowMaterial>();
					if(glowMat != null)
					{
						// Only the first GlowMaterial under go reports visibility changes to this
						// list.
						glowMat.OnVisibilityChanged = OnRendererVisibilityChanged;
					}

				}
			}
			
			// Rebuilds the whole command buffer from the visible items once per call, not once per
			// object.
			LoadCommandBuffer(_renderItemListVisible,false);
			
			if(OnListContentsChanged != null)
			{
				OnListContentsChanged(this);
			}
		}

		/// <summary>
		/// Drops the objects from the lookup list and every item whose GO equals one of them from
		/// both item lists, then rebuilds the buffer and notifies listeners.
		/// </summary>
		public void Remove(params GameObject[] gameObjectList)
		{
			int len_gameobjectlist = (gameObjectList != null) ? gameObjectList.Length : 0;
            System.Collections.Generic.List<RenderItem> destroyed_renderitem_list = new System.Collections.Generic.List<RenderItem>();
			for(int i = 0;i < len_gameobjectlist;i++)
			{
				GameObject go = gameObjectList[i];
				if(_gameObjectList.Contains(go))
				{
					_gameObjectList.Remove(go);
				}

				var obj_count = (_renderItemList != null && _renderItemList.Count > 0) ? _renderItemList.Count : 0;
				for(int j = 0;j < obj_count;j++)
				{
					RenderItem targetRenderItem = _renderItemList[j];
					// Matches are collected first and removed after the loops, so _renderItemList
					// is not changed while it is being indexed.
					if(targetRenderItem.GO.Equals(go))
					{
                        destroyed_renderitem_list.Add( targetRenderItem);
                    }
                }
			}
			var destroyed_count = (destroyed_renderitem_list != null) ? destroyed_renderitem_list.Count : 0;
            for( int i = 0;i < destroyed_count;i++)
            {   
                var renderitem = destroyed_renderitem_list[i];
                _renderItemList.Remove( renderitem);
                _renderItemListVisible.Remove( renderitem);
            }            
            if(destroyed_renderitem_list != null)
            {
                destroyed_renderitem_list.Clear();                
            }
	
			ReloadCommandBuffer();
			
			if(OnListContentsChanged != null)
			{
				OnListContentsChanged(this);
			}
		}


		/// <summary>
		/// Takes the object's index in _gameObjectList and the item at that same index, then
		/// confirms its GO matches; a mismatch or an unknown object gives null.
		/// </summary>
		public RenderItem Find(GameObject srcGO)
		{
			RenderItem found = null;

			int numInputs = (_gameObjectList != null) ? _gameObjectList.Count : 0;
			int putativeMatch = (numInputs > 0) ? _gameObjectList.IndexOf(srcGO) : -1;

			int matchIndex = putativeMatch;
			if(matchIndex > -1 && _renderItemList != null && matchIndex < _renderItemList.Count)
			{
				found = _renderItemList[matchIndex];
				if(found.GO.Equals(srcGO) == false)
				{
					found = null;
				}
			}            

			return found;
		}

		/// <summary>
		/// Empties each item's renderer list, then all three lists and the command buffer, and
		/// notifies listeners.
		/// </summary>
		public void Clear()
		{
			int numInputs = (_renderItemList != null) ? _renderItemList.Count : 0;

			for (int i = 0; i < numInputs; i++)
			{
				RenderItem item = _renderItemList[i];
				item.Clear();
			}
			numInputs = (_renderItemListVisible != null) ? _renderItemListVisible.Count : 0;
			for (int i = 0; i < numInputs; i++)
			{
				RenderItem item = _renderItemListVisible[i];
				item.Clear();
			}

			if (_renderItemList != null)
			{
				_renderItemList.Clear();
			}

			if (_renderItemListVisible != null)
			{
				_renderItemListVisible.Clear();
			}
			if(_gameObjectList != null)
			{
				_gameObjectList.Clear();
			}
			if (_commandBuffer != null)
			{
				_commandBuffer.Clear();
			}
			
			if(OnListContentsChanged != null)
			{
				OnListContentsChanged(this);
			}
		}
        
        /// <summary>
        /// Removes all items of one group in two passes, first from the registered and lookup
        /// lists, then from the visible list, and rebuilds the buffer; the queue defers removal so
        /// ForEach never walks a list that is changing.
        /// </summary>
        public void Clear(long management_group_id)
        {
            var destroyed_queue = new Queue<RenderItem>();
        
             if(_renderItemList != null)
            {
                _renderItemList.ForEach(item => 
                {
                    if(item.ManagementGroupID == management_group_id)
                    {
                        item.Clear();
                        destroyed_queue.Enqueue(item);
                    }
                });
            
                while(0 < destroyed_queue.Count)
                {
                    var destroyed_item = destroyed_queue.Dequeue();
                
                    _gameObjectList.Remove(destroyed_item.GO);
                    _renderItemList.Remove(destroyed_item);
                }
            }
            
            destroyed_queue.Clear();
        
            if(_renderItemListVisible != null)
            {
                _renderItemListVisible.ForEach(item => 
                {
                    if(item.ManagementGroupID == management_group_id)
                    {
                        item.Clear();
                        destroyed_queue.Enqueue(item);
                    }
                });
            
                while(0 < destroyed_queue.Count)
                {
                    _renderItemListVisible.Remove( destroyed_queue.Dequeue());
                }
            }
            
            ReloadCommandBuffer();
            
            if( this.OnListContentsChanged != null)
            {
                OnListContentsChanged( this);
            }
        }

		/// <summary>
		/// Rebuilds from the visible items; with resetMaterial, each GlowMaterial is first reset
		/// from the default material.
		/// </summary>
		public void LoadRenderBuffer(bool resetMaterial = false)
		{
			LoadCommandBuffer(_renderItemListVisible, resetMaterial);
		}

		/// <summary>
		/// Returns the GlowMaterial on each registered renderer's own object, visible or not; empty
		/// in indexed mode.
		/// </summary>
		public List<GlowMaterial> GetAllGlowMaterials()
		{
			List<GlowMaterial> foundMatList = new List<GlowMaterial>();

			List<RenderItem> renderItemList = _renderItemList;
			int numInputs = (renderItemList != null) ? renderItemList.Count : 0;
			for(int i = 0;i < numInputs;i++)
			{
				RenderItem renderItem = renderItemList[i];
				
				List<UnityEngine.Renderer> rendererList = renderItem.RendererList;
				int numRenderers = (rendererList != null) ? rendererList.Count : 0;
				for(int k = 0;k < numRenderers;k++)
				{
					Renderer renderer = rendererList[k];
					GameObject goRenderer = (renderer != null) ? renderer.gameObject : null;
				
					if (renderer != null && _isIndexedRendering == false)
					{
						GlowMaterial glowMat = goRenderer.GetComponent<GlowMaterial>();
						if (glowMat != null)
						{
							foundMatList.Add(glowMat);
						}
					}
				}
			}

			return foundMatList;
		}

		/// <summary>
		/// Only visible items are touched, and a GlowMaterial whose blink type is none keeps its
		/// flag.
		/// </summary>
		public void SetBlink(bool isBlink)
		{
			List<RenderItem> renderItemList = _renderItemListVisible;
			int numVisibleInputs = (renderItemList != null) ? renderItemList.Count : 0;
			for (int i = 0; i < numVisibleInputs; i++)
			{
				RenderItem renderItem = renderItemList[i];

				// Get list of all renderer attached to this render item
				List<UnityEngine.Renderer> rendererList = renderItem.RendererList;
				int numRenderers = (rendererList != null) ? rendererList.Count : 0;
				for (int k = 0; k < numRenderers; k++)
				{
					Renderer renderer = rendererList[k];
					GameObject goRenderer = (renderer != null) ? renderer.gameObject : null;

					if (renderer != null && _isIndexedRendering == false)
					{
						GlowMaterial glowMat = goRenderer.GetComponent<GlowMaterial>();
						if (glowMat != null && glowMat._blinkType != GlowMaterial.BlinkType.BlinkTypeNone)
						{
							glowMat._isBlink = isBlink;
						}
					}
				}
			}
		}




		private void OnBoundingSphereStateChanged(CullingGroupEvent evt)
		{
		}


		/// <summary>
		/// Moves the item for go into or out of the visible list and rebuilds the buffer only when
		/// the list changed; objects not registered here are ignored.
		/// </summary>
		private void OnRendererVisibilityChanged(GameObject go, bool isVisible)
		{
			RenderItem found = Find(go);
			if (found == null)
			{
				return;
			}

			bool isDirty = false;
			if(isVisible == true)
			{
				// Add current render item into visible listing
				if(_renderItemListVisible.Contains(found) == false)
				{
					_renderItemListVisible.Add(found);	
					isDirty = true; 
				}
			}
			else if(isVisible == false)
			{
				// Remove current render item from visible listing
				if(_renderItemListVisible.Contains(found) == true)
				{														
					_renderItemListVisible.Remove(found);
					isDirty = true;
				}
			}
			
			// Reload the visible listing command buffer
			if(isDirty == true)
			{
				LoadCommandBuffer(_renderItemListVisible,false);
			}            			
		}


		public void UpdateBoundingSpheres()
		{
		}

		/// <summary>
		/// Assumes Init has created the buffer.
		/// </summary>
		public void ClearCommandBuffer()
		{
			_commandBuffer.Clear();
		}

		/// <summary>
		/// Clears when asked, then rebuilds from the visible items; LoadCommandBuffer clears again
		/// by default.
		/// </summary>
		public void ReloadCommandBuffer(bool clearBuffer = true)
		{
            if(clearBuffer == true)
			     _commandBuffer.Clear();
			
 
            LoadCommandBuffer(_renderItemListVisible);
		}
		/// <summary>
		/// Records one DrawRenderer per renderer whose own object has a GlowMaterial with a
		/// Material, in item order; other renderers are not drawn. With clearBuffer false, the
		/// draws are appended to what the buffer already holds.
		/// </summary>
		public void LoadCommandBuffer( List<RenderItem> renderItemList, bool resetMaterial = false, bool clearBuffer = true)
		{
			if(_commandBuffer == null)
			{
				return;
			}

            if(clearBuffer == true)
			    _commandBuffer.Clear();


			int numInputs = (renderItemList != null) ? renderItemList.Count : 0;
			for(int i = 0;i < numInputs;i++)
			{
				RenderItem renderItem = renderItemList[i];
				
				List<UnityEngine.Renderer> rendererList = renderItem.RendererList;
				int numRenderers = (rendererList != null) ? rendererList.Count : 0;
				for(int k = 0;k < numRenderers;k++)
				{
					Renderer renderer = rendererList[k];
					GameObject goRenderer = (renderer != null) ? renderer.gameObject : null;
				
					if (renderer != null && _isIndexedRendering == false)
					{
						GlowMaterial glowMat = goRenderer.GetComponent<GlowMaterial>();
						if (glowMat != null)
						{
							if(resetMaterial == true)
							{
								glowMat.SetGlowParams(_defaultGlowMaterial, false);
							}
							Material mat = glowMat.Material;
							if (mat != null)
							{
								_commandBuffer.DrawRenderer(renderer, mat);
							}							
						}
					}
				}
			}
		}

		/// <summary>
		/// Executes the recorded draws immediately on whatever target is bound; RenderModelsAndBlur
		/// binds it before calling.
		/// </summary>
		public void Render()
		{
			if (_commandBuffer != null)
			{
				Graphics.ExecuteCommandBuffer(_commandBuffer);
			}
		}
	}




}
