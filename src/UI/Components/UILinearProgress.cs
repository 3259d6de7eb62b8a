/*
 * Declares a UIProgress subclass without members; everything comes from the base class.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Components
{
    public class UILinearProgress : UIProgress
    {
    }
}
