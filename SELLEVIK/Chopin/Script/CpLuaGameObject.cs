/*
 * Wraps one Unity GameObject and its Transform for scripts, and keeps the two private references
 * in step: every constructor and setter assigns both, and Destroy or DestroyImmediate clears both.
 * Static factories create, load or find objects, and each returns a fresh wrapper. Two wrappers
 * can therefore point at the same object, and destroying through one leaves the other still
 * holding the destroyed object. Move, rotate, scale, reset, child and message calls return early
 * once the transform reference is null, and the Get methods then return zeros. Tag, Name, Active
 * and Parent go straight to the stored references. Positions, angles and scales cross the boundary
 * as three separate floats, or as three-element x, y, z arrays.
 */
using UnityEngine;
using UniLua;
using SELLEVIK.Chopin.Script;


namespace SELLEVIK.Chopin.Script
{
// このクラスはUnityのGameObjectをコントロールするラッパークラスです。
[CpLuaClass("UnityGameObject")]
public class CpLuaGameObject
{
//-------------------
//-------------------

    // プリミティブ三次元形状
    public enum PrimitiveType
    {
        /// <summary>
        /// Numbered 0 to 5 in the same order as UnityEngine.PrimitiveType, because CreatePrimitive
        /// converts by integer value. Reordering or inserting members here would make it create a
        /// different shape.
        /// </summary>
        Sphere = 0,		//球オブジェクトを作成
        Capsule,		//カプセルを作成
        Cylinder,		//円柱オブジェクトを作成
        Cube,			//立方体オブジェクトを作成
        Plane,			//平面オブジェクトを作成
        Quad,			//四角形オブジェクトを作成
    }


//-------------------
//-------------------

    // private変数
    private UnityEngine.GameObject gameobject_ = null;    // UnityのGameObjectクラスのインスタンスです
    /// <summary>
    /// Always derived from gameobject_ or used to derive it, so the two belong to the same object.
    /// The null guards in the methods below test this field.
    /// </summary>
    private Transform transform_ = null;				//位置計算ショートカット用
    


//-------------------
//-------------------
    
    // 別途保持されているGameObjectを取り込む場合はnewして、そのGameObjectを引数に入れて取り込んで下さい。
    private CpLuaGameObject() { }

    // UnityのGameObjectを取り込む用
    public CpLuaGameObject(UnityEngine.GameObject gameobject)
    {
        // The argument must not be null, because its transform is read on the next line.
        gameobject_ = gameobject;
        transform_ = gameobject_.transform;
    }




/// <summary>
/// CpLuaGameObjectプロパティー Start
/// </summary>
//-------------------
//-------------------

    // gamobjectを取り込む
    public UnityEngine.GameObject OriginalGameObject
    {
        get { return gameobject_; }
        set
        {
            // A null assignment is ignored and the previous pair stays in place. Only Destroy and
            // DestroyImmediate set both fields back to null.
            if(value == null) return;	//nullは代入不可能
            gameobject_ = value;
            // Re-derive the transform so it always belongs to the newly assigned object.
            transform_ = gameobject_.transform;
        }
    }
    
    
    // transformを取り込む
    public Transform OriginalTransform
    {
        get { return transform_; }
        set
        {
            if(value == null) return;	//nullは代入不可能
            
            transform_ = value;
            // Setting through the transform also replaces the GameObject, so either property
            // leaves the pair consistent.
            gameobject_ = transform_.gameObject;
        }
    }
    
    ///<summary>タグの取得、設定を行います</summary>
    public string Tag
    {
        get { return gameobject_.tag; }
        set{ gameobject_.tag = value;}
    }

    ///<summary>オブジェクトの名前の取得、設定を行います</summary>
    public string Name
    {
        get { return gameobject_.name; }
        set{ gameobject_.name = value;}
    }

    ///<summary>オブジェクトの有効状態の取得、設定を行います</summary>
    public bool Active
    {
        // activeSelf reports only this object's own flag. It can be true while an inactive parent
        // keeps the object hidden in the scene.
        get {return gameobject_.activeSelf;}
        set { gameobject_.SetActive(value);}
    }
    
