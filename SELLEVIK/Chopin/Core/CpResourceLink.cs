/*
 * ScriptableObject holding one Unity object reference set in the inspector and exposed read-only;
 * the type is marked obsolete.
 */
using System;
using UnityEngine;


namespace SELLEVIK.Chopin.Core
{
    //! リソースリンククラス
    [Obsolete("将来的に削除されます。代わりの実装はアプリケーションで行って下さい")]
    public class CpResourceLink : ScriptableObject
    {
        //* メンバ：リソース *//
        [SerializeField]
        private UnityEngine.Object resource_;


        //* プロパティ：リソース *//
        public UnityEngine.Object Resource
        {
            get { return resource_; }
        }
    }
}
