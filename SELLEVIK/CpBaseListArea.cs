/**
@file CBaseListArea.cs
@brief リスト領域のRectTransformを保持するクラス
*/
using UnityEngine;

namespace SELLEVIK
{
    namespace Chopin
    {
        /// <summary>
        /// Holds a RectTransform assigned in the inspector and exposes it read-only; it is null if
        /// nothing was assigned.
        /// </summary>
        public class CpBaseListArea : MonoBehaviour
        {
            [SerializeField]
            private RectTransform list_area_transform_;

            public RectTransform ListAreaTransform
            {
                get { return list_area_transform_; }
            }
        }
    }
}
