/*
 * Wraps one scene model so its renderers can be culled by camera visibility and its components'
 * settings can be saved, restored, toggled and tuned. Init caches the Renderer, Animator and
 * Collider components and makes one setting wrapper per component. When the flags ask for culling,
 * it builds one bounding sphere per renderer inside a Unity CullingGroup. Update must then run
 * every frame to move those spheres with their transforms. OnCullingEvent switches the renderer,
 * and possibly all animators and colliders, on or off as visibility changes. Clear undoes Init: it
 * disposes the group, destroys debug spheres and restores saved settings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

using CpManagedData.Model.ComponentSettings;
using CpManagedData.Animation.ComponentSettings;
using CpManagedData.Physics.ComponentSettings;

/// <summary>
/// Sellevik Managed Model, CpManagedModel
/// </summary>
[System.Serializable]
public class CpManagedModel
{
	/*************************** Serialize Field ***************************/
	[SerializeField] private string _name = null;
	/// <summary>
	/// Copied in from the constructor; Init tests this value's bits for culling, culling debug and
	/// optimize.
	/// </summary>
	[SerializeField] private int _type   = 0;
	[SerializeField] private ulong _flags = 0UL;
	/***********************************************************************/


	/******************* Private Fields | Properties ***********************/
	private Camera _Camera3D = null;

	/// <summary>
	/// The root object passed to the last Init call, which the group matches against in Remove and
	/// Find.
	/// </summary>
	[SerializeField] private GameObject _goModel = null;
	[SerializeField] private List<Animator> _animatorList = null;
	[SerializeField] private List<Collider> _colliderList = null;
	[SerializeField] private List<Renderer> _rendererList = null;

	/// <summary>
	/// Index i of these arrays, of _rendererList and of the CullingGroup's sphere indices all refer
	/// to the same renderer.
	/// </summary>
	private Transform[] _transformList = null;
	private BoundingSphere[] _bSphereList = null;
	private CullingGroup _cullingGroup = null;
	/// <summary>
	/// Debug spheres are added in renderer order, so OnCullingEvent reads them by the event's
	/// index.
	/// </summary>
	private List<GameObject> _debugBoundSphereList = null;

	/// <summary>
	/// Setting wrappers, one per non-null component, built by Init; the Save, Restore, Enable and
	/// Optimize methods loop over these.
	/// </summary>
	private List<RendererSetting> _rendererSettingList = null;
	private List<AnimatorSetting> _animatorSettingList = null;
	private List<ColliderSetting> _colliderSettingList = null;
	/***********************************************************************/


	/********************* Bool Flags : private or get + set  **************/
	bool _isCullingEnabled = false;
	bool _isCullingDebugEnabled = false;
	/// <summary>
	/// Read from _flags only in Init; EnableCulling can change _isCullingEnabled later without a
	/// new Init.
	/// </summary>
	bool _isOptimizeComponentsEnabled = false;
	/***********************************************************************/

	private bool _autoDisableAnimator = true;
	/// <summary>
	/// Neither value changes after construction, so every culling event toggles all animators and
	/// colliders.
	/// </summary>
	private bool _autoDisableCollider = true;

	// true => IsCullingToRenderer, false => IsCullingToCollider
	private bool _isCullingToCollider = true;

	/// <summary>
	/// Only stores the identity and flags; no components are gathered until Init.
	/// </summary>
	public CpManagedModel(string modelName, int modelType, ulong modelFlags)
	{
		_name = modelName;
		_type = modelType;
		_flags = modelFlags;
	}

	public string Name
	{
		get { return _name; }
		set { _name = value; }
	}
	public int Type
	{
		get { return _type; }
		set { _type = value; }
	}
	public ulong Flags
	{
		get { return _flags; }
		set { _flags = value; }
	}
	/// <summary>
	/// Null until Init has been given a non-null object.
	/// </summary>
	public GameObject GO
	{
		get { return _goModel; }
	}
	/// <summary>
	/// Can be called before or after Init; a camera stored first is applied when Init creates the
	/// culling group.
	/// </summary>
	public void SetCamera(Camera cam)
	{
		_Camera3D = cam;
		if (_cullingGroup != null && _Camera3D != null)
		{
			_cullingGroup.targetCamera = _Camera3D;
			_cullingGroup.SetDistanceReferencePoint(_Camera3D.transform);
		}
	}

	/// <summary>
	/// Gathers components and builds culling state in a fixed order: old state torn down,
	/// components cached, wrappers built, flags read, then the optimize pass and the culling group.
	/// A null go leaves the previous state untouched.
	/// </summary>
	public void Init(GameObject go, bool isCullingToCollider, bool includeInactive = true, params string[] keywords)
	{
		if (go == null)
			return;

		// A repeated Init disposes the old group and destroys its debug spheres before building
		// new ones.
		if (_cullingGroup != null)
		{
			_cullingGroup.Dispose();
			_cullingGroup = null;
		}
		if (_debugBoundSphereList != null)
		{
			foreach (var oldSphere in _debugBoundSphereList)
			{
				if (oldSphere != null)
					GameObject.DestroyImmediate(oldSphere as UnityEngine.Object);
			}
			_debugBoundSphereList.Clear();
		}

		this._goModel = go;
		_isCullingToCollider = isCullingToCollider;

		if (_animatorList == null)
			_animatorList = new List<Animator>();
		_animatorList.Clear();
		if (_colliderList == null)
			_colliderList = new List<Collider>();
		_colliderList.Clear();
		if (_rendererList == null)
			_rendererList = new List<Renderer>();
		_rendererList.Clear();

		// Cache the components
		var childRenderers = (go != null ? go.GetComponentsInChildren<Renderer>(includeInactive) : null);
		if (childRenderers != null)
		{
			_rendererList.AddRange(childRenderers);
		}


		var childAnimators = (go != null ? go.GetComponentsInChildren<Animator>(includeInactive) : null);
		// GetComponentsInParent includes go itself, as does GetComponentsInChildren, so an
		// Animator on go is added to the list twice.
		var parentAnimators = (go != null ? go.GetComponentsInParent<Animator>(includeInactive) : null);
		if (parentAnimators != null)
		{
			_animatorList.AddRange(parentAnimators);
		}

		if (childAnimators != null)
		{
			_animatorList.AddRange(childAnimators);
		}
		var childColliders = (go != null ? go.GetComponentsInChildren<Collider>(includeInactive) : null);
		// The same holds for colliders: one on go itself appears in both arrays.
		var parentColliders = (go != null ? go.GetComponentsInParent<Collider>(includeInactive) : null);
		if (parentColliders != null)
		{
			_colliderList.AddRange(parentColliders);
		}

		if (childColliders != null)
		{
			_colliderList.AddRange(childColliders);
		}


		if (_rendererSettingList == null)
			_rendererSettingList = new List<RendererSetting>();

		if (_animatorSettingList == null)
			_animatorSettingList = new List<AnimatorSetting>();

		if (_colliderSettingList == null)
			_colliderSettingList = new List<ColliderSetting>();

		_rendererSettingList.Clear();
		_animatorSettingList.Clear();
		_colliderSettingList.Clear();


		foreach (var animator in _animatorList)
		{
			if (animator != null)
			{
				AnimatorSetting animSetting = new AnimatorSetting(animator);
				_animatorSettingList.Add(animSetting);
			}
		}

		foreach (var collider in _colliderList)
		{
			if (collider != null)
			{
				ColliderSetting colliderSetting = new ColliderSetting(collider);
				_colliderSettingList.Add(colliderSetting);
			}
		}

		int rendererCount = (_rendererList != null ? _rendererList.Count : 0);
		// With no renderers, the method returns before the flags are read, so no culling group is
		// built and no optimize pass runs.
		if (rendererCount <= 0)
			return;

		foreach (Renderer r in _rendererList)
		{
			if (r != null)
			{
				RendererSetting rendSetting = new RendererSetting(r);
				_rendererSettingList.Add(rendSetting);
			}
		}

		_isCullingEnabled = CpFlagUtil.HasFlag(_flags, (ulong)CpManagedData.Scene.Flags.ModelCulling);
		_isCullingDebugEnabled = CpFlagUtil.HasFlag(_flags, (ulong)CpManagedData.Scene.Flags.ModelCullingDebug);
		_isOptimizeComponentsEnabled = CpFlagUtil.HasFlag(_flags, (ulong)CpManagedData.Scene.Flags.ModelOptimizeSettings);


		// Runs after the wrappers exist, so the optimize pass acts on the components just cached.
		if (_isOptimizeComponentsEnabled)
		{
			OptimizeSettings();
		}

		if (!_isCullingEnabled)
			return;


		// The arrays are sized to the full renderer count, because culling event indices are used
		// to index _rendererList directly.
		_cullingGroup = new CullingGroup();
		_transformList = new Transform[rendererCount];
		_bSphereList = new BoundingSphere[rendererCount];

		if (_isCullingDebugEnabled && _debugBoundSphereList == null)
			_debugBoundSphereList = new List<GameObject>();

		for (int i = 0; i < rendererCount; i++)
		{
			Renderer rendererInList = _rendererList[i];
			Transform rendererTransform = rendererInList.GetComponent<Transform>();
			// BoundingSphere is a struct, so this is a copy; it is written back into the array
			// below.
			BoundingSphere boundingSphere = _bSphereList[i];

			var meshFilter = rendererInList.gameObject.GetComponent<MeshFilter>();
			var skinnedMeshRenderer = rendererInList.gameObject.GetComponent<SkinnedMeshRenderer>();
			Mesh mesh = (meshFilter != null ? meshFilter.sharedMesh :
								(skinnedMeshRenderer != null ? skinnedMeshRenderer.sharedMesh :
								 null));



			// A renderer with no mesh falls back to a unit box, whose extents are 0.5 on each
			// axis.
			Bounds bounds = (mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one));
			Vector3 pivotOffset = bounds.center;
			// Radius is the length of the half-size vector times pi. For extents (1,1,1): sqrt(3)
			// ≈ 1.732, times 3.1416 ≈ 5.44. For the unit-box fallback: 0.866 × 3.1416 ≈ 2.72.
			float radius = Mathf.Sqrt(bounds.extents.sqrMagnitude) * Mathf.Sqrt(Mathf.PI * Mathf.PI);

			// exctract a sphere from the mesh bound box
			boundingSphere.position = rendererTransform.position;
			// The sphere sits at the renderer's pivot, not at the mesh's bounds centre; Update
			// keeps it there.
			boundingSphere.radius = radius;

			_transformList[i] = rendererTransform;
			_bSphereList[i] = boundingSphere;

			// [[[ Debug Model Display Bounding Sphere : Begin
			if (_isCullingDebugEnabled)
			{
				var sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
				if (sphere != null)
				{
					var goSphereCollider = sphere.GetComponent<SphereCollider>();
					if (goSphereCollider != null)
						GameObject.DestroyImmediate(goSphereCollider as UnityEngine.Object); // DestroyImmediate is works during both editor and application

					// The debug sphere follows the renderer because it is parented to it. It is
					// lifted by the bounds centre's y only.
					sphere.transform.parent = rendererTransform;
					sphere.name = "Bounding Sphere - " + rendererTransform.gameObject.name;
					sphere.transform.localPosition = new Vector3(0f, pivotOffset.y, 0f);
					sphere.transform.localRotation = Quaternion.identity;
					sphere.transform.localScale = new Vector3(radius, radius, radius);

					Renderer goRenderer = sphere.GetComponent<Renderer>();
					if (goRenderer != null)
					{
						goRenderer.receiveShadows = false;
						goRenderer.lightProbeUsage = LightProbeUsage.Off;
						goRenderer.shadowCastingMode = ShadowCastingMode.Off;
						goRenderer.reflectionProbeUsage = ReflectionProbeUsage.Off;
					}

					Color color = Color.yellow;
					color.a = 0.4f;

					var shader = Shader.Find("Sellevik/Fade/FadeAlpha");
					// Each debug sphere gets its own new material, so DebugDrawVisibility can
					// recolour one sphere without touching the others.
					goRenderer.sharedMaterial = new Material(shader);
					goRenderer.sharedMaterial.SetColor("_FadeColor", color);
					goRenderer.sharedMaterial.SetFloat("_FadeWeight", 1f);
					_debugBoundSphereList.Add(sphere);
				}
			}
			// Display Bounding Sphere : End ]]]
		}

		if (_cullingGroup != null)
		{
			_cullingGroup.SetBoundingSpheres(_bSphereList);
			float near = 0f;
			float far = 10f;
			float farest = 100f;
			// The three values split the distance from the reference point into the bands 0–10,
			// 10–100 and beyond 100.
			_cullingGroup.SetBoundingDistances(new float[] { near, far, farest });
			if (_Camera3D != null)
			{
				_cullingGroup.SetDistanceReferencePoint(_Camera3D.transform);
				_cullingGroup.targetCamera = _Camera3D;
			}
			// Set last, after spheres, distances and camera, so events are raised only once the
			// group is fully configured.
			_cullingGroup.onStateChanged = this.OnCullingEvent;
			_cullingGroup.enabled = _isCullingEnabled;
		}
	}
	/// <summary>
	/// Undoes Init. Restore calls run before their lists are cleared, because the restore methods
	/// read those lists. The owning GameObject reference in _goModel is kept.
	/// </summary>
	public void Clear()
	{
		if (_cullingGroup != null)
		{
			_cullingGroup.Dispose();
			_cullingGroup = null;
		}

		_bSphereList = null;
		_transformList = null;

		if (_debugBoundSphereList != null)
		{
			foreach (var go in _debugBoundSphereList)
			{
				if (go != null)
				{
					GameObject.DestroyImmediate(go as UnityEngine.Object);
				}
			}
			_debugBoundSphereList.Clear();
		}

		if (_animatorSettingList != null)
		{
			RestoreAnimatorSettings();
			_animatorSettingList.Clear();
		}

		if (_rendererSettingList != null)
		{
			RestoreRendererSettings();
			_rendererSettingList.Clear();
		}


		if (_colliderSettingList != null)
		{
			RestoreColliderSettings();
			_colliderSettingList.Clear();
		}


		if (_animatorList != null)
		{
			_animatorList.Clear();
		}


		if (_rendererList != null)
		{
			_rendererList.Clear();
		}


		if (_colliderList != null)
		{
			_colliderList.Clear();
		}
	}


	/// <summary>
	/// Each of the per-type Save, Restore, Enable and Optimize methods below does nothing when its
	/// wrapper list is null or empty, and skips null entries.
	/// </summary>
	public void SaveRendererSettings()
	{
		int count = (_rendererSettingList != null ? _rendererSettingList.Count : 0);
		if (count <= 0)
			return;

		foreach (var rendererSetting in _rendererSettingList)
		{
			if (rendererSetting != null)
			{
				rendererSetting.Save();
			}
		}
	}

	public void RestoreRendererSettings()
	{
		int count = (_rendererSettingList != null ? _rendererSettingList.Count : 0);
		if (count <= 0)
			return;

		foreach (var rendererSetting in _rendererSettingList)
		{
			if (rendererSetting != null)
			{
				rendererSetting.Restore();
			}
		}
	}

	public void EnableRenderers(bool enable)
	{
		int count = (_rendererSettingList != null ? _rendererSettingList.Count : 0);
		if (count <= 0)
			return;

		foreach (var rendererSetting in _rendererSettingList)
		{
			if (rendererSetting != null)
			{
				rendererSetting.Enable(enable);
			}
		}
	}

	public void OptimizeRendererSettings()
	{
		int count = (_rendererSettingList != null ? _rendererSettingList.Count : 0);
		if (count <= 0)
			return;

		foreach (var rendererSetting in _rendererSettingList)
		{
			if (rendererSetting != null)
			{
				rendererSetting.Optimize();
			}
		}
	}

	public void SaveAnimatorSettings()
	{
		int count = (_animatorSettingList != null ? _animatorSettingList.Count : 0);
		if (count <= 0)
			return;

		foreach (var animatorSetting in _animatorSettingList)
		{
			if (animatorSetting != null)
			{
				animatorSetting.Save();
			}
		}
	}

	public void RestoreAnimatorSettings()
	{
		int count = (_animatorSettingList != null ? _animatorSettingList.Count : 0);
		if (count <= 0)
			return;

		foreach (var animatorSetting in _animatorSettingList)
		{
			if (animatorSetting != null)
			{
				animatorSetting.Restore();
			}
		}
	}

	public void EnableAnimators(bool enable)
	{
		int count = (_animatorSettingList != null ? _animatorSettingList.Count : 0);
		if (count <= 0)
			return;

		foreach (var animatorSetting in _animatorSettingList)
		{
			if (animatorSetting != null)
			{
				animatorSetting.Enable(enable);
			}
		}
	}

	public void OptimizeAnimatorSettings()
	{
		int count = (_animatorSettingList != null ? _animatorSettingList.Count : 0);
		if (count <= 0)
			return;

		foreach (var animatorSetting in _animatorSettingList)
		{
			if (animatorSetting != null)
			{
				animatorSetting.Optimize();
			}
		}
	}

	public void SaveColliderSettings()
	{
		int count = (_colliderSettingList != null ? _colliderSettingList.Count : 0);
		if (count <= 0)
			return;

		foreach (var colliderSetting in _colliderSettingList)
		{
			if (colliderSetting != null)
			{
				colliderSetting.Save();
			}
		}
	}

	public void RestoreColliderSettings()
	{
		int count = (_colliderSettingList != null ? _colliderSettingList.Count : 0);
		if (count <= 0)
			return;

		foreach (var colliderSetting in _colliderSettingList)
		{
			if (colliderSetting != null)
			{
				colliderSetting.Restore();
			}
		}
	}

	public void EnableColliders(bool enable)
	{
		int count = (_colliderSettingList != null ? _colliderSettingList.Count : 0);
		if (count <= 0)
			return;

		foreach (var colliderSetting in _colliderSettingList)
		{
			if (colliderSetting != null)
			{
				colliderSetting.Enable(enable);
			}
		}
	}

	/// <summary>
	/// Colliders have no optimize step, so OptimizeSettings calls only the renderer and animator
	/// passes.
	/// </summary>
	public void OptimizeColliderSettings()
	{
	}


	public void SaveSettings()
	{
		SaveAnimatorSettings();
		SaveColliderSettings();
		SaveRendererSettings();
	}

	/// <summary>
	/// When the optimize flag was set at Init, the optimize pass runs again after restoring,
	/// leaving the model in its optimized state.
	/// </summary>
	public void RestoreSettings()
	{
		RestoreAnimatorSettings();
		RestoreColliderSettings();
		RestoreRendererSettings();

		if(_isOptimizeComponentsEnabled)
		{
			OptimizeSettings();
		}
	}

	public void EnableSettings(bool enable)
	{
		EnableAnimators(enable);
		EnableColliders(enable);
		EnableRenderers(enable);
	}

	public void OptimizeSettings()
	{
		OptimizeRendererSettings();
		OptimizeAnimatorSettings();
	}

	/// <summary>
	/// Call once per frame while culling is on. It moves each sphere to its transform's current
	/// position and follows the camera for distance bands. The sphere loop runs only when the
	/// renderer list and both arrays have the same length.
	/// </summary>
	public void Update()
	{
		if (!_isCullingEnabled)
			return;

		int componentCount = (_rendererList != null ? _rendererList.Count : 0);
		int transformCount = (_transformList != null ? _transformList.Length : 0);
		int boundSphereCount = (_bSphereList != null ? _bSphereList.Length : 0);
		int totalCount = componentCount + transformCount + boundSphereCount;
		if (totalCount > 0 && componentCount == transformCount && componentCount == boundSphereCount)
		{
			for (int i = 0; i < componentCount; i++)
			{
				Transform rendererTransform = _transformList[i];
				BoundingSphere boundingSphere = _bSphereList[i];

				if (rendererTransform != null)
				{
					boundingSphere.position = rendererTransform.position;
					// The modified struct copy must be stored back, or the sphere keeps its old
					// position.
					_bSphereList[i] = boundingSphere;
				}
			}
		}

		if (_Camera3D != null && _cullingGroup != null)
		{
			_cullingGroup.SetDistanceReferencePoint(_Camera3D.transform);
		}
	}

	/// <summary>
	/// Handles one sphere's state change. The renderer at that index follows visibility, while
	/// every animator follows it too. Colliders follow it only when _isCullingToCollider is false,
	/// and stay enabled otherwise.
	/// </summary>
	private void OnCullingEvent(CullingGroupEvent cullingEvent)
	{
		if (!_isCullingEnabled)
			return;

		int index = cullingEvent.index; // index : Renderer/Transform : 0, 1, 2, ... N
		bool isVisible = cullingEvent.isVisible;
		Renderer r = _rendererList[index];
		if (r != null)
		{
			r.enabled = isVisible;
			if (_isCullingDebugEnabled)
			{
				GameObject go = r.gameObject;
				GameObject goBoundSphere = _debugBoundSphereList[index];
				DebugDrawVisibility(go, goBoundSphere, isVisible);
			}
		}

		if (_animatorList != null && _autoDisableAnimator)
			foreach (Animator animator in _animatorList)
			{
				if (animator != null)
				{
					animator.enabled = isVisible;
				}
			}

		if (_colliderList != null && _autoDisableCollider)
			foreach (Collider collider in _colliderList)
			{
				if (collider != null)
				{
					collider.enabled = (_isCullingToCollider == true ? true : isVisible);
				}
			}
	}

	/// <summary>
	/// Does not create a culling group: if Init built none, only the flag and field change until
	/// the next Init.
	/// </summary>
	public void EnableCulling(bool enable)
	{
		// The culling bit of _flags follows enable, so a later Init uses it.
		_flags = (enable ? (_flags | (ulong)CpManagedData.Scene.Flags.ModelCulling) : (_flags & ~(ulong)CpManagedData.Scene.Flags.ModelCulling));
		_isCullingEnabled = enable; // Don't Check the 'UseCulling' Flag!

		if (_cullingGroup != null)
		{
			// DONT'T call SetDistanceReferencePoint() & targetCamera here!
			_cullingGroup.enabled = enable;
		}
	}

	/// <summary>
	/// True as soon as any sphere is visible. It needs Init to have built the culling group and
	/// sphere array, since both are used without a null check.
	/// </summary>
	public bool IsVisible()
	{
		bool isVisible = false;
		int count = _bSphereList.Length;
		for (int i = 0; i < count; i++)
		{
			isVisible = _cullingGroup.IsVisible(i);
			if (isVisible)
				break;
		}
		return isVisible;
	}

	/// <summary>
	/// Logs the new state and recolours the bounding sphere: green when visible, red when not, both
	/// at 0.4 alpha.
	/// </summary>
	private void DebugDrawVisibility(GameObject goMesh, GameObject goBoundingSphere, bool isVisible)
	{
		GameObject go = goMesh;
		string stateString = "<color=yellow>Unhandled State</color>";
		if (isVisible == true)
		{
			stateString = "<color=green>Visible</color>";
		}
		else if (isVisible == false)
		{
			stateString = "<color=red>NOT Visible</color>";
		}

		if (go != null)
		{
			Debug.Log("OnRendererVisibilityChanged : " + go.name + " <" + stateString + ">");
		}

		if (goBoundingSphere != null)
		{
			Color color = Color.yellow;
			if (isVisible == true)
			{
				color = Color.green;
			}
			else if (isVisible == false)
			{
				color = Color.red;
			}
			color.a = 0.4f;
			var shader = Shader.Find("Sellevik/Fade/FadeAlpha");
			Renderer sphereRenderer = goBoundingSphere.GetComponent<Renderer>();
			sphereRenderer.sharedMaterial.shader = shader;
			sphereRenderer.sharedMaterial.SetColor("_FadeColor", color);
			sphereRenderer.sharedMaterial.SetFloat("_FadeWeight", 1f);
		}
	}
}
