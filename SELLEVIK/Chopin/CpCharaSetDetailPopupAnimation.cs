/*
 * Popup type that adds nothing to CpApplicationPopupUIBase; all its behavior is inherited.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpCharaSetDetailPopupAnimation : CpApplicationPopupUIBase
    {
    }
}
