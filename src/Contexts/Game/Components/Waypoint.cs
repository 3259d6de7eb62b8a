/*
 * Exposes a serialized string id and the world position, which is read live from the object's
 * transform.
 */
using UnityEngine;

namespace Contexts.Game.Components
{
    public class Waypoint : MonoBehaviour
    {
        [SerializeField] private string _id;

        public string Id
        {
            get { return _id; }
        }

        public Vector3 Position
        {
            get { return transform.position; }
        }
    }
}
