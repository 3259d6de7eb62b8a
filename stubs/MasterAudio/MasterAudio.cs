// Stand-in for Master Audio (DarkTonic), the audio manager: plays nothing; keeps the mute flags,
// the current playlist and the sounds asked for, for tests and the example to read.
using System;
using System.Collections.Generic;

namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
        private static readonly List<string> Played = new List<string>();

        /// <summary>Music: the playlists are muted.</summary>
        public static bool PlaylistsMuted { get; set; }

        /// <summary>Sounds: the mixer is muted.</summary>
        public static bool MixerMuted { get; set; }

        /// <summary>Read surface: the playlist last started, or null.</summary>
        public static string CurrentPlaylist { get; private set; }

        /// <summary>Read surface: the sound groups asked for, in order (muted or not).</summary>
        public static IReadOnlyList<string> SoundsPlayed => Played;

        public static void StartPlaylist(string playlistName) => CurrentPlaylist = playlistName;

        public static void MuteAllPlaylists() => PlaylistsMuted = true;

        public static void UnmuteAllPlaylists() => PlaylistsMuted = false;

        /// <summary>Records the sound; true when it would be heard (the mixer is not muted).</summary>
        public static bool PlaySound(string soundGroupName, float volume = 1f)
        {
            Played.Add(soundGroupName);
            return !MixerMuted;
        }

        /// <summary>For tests: back to a fresh audio manager.</summary>
        public static void ResetStandIn()
        {
            PlaylistsMuted = MixerMuted = false;
            CurrentPlaylist = null;
            Played.Clear();
        }
    }

    /// <summary>Marks a string field as the name of a sound group (an inspector picker in the editor).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SoundGroupAttribute : Attribute { }
}