    ///<summary>親オブジェクトの取得、設定を行います</summary>
    public CpLuaGameObject Parent
    {

        get
        {
             //親なしの時はnilで返す。
            if(transform_.parent == null)
                return null;
            // Each read builds a new wrapper, so two Parent results compared by reference are
            // unequal even for the same parent.
            return new CpLuaGameObject(transform_.parent.gameObject);//CpLuaGameObjectを生成して返す 
        }

        set
        {
            // Null, or a wrapper whose transform was cleared by Destroy, detaches this object to
            // the scene root. Assigning Transform.parent keeps the current world position,
            // rotation and scale.
            transform_.parent = ((value == null) || (value.transform_ == null)) ? null : value.transform_;
        }
    }

/// <summary>
/// CpLuaGameObjectプロパティー End
/// </summary>
//-------------------
//-------------------


//-------------------
//-------------------


/// <summary>
/// CpLuaGameObjectの生成Start
/// </summary>
////////////////////////

    // 動的に生成します。
    public static CpLuaGameObject Create(string name) { return new CpLuaGameObject(new UnityEngine.GameObject(name)); }

    // プリミティブ形状を生成します
    public static CpLuaGameObject CreatePrimitive(string name, PrimitiveType primitive_type)
    {
        // The enum is cast by its integer value, so Cube (3) becomes
        // UnityEngine.PrimitiveType.Cube.
        UnityEngine.PrimitiveType type = (UnityEngine.PrimitiveType)primitive_type;
        // Unity adds a mesh renderer and a collider matching the shape. The name is applied
        // afterwards.
        UnityEngine.GameObject cube = GameObject.CreatePrimitive(type);
        cube.name = name;
        return new CpLuaGameObject(cube);
    }

    // Resources.Loadを通じた、デフォルトのフォルダからのプレハブ読み込みを行う
    public static CpLuaGameObject CreateFromResources(string resource_path)
    {
        // The path is relative to a Resources folder and has no file extension, for example
        // "Enemies/Slime".
        UnityEngine.GameObject gameobject = UnityEngine.Resources.Load<UnityEngine.GameObject>(resource_path);
        // A missing asset, or one that is not a GameObject, yields null to the caller.
        if(gameobject == null) { return null; }
        // Only the clone placed in the scene is wrapped, never the loaded prefab asset, so later
        // changes affect the instance and not the asset.
        return new CpLuaGameObject(UnityEngine.GameObject.Instantiate(gameobject));
    }

/// <summary>
/// CpLuaGameObjectの生成End
/// </summary>
//-------------------
//-------------------

//-------------------
//-------------------




/// <summary>
/// CpLuaGameObject静的関数Start
/// </summary>
    // ゲームオブジェクトを名前で検索し、取得して返します。
    public static CpLuaGameObject Find(string name_path)
    {
        // GameObject.Find sees only active objects. A name containing '/' is followed as a
        // hierarchy path.
        UnityEngine.GameObject gameobject = UnityEngine.GameObject.Find(name_path);
        if(gameobject == null) { return null; }
        return new CpLuaGameObject(gameobject);
    }

    // ゲームオブジェクトをタグで検索し、最初に見つかったものを返します。
    public static CpLuaGameObject FindWithTag(string tag_name)
    {
        // Unity throws if the tag is not defined in the project's tag list, rather than returning
        // null.
        UnityEngine.GameObject gameobject = UnityEngine.GameObject.FindWithTag(tag_name);
        if(gameobject == null) { return null; }
        return new CpLuaGameObject(gameobject);
    }

