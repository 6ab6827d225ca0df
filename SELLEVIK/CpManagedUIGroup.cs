/*
 * Manages a named group of UI roots, each wrapped in a CpManagedUI. Init must run before Add or
 * Remove, because those use the lists without null checks. Add appends each new root to
 * _gameObjectList and its wrapper to _sceneUIList in the same order, and Find depends on that
 * match between indices. Remove drops the matching wrappers from both UI lists. Save, Restore and
 * Enable pass the call to every wrapper, or only to those whose name contains one of the given
 * keywords.
 */
using System;
using UnityEngine;

using System.Collections.Generic;
using System.Linq;


[Serializable]
public class CpManagedUIGroup
{
    [SerializeField] private string _name;
    [SerializeField] private int    _type;
    [SerializeField] private UInt64 _flags;

    [SerializeField] private  Camera                        _cameraUI;
    /// <summary>
    /// Holds one entry per added root, in the same order as _gameObjectList.
    /// </summary>
    [SerializeField] private  List<CpManagedUI>             _sceneUIList;    // <! 전체 UI 들 에 대한 정보 리스트.
    /// <summary>
    /// Add puts every new wrapper here too, so in practice this holds the same items as
    /// _sceneUIList.
    /// </summary>
    [SerializeField] private  List<CpManagedUI>             _sceneUIListVisible;    // <! Show / Hide 컨트롤을 위한 UI 들 에 대한 정보 리스트.

    /// <summary>
    /// This is used to reject duplicate roots and to look up indices in Find.
    /// </summary>
    [SerializeField] private  List<GameObject>              _gameObjectList;     // <! 실제 UI GameObject 들에 대한 리스트.

    // For Constructor.
    public CpManagedUIGroup( string groupName = "", int groupType = 0, UInt64 groupFlags = 0UL )
    {
        // The lists are left null, and Init creates them.
        _name  = groupName;
        _type  = groupType;
        _flags = groupFlags;
    }

    //------------------------------ PROPERTIES
    #region public properity

    public string Name
    {
        get{ return _name; }
        set{ _name = value; }
    }

    public int Type
    {
        get{ return _type; }
        set{ _type = value; }
    }

    public UInt64 Flags
    {
        get{ return _flags; }
        set{ _flags = value; }
    }

    #endregion

    //------------------------------ METHODS
    #region
    public void SetCamera( Camera targetCamera )
    {
        _cameraUI = targetCamera;

        // Wrappers that already exist get the camera now. Wrappers added later receive it in Add.
        if( _sceneUIList != null )
        {
            foreach( CpManagedUI ui in _sceneUIList )
            {
                ui.SetCamera( targetCamera );
            }
        }
    }

    #endregion

    #region public method

    // Init.
    public void Init()
    {
        // Only missing lists are created. Existing, possibly deserialized, contents are kept, so
        // calling Init twice is harmless.
        if (_sceneUIList == null)
        {
            _sceneUIList = new List<CpManagedUI>();
        }

        if ( _sceneUIListVisible == null )
        {
            _sceneUIListVisible = new List<CpManagedUI>();
        }

        if (_gameObjectList == null)
        {
            _gameObjectList = new List<GameObject>();
        }
    }

    // Add
    public void Add( params UnityEngine.GameObject[] gameObjectList )
    {
        // Roots added this way inherit the group's own flags, so UIOptimizeSettings on the group
        // turns on optimization for each of them.
        this.Add( _flags, gameObjectList );
    }

    public void Add( UInt64 uiFlags, params UnityEngine.GameObject[] gameObjectList )
    {
        // A null array adds nothing.
        int count = ( gameObjectList != null ? gameObjectList.Length : 0);

        for ( int i = 0; i < count; ++i)
        {
            GameObject target = gameObjectList[ i ];
            // A root that is already present is skipped, so Add(a, a) creates only one wrapper.
            if ( _gameObjectList.Contains( target ) )
            {
                continue;
            }

            _gameObjectList.Add( target );

            // Create new CpManagedUI instance.
            // Add to List.
            string newName  = target.name;
            // Each wrapper inherits the group's type, while its name comes from the root.
            int    newType  = _type;

            CpManagedUI newUI = new CpManagedUI( newName, newType, uiFlags );
            // Every child is searched, inactive ones included, with search mode 0 and no keyword
            // filter.
            newUI.Init( target, true, 0, new string[] {} );
            newUI.SetCamera( _cameraUI );

            _sceneUIList.Add( newUI );

            // This is always true, so every new wrapper also goes into the visible list.
            bool isVisit = true;

            if ( isVisit )
            {
                _sceneUIListVisible.Add( newUI );
            }
        }
    }


    // Remove
    public void Remove( params UnityEngine.GameObject[] gameObjectList )
    {
        // A null array removes nothing.
        int count = ( gameObjectList != null ? gameObjectList.Length : 0);

        List< CpManagedUI > removeTargetList = new List<CpManagedUI>();

        for ( int i = 0; i < count; ++i)
        {
            GameObject target = gameObjectList[ i ];
            if ( _gameObjectList.Contains( target ) )
            {
                _gameObjectList.Remove( target );
            }

            // 전체 UI 들에 대한 정보가 담겨있는 리스트에서, 일치하는 정보를 검색하여 마킹합니다.
            int sceneUITotalCount = ( _sceneUIList != null && _sceneUIList.Count > 0 ? _sceneUIList.Count : 0);
            // The matching wrappers are only collected here. They are removed after the loop so
            // _sceneUIList does not shift while it is being indexed.
            for ( int j = 0; j < sceneUITotalCount; ++j)
            {
                CpManagedUI target2 = _sceneUIList[ j ];
                // The match uses GameObject equality on the wrapper's root.
                if ( target2.GO.Equals( target ) )
                {
                    removeTargetList.Add( target2 );
                    continue;
                }
            }
        }

        // 삭제 대상으로 마킹된 항목들을 삭제합니다.
        int removeTargetCount = ( removeTargetList != null ? removeTargetList.Count : 0);
        for ( int i = 0; i < removeTargetCount; ++i)
        {
            CpManagedUI ui = removeTargetList[ i ];

            // List.Remove drops the first matching instance from each list and does nothing if it
            // is absent.
            _sceneUIList.Remove( ui );
            _sceneUIListVisible.Remove( ui );
        }

        if ( removeTargetList != null )
        {
            removeTargetList.Clear();
        }
    }

