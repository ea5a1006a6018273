/*
 * Serializable holder of one sound name, the form SoundManager.Play takes in its array overload.
 */
using System;

namespace Dordevel
{
    [Serializable]
    public class SoundName
    {
        public string Name;
    }
}
