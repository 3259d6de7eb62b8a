/*
 * Declares a UIProgress subclass with no members, so all its behaviour is inherited.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Components
{
    public class UIClockProgress : UIProgress
    {
    }
}
