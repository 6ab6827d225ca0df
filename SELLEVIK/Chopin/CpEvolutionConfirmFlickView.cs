/*
 * Stores the given page RectTransforms as the selector's content and then runs the base setup with
 * false.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// フリック画面
    /// </summary>
    public class CpEvolutionConfirmFlickView : CpFlickSelector
    {
         public void Setup(List<RectTransform> rects)
        {
            content_rects = rects;
            Setup(false);
        }
    }
}
