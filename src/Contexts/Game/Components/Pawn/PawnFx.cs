/*
 * Holds two effect objects, storm and makeup, and hides both at Awake. ShowStorm toggles the
 * storm, and ShowInteractFx toggles the makeup by its show flag alone.
 */
using Kernel.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Contexts.Game.Components.Pawn
{
    public class PawnFx : MonoBehaviour
    {
        [SerializeField] private Transform _storm;
        [SerializeField] private Transform _makeup;

        protected void Awake()
        {
            _storm.SetActive(false);
            _makeup.SetActive(false);
        }

        public void ShowStorm(bool show)
        {
            _storm.SetActive(show);
        }

        public void ShowInteractFx(Types.CharacterInteractState state, bool show)
        {
            _makeup.SetActive(show);
        }
    }
}