    // ゲームオブジェクトをタグで検索し、見つかった全オブジェクトを返します。
    public static CpLuaGameObject[] FindWithTagAll(string tag_name)
    {
            // No match gives an empty array, not null.
            UnityEngine.GameObject[] game_objects = UnityEngine.GameObject.FindGameObjectsWithTag(tag_name);
            int length = game_objects.Length;
            CpLuaGameObject[] lua_game_objects = new CpLuaGameObject[length];
            for(int i=0; i<length; ++i)
            {
                // Each element is a new wrapper around its own GameObject.
                lua_game_objects[i] = new CpLuaGameObject(game_objects[i]);
            }

            return lua_game_objects;
    }
/// <summary>
/// CpLuaGameObject静的関数End
/// </summary>
//-------------------
//-------------------

//-------------------
//-------------------




/// <summary>
/// CpLuaGameObjectクラス変数 Start
/// </summary>
////////////////////////
    
    // GameObjectを破壊します。
    public void Destroy()
    {
        //既に破壊済みのときは何もしない。
        if(gameobject_ == null) return;

        // Unity performs the actual destruction at the end of the current frame. This wrapper
        // forgets the object at once, so its guarded methods become no-ops immediately.
        UnityEngine.GameObject.Destroy(gameobject_);
        gameobject_ = null;
        transform_ = null;
    }


    // GameObjectを即時破壊します。
    public void DestroyImmediate()
    {
        //既に破壊済みのときは何もしない。
        if(gameobject_ == null) return;
    
        // Destruction happens during this call rather than at the end of the frame.
        UnityEngine.GameObject.DestroyImmediate(gameobject_);
        gameobject_ = null;
        transform_ = null;
    }
    
    // 音を鳴らす等、SendMessageを投げて、スクリプトの中に定義されているメソッドを実行します。
    public void SendMessage(string message, object param) { if(gameobject_ == null) return; gameobject_.SendMessage(message, param, SendMessageOptions.DontRequireReceiver); }

    // 名前によって子オブジェクトを断定し、その参照を返す。
    public CpLuaGameObject GetChild(string name_path)
    {
        //this.OriginalTransformがnilだったら何もしない
        if(transform_ == null) return null;
    
        // Transform.Find searches direct children, and a slash path such as "Arm/Hand" descends
        // one level per segment. Inactive children are found as well.
        Transform child = transform_.Find(name_path);
        if(child == null) return null;
        return new CpLuaGameObject(child.gameObject);
    }


    // 子オブジェクトを全て取得し、その参照のarrayを返す。
    public CpLuaGameObject[] GetChildAll()
    {
        //このtransformがnilだったら何もしない
        if(transform_ == null) return new CpLuaGameObject[0];
    
        // Only direct children are counted; grandchildren are not included.
        int num_child = transform_.childCount;	//子供の数を取得
        CpLuaGameObject[] lua_children = new CpLuaGameObject[num_child];
        for(int i=0; i<num_child; ++i)
        {
            // The order follows sibling index, so element 0 is the first child in the hierarchy.
            lua_children[i] = new CpLuaGameObject(transform_.GetChild(i).gameObject);
        }

        return lua_children;
    }
    
/// <summary>
/// CpLuaGameObjectクラス変数 End
/// </summary>
//-------------------
//-------------------

//-------------------
//-------------------



/// <summary>
/// CpLuaGameObject位置オペレータ Start
/// </summary>
////////////////////////


    // 今のワールド位置から指定した方向に指定した分動かすプリミティブ操作。
    public void MoveWorld(float x, float y, float z) { if(transform_ == null) return; transform_.Translate(x,y,z, UnityEngine.Space.World);	}
    // 今のローカル位置から指定した方向に指定した分動かすプリミティブ操作。
    public void MoveLocal(float x, float y, float z) { if(transform_ == null) return; transform_.Translate(x,y,z, UnityEngine.Space.Self);	}
    // 指定した方向のオブジェクトの方へ進む。方向はワールド空間から見た方向。
    public void MoveTarget(CpLuaGameObject gameobject, float distance) { if(transform_ == null || gameobject == null || gameobject.transform_ == null) return; Vector3 direction = (gameobject.transform_.position - this.transform_.position).normalized; transform_.Translate(direction*distance, UnityEngine.Space.World); }
    
