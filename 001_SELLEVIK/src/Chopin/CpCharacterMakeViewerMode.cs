using UnityEngine;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Client;
using SELLEVIK.Chopin.AppData.Login;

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
