/*
 * Base for battle-screen UI parts: keeps a serialized sibling index and a parent CpBattleUI set
 * through Parent, and offers an empty virtual Reset for subclasses to override.
 */
using UnityEngine;
using UnityEngine.UI;

using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 戦闘シーンのUI基盤クラス
    /// </summary>
    public class CpBattleUIBase : ICpUIBase
    {
        [SerializeField]
        protected int siblingindex_;

        protected CpBattleUI parent_;

        public CpBattleUI Parent
        {
            set { parent_ = value; }
            get { return parent_; }
        }

        public virtual void Reset() { }
    }
}
