/*
 * Takes a snapshot of the component settings under one UI root and brings them back later. Init
 * collects the Canvas, Image, Text and Animator objects under the root through CpGameObjectUtil.
 * It wraps each component it finds in a per-type setting object, and optimizes those wrappers when
 * the UIOptimizeSettings flag is set. SaveSettings, RestoreSettings and EnableSettings then pass
 * the call to every wrapper, and RestoreSettings optimizes again afterwards. Until Init has run,
 * all these lists are null, and every method treats that as zero items.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin;


/// <summary>
/// Unity serializes only the [SerializeField] members. The object and setting lists are not
/// serialized and must be rebuilt by Init.
/// </summary>
[Serializable]
public class CpManagedUI
{
    //------------------------------ MEMBERS
    #region private member

    [SerializeField] private string _name;
    [SerializeField] private int    _type;
    /// <summary>
    /// Bit flags. Init tests them for UIOptimizeSettings.
    /// </summary>
    [SerializeField] private UInt64 _flags;

    /// <summary>
    /// Stored for callers through CameraUI. None of the methods here use it.
    /// </summary>
    [SerializeField] private Camera     _CameraUI;
    [SerializeField] private GameObject _goUI;

    //< animation components list
    private List<GameObject> _animatorList;

    //< ui components list
    private List<GameObject> _canvasList;
    /// <summary>
    /// Filled by Init from CpGameObjectUtil. These may include objects that lack the component, so
    /// their indices need not line up with the setting lists.
    /// </summary>
    private List<GameObject> _imageList;
    private List<GameObject> _textList;

    //< animation component settings list
    private List< CpManagedData.Animation.ComponentSettings.AnimatorSetting >   _animatorSettingList;

    //< ui component settings list
    private List< CpManagedData.UI.ComponentSettings.CanvasSetting >            _canvasSettingList;
    /// <summary>
    /// Holds only objects that actually had the component, in search order.
    /// </summary>
    private List< CpManagedData.UI.ComponentSettings.ImageSetting >             _imageSettingList;
    private List< CpManagedData.UI.ComponentSettings.TextSetting >              _textSettingList;

    //< machine
    private bool _isOptimizeComponentsEnabled;

    #endregion

    #region public member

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

    public UInt64 Flags
    {
        get { return _flags; }
        set { _flags = value; }
    }

    public GameObject GO
    {
        get { return _goUI; }
    }

    /// <summary>
    /// Set only through SetCamera, so this is null until then.
    /// </summary>
    public Camera CameraUI { 
        get { return _CameraUI; }
    }

    #endregion

    //------------------------------ METHODS
    #region constructor

    public CpManagedUI( string modelName, int modelType, UInt64 modelFlags )
    {
        // The lists stay null here, so a new instance has nothing to save or restore until Init
        // runs.
        _name = modelName;
        _type = modelType;
        _flags = modelFlags;
    }

    #endregion

    #region public method

    public void SetCamera( Camera targetCamera )
    {
        _CameraUI = targetCamera;
    }

    // 멤버들을 재정비 합니다.
    public void Init( UnityEngine.GameObject go, bool includeInactive = true, int searchMode = 0, params string[]  keywords )
    {
        // A null root returns early and keeps all previous state, including the lists.
        if ( go == null )
        {
            return;
        }
        // The root's name replaces the name given to the constructor.
        _name = go != null ? go.name : string.Empty;
        _goUI = go;

        // includeInactive, searchMode and keywords are passed to CpGameObjectUtil unchanged, and
        // their meaning is defined there.
        _canvasList = CpGameObjectUtil.FindAllCanvasObjects( _goUI, includeInactive, searchMode, keywords );
        _imageList  = CpGameObjectUtil.FindAllImageObjects ( _goUI, includeInactive, searchMode, keywords );
        _textList   = CpGameObjectUtil.FindAllTextObjects  ( _goUI, includeInactive, searchMode, keywords );
        _animatorList = CpGameObjectUtil.FindAllAnimatorObjects( _goUI, includeInactive, searchMode, keywords );

        // A null search result counts as zero, so the loops below are skipped.
        int canvasCount = ( _canvasList != null ? _canvasList.Count : 0);
        int imageCount  = ( _imageList  != null ? _imageList.Count  : 0);
        int textCount   = ( _textList  != null  ? _textList.Count  : 0);
        int animationCount = (_animatorList != null ? _animatorList.Count : 0);

        // Init the list and clear. To separate memmory reference,
        if (_canvasSettingList == null)
        {
            _canvasSettingList = new List<CpManagedData.UI.ComponentSettings.CanvasSetting>();
        }
        if (_imageSettingList == null)
        {
            _imageSettingList = new List<CpManagedData.UI.ComponentSettings.ImageSetting>();
        }
        if (_textSettingList == null)
        {
            _textSettingList = new List<CpManagedData.UI.ComponentSettings.TextSetting>();
        }

        if (_animatorSettingList == null)
        {
            _animatorSettingList = new List<CpManagedData.Animation.ComponentSettings.AnimatorSetting>();
        }

        // Calling Init again throws away the earlier wrappers without restoring them, so any
        // values saved before are lost.
        _canvasSettingList.Clear();
        _imageSettingList.Clear();
        _textSettingList.Clear();
        _animatorSettingList.Clear();

        // UI 컴포넌트들에 대한 세팅 정보를 체크합니다.
        // [ ui components ]
        if ( canvasCount > 0)
        {
            foreach ( GameObject target in _canvasList)
            {
                // An object without the component is skipped rather than wrapped.
                Canvas canvasComp = target.GetComponent<Canvas>();
                if ( canvasComp != null)
                {
                    CpManagedData.UI.ComponentSettings.CanvasSetting newSetting = new CpManagedData.UI.ComponentSettings.CanvasSetting( canvasComp );
                    _canvasSettingList.Add( newSetting );
                }
            }
        }

        if ( imageCount > 0)
        {
            foreach ( GameObject target in _imageList)
            {
                Image imageComp = target.GetComponent<Image>();
                if ( imageComp != null)
                {
                    CpManagedData.UI.ComponentSettings.ImageSetting newSetting = new CpManagedData.UI.ComponentSettings.ImageSetting( imageComp );
                    _imageSettingList.Add( newSetting );
                }
            }
        }

        if ( textCount > 0)
        {
            foreach ( GameObject target in _textList)
            {
                Text textComp = target.GetComponent<Text>();
                if ( textComp != null)
                {
                    CpManagedData.UI.ComponentSettings.TextSetting newSetting = new CpManagedData.UI.ComponentSettings.TextSetting( textComp );
                    _textSettingList.Add( newSetting );
                }
            }
        }

        if (animationCount > 0)
        {
            foreach (GameObject target in _animatorList)
            {
                Animator animatorComp = target.GetComponent<Animator>();
                if (animatorComp != null)
                {
                    CpManagedData.Animation.ComponentSettings.AnimatorSetting newSetting = new CpManagedData.Animation.ComponentSettings.AnimatorSetting(animatorComp);
                    _animatorSettingList.Add(newSetting);
                }
            }
        }

        // The flag is cached so RestoreSettings can apply the optimization again later without
        // testing the flags.
        _isOptimizeComponentsEnabled = CpFlagUtil.HasFlag( _flags, (ulong)CpManagedData.Scene.Flags.UIOptimizeSettings );

        // Optimize
        if ( _isOptimizeComponentsEnabled )
        {
            // This runs right after the wrappers are built, before any SaveSettings call.
            OptimizeSettings();
        }
    }

    // 멤버들을 제거합니다.
    public void Clear()
    {
        // Only the lists are emptied. The name, flags, root, camera and cached optimize flag stay,
        // so later Save/Restore calls do nothing until Init runs again.
        if (_canvasList != null)
        {
            _canvasList.Clear();
        }
        if (_imageList != null)
        {
            _imageList.Clear();
        }
        if (_textList != null)
        {
            _textList.Clear();
        }

        if (_animatorList != null)
        {
            _animatorList.Clear();
        }

        // Clear the settings
        if (_canvasSettingList != null)
        {
            _canvasSettingList.Clear();
        }
        if (_imageSettingList != null)
        {
            _imageSettingList.Clear();
        }
        if (_textSettingList != null)
        {
            _textSettingList.Clear();
        }

        if (_animatorSettingList != null)
        {
            _animatorSettingList.Clear();
        }
    }

    // UI 컴포넌트들의 현재 설정 값들을 저장합니다.
    public void SaveSettings()
    {
        // Each wrapper saves its own component's current values, and RestoreSettings reads them
        // back. Calling Save a second time replaces what the first call stored.
        int canvasCount = (_canvasSettingList != null ? _canvasSettingList.Count : 0);
        int imageCount  = (_imageSettingList != null  ? _imageSettingList.Count  : 0);
        int textCount   = (_textSettingList != null   ? _textSettingList.Count   : 0);
        int animationCount   = (_animatorSettingList != null ? _animatorSettingList.Count : 0);

        if ( canvasCount > 0)
        {
            foreach ( CpManagedData.UI.ComponentSettings.CanvasSetting setting in _canvasSettingList)
            {
                setting.Save();
            }
        }

        if ( imageCount > 0)
        {
            foreach ( CpManagedData.UI.ComponentSettings.ImageSetting setting in _imageSettingList)
            {
                setting.Save();
            }
        }

        if ( textCount > 0)
        {
            foreach ( CpManagedData.UI.ComponentSettings.TextSetting setting in _textSettingList)
            {
                setting.Save();
            }
        }

        if (animationCount > 0)
        {
            foreach (CpManagedData.Animation.ComponentSettings.AnimatorSetting setting in _animatorSettingList)
            {
                setting.Save();
            }
        }
    }

    // UI 컴포넌트들의 저장 된 설정 값들을 복구합니다.
    public void RestoreSettings()
    {
        // Restoring before any SaveSettings depends on what each wrapper does without a stored
        // value.
        int canvasCount = (_canvasSettingList != null ? _canvasSettingList.Count : 0);
        int imageCount  = (_imageSettingList != null  ? _imageSettingList.Count  : 0);
        int textCount   = (_textSettingList != null   ? _textSettingList.Count   : 0);
        int animationCount = (_animatorSettingList != null ? _animatorSettingList.Count : 0);

        if ( canvasCount > 0)
        {
            foreach ( CpManagedData.UI.ComponentSettings.CanvasSetting setting in _canvasSettingList)
            {
                setting.Restore();
            }
        }

        if ( imageCount > 0)
        {
            foreach ( CpManagedData.UI.ComponentSettings.ImageSetting setting in _imageSettingList)
            {
                setting.Restore();
            }
        }

        if ( textCount > 0)
        {
            foreach ( CpManagedData.UI.ComponentSettings.TextSetting setting in _textSettingList)
            {
                setting.Restore();
            }
        }

        if (animationCount > 0)
        {
            foreach (CpManagedData.Animation.ComponentSettings.AnimatorSetting setting in _animatorSettingList)
            {
                setting.Restore();
            }
        }

        // The optimization is applied again on top of the restored values.
        if ( _isOptimizeComponentsEnabled )
        {
            OptimizeSettings();
        }
    }

    // UI 컴포넌트들의 저장된 설정 값 중, 활성화 여부만 적용합니다.
    public void EnableSettings( bool enable )
    {
        // The on/off state is applied to every wrapper, animators included.
        int canvasCount = (_canvasSettingList != null   ? _canvasSettingList.Count : 0);
        int imageCount  = (_imageSettingList != null  ? _imageSettingList.Count  : 0);
        int textCount   = (_textSettingList != null   ? _textSettingList.Count   : 0);
        int animationCount = (_animatorSettingList != null ? _animatorSettingList.Count : 0);

        if ( canvasCount > 0)
        {
            foreach ( CpManagedData.UI.ComponentSettings.CanvasSetting setting in _canvasSettingList)
            {
                setting.Enable( enable );
            }
        }

        if ( imageCount > 0)
        {
            foreach ( CpManagedData.UI.ComponentSettings.ImageSetting setting in _imageSettingList)
            {
                setting.Enable( enable );
            }
        }

        if ( textCount > 0)
        {
            foreach ( CpManagedData.UI.ComponentSettings.TextSetting setting in _textSettingList)
            {
                setting.Enable( enable );
            }
        }

        if (animationCount > 0)
        {
            foreach (CpManagedData.Animation.ComponentSettings.AnimatorSetting setting in _animatorSettingList)
            {
                setting.Enable(enable);
            }
        }
    }

    // Optimize Settings.
    public void OptimizeSettings()
    {
        // Only canvas, image and text wrappers are optimized. Animator settings are never passed
        // to Optimize.
        int canvasCount = (_canvasSettingList != null   ? _canvasSettingList.Count : 0);
        int imageCount  = (_imageSettingList != null    ? _imageSettingList.Count  : 0);
        int textCount   = (_textSettingList != null     ? _textSettingList.Count   : 0);

        if ( canvasCount > 0)
        {
            foreach ( CpManagedData.UI.ComponentSettings.CanvasSetting setting in _canvasSettingList)
            {
                setting.Optimize();
            }
        }

        if ( imageCount > 0)
        {
            foreach ( CpManagedData.UI.ComponentSettings.ImageSetting setting in _imageSettingList)
            {
                setting.Optimize();
            }
        }

        if ( textCount > 0)
        {
            foreach ( CpManagedData.UI.ComponentSettings.TextSetting setting in _textSettingList)
            {
                setting.Optimize();
            }
        }
    }

    // For Update() loop.
    public void Update()
    {

    }

    #endregion
}
