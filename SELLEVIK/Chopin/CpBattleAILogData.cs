/*
 * Collects AI log messages for each battle character into nested message trees. The static entry
 * points look up the scene's CpBattleAILogData through FindObjectOfType on every call. When there
 * is none, they do nothing, and GetInfo returns null. Each character gets one AIInfo keyed by its
 * ID, created on its first message. An AIInfo holds a root Message and a cursor, control, under
 * which new messages are appended. AddIndent moves the cursor onto the last message added and
 * SubIndent moves it back to that message's parent, so messages logged between the two calls nest
 * under the earlier message.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpBattleAILogData : MonoBehaviour
    {
        private List<AIInfo> ai_list_ = new List<AIInfo>();

        public class AIInfo
        {
            public long   id_   = -1;
            public string name_ = string.Empty;

            private Message message  = new Message();
            /// <summary>
            /// Cursor for new messages; it is null until Init points it at the root, so Init must
            /// run before Add.
            /// </summary>
            public  Message control = null;

            public Vector2 scroll_ = Vector2.zero;

            public void Init()
            {
                control = message;
            }
            public Message GetRoot()
            { 
                return message;
            }

            public void Add(string message)
            {
                control.Add( message );
            }

            public void AddIndent()
            {
                // Example: after Add("a"), AddIndent moves control to a, so a following Add("b")
                // makes b a child of a.
                control = control.AddIndent();
            }
            public void SubIndent()
            {
                control = control.SubIndent();
            }
        }

        public class Message
        {
            private Message parent_ = null;

            public bool fold_ = false;

            public string message_ = string.Empty;

            public List<Message> list_ = new List<Message>();

            public void Add( string messag )
            {
                Message m      = new Message();
                       m.parent_  = this;
                       m.message_ = messag;

                list_.Add( m );
            }
            public Message AddIndent()
            {
                // Takes the newest child as the new level; with no children the index is -1 and
                // List throws, so at least one message must be added at this level first.
                var me = list_[list_.Count - 1];
                return me;
            }
            public Message SubIndent()
            {
                var me = parent_;
                // At the root the parent is null, so extra SubIndent calls stay on the root
                // instead of moving past it.
                if( me == null )
                {
                    me = this;
                }
                return me;
            }
        }
        
        private static
        CpBattleAILogData GetInstance()
        {
            // Searches the scene on each call, so each static wrapper below performs the search
            // twice.
            return FindObjectOfType<CpBattleAILogData>();
        }

        public static void AddMessage( CpBattleCharaFrame target, string message )
        {
            if( GetInstance() == null )
            {
                return;
            }

            GetInstance().AddMessageInstance( target, message );
        }

        public static void AddIndent( CpBattleCharaFrame target )
        {
            if( GetInstance() == null )
            {
                return;
            }

            GetInstance().AddIndentInstance( target );
        }
        public static void SubIndent( CpBattleCharaFrame target )
        {
            if( GetInstance() == null )
            {
                return;
            }

            GetInstance().SubIndentInstance( target );
        }

        public static List<AIInfo> GetInfo()
        {
            if( GetInstance() == null )
            {
                return null;
            }

            return GetInstance().ai_list_;
        }

        private void AddMessageInstance( CpBattleCharaFrame target, string message )
        {
            var find = ai_list_.Find( x => x.id_ == target.GetID() );
            if( find == null )
            {
                var info  = new AIInfo();
                info.id_  = target.GetID();
                // The name is read only when the entry is created; later messages for the same ID
                // keep the first name.
                info.name_ = target.GetParameter().GetBaseParameter().PersonalData.GetName();

                info.Init();

                ai_list_.Add( info );
                find = info;
            }

            find.Add( message );
        }

        private void AddIndentInstance( CpBattleCharaFrame target )
        {
            // Indent changes for a character that has logged nothing yet are ignored, since only
            // AddMessageInstance creates entries.
            var find = ai_list_.Find( x => x.id_ == target.GetID() );
            if( find != null )
            {
                find.AddIndent();
            }
        }

        private void SubIndentInstance( CpBattleCharaFrame target )
        {
            var find = ai_list_.Find( x => x.id_ == target.GetID() );
            if( find != null )
            {
                find.SubIndent();
            }
        }

    }
}
