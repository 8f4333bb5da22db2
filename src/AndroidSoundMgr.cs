/*
 * Maps integer sound ids to audio clips. LoadSound replaces any clip already under that id,
 * GetSound returns null for an unknown id, and UnloadSounds empties the whole map.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Holds the prompt sounds loaded for a round until UnloadSounds.
    /// </summary>
    public static class AndroidSoundMgr
    {
        private static Dictionary<int, AudioClip> sounds = new Dictionary<int, AudioClip>();

        public static void LoadSound(int id, AudioClip clip)
        {
            sounds[id] = clip;
        }

        public static AudioClip GetSound(int id)
        {
            AudioClip clip;
            sounds.TryGetValue(id, out clip);
            return clip;
        }

        public static void UnloadSounds()
        {
            sounds.Clear();
        }
    }
}
