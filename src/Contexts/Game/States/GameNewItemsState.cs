/*
 * Opens the GameNewItems form on the TopMost layer while this state is active; the form is created
 * once in Awake, closed on OnExit and destroyed with the object.
 */
using Kernel.ErrorHandling;
using Kernel.UI;
using UnityEngine;

namespace Contexts.Game.States
{
    public class GameNewItemsState : MonoBehaviour
    {
        private Form _formGameNewItems;

        protected void Awake()
        {
            _formGameNewItems = UIManager.CreateForm("GameNewItems", "TopMost");
        }

        protected void OnEnter()
        {
            _formGameNewItems.Open();
        }

        protected void OnExit()
        {
            if (_formGameNewItems != null)
                _formGameNewItems.Close();
        }

        protected void OnDestroy()
        {
            if (_formGameNewItems != null)
                _formGameNewItems.Destroy();
        }
    }
}
