using UnityEngine;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// キャラ作成用キャラクターコントロールクラス.
    /// </summary>
    public class CpCharacterMakeViewerMode : MonoBehaviour
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public CpCharacterMakeViewerMode() { }
    }
}
