/*
 * Builds a single object that carries every bot plus the container, switches all bots off at
 * start, and lists them for a DEV_DEBUG GUI that turns them on and off together or one by one.
 * Bots only tick while enabled, so nothing automated runs until they are enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;

namespace SELLEVIK.Chopin
{
    public class BotContainer : MonoBehaviour
    {
        bool open_;

        List<IBot> bot_list_ = new List<IBot>();

        float interval_ = 1;


        public static GameObject Create()
        {
            // Only one container may exist: a second call returns null instead of a new object, so
            // callers must check for null.
            BotContainer container = GameObject.FindObjectOfType<BotContainer>();
            if (container != null)
            {
                return null;
            }

            GameObject c = new GameObject("BotContainer");

            c.AddComponent<AdventureBot>();
            c.AddComponent<FieldBot>();
            c.AddComponent<QuestBot>();
            c.AddComponent<BattleBot>();
            c.AddComponent<TutorialPopBot>();
            // The container is added after the bots, and its Start gathers whatever IBot
            // components share this object.
            c.AddComponent<BotContainer>();
            return c;
        }

        public List<IBot> BotList { get { return bot_list_; } }

        public float Interval {
            get { return interval_; }
            set { interval_ = value; }
        }

        void Start()
        {
            // コンテナにアタッチされているIBot継承コンポーネントを取得
            IBot[] bot_array = base.GetComponents<IBot>();
            for (int i = 0; i < bot_array.Length; ++i)
            {
                if (bot_array[i] == null)
                {
                    continue;
                }
                // A disabled MonoBehaviour gets no Update calls, so every bot starts switched off.
                bot_array[i].enabled = false;               // enabledをfalseにして非アクティブに
                bot_list_.Add(bot_array[i]);
            }
        }

        [Conditional("DEV_DEBUG")]
        void OnGUI()
        {
            if (open_)
            {
            }
            else
            {
                // Clicking sets open_, which hides this button on later GUI passes.
                if (GUILayout.Button("AUTOモード設定を開く")) { open_ = true; }
            }
        }

        /// <summary>
        /// AUTOモード設定ウィンドウの描画
        /// </summary>
        [Conditional("DEV_DEBUG")]
        void DrawAutoModeSettingWindow()
        {
            // GUILayout.Button returns true only on the pass where the click happens, so these
            // flags apply once to the loop below.
            bool set_all_true = false;          // 全有効ボタンが押されたか
            bool set_all_false = false;         // 全無効ボタンが押されたか

            GUILayout.BeginVertical("Box");
            GUILayout.Space(5);

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("全有効", GUILayout.Width(100))) { set_all_true = true; }      // 全有効
            if (GUILayout.Button("全無効", GUILayout.Width(100))) { set_all_false = true; }     // 全無効
            GUILayout.EndHorizontal();
            GUILayout.Space(5);

            List<IBot> bot_list = BotList;
            for (int i = 0; i < bot_list.Count; i++)
            {
                // Unity's == null is also true for destroyed components, so bots destroyed after
                // Start are skipped.
                if (bot_list[i] == null)
                {
                    continue;
                }

                if (set_all_true) { bot_list[i].enabled = true; }
                if (set_all_false) { bot_list[i].enabled = false; }
            }

            if (GUILayout.Button("閉じる")) { open_ = false; }          // ウィンドウを閉じる

            GUILayout.EndVertical();
        }


        /// <summary>
        /// Botの描画
        /// </summary>
        /// <param name="bot"></param>
        [Conditional("DEV_DEBUG")]
        void DrawBot(IBot bot)
        {
            GUILayout.BeginHorizontal();
            {
                string activeText = bot.enabled ? "有効" : "無効";
                if (GUILayout.Button(activeText, GUILayout.Width(100)))               // 有効チェック
                {
                    // The label shows the current state and clicking flips it, e.g. a bot showing
                    // 有効 becomes disabled.
                    bot.enabled = !bot.enabled;
                }

                GUILayout.Label(bot.BotDescription());

                if (bot.enabled)
                {

                }
            }
            GUILayout.EndHorizontal();
        }

    }
}
