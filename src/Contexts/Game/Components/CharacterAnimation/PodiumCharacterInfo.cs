using System.Collections.Generic;
using Data;
using UnityEngine;

namespace Contexts.Game.Components.CharacterAnimation
{
    /// <summary>
    /// What a podium character looks like: its race equipment, colours and, per declaration, the
    /// equipment worn (null for none).
    /// </summary>
    public class PodiumCharacterInfo
    {
        public CharRaceEquipmentData RaceEquipmentData { get; set; }
        public Color SkinColor { get; set; }
        public Color HairsColor { get; set; }
        public Dictionary<string, string> CurrentEquipments { get; set; } = new Dictionary<string, string>();
    }
}
