/*
 * Shows the active scene's ID as a two-digit number on the menu, one sprite per digit: entry 0
 * shows the ones digit and entry 1 the tens digit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI {
    public class UIMenuNumber : MonoBehaviour , IUIObject {
        [SerializeField]
        private List<UISprite> stageids;

        public void Init(BaseGameManager _manager) {
            // Example: scene 7 gives "07", so ones is 7 and tens is 0, and the sprites become
            // menu_number_07 and menu_number_00.
            string stage = SceneMerge.GetActiveSceneID().ToString("d2");
            int ones = 0;
            int tens = 0;
            int.TryParse(stage[1].ToString(), out ones);
            int.TryParse(stage[0].ToString(), out tens);
            stageids[0].spriteName = SpriteName(ones.ToString("d2"));
            stageids[1].spriteName = SpriteName(tens.ToString("d2"));
        }

        private string SpriteName(string spritename) {
            return PublicMethod.StringBuild("menu_number_", spritename);
        }
    }
}
