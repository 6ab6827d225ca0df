/*
 * Keeps a singleton list of CpManagedScene objects and lets callers add, find, remove and clear
 * them. AddScene with a name and type finds or creates a scene matching both, calling Init before
 * listing a new one, while the object overload and GetScene(int) match by type alone. Clear
 * empties every scene's groups before emptying the list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CpSceneManager : NpSingleton<CpSceneManager>
{
    [SerializeField]
    private List<CpManagedScene> _sceneList;

    // constructor
    public CpSceneManager()
    {
    }

    // コンストラクタ
    protected override void Constructor()
    {
        // Calling Init from this hook creates the scene list, so lookups have a list to search.
        Init();
    }

    // 初期化
    public void Init()
    {
        if (_sceneList == null)
        {
            _sceneList = new List<CpManagedScene>();
        }
    }

    // クリアー
    public void Clear()
    {
        if (_sceneList != null)
        {
            foreach (CpManagedScene scene in _sceneList)
            {
                scene.Clear();
            }
            _sceneList.Clear();
        }
    }

    // タイプからシーンを取得する
    // 存在しない場合はシーンを追加する
    public CpManagedScene AddScene(string sceneName, int sceneType)
    {
        CpManagedScene scene = null;
        // The default flags apply only when a new scene is created; an existing scene is returned
        // with its own flags.
        ulong sceneFlags = (ulong)CpManagedData.Scene.Flags.Default;
        scene = AddScene(sceneName, sceneType, sceneFlags);
        return scene;
    }

    // タイプからシーンを取得する
    // 存在しない場合はシーンを追加する
    public CpManagedScene AddScene(string sceneName, int sceneType, ulong sceneFlags)
    {
        CpManagedScene scene = null;
        if (_sceneList != null)
        {
            // A match needs both type and name. For example, with ("Title", 1) listed,
            // AddScene("Battle", 1) creates a second type-1 scene.
            scene = _sceneList.FirstOrDefault<CpManagedScene>(obj => (obj != null) && (obj.Type == sceneType) && (obj.Name == sceneName));

            if (scene == null)
            {
                scene = new CpManagedScene(sceneName, sceneType, sceneFlags);

                // リスト登録
                if ((scene != null) && (_sceneList != null))
                {
                    scene.Init();
                    _sceneList.Add(scene);
                }
            }
        }
        return scene;
    }

    // シーンを追加する
    public void AddScene(CpManagedScene scene)
    {
        if (scene == null)
            return;

        int sceneType = scene.Type;
        if (_sceneList != null)
        {
            // This overload matches by type only, so the scene is not added, without any signal,
            // when any scene of that type exists; it also gets no Init call.
            CpManagedScene targetScene = _sceneList.FirstOrDefault<CpManagedScene>(obj => (obj != null) && (obj.Type == sceneType));
            if (targetScene == null)
            {
                _sceneList.Add(scene);
            }
        }
    }

    // シーンを削除する
    public void RemoveScene(CpManagedScene scene)
    {
        if (scene == null)
            return;

        if (_sceneList != null)
        {
            // 含んでいるかチェック
            bool isContains = _sceneList.Contains(scene);
            if (isContains)
            {
                // Removes the scene without clearing its groups.
                _sceneList.Remove(scene);
            }
        }
    }

    // タイプからシーンを取得する
    public CpManagedScene GetScene(int sceneType)
    {
        CpManagedScene scene = null;
        if (_sceneList != null && _sceneList.Count > 0)
        {
            // With several scenes of one type, the earliest one in the list is returned.
            scene = _sceneList.FirstOrDefault<CpManagedScene>(obj => (obj != null) && (obj.Type == sceneType));
        }
        return scene;
    }

    // タイプからシーンを取得する
    public CpManagedScene GetScene(string sceneName, int sceneType)
    {
        CpManagedScene scene = null;
        if (_sceneList != null && _sceneList.Count > 0)
        {
            scene = _sceneList.FirstOrDefault<CpManagedScene>(obj => (obj != null) && (obj.Type == sceneType) && (obj.Name == sceneName));
        }
        return scene;
    }
}
