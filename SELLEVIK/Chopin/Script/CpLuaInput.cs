/*
 * Exposes Unity's legacy Input class to scripts as static pass-throughs. Each one returns what
 * Input reports for the current frame and keeps no state of its own, and the private constructor
 * prevents instances.
 */
using UnityEngine;
using UniLua;
using SELLEVIK.Chopin.Script;


namespace SELLEVIK.Chopin.Script
{
// このクラスはUnityのInputをコントロールするラッパークラスです。
[CpLuaClass("UnityInput")]
public class CpLuaInput
{
//-------------------
//-------------------

    private CpLuaInput() { }

    // 現在の入力状態を取得(Gets Input Button)
    public static bool GetButton(string button_name) { return Input.GetButton(button_name); }
    /// <summary>
    /// True only during the frame in which the button goes down, whereas GetButton stays true while
    /// it is held. The name must be defined in the Input Manager, or Unity throws.
    /// </summary>
    public static bool GetButtonDown(string button_name) { return Input.GetButtonDown(button_name); }
    /// <summary>
    /// True only during the frame in which the button is released.
    /// </summary>
    public static bool GetButtonUp(string button_name) { return Input.GetButtonUp(button_name); }

    // キーの押下状態を取得(Check Keys)
    public static bool GetKey(string key_name) { return Input.GetKey(key_name); }
    /// <summary>
    /// Key names are Unity's strings such as "space" or "a". An unknown name makes Unity throw
    /// instead of returning false.
    /// </summary>
    public static bool GetKeyDown(string key_name) { return Input.GetKeyDown(key_name); }
    public static bool GetKeyUp(string key_name) { return Input.GetKeyUp(key_name); }

    // マウスボタンの押下状態を取得(Mouse Button Pressed)
    public static bool GetMouseButton(int button_num) { return Input.GetMouseButton(button_num); }
    /// <summary>
    /// 0 is the primary button, 1 the secondary and 2 the middle.
    /// </summary>
    public static bool GetMouseButtonDown(int button_num) { return Input.GetMouseButtonDown(button_num); }
    public static bool GetMouseButtonUp(int button_num) { return Input.GetMouseButtonUp(button_num); }
    
    // 押したキーなどに応じて、指定値(Axis Value)
    public static float GetAxis(string axis_name) { return Input.GetAxis(axis_name); }
    /// <summary>
    /// Counts mouse buttons as well as keys, and stays true while anything is held.
    /// </summary>
    public static bool GetAnyKey() { return Input.anyKey; }
    /// <summary>
    /// True only in the first frame in which something is pressed.
    /// </summary>
    public static bool GetAnyKeyDown() { return Input.anyKeyDown; }
    

/// <summary>
/// キーマウス操作イベントstart
/// </summary>    
    
    // 現在のマウス座標を取得
    [CpLuaMultiReturn]
    public static float[] GetMousePosition() { Vector2 position = Input.mousePosition; return new float[]{position.x, position.y}; }

/// <summary>
/// キーマウス操作イベントEnd
/// </summary>

////
}
}
