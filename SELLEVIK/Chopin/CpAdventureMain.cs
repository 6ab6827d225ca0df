/*
 * Runs an adventure scene driven by Lua. OnEnable adds a UI camera to the main camera and puts the
 * message window on the "Canvas_adv" canvas. It binds the background canvas to the adventure
 * camera and takes the emotion controller, image controller and monologue from the window. When
 * the emotion controller reports InitComplete and fsm_ is initialized, SetUpLua creates a sandbox
 * and loads the scripts. Update then resumes the Lua "Update" function each frame until is_finish_
 * is set. Timed waits run as coroutines and report back through AdvEventCallback. OnDestroy
 * removes the UI camera and releases both canvases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
public class CpAdventureMain : MonoBehaviour, ICpTransitionEventListener
{
    private CpScriptEngine script_engine_;
    private CpLuaSandbox lua_sandbox_;
    [SerializeField]
    private string lua_name_ = string.Empty;


    [SerializeField]
    private CpAdventureControler adv_controler_;
    [SerializeField]
    private RuntimeAnimatorController adv_animation_controller_;
    public RuntimeAnimatorController GetAdventureAnimationController
    {
        get { return adv_animation_controller_; }
    }



    [SerializeField]
    private CpAdventureSceneFsm fsm_;

    private bool is_ready_;
    public bool IsReady
    {
        get { return is_ready_; }
        set { is_ready_ = value; }
    }

    private bool is_finish_;
    public bool IsFinish
    {
        get { return is_finish_; }
        set { is_finish_ = value; }
    }

    public string LuaFileName
    {
        get { return lua_name_; }
        set { lua_name_ = value; }
    }

    [SerializeField]
    private GameObject message_window_prefab_;
    public GameObject MessageWindowPrefab
    {
        get { return message_window_prefab_; }
    }

    private GameObject message_window_;
    public GameObject MessageWindow
    {
        get { return message_window_; }
    }

    CpEmotionController emotion_controller_;
    public CpEmotionController EmotionController
    {
        get { return emotion_controller_; }
    }

    private CpUICamera ui_camera_;
    Camera camera_;
    private CpCanvas canvas_;
    private CpCanvas bg_canvas_;
    public Camera Camera3D
    {
        get
        {
            return (adv_controler_ != null) ? adv_controler_.AdventureCamera : null;
        }
    }

    CpAdventureImageController adv_image_controller_;
    public CpAdventureImageController ImageController
    {
        get { return adv_image_controller_; }
    }

    CpAdventureMonologue monologue_;
    public CpAdventureMonologue Monologue
    {
        get { return monologue_; }
    }




    void OnEnable()
    {
        if (script_engine_ == null)
        {
            script_engine_ = FindObjectOfType<CpScriptEngine>();
        }

        is_finish_ = false;

        // Requires a camera tagged as main; the UI camera component is added to that camera's
        // object.
        GameObject main_camera_go = Camera.main.gameObject;
        camera_ = main_camera_go.GetComponent<Camera>();

        ui_camera_ = main_camera_go.AddComponent<CpUICamera>();
        ui_camera_.UICamera = camera_;


        message_window_ = GameObject.Instantiate(message_window_prefab_) as GameObject;
        canvas_ = FindObjectOfType<CpSceneRenderer>().GetCanvas("Canvas_adv", 0);
        canvas_.AddUI(message_window_);

        bg_canvas_ = FindObjectOfType<CpSceneRenderer>().GetCanvas("Canvas_adv_bg", 500);
        // The background canvas renders through the adventure camera, so adv_controler_ must be
        // assigned before OnEnable.
        bg_canvas_.Canvas.worldCamera = adv_controler_.AdventureCamera;





        adv_controler_.Canvas = canvas_;
        adv_controler_.BgCanvas = bg_canvas_;

        var message_window_item = message_window_.GetComponent<CpMessageWindowItem>();
        message_window_item.SetSkipBtnCallback(OnSkip);

        emotion_controller_ = message_window_item.EmotionController;
        emotion_controller_.OnEmotionEvent += OnEmotonEvent;
        emotion_controller_.Init(canvas_, Camera3D);
        emotion_controller_.UICamera = ui_camera_;

        adv_image_controller_ = message_window_item.ImageController;
        adv_image_controller_.Init();

        monologue_ = message_window_item.Monologue;

        list_callback_id.Clear();

    }

    void OnDestroy()
    {
        if (!is_finish_)
        {
            if (lua_sandbox_ != null)
            {
                lua_sandbox_ = null;
            }
        }

        if (ui_camera_)
        {
            Destroy(ui_camera_);
        }

        emotion_controller_.OnEmotionEvent -= OnEmotonEvent;

        // The background canvas's worldCamera is reset to Camera.main before release, so the
        // released canvas no longer points at the adventure camera.
        if (bg_canvas_ != null && FindObjectOfType<CpSceneRenderer>() != null)
        {
            bg_canvas_.Canvas.worldCamera = Camera.main;
            FindObjectOfType<CpSceneRenderer>().ReleaseCanvas(bg_canvas_);
            bg_canvas_ = null;
        }

        if (canvas_ != null && FindObjectOfType<CpSceneRenderer>() != null)
        {
            FindObjectOfType<CpSceneRenderer>().ReleaseCanvas(canvas_);
            canvas_ = null;
        }
    }

    public void OnTransitionEffectEnd()
    {
    }

    void Update()
    {

        if (lua_sandbox_ == null) return;



        // After each resume, a set is_finish_ drops the sandbox, so Lua is not resumed again and
        // StartADVEvent, OnSkip and callbacks all become no-ops.
        lua_sandbox_.CallLuaResume("Update", null, null);
        if (is_finish_)
        {
            lua_sandbox_ = null;
        }

    }

    public bool isLuaSetUp = false;
    public void SetUpLua()
    {
        // main.lua runs before the three function calls that follow, which look up
        // SetADVControler, SetImageEffect and LoadEventScript in this sandbox.
        lua_sandbox_ = script_engine_.GetNewSandbox();
        lua_sandbox_.OwnerThread = script_engine_.GetNewThread();
        lua_sandbox_.DoFile("Adventure/main.lua", null);

        object[] c_args = { adv_controler_ };
        lua_sandbox_.CallLuaFunction("SetADVControler", null, c_args);

        object[] e_args = { adv_controler_.ImageEffect };
        lua_sandbox_.CallLuaFunction("SetImageEffect", null, e_args);

        // The event script path comes from lua_name_, so "ev01" gives "Adventure/ev01.lua".
        object[] a_args = { "Adventure/" + lua_name_ + ".lua" };
        lua_sandbox_.CallLuaFunction("LoadEventScript", null, a_args);
        isLuaSetUp = true;

    }

    public void StartADVEvent()
    {
        if (lua_sandbox_ == null) return;

        lua_sandbox_.CallLuaFunction("StartADVEvent", null, null);
    }

    void OnSkip()
    {
        if (lua_sandbox_ == null) return;

        lua_sandbox_.CallLuaFunction("Finish", null, null);
    }

    void OnEmotonEvent(System.Object sender, CpEmotionController.CpEvent event_object)
    {
        switch (event_object.EventType)
        {
            case CpEmotionController.CpEvent.CpEventType.InitComplete:
                {
                    // isLuaSetUp stops a repeated InitComplete from building a second sandbox; if
                    // fsm_ is not yet initialized, this event does not set up Lua.
                    if (fsm_.isInit == true && isLuaSetUp == false)
                    {
                        SetUpLua();
                    }

                    break;
                }
        }
    }

    Dictionary<int, bool> list_callback_id = new Dictionary<int, bool>();
    Dictionary<int, Coroutine> list_callback_routine = new Dictionary<int, Coroutine>();

    public void SetAdvCallbackWait(float time, int id)
    {
        // Setting the id again while a wait is pending stops the earlier wait, so only the latest
        // wait time applies and the callback reaches Lua only once.
        Coroutine old_routine;
        if (list_callback_routine.TryGetValue(id, out old_routine) && old_routine != null)
        {
            StopCoroutine(old_routine);
        }
        list_callback_id[id] = true;
        list_callback_routine[id] = StartCoroutine(CallbackWait(time, id));
    }

    public void CancelAdvCallbackWait(int id)
    {
        // Only clears the flag; the pending coroutine still finishes its wait but skips the
        // callback. For example, SetAdvCallbackWait(2, 7) followed by a cancel of 7 after 1 second
        // means nothing reaches Lua at 2 seconds.
        list_callback_id[id] = false;
    }

    private IEnumerator CallbackWait(float time, int id)
    {
        yield return new WaitForSeconds(time);

        if (!is_finish_)
        {
            // The flag is cleared before the call, so each wait delivers at most one callback, and
            // none is delivered once the scene has finished.
            if (list_callback_id[id] == true)
            {
                list_callback_id[id] = false;
                ADVEventCallback(id);
            }
        }
        yield break;

    }

    void ADVEventCallback(int id)
    {
        // Does nothing when no sandbox exists, before SetUpLua or after the scene has finished.
        if (lua_sandbox_ == null) return;

        object[] args = { id };
        lua_sandbox_.CallLuaFunction("AdvEventCallback", null, args);
    }
}
}