    // 今のワールド位置から指定した位置まで移動する。
    public void SetPositionWorld(float x, float y, float z) { if(transform_ == null) return; transform_.position = new Vector3(x,y,z); }
    // 今のローカル位置から指定した位置まで移動する。
    public void SetPositionLocal(float x, float y, float z) { if(transform_ == null) return; transform_.localPosition = new Vector3(x,y,z); }
    
    // 現在のワールド位置を取得します。
    [CpLuaMultiReturn]
    public float[] GetPositionWorld(){ if(transform_ == null) return new float[3]; Vector3 po = transform_.position; return new float[] {po.x, po.y, po.z}; }
    // 現在のローカル位置を取得します。
    [CpLuaMultiReturn]
    public float[] GetPositionLocal(){ if(transform_ == null) return new float[3]; Vector3 po = transform_.localPosition; return new float[] {po.x, po.y, po.z}; }


/// <summary>
/// CpLuaGameObject位置オペレータ End
/// </summary>
//-------------------
//-------------------


//-------------------
//-------------------

/// <summary>
/// CpLuaGameObject回転オペレータ Start
/// </summary>



//--------------------
//アングルを変えていく関数

    // 指定したワールド角度分回転させます。
    public void RotateWorld(float x, float y, float z) { if(transform_ == null) return; transform_.Rotate(x, y, z, UnityEngine.Space.World); }
    // 指定したローカル角度分回転させます。
    public void RotateLocal(float x, float y, float z) { if(transform_ == null) return; transform_.Rotate(x, y, z, UnityEngine.Space.Self); }
    // ある軸を中心に指定した角度分回転させます。
    public void RotateAxisWorld(float x, float y, float z, float angle) { if(transform_ == null) return; transform_.Rotate(new Vector3(x,y,z).normalized, angle, UnityEngine.Space.World); }
    // ある軸を中心に指定した角度分回転させます。
    public void RotateAxisLocal(float x, float y, float z, float angle) { if(transform_ == null) return; transform_.Rotate(new Vector3(x,y,z).normalized, angle, UnityEngine.Space.Self); }


//--------------------
//アングルを指定してそちらの向きに回転させる関数

    // 指定したワールド角度に変更します。
    public void SetAngleWorld(float x, float y, float z) { if(transform_ == null) return; transform_.eulerAngles = new Vector3(x,y,z); }
    // 指定したローカル角度に変更します。
    public void SetAngleLocal(float x, float y, float z) { if(transform_ == null) return; transform_.localEulerAngles = new Vector3(x,y,z); }
    // 指定したある軸を中心にある角度で回します。
    public void SetAngleAxisWorld(float x, float y, float z, float angle) { if(transform_ == null) return; transform_.rotation = (Quaternion.AngleAxis (angle, new Vector3(x,y,z).normalized)); }
    // 指定したある軸を中心にある角度で回します。
    public void SetAngleAxisLocal(float x, float y, float z, float angle) { if(transform_ == null) return; Vector3 new_angle = new Vector3(x,y,z).normalized; transform_.localRotation = (Quaternion.AngleAxis (angle, new_angle)); }
    
    
    
//--------------------

    
    // 現在のワールド角度を取得します。
    [CpLuaMultiReturn]
    public float[] GetAngleWorld(){ if(transform_ == null) return new float[3]; Vector3 angle = transform_.eulerAngles; return new float[] {angle.x, angle.y, angle.z}; }
    // 現在のローカル角度を取得します。
    [CpLuaMultiReturn]
    public float[] GetAngleLocal(){ if(transform_ == null) return new float[3]; Vector3 angle = transform_.localEulerAngles; return new float[] {angle.x, angle.y, angle.z}; }


//--------------------

/// <summary>
/// CpLuaGameObject回転オペレータ End
/// </summary>
//-------------------
//-------------------

//-------------------
//-------------------
    


/// <summary>
/// CpLuaGameObjectスケールオペレーター Start
/// </summary>



//--------------------



    // オブジェクトの次のスケールで、ローカルスケールだけ増やします。
    public void Scaling(float x, float y, float z) { if(transform_ == null) return; transform_.localScale = (transform_.localScale+ new Vector3(x,y,z)); }
    // オブジェクトのスケールを指定して変更します。ローカルで
    public void SetScale(float x, float y, float z) { if(transform_ == null) return; transform_.localScale = new Vector3(x,y,z); }


//--------------------

