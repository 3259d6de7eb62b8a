/*
 * Manages two UI forms for the plain map. Both are created once in Awake, opened with a "Map"
 * playlist request on each enter, closed on exit and destroyed at teardown, so Awake must run
 * before OnEnter.
 */
using UnityEngine;

using Kernel.HSM;
using Kernel.UI;


namespace Contexts.PlainMap.States
{
    public class PlainMapRootState
    {
        private Form _topMostHUD;
        private Form _formPlainMapUI;

        protected void Awake()
        {
            // The empty second argument is passed as given, unlike the named layers used
            // elsewhere.
            _formPlainMapUI = UIManager.CreateForm("PlainMapUI", "");
            _topMostHUD = UIManager.CreateForm("TopMostHUD", "TopMost");
        }

        protected void OnDestroy()
        {
            if (_formPlainMapUI != null) 
            {
                _formPlainMapUI.Destroy();
            }

            if (_topMostHUD != null) 
            {
                _topMostHUD.Destroy();
            }
        }

        /// <summary>
        /// There are no null checks here, so this relies on Awake having created both forms.
        /// </summary>
        protected void OnEnter()
        {
            _formPlainMapUI.Open();
            _topMostHUD.Open();

            // Shares the "Map" playlist with the shop root state.
            MessageRouter.Publish(new StartPlaylistMessage() { Playlist = "Map" });
        }

        /// <summary>
        /// Closing keeps the forms for the next enter. Only OnDestroy destroys them.
        /// </summary>
        protected void OnExit()
        {
            if (_formPlainMapUI != null)
            {
                _formPlainMapUI.Close();
            }

            if (_topMostHUD != null)
            {
                _topMostHUD.Close();
            }
        }
    }
}
