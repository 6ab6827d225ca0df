/*
 * Keeps a scene-wide log of Lua sandbox signals that can be drawn with GUILayout. The static Add
 * and Remove search the scene for the component on each call and do nothing when none exists, so
 * logging is active only once Create has attached one. Each LuaInfo pairs a sandbox with its
 * signal text and draws itself as one label line.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
    public class CpLuaStackChecker : MonoBehaviour
    {
        public class LuaInfo
        {
            public CpLuaSandbox target_;
            string signal_ = string.Empty;

            public LuaInfo(CpLuaSandbox target, string signal)
            {
                target_ = target;
                signal_ = signal;
            }

            public void Draw()
            {
                // Entries whose sandbox is null draw nothing.
                if (target_ == null)
                {
                    return;
                }
                string msg = string.Format("+ {0}", signal_);
                GUILayout.Label(msg);
            }
        }

        List<LuaInfo> log_ = new List<LuaInfo>();

        /// <summary>
        /// Returns the live list, not a copy, so changes made by callers affect the log.
        /// </summary>
        public List<LuaInfo> LogData { get { return log_; } }

        /// <summary>
        /// Searched on every call; the result is not cached.
        /// </summary>
        static CpLuaStackChecker GetInstance()
        {
            return FindObjectOfType<CpLuaStackChecker>();
        }

        public static void Add(CpLuaSandbox target, string signal)
        {
            CpLuaStackChecker instance = GetInstance();
            if (instance == null)
            {
                return;
            }
            // Every call appends a new entry, so the same sandbox and signal can appear several
            // times.
            LuaInfo info = new LuaInfo(target, signal);
            instance.log_.Add(info);
        }

        public static void Remove(CpLuaSandbox target)
        {
            CpLuaStackChecker instance = GetInstance();
            if (instance == null)
            {
                return;
            }

            // Removes every entry recorded for that sandbox, however many signals it added.
            instance.log_.RemoveAll(x => x.target_ == target);
        }

        public static void Create(GameObject tag)
        {
            CpLuaStackChecker instance = FindObjectOfType<CpLuaStackChecker>();
            // Adds the component to the given object only when none exists in the scene, so
            // repeated calls do not add another.
            if (instance == null)
            {
                instance = tag.AddComponent<CpLuaStackChecker>();
            }

            if (instance == null)
            {
                GameObject game_object = new GameObject("CpLuaStackChecker");
                instance = game_object.AddComponent<CpLuaStackChecker>();
            }
        }
    }

}