    // 現在のスケールを取得します。
    [CpLuaMultiReturn]
    public float[] GetScaleWorld(){ if(transform_ == null) return new float[3]; Vector3 scale = transform_.lossyScale; return new float[] {scale.x, scale.y, scale.z}; }
    // 現在のローカルスケールを取得します。
    [CpLuaMultiReturn]
    public float[] GetScaleLocal(){ if(transform_ == null) return new float[3]; Vector3 scale = transform_.localScale; return new float[] {scale.x, scale.y, scale.z}; }


/// <summary>
/// CpLuaGameObjectスケールオペレーター End
/// </summary>
//-------------------
//-------------------

//-------------------
//-------------------



/// <summary>
/// CpLuaGameObjectリセットオペレーター Start
/// </summary>

//--------------------

    // ワールドトランスフォームをリセットします。
    public void ResetTransformWorld()
    {
        // Calls the three world resets in turn. Each has its own null guard, so on a destroyed
        // wrapper all three do nothing.
        ResetPositionWorld();
        ResetAngleWorld();
        ResetScaleWorld();
    }

    // ワールド位置をリセットします。
    public void ResetPositionWorld()
    {
        if(transform_ == null) return;
        // Moves the pivot to the world origin even when the object has a parent. The local
        // position becomes whatever offset cancels the parent's placement.
        transform_.position = new Vector3(0,0,0);
    }

    // ワールドアングルをリセットします。
    public void ResetAngleWorld()
    {
        if(transform_ == null) return;
        // Aligns the object with the world axes; the local rotation becomes the inverse of the
        // parent's rotation.
        transform_.eulerAngles = new Vector3(0,0,0);
    }

    // ワールドスケールをリセットします。
    public void ResetScaleWorld()
    {
        // The new local scale is the reciprocal of the parent's world scale, so the world scale
        // becomes one. A zero component in the parent's scale gives infinity.
        if(transform_ == null) return;
    
        // Without a parent, one is used on every axis, so the local scale becomes (1,1,1).
        // Example: a parent lossyScale of (2, 4, 0.5) gives a local scale of (0.5, 0.25, 2). Under
        // a rotated, non-uniformly scaled parent, lossyScale is only approximate, so the resulting
        // world scale is only close to one.
        Vector3 scale = (transform_.parent == null) ? Vector3.one : transform_.parent.lossyScale;
    
        Vector3 new_scale = new Vector3(1,1,1);
        new_scale.x = 1 / scale.x;
        new_scale.y = 1 / scale.y;
        new_scale.z = 1 / scale.z;

        transform_.localScale = new_scale;
    }

//--------------------
	
    // ローカルトランスフォームをリセットします。
    public void ResetTransformLocal()
    {
        // Local counterpart of ResetTransformWorld. Afterwards the object sits on its parent's
        // pivot, with the parent's orientation and scale.
        ResetPositionLocal();
        ResetAngleLocal();
        ResetScaleLocal();
    }

    // ローカル位置をリセットします。
    public void ResetPositionLocal()
    {
        if(transform_ == null) return;
        // Relative to the parent; for an object without a parent this is the world origin.
        transform_.localPosition = new Vector3(0,0,0);
    }

    // ローカルアングルをリセットします。
    public void ResetAngleLocal()
    {
        if(transform_ == null) return;
        // Matches the parent's rotation exactly.
        transform_.localEulerAngles = new Vector3(0,0,0);
    }

    // ローカルスケールをリセットします。
    public void ResetScaleLocal()
    {
        if(transform_ == null) return;
        // Unlike ResetScaleWorld, this ignores the parent: under a parent scaled by 2, the world
        // scale stays 2.
        transform_.localScale = new Vector3(1,1,1);
    }

//--------------------

/// <summary>
/// CpLuaGameObjectリセットオペレーター End
/// </summary>
//-------------------
//-------------------
}
}
