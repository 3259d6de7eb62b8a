/*
 * Starts the serialized particle system and plays the MasterAudio sound named "confetti" once,
 * when Unity calls Start.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

namespace Fx
{
    public class Confetti : MonoBehaviour
    {
        [SerializeField] private ParticleSystem _particleSystem; 

        private void Start()
        {
            RunConfetti();
        }

        private void RunConfetti()
        {
            _particleSystem.Play();
            MasterAudio.PlaySound("confetti");
        }
    }
}
