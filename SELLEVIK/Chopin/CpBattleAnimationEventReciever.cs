/*
 * Keeps the latest animation event name from the CpCharacter on the same GameObject so that other
 * code can poll it. Awake subscribes and OnDestroy unsubscribes. IsUpdate reports a pending event,
 * and reading EventName clears the flag, so each event is seen once; a second event before the
 * read overwrites the first name.
 */
using UnityEngine;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
    public class CpBattleAnimationEventReciever : MonoBehaviour
    {
        private bool update_ = false;
        private string event_name_ = string.Empty;

        [Script.CpLuaIgnoreBind]
        public void Awake()
        {
            CpCharacter character = GetComponent<CpCharacter>();
            if (character != null)
            {
                character.AnimeEvent.OnAnimationEventFunc += AnimationEvent;
            }
        }

        /// <summary>Animationイベントから操作する</summary>
        [Script.CpLuaIgnoreBind]
        public void OnDestroy()
        {
            CpCharacter character = GetComponent<CpCharacter>();

            if (character != null)
            {
                character.AnimeEvent.OnAnimationEventFunc -= AnimationEvent;
            }
        }

        /// <summary>
        /// Drops any unread event and its name.
        /// </summary>
        public void Init()
        {
            event_name_ = string.Empty;
            update_ = false;
        }

        private void AnimationEvent(string name)
        {
            event_name_ = name;
            update_ = true;
        }

        public bool IsUpdate()
        {
            return update_;
        }

        public string EventName
        {
            get
            {
                update_ = false;
                return event_name_;
            }
        }
    }
}
