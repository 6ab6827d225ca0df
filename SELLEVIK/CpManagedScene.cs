/*
 * Keeps one scene's registry of UI groups and model groups, each keyed by an integer group type,
 * along with the scene's UI and 3D cameras and a bit-flag word that is copied into every group the
 * scene creates or adopts. Callers create a scene, call Init (or read a list property) so the
 * group lists exist, set the cameras, and then fill groups through AddUI and the AddXxxModels
 * methods. Those methods find or create a group of the needed type and pass it the GameObjects
 * that CpGameObjectUtil finds under a root object. The Save, Restore and Enable settings methods
 * forward the call to all groups or to the groups of one type. Update runs the per-frame group
 * updates, models only while the ModelCulling bit is set, and Clear empties both lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Serializable, so the private fields marked SerializeField are stored by Unity along with the
/// object that owns this scene.
/// </summary>
[Serializable]
public class CpManagedScene
{
    /// <summary>
    /// CpSceneManager matches scenes by this name together with Type when it adds or fetches a
    /// scene by name.
    /// </summary>
    [SerializeField]
    private string _name;
    /// <summary>
    /// Kept as a plain int, so callers pass enum values cast to int; CpSceneManager looks scenes up
    /// by it.
    /// </summary>
    [SerializeField]
    private int _type;
    /// <summary>
    /// Groups built by AddUIGroup/AddModelGroup or adopted by their object overloads each take a
    /// copy of this word. Its ModelCulling bit decides whether UpdateManagedModels does anything,
    /// and EnableCulling is the method that toggles that bit.
    /// </summary>
    [SerializeField]
    private ulong _flags;
    /// <summary>
    /// Stored by SetCamera3D and handed to each model group, including groups that
    /// AddModelGroup(string, int) creates later.
    /// </summary>
    [SerializeField]
    private Camera _camera3D;
    /// <summary>
    /// Stored by SetCameraUI; it reaches only the UI groups that are already in the list when that
    /// method is called.
    /// </summary>
    [SerializeField]
    private Camera _cameraUI;
    /// <summary>
    /// Stays null until Init runs or UIGroupList is read; most methods quietly skip their work
    /// while it is null.
    /// </summary>
    [SerializeField]
    private List<CpManagedUIGroup> _uiGroupList;
    /// <summary>
    /// Follows the same lazy-creation rule as the UI list; new model groups are built only by
    /// AddModelGroup(string, int).
    /// </summary>
    [SerializeField]
    private List<CpManagedModelGroup> _modelGroupList;

    public CpManagedScene(string sceneName)
    {
        // Leaves both group lists null. Call Init, or read UIGroupList/ModelGroupList, before
        // adding groups; otherwise the Add methods build groups but do not register them.
        _name = sceneName;
        _type = (int)CpManagedData.Scene.Type.Default;
        _flags = (ulong)CpManagedData.Scene.Flags.Default;
    }

    public CpManagedScene(string sceneName, int sceneType)
    {
        // Only the flags fall back to the Default value here.
        _name = sceneName;
        _type = sceneType;
        _flags = (ulong)CpManagedData.Scene.Flags.Default;
    }

    public CpManagedScene(string sceneName, int sceneType, ulong sceneFlags)
    {
        // The given flags become the value copied into every group this scene creates or adopts.
        _name = sceneName;
        _type = sceneType;
        _flags = sceneFlags;
    }

    // 名前
    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    // タイプ
    public int Type
    {
        get { return _type; }
        set { _type = value; }
    }

    // フラグ
    public ulong Flags
    {
        get { return _flags; }
        // Assigning Flags replaces the whole word, ModelCulling bit included, but does not reach
        // groups that already exist; each of them keeps the copy it took when it was added.
        set { _flags = value; }
    }

    // UIグループリスト
    public List<CpManagedUIGroup> UIGroupList
    {
        // Reading this property creates the list if it is missing, so after one read the
        // null-guarded Add methods register groups just as they would after Init.
        get { return _uiGroupList ?? (_uiGroupList = new List<CpManagedUIGroup>()); }
    }

    // モデルグループリスト
    public List<CpManagedModelGroup> ModelGroupList
    {
        // Creates the model list lazily in the same way.
        get { return _modelGroupList ?? (_modelGroupList = new List<CpManagedModelGroup>()); }
    }

    // 初期化
    public void Init()
    {
        // Creates only the lists that are missing; lists that are already present keep their
        // groups, so a second call changes nothing.
        if (_uiGroupList == null)
        {
            _uiGroupList = new List<CpManagedUIGroup>();
        }

        if (_modelGroupList == null)
        {
            _modelGroupList = new List<CpManagedModelGroup>();
        }
    }

    // クリア
    public void Clear()
    {
        // Clears UI first, then models; each step does nothing when its list is null.
        ClearUI();
        ClearModels();
    }

    // クリア
    public void ClearUI()
    {
        if (_uiGroupList != null)
        {
            // Only drops the UI groups from the list; unlike ClearModels, it does not call Clear
            // on the groups themselves.
            _uiGroupList.Clear();
        }
    }

    // クリア
    public void ClearModels()
    {
        if (_modelGroupList != null)
        {
            foreach (CpManagedModelGroup modelGroup in _modelGroupList)
            {
                // Each model group clears its own data before the list lets go of it.
                modelGroup.Clear();
            }
            _modelGroupList.Clear();
        }
    }

    // UI用カメラの設定
    public void SetCameraUI(Camera cam)
    {
        // The camera is stored even when the list is null. Groups added afterwards through
        // AddUIGroup are not given it here, so call this again after adding UI groups.
        _cameraUI = cam;
        if (_uiGroupList != null)
        {
            foreach (CpManagedUIGroup uiGroup in _uiGroupList)
            {
                uiGroup.SetCamera(_cameraUI);
            }
        }
    }

    // UI用カメラの取得
    public Camera GetCameraUI()
    {
        return _cameraUI;
    }

    // 3D用カメラの設定
    public void SetCamera3D(Camera cam)
    {
        // The camera is stored before the loop so that AddModelGroup(string, int) can hand the
        // same camera to groups created later.
        _camera3D = cam;
        if (_modelGroupList != null)
        {
            foreach (CpManagedModelGroup modelGroup in _modelGroupList)
            {
                modelGroup.SetCamera(_camera3D);
            }
        }
    }

    // 3D用カメラの取得
    public Camera GetCamera3D()
    {
        return _camera3D;
    }

    // UIグループの取得
    public CpManagedUIGroup GetUIGroup(int uiGroupType)
    {
        CpManagedUIGroup uiGroup = null;
        if (_uiGroupList != null)
        {
            // Returns the first group whose Type matches, skipping null entries; returns null when
            // nothing matches or the list does not exist.
            uiGroup = _uiGroupList.FirstOrDefault<CpManagedUIGroup>(obj => (obj != null) && (obj.Type == uiGroupType));
        }
        return uiGroup;
    }

    // UIグループの追加
    public CpManagedUIGroup AddUIGroup(string groupName, int groupType)
    {
        CpManagedUIGroup uiGroup = null;
        // This test always passes, so every call builds a new group without searching for an
        // existing group of the same type; AddUI does that search itself before calling here.
        if (uiGroup == null)
        {
            // The group takes a copy of the scene flags as they are at creation time.
            ulong flags = _flags;
            uiGroup = new CpManagedUIGroup(groupName, groupType, flags);

            // リスト登録
            if ((uiGroup != null) && (_uiGroupList != null))
            {
                // Init runs only when the group is actually registered; if the list is null, the
                // group is returned uninitialised and unlisted.
                uiGroup.Init();
                _uiGroupList.Add(uiGroup);
            }
        }
        return uiGroup;
    }

    // UIグループの追加
    public void AddUIGroup(CpManagedUIGroup uiGroup)
    {
        if (_uiGroupList != null)
        {
            // 含んでいるかチェック
            bool isContains = _uiGroupList.Contains(uiGroup);
            // Adding a group that is already in the list does nothing. Otherwise the group's flags
            // are overwritten with the scene's flags; no Init call and no camera are applied here.
            if (!isContains)
            {
                uiGroup.Flags = _flags;
                _uiGroupList.Add(uiGroup);
            }
        }
    }

    // uiGroup内の値を保存する
    // keywordsが指定された場合は、指定されたキーワードで設定内容を保存する
    public void SaveUISettings(int groupType = -1, params string[] keywords)
    {
        List<CpManagedUIGroup> uiGroupList = _uiGroupList;
        // Any negative groupType, including the default -1, selects every group; 0 or above keeps
        // only the groups of that type. For example, groupType 2 with groups of types 1, 2 and 2
        // saves the two type-2 groups. The keywords pass through unchanged to each group.
        if (groupType > -1)
        {
            uiGroupList = _uiGroupList.Where(obj => (obj != null) && (obj.Type == groupType)).ToList();
        }

        foreach (CpManagedUIGroup uiGroup in uiGroupList)
        {
            if (uiGroup != null)
            {
                uiGroup.SaveSettings(keywords);
            }
        }
    }

    // uiGroup内の値の設定を復元する
    // keywordsが指定された場合は、指定されたキーワードで設定内容を復元する
    public void RestoreUISettings(int groupType = -1, params string[] keywords)
    {
        List<CpManagedUIGroup> uiGroupList = _uiGroupList;
        // Uses the same selection rule as SaveUISettings; each selected group restores whatever it
        // saved.
        if (groupType > -1)
        {
            uiGroupList = _uiGroupList.Where(obj => (obj != null) && (obj.Type == groupType)).ToList();
        }

        foreach (CpManagedUIGroup uiGroup in uiGroupList)
        {
            if (uiGroup != null)
            {
                uiGroup.RestoreSettings(keywords);
            }
        }
    }

    // uiGroup内の値の設定の有効/無効を設定する
    // keywordsが指定された場合は、指定されたキーワードで設定の有効/無効を設定する
    public void EnableUISettings(bool enable, int groupType = -1, params string[] keywords)
    {
        List<CpManagedUIGroup> uiGroupList = _uiGroupList;
        // Uses the same group selection as SaveUISettings; enable is forwarded unchanged along
        // with the keywords.
        if (groupType > -1)
        {
            uiGroupList = _uiGroupList.Where(obj => (obj != null) && (obj.Type == groupType)).ToList();
        }

        foreach (CpManagedUIGroup uiGroup in uiGroupList)
        {
            if (uiGroup != null)
            {
                uiGroup.EnableSettings(enable, keywords);
            }
        }
    }

    // UIグループにUIデータを追加する
    public void AddUI(GameObject goRoot, bool includeInactive, int groupType, int searchMode = 0, params string[] keywords)
    {
        // タイプからグループを取得する
        CpManagedUIGroup uiGroup = null;
        // The int is cast to the UI group enum only to name a newly created group; a value with no
        // matching enum member gets its number as the name, because Enum.ToString falls back to
        // the numeric text.
        CpManagedData.UI.GroupType uiGroupType = (CpManagedData.UI.GroupType)groupType;
        string groupName = uiGroupType.ToString();

        // リスト内のグループを取得する
        // 存在しない場合はグループを追加する
        if (_uiGroupList != null)
        {
            // Repeated calls with the same groupType therefore add into one group; a new group is
            // built only while the list exists.
            uiGroup = _uiGroupList.FirstOrDefault<CpManagedUIGroup>(obj => (obj != null) && (obj.Type == groupType));
            if (uiGroup == null)
            {
                uiGroup = AddUIGroup(groupName, groupType);
            }
        }

        // UIデータの追加処理
        if (uiGroup != null)
        {
            // 指定された親の下につながるオブジェクトをすべて検索して配列に格納
            List<GameObject> goList = CpGameObjectUtil.FindAll<Transform>(goRoot, includeInactive, searchMode, keywords);
            // Unlike AddModels, an empty search result is still passed to Add, as a zero-length
            // array.
            GameObject[] goArray = goList.ToArray();

            // UIグループにUIデータを追加する
            uiGroup.Add(goArray);
        }
    }

    // モデルグループの取得
    public CpManagedModelGroup GetModelGroup(int groupType)
    {
        CpManagedModelGroup modelGroup = null;
        if (_modelGroupList != null)
        {
            // Uses the same first-match lookup by type as GetUIGroup.
            modelGroup = _modelGroupList.FirstOrDefault<CpManagedModelGroup>(obj => (obj != null) && (obj.Type == groupType));
        }
        return modelGroup;
    }

    // モデルグループの追加
    public CpManagedModelGroup AddModelGroup(string groupName, int groupType)
    {
        CpManagedModelGroup modelGroup = null;
        if (_modelGroupList != null)
        {
            // Unlike AddUIGroup, this searches first and returns an existing group of the same
            // type unchanged, so in that case the name argument is ignored.
            modelGroup = _modelGroupList.FirstOrDefault<CpManagedModelGroup>(obj => (obj != null) && (obj.Type == groupType));
        }

        if (modelGroup == null)
        {
            ulong flags = _flags;
            modelGroup = new CpManagedModelGroup(groupName, groupType, flags);

            // リスト登録
            if ((modelGroup != null) && (_modelGroupList != null))
            {
                modelGroup.Init();
                // A new group picks up the current 3D camera, which is still null if SetCamera3D
                // has not run. When the list is null, the group is returned without Init and
                // without a camera.
                modelGroup.SetCamera(_camera3D);
                _modelGroupList.Add(modelGroup);
            }
        }
        return modelGroup;
    }

    // モデルグループの追加
    public void AddModelGroup(CpManagedModelGroup modelGroup)
    {
        if (_modelGroupList != null)
        {
            // 含んでいるかチェック
            bool isContains = _modelGroupList.Contains(modelGroup);
            // Follows the same adopt rule as the UI overload: a group already in the list is
            // ignored, and any other group has its flags overwritten with the scene's flags but
            // gets no Init call and no camera.
            if (!isContains)
            {
                modelGroup.Flags = _flags;
                _modelGroupList.Add(modelGroup);
            }
        }
    }

    // modelGroup内の値を保存する
    // keywordsが指定された場合は、指定されたキーワードで設定内容を保存する
    public void SaveModelSettings(int groupType = -1, params string[] keywords)
    {
        List<CpManagedModelGroup> modelGroupList = _modelGroupList;
        // Applies the same group selection as SaveUISettings to the model groups.
        if (groupType > -1)
        {
            modelGroupList = _modelGroupList.Where(obj => (obj != null) && (obj.Type == groupType)).ToList();
        }

        foreach (CpManagedModelGroup modelGroup in modelGroupList)
        {
            if (modelGroup != null)
            {
                modelGroup.SaveSettings(keywords);
            }
        }
    }

    // modelGroup内の値の設定を復元する
    // keywordsが指定された場合は、指定されたキーワードで設定内容を復元する
    public void RestoreModelSettings(int groupType = -1, params string[] keywords)
    {
        List<CpManagedModelGroup> modelGroupList = _modelGroupList;
        // Uses the same selection rule; each selected model group restores its own saved settings.
        if (groupType > -1)
        {
            modelGroupList = _modelGroupList.Where(obj => (obj != null) && (obj.Type == groupType)).ToList();
        }

        foreach (CpManagedModelGroup modelGroup in modelGroupList)
        {
            if (modelGroup != null)
            {
                modelGroup.RestoreSettings(keywords);
            }
        }
    }

    // modelGroup内の値の設定の有効/無効を設定する
    // keywordsが指定された場合は、指定されたキーワードで設定の有効/無効を設定する
    public void EnableModelSettings(bool enable, int groupType = -1, params string[] keywords)
    {
        List<CpManagedModelGroup> modelGroupList = _modelGroupList;
        // Uses the same selection rule; enable and the keywords go unchanged to each selected
        // model group.
        if (groupType > -1)
        {
            modelGroupList = _modelGroupList.Where(obj => (obj != null) && (obj.Type == groupType)).ToList();
        }

        foreach (CpManagedModelGroup modelGroup in modelGroupList)
        {
            if (modelGroup != null)
            {
                modelGroup.EnableSettings(enable, keywords);
            }
        }
    }

    // モデルグループにモデルデータを追加する
    public void AddModels(int modelGroupType, GameObject goRoot, bool includeInactive, int searchMode, params string[] keywords)
    {
        CpManagedModelGroup modelGroup = null;

        // リスト内からタイプの一致したモデルグループを取得する
        if (_modelGroupList != null)
        {
            // Only looks the group up; if no group of this type exists, nothing is added, so the
            // group must be created first, as AddModelsDefault does.
            modelGroup = _modelGroupList.FirstOrDefault<CpManagedModelGroup>(obj => (obj != null) && (obj.Type == modelGroupType));
        }

        // モデルデータの追加処理
        if (modelGroup != null)
        {
            // 指定された親の下につながるオブジェクトをすべて検索して配列に格納
            List<GameObject> goList = CpGameObjectUtil.FindAllMeshObjects(goRoot, includeInactive, searchMode, keywords);
            // A null or empty search result skips Add entirely.
            int goCount = (goList != null) ? goList.Count : 0;
            if (goCount > 0)
            {
                GameObject[] goArray = goList.ToArray();

                // モデルグループにモデルデータを追加する
                modelGroup.Add(goArray);
            }
        }
    }

    // モデルグループにモデルデータを追加する
    public void AddSkinnedModels(int modelGroupType, GameObject goRoot, bool includeInactive, int searchMode, params string[] keywords)
    {
        CpManagedModelGroup modelGroup = null;

        // リスト内からタイプの一致したモデルグループを取得する
        if (_modelGroupList != null)
        {
            // Works like AddModels but collects skinned mesh objects through
            // FindAllSkinnedMeshObjects.
            modelGroup = _modelGroupList.FirstOrDefault<CpManagedModelGroup>(obj => (obj != null) && (obj.Type == modelGroupType));
        }

        // モデルデータの追加処理
        if (modelGroup != null)
        {
            // 指定された親の下につながるオブジェクトをすべて検索して配列に格納
            List<GameObject> goList = CpGameObjectUtil.FindAllSkinnedMeshObjects(goRoot, includeInactive, searchMode, keywords);
            int goCount = (goList != null) ? goList.Count : 0;
            if (goCount > 0)
            {
                GameObject[] goArray = goList.ToArray();

                // モデルグループにモデルデータを追加する
                modelGroup.Add(goArray);
            }
        }
    }

    // モデルグループにモデルデータを追加する
    public void AddModelsDefault(GameObject goRoot, bool includeInactive, int searchMode = 0, params string[] keywords)
    {
        // タイプからグループを取得する
        CpManagedModelGroup modelGroup = null;
        // Works on the Default group type, creating that group if it is missing so that the two
        // calls below can find it.
        CpManagedData.Model.GroupType modelGroupType = CpManagedData.Model.GroupType.Default;
        string typeName = modelGroupType.ToString();
        int groupType = (int)modelGroupType;

        // リスト内のグループを取得する
        // 存在しない場合はグループを追加する
        if (_modelGroupList != null)
        {
            modelGroup = _modelGroupList.FirstOrDefault<CpManagedModelGroup>(obj => (obj != null) && (obj.Type == groupType));
            if (modelGroup == null)
            {
                modelGroup = AddModelGroup(typeName, groupType);
            }
        }

        // モデルデータの追加処理
        if (modelGroup != null)
        {
            // Each call looks the group up again by type, then adds the plain-mesh results and the
            // skinned-mesh results in that order, using the plain Add overload rather than
            // AddObjectData.
            AddModels(groupType, goRoot, includeInactive, searchMode, keywords);
            AddSkinnedModels(groupType, goRoot, includeInactive, searchMode, keywords);
        }
    }

    // モデルグループにモデルデータを追加する
    public void AddBackgroundModels(GameObject goRoot, bool includeInactive, params string[] keywords)
    {
        // タイプからグループを取得する
        CpManagedModelGroup modelGroup = null;
        // Background objects are collected in three keyword sets from
        // CpManagedData.Model.BackgroundPartNames: Ground, Sky, then UV.
        CpManagedData.Model.GroupType modelGroupType = CpManagedData.Model.GroupType.Background;
        string typeName = modelGroupType.ToString();
        int groupType = (int)modelGroupType;

        // リスト内のグループを取得する
        // 存在しない場合はグループを追加する
        if (_modelGroupList != null)
        {
            modelGroup = _modelGroupList.FirstOrDefault<CpManagedModelGroup>(obj => (obj != null) && (obj.Type == groupType));
            if (modelGroup == null)
            {
                modelGroup = AddModelGroup(typeName, groupType);
            }
        }

        // モデルデータの追加処理
        if (modelGroup != null)
        {
            // searchMode is fixed at 1 for every part set here instead of coming from the caller.
            int searchMode = 1;

            string[] keywordsG = CpManagedData.Model.BackgroundPartNames.Ground;
            // Every set gets the same copy of the scene flags and AddObjectData's default
            // culling-to-collider value of true. Each set is searched separately and is added only
            // when the search found at least one object.
            ulong flagsG = _flags;
            List<GameObject> goListG = CpGameObjectUtil.FindAllMeshObjects(goRoot, includeInactive, searchMode, keywordsG);
            if (goListG != null && goListG.Count > 0)
            {
                GameObject[] goArray = goListG.ToArray();
                AddObjectData(modelGroup, flagsG, goArray);
            }

            string[] keywordsS = CpManagedData.Model.BackgroundPartNames.Sky;
            ulong flagsS = _flags;
            List<GameObject> goListS = CpGameObjectUtil.FindAllMeshObjects(goRoot, includeInactive, searchMode, keywordsS);
            if (goListS != null && goListS.Count > 0)
            {
                GameObject[] goArray = goListS.ToArray();
                AddObjectData(modelGroup, flagsS, goArray);
            }

            string[] keywordsU = CpManagedData.Model.BackgroundPartNames.UV;
            ulong flagsU = _flags;
            List<GameObject> goListU = CpGameObjectUtil.FindAllMeshObjects(goRoot, includeInactive, searchMode, keywordsU);
            if (goListU != null && goListU.Count > 0)
            {
                GameObject[] goArray = goListU.ToArray();
                AddObjectData(modelGroup, flagsU, goArray);
            }
        }
    }

    // モデルグループにモデルデータを追加する
    public void AddFieldModels(GameObject goRoot, bool includeInactive, params string[] keywords)
    {
        // タイプからグループを取得する
        CpManagedModelGroup modelGroup = null;
        // Follows the same pattern as AddBackgroundModels, using the Field group and four sets
        // from FieldPartNames: Ground, Sky, UV and Assets, each added only when its search is
        // non-empty.
        CpManagedData.Model.GroupType modelGroupType = CpManagedData.Model.GroupType.Field;
        string typeName = modelGroupType.ToString();
        int groupType = (int)modelGroupType;

        // リスト内のグループを取得する
        // 存在しない場合はグループを追加する
        if (_modelGroupList != null)
        {
            modelGroup = _modelGroupList.FirstOrDefault<CpManagedModelGroup>(obj => (obj != null) && (obj.Type == groupType));
            if (modelGroup == null)
            {
                modelGroup = AddModelGroup(typeName, groupType);
            }
        }

        // モデルデータの追加処理
        if (modelGroup != null)
        {
            int searchMode = 1;

            string[] keywordsG = CpManagedData.Model.FieldPartNames.Ground;
            ulong flagsG = _flags;
            List<GameObject> goListG = CpGameObjectUtil.FindAllMeshObjects(goRoot, includeInactive, searchMode, keywordsG);
            if (goListG != null && goListG.Count > 0)
            {
                GameObject[] goArray = goListG.ToArray();
                AddObjectData(modelGroup, flagsG, goArray);
            }

            string[] keywordsS = CpManagedData.Model.FieldPartNames.Sky;
            ulong flagsS = _flags;
            List<GameObject> goListS = CpGameObjectUtil.FindAllMeshObjects(goRoot, includeInactive, searchMode, keywordsS);
            if (goListS != null && goListS.Count > 0)
            {
                GameObject[] goArray = goListS.ToArray();
                AddObjectData(modelGroup, flagsS, goArray);
            }

            string[] keywordsU = CpManagedData.Model.FieldPartNames.UV;
            ulong flagsU = _flags;
            List<GameObject> goListU = CpGameObjectUtil.FindAllMeshObjects(goRoot, includeInactive, searchMode, keywordsU);
            if (goListU != null && goListU.Count > 0)
            {
                GameObject[] goArray = goListU.ToArray();
                AddObjectData(modelGroup, flagsU, goArray);
            }

            string[] keywordsA = CpManagedData.Model.FieldPartNames.Assets;
            ulong flagsA = _flags;
            List<GameObject> goListA = CpGameObjectUtil.FindAllMeshObjects(goRoot, includeInactive, searchMode, keywordsA);
            if (goListA != null && goListA.Count > 0)
            {
                GameObject[] goArray = goListA.ToArray();
                AddObjectData(modelGroup, flagsA, goArray);
            }
        }
    }

    // モデルグループにモデルデータを追加する
    public void AddPlayerModels(GameObject goRoot, bool includeInactive, params string[] keywords)
    {
        // タイプからグループを取得する
        CpManagedModelGroup modelGroup = null;
        // For the Player group, Body and Armor are searched as skinned meshes, while HeadGear,
        // Weapon, Shield and Shadow are searched as plain meshes.
        CpManagedData.Model.GroupType modelGroupType = CpManagedData.Model.GroupType.Player;
        string typeName = modelGroupType.ToString();
        int groupType = (int)modelGroupType;

        // リスト内のグループを取得する
        // 存在しない場合はグループを追加する
        if (_modelGroupList != null)
        {
            modelGroup = _modelGroupList.FirstOrDefault<CpManagedModelGroup>(obj => (obj != null) && (obj.Type == groupType));
            if (modelGroup == null)
            {
                modelGroup = AddModelGroup(typeName, groupType);
            }
        }

        // モデルデータの追加処理
        if (modelGroup != null)
        {
            int searchMode = 1;

            string[] keywordsB = CpManagedData.Model.PlayerPartNames.Body;
            ulong flagsB = _flags;
            List<GameObject> goListB = CpGameObjectUtil.FindAllSkinnedMeshObjects(goRoot, includeInactive, searchMode, keywordsB);
            if (goListB != null && goListB.Count > 0)
            {
                GameObject[] goArray = goListB.ToArray();
                AddObjectData(modelGroup, flagsB, goArray);
            }

            string[] keywordsA = CpManagedData.Model.PlayerPartNames.Armor;
            ulong flagsA = _flags;
            List<GameObject> goListA = CpGameObjectUtil.FindAllSkinnedMeshObjects(goRoot, includeInactive, searchMode, keywordsA);
            if (goListA != null && goListA.Count > 0)
            {
                GameObject[] goArray = goListA.ToArray();
                AddObjectData(modelGroup, flagsA, goArray);
            }

            string[] keywordsH = CpManagedData.Model.PlayerPartNames.HeadGear;
            ulong flagsH = _flags;
            List<GameObject> goListH = CpGameObjectUtil.FindAllMeshObjects(goRoot, includeInactive, searchMode, keywordsH);
            if (goListH != null && goListH.Count > 0)
            {
                GameObject[] goArray = goListH.ToArray();
                AddObjectData(modelGroup, flagsH, goArray);
            }

            string[] keywordsW = CpManagedData.Model.PlayerPartNames.Weapon;
            ulong flagsW = _flags;
            List<GameObject> goListW = CpGameObjectUtil.FindAllMeshObjects(goRoot, includeInactive, searchMode, keywordsW);
            if (goListW != null && goListW.Count > 0)
            {
                GameObject[] goArray = goListW.ToArray();
                AddObjectData(modelGroup, flagsW, goArray);
            }

            string[] keywordsS = CpManagedData.Model.PlayerPartNames.Shield;
            ulong flagsS = _flags;
            List<GameObject> goListS = CpGameObjectUtil.FindAllMeshObjects(goRoot, includeInactive, searchMode, keywordsS);
            if (goListS != null && goListS.Count > 0)
            {
                GameObject[] goArray = goListS.ToArray();
                AddObjectData(modelGroup, flagsS, goArray);
            }

            string[] keywordsShad = CpManagedData.Model.PlayerPartNames.Shadow;
            ulong flagsShad = _flags;
            List<GameObject> goListShad = CpGameObjectUtil.FindAllMeshObjects(goRoot, includeInactive, searchMode, keywordsShad);
            if (goListShad != null && goListShad.Count > 0)
            {
                GameObject[] goArray = goListShad.ToArray();
                // Any Animator on a shadow object is destroyed before the objects are registered.
                // Unity delays Object.Destroy until after the current Update loop, so the
                // component is still present during this call.
                foreach (GameObject go in goArray)
                {
                    Animator animator = go.GetComponent<Animator>();
                    if (animator != null)
                    {
                        UnityEngine.Object.Destroy(animator);
                    }
                }
                AddObjectData(modelGroup, flagsShad, goArray);
            }
        }
    }

    // モデルグループにモデルデータを追加する
    public void AddEnemyModels(GameObject goRoot, bool includeInactive, bool isCullingToCollider, params string[] keywords)
    {
        // タイプからグループを取得する
        CpManagedModelGroup modelGroup = null;
        // For the Enemy group, the EN and BS part sets are searched as skinned meshes, followed by
        // the shadow objects. Unlike the other group builders, this one passes isCullingToCollider
        // through to each AddObjectData call.
        CpManagedData.Model.GroupType modelGroupType = CpManagedData.Model.GroupType.Enemy;
        string typeName = modelGroupType.ToString();
        int groupType = (int)modelGroupType;

        // リスト内のグループを取得する
        // 存在しない場合はグループを追加する
        if (_modelGroupList != null)
        {
            modelGroup = _modelGroupList.FirstOrDefault<CpManagedModelGroup>(obj => (obj != null) && (obj.Type == groupType));
            if (modelGroup == null)
            {
                modelGroup = AddModelGroup(typeName, groupType);
            }
        }

        // モデルデータの追加処理
        if (modelGroup != null)
        {
            int searchMode = 1;

            string[] keywordsEN = CpManagedData.Model.EnemyPartNames.EN;
            ulong flagsEN = _flags;
            List<GameObject> goListEN = CpGameObjectUtil.FindAllSkinnedMeshObjects(goRoot, includeInactive, searchMode, keywordsEN);
            if (goListEN != null && goListEN.Count > 0)
            {
                GameObject[] goArray = goListEN.ToArray();
                AddObjectData(modelGroup, flagsEN, goArray, isCullingToCollider);
            }

            string[] keywordsBS = CpManagedData.Model.EnemyPartNames.BS;
            ulong flagsBS = _flags;
            List<GameObject> goListBS = CpGameObjectUtil.FindAllSkinnedMeshObjects(goRoot, includeInactive, searchMode, keywordsBS);
            if (goListBS != null && goListBS.Count > 0)
            {
                GameObject[] goArray = goListBS.ToArray();
                AddObjectData(modelGroup, flagsBS, goArray, isCullingToCollider);
            }

            // Shadow objects are matched with the player's shadow names, so player and enemy share
            // one shadow keyword set; their Animators are removed as in AddPlayerModels.
            string[] keywordsShad = CpManagedData.Model.PlayerPartNames.Shadow;
            ulong flagsShad = _flags;
            List<GameObject> goListShad = CpGameObjectUtil.FindAllMeshObjects(goRoot, includeInactive, searchMode, keywordsShad);
            if (goListShad != null && goListShad.Count > 0)
            {
                GameObject[] goArray = goListShad.ToArray();
                foreach (GameObject go in goArray)
                {
                    Animator animator = go.GetComponent<Animator>();
                    if (animator != null)
                    {
                        UnityEngine.Object.Destroy(animator);
                    }
                }
                AddObjectData(modelGroup, flagsShad, goArray, isCullingToCollider);
            }
        }
    }

    // モデルグループにモデルデータを追加する
    public void AddEffectModels(GameObject goRoot, bool includeInactive, params string[] keywords)
    {
        // タイプからグループを取得する
        CpManagedModelGroup modelGroup = null;
        // For the Effect group, Effect, Ability, AttackHit and BMChant are searched as skinned
        // meshes and SystemEffect as plain meshes; all of them use searchMode 1 and the default
        // culling to collider.
        CpManagedData.Model.GroupType modelGroupType = CpManagedData.Model.GroupType.Effect;
        string typeName = modelGroupType.ToString();
        int groupType = (int)modelGroupType;

        // リスト内のグループを取得する
        // 存在しない場合はグループを追加する
        if (_modelGroupList != null)
        {
            modelGroup = _modelGroupList.FirstOrDefault<CpManagedModelGroup>(obj => (obj != null) && (obj.Type == groupType));
            if (modelGroup == null)
            {
                modelGroup = AddModelGroup(typeName, groupType);
            }
        }

        // モデルデータの追加処理
        if (modelGroup != null)
        {
            int searchMode = 1;

            string[] keywordsE = CpManagedData.Model.EffectPartNames.Effect;
            ulong flagsE = _flags;
            List<GameObject> goListE = CpGameObjectUtil.FindAllSkinnedMeshObjects(goRoot, includeInactive, searchMode, keywordsE);
            if (goListE != null && goListE.Count > 0)
            {
                GameObject[] goArray = goListE.ToArray();
                AddObjectData(modelGroup, flagsE, goArray);
            }

            string[] keywordsA = CpManagedData.Model.EffectPartNames.Ability;
            ulong flagsA = _flags;
            List<GameObject> goListA = CpGameObjectUtil.FindAllSkinnedMeshObjects(goRoot, includeInactive, searchMode, keywordsA);
            if (goListA != null && goListA.Count > 0)
            {
                GameObject[] goArray = goListA.ToArray();
                AddObjectData(modelGroup, flagsA, goArray);
            }

            string[] keywordsAH = CpManagedData.Model.EffectPartNames.AttackHit;
            ulong flagsAH = _flags;
            List<GameObject> goListAH = CpGameObjectUtil.FindAllSkinnedMeshObjects(goRoot, includeInactive, searchMode, keywordsAH);
            if (goListAH != null && goListAH.Count > 0)
            {
                GameObject[] goArray = goListAH.ToArray();
                AddObjectData(modelGroup, flagsAH, goArray);
            }

            string[] keywordsBM = CpManagedData.Model.EffectPartNames.BMChant;
            ulong flagsBM = _flags;
            List<GameObject> goListBM = CpGameObjectUtil.FindAllSkinnedMeshObjects(goRoot, includeInactive, searchMode, keywordsBM);
            if (goListBM != null && goListBM.Count > 0)
            {
                GameObject[] goArray = goListBM.ToArray();
                AddObjectData(modelGroup, flagsBM, goArray);
            }

            string[] keywordsSE = CpManagedData.Model.EffectPartNames.SystemEffect;
            ulong flagsSE = _flags;
            List<GameObject> goListSE = CpGameObjectUtil.FindAllMeshObjects(goRoot, includeInactive, searchMode, keywordsSE);
            if (goListSE != null && goListSE.Count > 0)
            {
                GameObject[] goArray = goListSE.ToArray();
                AddObjectData(modelGroup, flagsSE, goArray);
            }
        }
    }

    // オペレーションカリングの更新
    public void UpdateManagedModels()
    {
        // Model groups are updated only while the ModelCulling bit is set in the scene flags; once
        // it is cleared, for example after EnableCulling(false), no model group's Update runs.
        bool isCulling = CpFlagUtil.HasFlag(_flags, (ulong)CpManagedData.Scene.Flags.ModelCulling);
        if ((_modelGroupList != null) && (isCulling != false))
        {
            foreach (CpManagedModelGroup modelGroup in _modelGroupList)
            {
                modelGroup.Update();
            }
        }
    }

    // オペレーションカリングの更新
    public void UpdateManagedUI()
    {
        // UI groups update on every call whatever the flags are, skipping null entries.
        foreach (CpManagedUIGroup uiGroup in _uiGroupList)
        {
            if (uiGroup != null)
            {
                uiGroup.Update();
            }
        }
    }

    public void Update()
    {
        // Models are updated before the UI.
        UpdateManagedModels();
        UpdateManagedUI();
    }

    // カリングを有効にする
    public void EnableCulling(bool enable)
    {
        // The scene-level flag is set from the argument before each model group receives the
        // same enable value.
        _flags = enable ? (_flags | (ulong)CpManagedData.Scene.Flags.ModelCulling) : (_flags & ~(ulong)CpManagedData.Scene.Flags.ModelCulling);
        // Only the ModelCulling bit changes; all other bits in _flags are kept. Groups added after
        // this call take the updated word as their flags copy.
        if (_modelGroupList != null)
        {
            foreach (CpManagedModelGroup modelGroup in _modelGroupList)
            {
                modelGroup.EnableCulling(enable);
            }
        }
    }

    // モデルグループにゲームオブジェクトの配列を追加する
    private void AddObjectData(CpManagedModelGroup model_group, ulong model_flags, GameObject[] gameobject_list, bool isCullingToCollider = true)
    {
        // Routes to the group's Add overload that takes flags and the culling-to-collider choice;
        // every caller except AddEnemyModels relies on the default of true.
        model_group.Add(model_flags, isCullingToCollider, gameobject_list);
    }
}
