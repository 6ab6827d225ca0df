/*
 * Holds a set of managed models under one name, type and flag set, and passes camera, update,
 * culling and settings calls to them. Init must run before Add or Remove, because those use the
 * lists without creating them. Add wraps each new GameObject in a model, runs its Init, and
 * records it in the full list. Models judged visible when added are also placed in a second list.
 * Remove, Find and the keyword-filtered settings methods look models up by their GameObject or by
 * name.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Sellevik Managed Model Group, CpManagedModelGroup
/// </summary>
[System.Serializable]
public class CpManagedModelGroup
{
	/****************************** Serialize Field ************************/
	[SerializeField] private string _name = null;
	[SerializeField] private int _type   = 0;
	/// <summary>
	/// Used as the model flags by the two Add overloads that take no flags; EnableCulling changes
	/// its culling bit.
	/// </summary>
	[SerializeField] private ulong _flags = 0UL;
	/***********************************************************************/


	/******************* Private Fields | Properties ***********************/
	private Camera _camera3D = null;

	[SerializeField] private List<CpManagedModel> _sceneModelList = null;
	/// <summary>
	/// Filled only in Add, from visibility at that moment; culling events do not update it.
	/// </summary>
	[SerializeField] private List<CpManagedModel> _sceneModelListVisible = null;
	/// <summary>
	/// Tracks which GameObjects are already wrapped, so Add skips repeats.
	/// </summary>
	[SerializeField] private List<GameObject> _gameObjectList = null;
	/***********************************************************************/


	public CpManagedModelGroup(string groupName = "", int groupType = 0, ulong groupFlags = 0UL)
	{
		this._name = groupName;
		this._type = groupType;
		this._flags = groupFlags;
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
	/// Passes the camera to every model already added; models added later get it from Add when
	/// their flags enable culling.
	/// </summary>
	public void SetCamera(Camera targetCamera)
	{
		_camera3D = targetCamera;
		if (_sceneModelList != null)
		{
			foreach (CpManagedModel mManaged in _sceneModelList)
			{
				mManaged.SetCamera(targetCamera);
			}
		}
	}

	public void Init()
	{
		if (_sceneModelList == null)
			_sceneModelList = new List<CpManagedModel>();


		if (_sceneModelListVisible == null)
			_sceneModelListVisible = new List<CpManagedModel>();


		if (_gameObjectList == null)
			_gameObjectList = new List<GameObject>(); // for duplicate check
	}

	/// <summary>
	/// Uses the group's flags, with _isCullingToCollider set to true.
	/// </summary>
	public void Add(params GameObject[] gameObjectList)
	{
		Add(_flags, true, gameObjectList);
	}

	public void Addtest(bool isCullingToCollider, params GameObject[] gameObjectList)
	{
		Add(_flags, isCullingToCollider, gameObjectList);
	}

	/// <summary>
	/// A GameObject already in the group is skipped, including one repeated within the same call.
	/// The model is initialized before the camera is set, and SetCamera then applies the camera to
	/// the group Init created.
	/// </summary>
	public void Add(ulong modelFlags, bool isCullingToCollider, params GameObject[] gameObjectList)
	{
		int count = (gameObjectList != null ? gameObjectList.Length : 0);
		for (int i = 0; i < count; i++)
		{
			GameObject go = gameObjectList[i];

			if (_gameObjectList.Contains(go))
				continue;

			_gameObjectList.Add(go);

			string modelName = go.name;
			int modelType = this._type;
			CpManagedModel managedModel = new CpManagedModel(modelName, modelType, modelFlags);

			managedModel.Init(go, isCullingToCollider);

			bool isVisible = true;
			bool useCulling = CpFlagUtil.HasFlag(modelFlags, (ulong)CpManagedData.Scene.Flags.ModelCulling);
			if (useCulling == true)
			{
				managedModel.SetCamera(_camera3D);
				Renderer renderer = go.GetComponentInChildren<Renderer>();
				// Without culling, the model always counts as visible. With culling, only the
				// first child Renderer's current isVisible decides, and no renderer means not
				// visible.
				isVisible = (renderer != null ? renderer.isVisible : false);
			}

			if (isVisible)
			{
				_sceneModelListVisible.Add(managedModel);
			}
			_sceneModelList.Add(managedModel);
		}
	}

	/// <summary>
	/// Removes the models from both lists and calls Clear on each of them.
	/// </summary>
	public void Remove(params GameObject[] gameObjectList)
	{
		int gameObjectCount = (gameObjectList != null ? gameObjectList.Length : 0);

		List<CpManagedModel> removeList = new List<CpManagedModel>();

		// Find games objects belong to a managedModel & generate remove list
		for (int i = 0; i < gameObjectCount; i++)
		{
			GameObject go = gameObjectList[i];

			if (_gameObjectList.Contains(go))
				_gameObjectList.Remove(go);

			int modelCountInGroup = (_sceneModelList != null && _sceneModelList.Count > 0 ? _sceneModelList.Count : 0);
			for (int j = 0; j < modelCountInGroup; j++)
			{
				CpManagedModel managedModel = _sceneModelList[j];
				if (managedModel.GO.Equals(go))
				{
					removeList.Add(managedModel);
				}
			}
		}

		int removeCount = (removeList != null ? removeList.Count : 0);
		for (int i = 0; i < removeCount; i++)
		{
			CpManagedModel managedModel = removeList[i];
			_sceneModelList.Remove(managedModel);
			_sceneModelListVisible.Remove(managedModel);
			managedModel.Clear();
		}

		if (removeList != null)
		{
			removeList.Clear();
		}
	}

	/// <summary>
	/// Returns the first model whose GO equals srcGO, or null when none does.
	/// </summary>
	public CpManagedModel Find(GameObject srcGO)
	{
		CpManagedModel returnValue = _sceneModelList.FirstOrDefault(obj => obj != null && obj.GO.Equals(srcGO));
		return returnValue;
	}

	/// <summary>
	/// A model that is in both lists has its Clear called once for each list.
	/// </summary>
	public void Clear()
	{
		int count = (_sceneModelList != null ? _sceneModelList.Count : 0);
		for (int i = 0; i < count; i++)
		{
			CpManagedModel mManaged = _sceneModelList[i];
			mManaged.Clear();
		}

		count = (_sceneModelListVisible != null ? _sceneModelListVisible.Count : 0);
		for (int i = 0; i < count; i++)
		{
			CpManagedModel mManaged = _sceneModelListVisible[i];
			mManaged.Clear();
		}

		if (_sceneModelList != null)
		{
			_sceneModelList.Clear();
		}

		if (_sceneModelListVisible != null)
		{
			_sceneModelListVisible.Clear();
		}

		if (_gameObjectList != null)
		{
			_gameObjectList.Clear();
		}
	}

	/// <summary>
	/// With keywords, only models whose name contains at least one keyword are used; matching is a
	/// case-sensitive substring test. For example, keyword "Tree" matches "PineTree_01" but not
	/// "tree_02". With no keywords, all models are used.
	/// </summary>
	public void SaveSettings(params string[] keywords)
	{
		List<CpManagedModel> targetModelList = _sceneModelList;
		if (keywords != null && keywords.Length > 0)
		{
			targetModelList = _sceneModelList.Where(obj => obj != null && keywords.Any
															(s => (obj.Name.Contains(s) == true))).ToList();
		}

		int count = (targetModelList != null ? targetModelList.Count : 0);
		if (count > 0)
		{
			foreach (var model in targetModelList)
			{
				model.SaveSettings();
			}
		}
	}

	public void RestoreSettings(params string[] keywords)
	{
		List<CpManagedModel> targetModelList = _sceneModelList;
		if (keywords != null && keywords.Length > 0)
		{
			targetModelList = _sceneModelList.Where(obj => obj != null && keywords.Any
															(s => (obj.Name.Contains(s) == true))).ToList();
		}

		int count = (targetModelList != null ? targetModelList.Count : 0);
		if (count > 0)
		{
			foreach (var model in targetModelList)
			{
				model.RestoreSettings();
			}
		}
	}

	public void EnableSettings(bool enable, params string[] keywords)
	{
		List<CpManagedModel> targetModelList = _sceneModelList;
		if (keywords != null && keywords.Length > 0)
		{
			targetModelList = _sceneModelList.Where(obj => obj != null && keywords.Any
															(s => (obj.Name.Contains(s) == true))).ToList();
		}

		int count = (targetModelList != null ? targetModelList.Count : 0);
		if (count > 0)
		{
			foreach (var model in targetModelList)
			{
				model.EnableSettings(enable);
			}
		}
	}

	/// <summary>
	/// Must run every frame for culling spheres to follow moving models.
	/// </summary>
	public void Update()
	{
		if (_sceneModelList != null)
		{
			foreach (CpManagedModel mManaged in _sceneModelList)
			{
				mManaged.Update();
			}
		}
	}

	/// <summary>
	/// Existing models switch their culling groups; a model whose Init built no group only has its
	/// flag changed.
	/// </summary>
	public void EnableCulling(bool enable)
	{
		// The culling bit of _flags follows enable, so later Add calls use it.
		_flags = (enable ? (_flags | (ulong)CpManagedData.Scene.Flags.ModelCulling) : (_flags & ~(ulong)CpManagedData.Scene.Flags.ModelCulling));

		if (_sceneModelList != null)
		{
			foreach (CpManagedModel managedModel in _sceneModelList)
			{
				managedModel.EnableCulling(enable);
			}
		}
	}
}
