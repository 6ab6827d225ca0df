/*
 * Runs a one-time adventure tutorial for existing users as a small state machine. Initialize
 * checks the user and a saved event flag, Adventure plays the script in a pushed scene,
 * SaveEventFlag stores the flag with a retry on failure, and NextScene fades out and moves to
 * Home. Users who are not existing users, or who already have the flag, go straight from
 * Initialize to NextScene.
 */
using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 既存ユーザー向けチュートリアルシーン
    /// 既存ユーザー向けにアドベンチャーのチュートリアルを用意
    /// </summary>
    public class ExistingUsersTutorialScene : CpSceneBaseWithTitlePanelFsm
    {
        //イベントフラグのキー
        public static readonly string kExistingUserTutorialFlagKey = "EXISTING_USER_TUTORIAL";

        /// <summary>
        /// Events sent to the state machine; each state picks its next state by the event it sends.
        /// </summary>
        protected enum StateEvent
        {
            Finished,       //終了
            PlayAdventure,  //アドベンチャー再生
        }

        /// <summary>
        /// Initialize leads to Adventure on PlayAdventure, or to NextScene on Finished. Adventure
        /// can only move on to SaveEventFlag, so a played tutorial passes through the flag save
        /// before reaching NextScene.
        /// </summary>
        protected override void InitStateTableImpl_()
        {
            AddTransition<Initialize, Adventure>((int)StateEvent.PlayAdventure);
            AddTransition<Initialize, NextScene>((int)StateEvent.Finished);
            AddTransition<Adventure, SaveEventFlag>((int)StateEvent.Finished);
            AddTransition<SaveEventFlag, NextScene>((int)StateEvent.Finished);

            SetStartState<Initialize>();
        }

        private class Initialize : StateBase
        {
            public override void Enter()
            {
                var scene = Owner as ExistingUsersTutorialScene;
                Debug.LogFormat("<color=cyan>[ {0} ] IsExistingUsers : {1} / EXISTING_USER_TUTORIAL event_flag : {2}</color>"
                    , this
                    , scene.GetGameMain().UserInfo.IsExistingUsers
                    , CpGameEventFlagAccessor.GetFlag(kExistingUserTutorialFlagKey));

                //既存ユーザーかつ初回シーン訪問
                if (scene.GetGameMain().UserInfo.IsExistingUsers && !CpGameEventFlagAccessor.GetFlag(kExistingUserTutorialFlagKey))
                {
                    // The adventure starts only after the fade-in completes; the skip path sends
                    // Finished at once without fading in.
                    scene.FadeIn(() =>
                    {
                        Fsm.SendEvent((int)StateEvent.PlayAdventure);
                    });
                }
                else
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                }
            }
        }
        private class Adventure : StateBase
        {
            private readonly string lua_name_ = "tutorial/existing_user";
            public override void Enter()
            {
                var scene = Owner as ExistingUsersTutorialScene;
                scene.StopCurrentBGM();

                // Start data for the pushed scene: key 0 holds a table with the script name, and
                // key 1 holds the callback that ends this state.
                var scene_stack_init_data = new Dictionary<int, object>()
                {
                    { 0, new Dictionary<int, object>(){ { 0, lua_name_ } } },
                    { 1, (System.Action)OnFinish_Adv}
                };

                scene.PushScene("AdventureMain", scene_stack_init_data);
            }

            //チュートリアル終了
            private void OnFinish_Adv()
            {
                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }
        private class NextScene : StateBase
        {
            public override void Enter()
            {
                var scene = Owner as ExistingUsersTutorialScene;

                scene.FadeOut(() =>
                {
                    //チュートリアル終了後、ホームに遷移
                    scene.StartScene("Home");
                });
            }

        }
        private class SaveEventFlag : StateBase
        {
            private ExistingUsersTutorialScene scene_;
            public override void Enter()
            {
                scene_ = Owner as ExistingUsersTutorialScene;
                SaveEventFlg();
            }

            /// <summary>
            /// 既存ユーザーチュートリアル終了時、イベントフラグ保存
            /// </summary>
            private void SaveEventFlg()
            {
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                // The flag is set locally before the save request; a retry sets it again and shows
                // the loading overlay again.
                CpGameEventFlagAccessor.SetFlag(kExistingUserTutorialFlagKey, true);
                scene_.RequestEventFlgSave((result, result_message) =>
                {
                    scene_.GetCommonLoading().Hide();

                    if (result)
                    {
                        Fsm.SendEvent((int)StateEvent.Finished);
                    }
                    else
                    {
                        // On failure the popup's OK button reruns the whole save, so this state
                        // only moves on after a save succeeds.
                        scene_.ShowCommonPopS1Btn(result_message, () => { SaveEventFlg(); }, "ＯＫ");
                    }
                });
            }
        }
    }
}//namespace SELLEVIK.Chopin
