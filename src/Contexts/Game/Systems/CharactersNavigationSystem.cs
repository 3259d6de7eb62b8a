/*
 * Indexes the scene's navigation waypoints so characters can claim a spot. Init gathers every
 * Waypoint under the Navigation/Path identity and groups them by Waypoint.Id, keeping child order.
 * GetFreePath hands out the first entry in a group that is not flagged busy, and GetPaths exposes
 * a whole group, which CharactersSystem uses to size how many characters fit.
 */
using System.Collections.Generic;
using Contexts.Game.Components;
using Types;
using Kernel.ServiceLocator;
using Managers;
using UnityEngine;

namespace Contexts.Game.Systems
{
    public class CharactersNavigationSystem : IDisposableService
    {
        public int FreePlacesCount { get; private set; }

        private Dictionary<string, List<PathInfo>> _paths = new Dictionary<string, List<PathInfo>>();

        public void Awake()
        {
        }

        public void Destroy()
        {
        }

        public void Reset()
        {
        }

        public void Init()
        {
            global::Components.Identity paths = IdentityManager.GetIdentity("Navigation", "Path");
            Waypoint[] waypoints = paths.GetComponentsInChildren<Waypoint>();
            foreach (Waypoint waypoint in waypoints)
            {
                PathInfo path = new PathInfo()
                {
                    Waypoint = waypoint,
                    IsBusy = false
                };

                // Several waypoints can share an Id; each becomes its own entry under that key.
                if (!_paths.ContainsKey(path.Waypoint.Id))
                {
                    _paths.Add(path.Waypoint.Id, new List<PathInfo>());
                }

                _paths[path.Waypoint.Id].Add(path);
            }
        }

        public PathInfo GetFreePath(string pathId)
        {
            if (!_paths.ContainsKey(pathId))
            {
                Debug.LogError("Path with id not exists: " + pathId);
                return null;
            }

            foreach (PathInfo path in _paths[pathId])
            {
                // Returns the first free entry in child order, or null when all are busy or the id
                // is unknown; an unknown id is also logged.
                if (!path.IsBusy)
                {
                    return path;
                }
            }

            return null;
        }

        public List<PathInfo> GetPaths(string pathId)
        {
            if (!_paths.ContainsKey(pathId))
            {
                Debug.LogError("Path with id not exists: " + pathId);
                return null;
            }

            return _paths[pathId];
        }
    }
}
