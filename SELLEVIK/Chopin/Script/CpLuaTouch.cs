/*
 * Holds one touch sample for scripts. C# code fills it through the properties, which carry
 * CpLuaIgnoreBind, and the Get methods return the same fields, with positions as two-element x, y
 * arrays. A new instance has zero positions and counts and the phase Ended, and nothing in the
 * class computes or checks the values it stores.
 */
using UnityEngine;
using UniLua;


namespace SELLEVIK.Chopin.Script
{
// Luaからアクセスする用のTouch構造体です。

public class CpLuaTouch
{
//-------------------
//-------------------
    
    // タッチの状態を管理する定数です。
    public enum TouchPhase
    {
        /// <summary>
        /// Values follow UnityEngine.TouchPhase's order, Began 0 to Canceled 4, so an integer cast
        /// between the two keeps the meaning.
        /// </summary>
        Began = 0,		// 少なくとも1フレーム前は画面が触れられていなかった
        Moved,			// 前のフレームから画面上での指の位置が変化した
        Stationary,		// 少なくとも1フレームで指は静止している
		Ended,			// タッチフェーズの終了
        Canceled,		// システムによってタッチキャンセルが行われた
    }

//-------------------
//-------------------


    private Vector2 delta_position_ = Vector2.zero;	// タッチからの移動量
    private float delta_time_;	// 前のフレームからの経過時間
    private int finger_id_;		// タッチのインデックス
    /// <summary>
    /// Starts as Ended, so a sample that was never filled reads as a finished touch.
    /// </summary>
    private TouchPhase phase_ = TouchPhase.Ended;		// タッチの状態
    private Vector2 position_ = Vector2.zero;		// タッチ位置
    private int tap_count_;		// タップ回数を返す
    
    

//-------------------
//-------------------


    //移動量
    [CpLuaIgnoreBind] public Vector2 DeltaPosition { get { return delta_position_; } set { delta_position_ = value; } }

    //フレームからの経過時間
    [CpLuaIgnoreBind] public float DeltaTime { get { return delta_time_; } set { delta_time_ = value; } }

    //タッチID
    [CpLuaIgnoreBind] public int FingerId { get { return finger_id_; } set { finger_id_ = value; } }

    //フェーズ(状態)
    [CpLuaIgnoreBind] public TouchPhase Phase { get { return phase_; } set { phase_ = value; } }

    //位置
    [CpLuaIgnoreBind] public Vector2 Position { get { return position_; } set { position_ = value; } }

    //タップ数
    [CpLuaIgnoreBind] public int TapCount { get { return tap_count_; } set { tap_count_ = value; } }

    //移動量
    [CpLuaMultiReturn] 
    public float[] GetDeltaPosition() { return new float[]{ delta_position_.x, delta_position_.y }; }

    //フレームからの経過時間
    public float GetDeltaTime() { return delta_time_; }

    //タッチID
    public int GetFingerId() { return finger_id_; }

    //フェーズ(状態)
    public TouchPhase GetPhase() { return phase_; }

    //位置
    [CpLuaMultiReturn] 
    public float[] GetPosition() { return new float[]{ position_.x, position_.y }; }

    //タップ数
    public int GetTapCount() { return tap_count_; }
}
}
