/*
 * Declares an animator-driven UI type that adds nothing to its base class.
 */
using UnityEngine;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin {
public class CpGachaNewGetFade : CpApplicationAnimatorUIBase {
}
}