    /** Scene 에 멤버로 존재 하는 UI 셋팅 객체中 해당 GameObject 를 인자로 받아 객체를 반환합니다.
     *
     * \param srcGO Compare target.
     * \return CpManagedUI Instance.
     */
    public CpManagedUI Find( UnityEngine.GameObject srcGO )
    {
        // Relies on index order. With roots [A, B, C], Find(B) gets index 1 and returns
        // _sceneUIList[1], whose root is B.
        CpManagedUI ui = null;

        int totalCount = ( _gameObjectList != null ? _gameObjectList.Count : 0);

        int willNot = -1;

        // IndexOf gives -1 for a root that is not in the group, and that leads to a null result.
        int index = ( totalCount > 0 ? _gameObjectList.IndexOf(srcGO) : willNot );

        // The bounds check covers the case where the two lists have different lengths.
        if( index > -1 && _sceneUIList != null && index < _sceneUIList.Count )
        {
            ui = _sceneUIList[ index ];

            // 일치 확인.
            if( ui.GO.Equals( srcGO ) == false )
            {
                // 일치하지 않는 경우 null 을 반환합니다.
                ui = null;
            }
        }

        return ui;
    }

    // Clear.
    public void Clear()
    {
        // Each wrapper empties its own lists first. A wrapper held in both UI lists is cleared
        // twice, which only empties lists that are already empty.
        int targetCount = ( _sceneUIList != null ? _sceneUIList.Count : 0);

        for ( int i = 0; i < targetCount; ++i)
        {
            CpManagedUI target = _sceneUIList[ i ];
            target.Clear();
        }

        targetCount = ( _sceneUIListVisible != null ? _sceneUIListVisible.Count : 0);

        for ( int i = 0; i < targetCount; ++i)
        {
            CpManagedUI target = _sceneUIListVisible[ i ];
            target.Clear();
        }

        if ( _sceneUIList != null )
        {
            _sceneUIList.Clear();
        }

        if ( _sceneUIListVisible != null )
        {
            _sceneUIListVisible.Clear();
        }

        if ( _gameObjectList != null )
        {
            _gameObjectList.Clear();
        }
    }

    // 해당 그룹의 객체정보를 순회하며 모든 UI 요소들의 현재 설정값들을 저장 합니다.
    public void SaveSettings( params string[] keywords )
    {
        // With no keywords, every wrapper is used. Otherwise a wrapper is kept if its Name
        // contains any keyword, matched case-sensitively. For example, "Shop" matches "ShopPopup"
        // but not "shopPopup".
        List<CpManagedUI> uiList = _sceneUIList;

        if( keywords != null && keywords.Length > 0 )
        {
            uiList = _sceneUIList.Where( obj => obj != null && keywords.Any( s => obj.Name.Contains(s) == true ) ).ToList();
        }

        if( uiList != null && uiList.Count > 0 )
        {
            foreach ( CpManagedUI ui in uiList )
            {
                ui.SaveSettings();
            }
        }
    }

    // 해당 그룹의 객체정보를 순회하며 모든 UI 요소들의 저장 되었던 설정값들을 복구 합니다.
    public void RestoreSettings( params string[] keywords )
    {
        // Filtering works as in SaveSettings, so passing the same keywords restores exactly the
        // set that was saved.
        List<CpManagedUI> uiList = _sceneUIList;

        if( keywords != null && keywords.Length > 0 )
        {
            uiList = _sceneUIList.Where( obj => obj != null && keywords.Any( s => obj.Name.Contains(s) == true ) ).ToList();
        }

        if( uiList != null && uiList.Count > 0 )
        {
            foreach ( CpManagedUI ui in uiList )
            {
                ui.RestoreSettings();
            }
        }
    }

    // 해당 그룹의 객체정보를 순회하며 모든 UI 요소들의 저장 된 설정값 중, 활성화 여부만 적용합니다.
    public void EnableSettings( bool enable, params string[] keywords )
    {
        // Filtering works as in SaveSettings, and only the on/off state reaches the matched
        // wrappers.
        List<CpManagedUI> uiList = _sceneUIList;

        if( keywords != null && keywords.Length > 0 )
        {
            uiList = _sceneUIList.Where( obj => obj != null && keywords.Any( s => obj.Name.Contains(s) == true ) ).ToList();
        }

        if( uiList != null && uiList.Count > 0 )
        {
            foreach ( CpManagedUI ui in uiList )
            {
                ui.EnableSettings( enable );
            }
        }
    }

    // For Update() loop.
    public void Update()
    {
        // Each wrapper's Update is called in list order.
        if(_sceneUIList != null)
        {
            foreach ( CpManagedUI ui in _sceneUIList )
            {
                ui.Update();
            }
        }
    }
    #endregion
}
