/*
 * Draws an IMGUI debug overlay of battle parameters received over Photon. Start builds the display
 * toggles and subscribes OnEvent to PhotonNetwork.OnEventCall, and OnDestroy removes that
 * subscription. OnEvent unpacks each code-30 event payload into a DebugBattleParamListResponse and
 * keeps only the latest one per UserID in charalist. OnGUI draws the control rows, the toggle
 * checkboxes and a scroll view. Each ToggleBase subclass draws its own section of one response,
 * and only while its checkbox is ticked. Calls from C# to methods marked Conditional("DEBUG_VIEW")
 * are compiled out unless that symbol is defined.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpBattleDebugParamList : MonoBehaviour
    {
        public class ResistUserRequest
        {
            public long UserID = -1;
            public int SpawnID = -1;
        }
        /// <summary>
        /// One parameter entry: type_ holds the int value of a Type member, and current_ and base_
        /// are shown as "current(base)".
        /// </summary>
        [Serializable]
        public class SingleParam
        {
            public int type_ = 0;
            public long current_ = 0;
            public long base_ = 0;
        }
        /// <summary>
        /// One hate entry: Enable 0 excludes it from target selection, and only Enable 1 is shown
        /// as active.
        /// </summary>
        public class SingleHateParam
        {
            public long UserID = -1;
            public int HateValue = 0;
            public int Enable = 0;
        }
        /// <summary>
        /// Snapshot for one character, stored in charalist under UserID; param_list_ is searched by
        /// type_, and hate_list_ feeds HateInfoToggle.
        /// </summary>
        [Serializable]
        public class DebugBattleParamListResponse
        {
            public long UserID = -1;
            public SingleParam[] param_list_;
            public int[] group_list_;
            public int[] command_list_;
            public int[] passive_list_;
            public SingleHateParam[] hate_list_;
        }

        /// <summary>
        /// Parameter kinds whose int values match SingleParam.type_. IndexParameterToggle reaches
        /// members by adding an offset to a start member, so inserting or reordering members shifts
        /// which types each toggle shows.
        /// </summary>
        public enum Type
        {
            HP,
            TP,
            STR,
            VIT,
            INT,
            MND,
            AGI,
            HIT,
            DODGE,
            CRI,
            FIRE,
            ICE,
            WIND,
            THUNDER,
            LIGHT,
            DARK,
            POISON,
            BLIND,
            SLOW,
            PARALYSIS,
            SILENCE,
            MUTE,
            CONFUSION,
            SLEEP,
            PETRIFICATION,
            STUN,
            NUM
        }

        /// <summary>
        /// Base for a checkbox-controlled section: UpdateToggle draws the checkbox and stores its
        /// state, and subclasses' Draw renders a response only while that state is on.
        /// </summary>
        public abstract class ToggleBase
        {
            public ToggleBase(string name)
            {
                name_ = name;
            }
            public void UpdateToggle()
            {
                toggle_ = GUILayout.Toggle(toggle_, name_);
            }
            public bool IsToggle()
            {
                return toggle_;
            }
            public abstract void Draw(DebugBattleParamListResponse response);
            protected bool toggle_ = false;
            protected string name_ = string.Empty;
        }
        /// <summary>
        /// Shows count_ consecutive Type members starting at start_, one label for each member
        /// found in the response.
        /// </summary>
        public class IndexParameterToggle : ToggleBase
        {
            public IndexParameterToggle(string name, Type st, int count) : base(name)
            {
                start_ = st;
                count_ = count;
            }

            public override void Draw(DebugBattleParamListResponse response)
            {
                if (IsToggle() == false)
                {
                    return;
                }
                GUILayout.Label("【" + name_ + "】");
                Type type = start_;
                for (int i = 0; i < count_; ++i)
                {
                    // Member at offset i from start_; for example, start POISON with count 10
                    // walks POISON through STUN.
                    type = (Type)((int)start_ + i);
                    DrawLabelParam(response, type);
                }
                return;
            }
            protected void DrawLabelParam(DebugBattleParamListResponse response, Type t)
            {
                // Array.Find returns the first match, or null when the type is absent, in which
                // case no label is drawn; it throws ArgumentNullException if param_list_ is null.
                SingleParam param = Array.Find(response.param_list_, x => x.type_ == (int)t);
                if(param == null)
                {
                    return;
                }
                // For example, current 120 and base 100 render as "STR: 120(100)".
                string str = string.Format("{0}: {1}({2})", t, param.current_, param.base_);
                GUILayout.Label(str);
            }
            protected Type start_ = Type.HP;
            protected int count_ = 0;
        }
        /// <summary>
        /// Lists each hate entry with its character name and value, and marks the chosen target.
        /// </summary>
        public class HateInfoToggle : ToggleBase
        {
            public HateInfoToggle(string name) : base(name)
            {
            }

            public override void Draw(DebugBattleParamListResponse response)
            {
                if (IsToggle() == false)
                {
                    return;
                }
                var list = response.hate_list_;
                if(list == null)
                {
                    return;
                }
                GUILayout.Label("【" + name_ + "】");
                // The first pass picks the target: the enabled entry with the highest HateValue.
                // The strict comparison keeps the earliest entry on ties, and because max starts
                // at 0, an entry with a value of 0 or less is never picked and id stays 0.
                long id = 0;
                long max = 0;
                for(int i = 0; i < list.Length; ++i)
                {
                    if(list[i] == null)
                    {
                        continue;
                    }
                    if(list[i].Enable == 0)
                    {
                        continue;
                    }
                    if(max < list[i].HateValue)
                    {
                        id = list[i].UserID;
                        max = list[i].HateValue;
                    }
                }
                string str = string.Empty;
                for (int i = 0; i < list.Length; ++i)
                {
                    if(list[i] == null)
                    {
                        continue;
                    }
                    // Enable 1 shows "標的" for the target and nothing otherwise; any other Enable
                    // value shows "無効". Example: A 50 enabled, B 80 enabled, C 90 disabled; C is
                    // skipped in the first pass, so B is marked.
                    str = string.Format("[{0}]({1}) {2}", GetCharaName(list[i].UserID), list[i].HateValue, list[i].Enable == 1 ? (list[i].UserID == id) ? "標的" : string.Empty : "無効");
                    GUILayout.Label(str);
                }
                return;
            }
            /// <summary>
            /// Resolves a display name through the scene's party container, returning "Unknown" at
            /// each missing link in the chain.
            /// </summary>
            private string GetCharaName(long userid)
            {
                var party = FindObjectOfType<CpBattleLuaPartyContainer>();
                if (party == null)
                {
                    return "Unknown";
                }
                var target = party.GetCharacterByID(userid, false);
                if (target == null)
                {
                    return "Unknown";
                }
                if (target.GetParameter() == null)
                {
                    return "Unknown";
                }
                if (target.GetParameter().GetBaseParameter() == null)
                {
                    return "Unknown";
                }
                return target.GetParameter().GetBaseParameter().PersonalData.GetName();
            }
        }
        /// <summary>
        /// Latest snapshot per UserID, written by OnEvent.
        /// </summary>
        private Dictionary<long, DebugBattleParamListResponse> charalist = new Dictionary<long, DebugBattleParamListResponse>();
        private Vector2 scroll_ = Vector2.zero;
        private bool show_ = true;
        private List<ToggleBase> toggle_list_ = new List<ToggleBase>();
        [SerializeField] private List<DebugBattleParamListResponse> list = new List<DebugBattleParamListResponse>();

        [System.Diagnostics.Conditional("DEBUG_VIEW")]
        private void Start()
        {
            // The ranges cover STR..CRI (8 members), FIRE..DARK (6) and POISON..STUN (10); HP and
            // TP fall in no range. The order of adding here is the order of the checkboxes.
            toggle_list_.Add(new IndexParameterToggle("能力値", Type.STR, 8));
            toggle_list_.Add(new IndexParameterToggle("属性値", Type.FIRE, 6));
            toggle_list_.Add(new IndexParameterToggle("耐性値", Type.POISON, 10));
            toggle_list_.Add(new HateInfoToggle("敵対心"));
            UnityEngine.Debug.LogWarning("CpBattlePunEvents OnEnable : Start ");
            // OnDestroy removes this handler again; without that, the event would keep calling
            // into this component after it is destroyed.
            PhotonNetwork.OnEventCall += OnEvent;
        }
        [System.Diagnostics.Conditional("DEBUG_VIEW")]
        private void OnDestroy()
        {
            UnityEngine.Debug.LogWarning("CpBattlePunEvents OnEnable : OnDestroy ");
            PhotonNetwork.OnEventCall -= OnEvent;
        }
        [System.Diagnostics.Conditional("DEBUG_VIEW")]
        public void Reset()
        {
            // Clears all stored snapshots; later events fill charalist again.
            charalist.Clear();
        }

        private void OnEvent(byte event_code, object content, int senderid)
        {
            // Only events with code 30 are handled; the sender ID is not used.
            if (event_code != 30) 
            {
                return;
            }
            UnityEngine.Debug.LogWarning("CpBattlePunEvents OnEvent ");

            // The as cast turns a payload that is not a byte array into null; a null unpack result
            // is ignored.
            var response = CpPhotonServerRequest.ClassToUnPack<DebugBattleParamListResponse>(content as byte[]);
            if (response == null)
            {
                return;
            }
            // A newer snapshot for the same UserID replaces the older one, so each user has one
            // entry.
            if (!charalist.ContainsKey(response.UserID))
            {
                charalist.Add(response.UserID, response);
            }
            else
            {
                charalist[response.UserID] = response;
            }
        }

        [System.Diagnostics.Conditional("DEBUG_VIEW")]
        private void UpdateList()
        {
            UnityEngine.Debug.LogWarning("CpBattlePunEvents UpdateList ");
            list.Clear();
            foreach (var item in charalist.Values)
            {
                list.Add(item);
            }
        }
        [System.Diagnostics.Conditional("DEBUG_VIEW")]
        private void OnGUI()
        {
            // The area starts 300 pixels down and takes the rest of the screen height.
            GUILayout.BeginArea(new Rect(5, 300, Screen.width - 5, Screen.height - 300));

            GUILayout.BeginHorizontal("Box");
            // Sends the battle-debug request with the own ID and spawn ID from the scene's
            // CpBattleLuaSystem; nothing is sent when none is found.
            if (GUILayout.Button("Resist"))
            {
                var lua = FindObjectOfType<CpBattleLuaSystem>();
                if(lua != null)
                {
                    CpPhotonServerRequest.OpResistBattleDebug(lua.GetSelfID(), lua.GetSpawnID());
                }
            }
            if (GUILayout.Button(show_ ? "非表示" : "表示"))
            {
                show_ = !show_;
            }
            GUILayout.EndHorizontal();


            GUILayout.BeginHorizontal("Box");
            // The scene FSM is looked up on every OnGUI call and its current state is shown.
            var phase = FindObjectOfType<CpBattleSceneFsm>();
            if (phase != null)
            {
                GUILayout.Label(phase.GetState());
            }
            GUILayout.EndHorizontal();

            if (show_ == true)
            {
                GUILayout.BeginHorizontal("Box");
                foreach (var item in toggle_list_)
                {
                    item.UpdateToggle();
                }
                GUILayout.EndHorizontal();

                // scroll_ keeps the scroll offset between OnGUI calls.
                scroll_ = GUILayout.BeginScrollView(scroll_);
                GUILayout.BeginHorizontal();
                foreach (var item in charalist.Values)
                {
                }
                GUILayout.EndHorizontal();
                GUILayout.EndScrollView();
            }

            GUILayout.EndArea();
        }

        [System.Diagnostics.Conditional("DEBUG_VIEW")]
        private void DrawResponseData(DebugBattleParamListResponse response)
        {
            GUILayout.BeginVertical("Box");
            GUILayout.Label("Name[" + GetCharaName(response.UserID) + "]");
            foreach(var item in toggle_list_)
            {
                item.Draw(response);
            }
            GUILayout.EndVertical();
            return;
        }

        private string GetCharaName(long userid)
        {
            var party = FindObjectOfType<CpBattleLuaPartyContainer>();
            if(party == null)
            {
                return "Unknown";
            }
            var target = party.GetCharacterByID(userid, false);
            if(target == null)
            {
                return "Unknown";
            }
            if(target.GetParameter() == null)
            {
                return "Unknown";
            }
            if(target.GetParameter().GetBaseParameter() == null)
            {
                return "Unknown";
            }
            return target.GetParameter().GetBaseParameter().PersonalData.GetName();
        }


        [System.Diagnostics.Conditional("DEBUG_VIEW")]
        private void DrawLabelParam(DebugBattleParamListResponse response, Type t, string format)
        {
            SingleParam param = Array.Find(response.param_list_, x => x.type_ == (int)t);
            if (param == null)
            {
                return;
            }
            string str = string.Format(format, t, param.current_, param.base_);
            GUILayout.Label(str);
        }
    }
}
