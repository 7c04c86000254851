// A plain stand-in of the Unity engine: audio. It plays no sound; it reports the clips played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// The names of the clips played, in order, for the start to show.
        /// </summary>
        public static readonly List<string> played = new List<string>();

        public void PlayOneShot(AudioClip theClip, float theVolume)
        {
            played.Add(theClip.name);
        }
    }
}
