/*
 * Contract for an object that checks and accepts items by string id and exposes its view
 * transforms.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contexts.Game.Components
{
    public interface IConsumeEntity
    {
        List<Transform> Views { get; }

        bool CanConsume(string id);
        bool Consume(string id, int extraLikes = 0);
    }
}
