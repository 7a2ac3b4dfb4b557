using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>
    /// The builders of the scenes the player can make, each registered under its scene name.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            SceneBuilder.Panels.Clear();
            SceneManager.Register("Home", BuildHome);
        }

        /// <summary>
        /// The title: the Home driver with its dialog, title, torch and the four button effects.
        /// </summary>
        private static void BuildHome()
        {
            SceneBuilder.Root<Home>("Home", new Dictionary<string, int> { { "effects", 4 } });
        }
    }
}
