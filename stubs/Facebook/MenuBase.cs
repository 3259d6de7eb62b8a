// Stand-in for the Facebook SDK's example menu base (Facebook.Unity.Example): a MonoBehaviour whose
// OnGUI draws the menu from GetGui. Nothing is drawn here, so no field is typed and no button is
// pressed; a result handed to HandleResult is logged.
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        protected abstract void GetGui();

        protected void OnGUI() => GetGui();

        protected bool Button(string label) => false;

        protected void LabelAndTextField(string label, ref string text) { }

        protected void HandleResult(IResult result) =>
            Debug.Log("Facebook result: " + (result == null ? "none" : result.Cancelled ? "cancelled" : result.Error ?? result.RawResult));
    }
}
