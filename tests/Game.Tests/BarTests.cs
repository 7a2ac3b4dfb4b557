/*
 * Drives the Stage02 opening through Play and reads the bars' state directly: the collider flags
 * of the bottom bar's buttons, the status text that show prints, and the joystick's Axis.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The UI scene's bars: the status bar and the bottom bar with its joystick.
    /// </summary>
    public class BarTests
    {
        [Fact]
        public void TheBottomBarsButtonsAreOffWhileAnEventRunsAndOnAfter()
        {
            using (var play = new Play("Stage02"))
            {
                var buttons = Object.FindObjectsOfType<UI.UIBottombar>(true).Single().GetComponentsInChildren<Collider2D>(true);
                Assert.Equal(4, buttons.Length);
                play.Do("wait 4");
                // By this point the opening event is running, and its text waits for Send.
                Assert.All(buttons, b => Assert.False(b.enabled));
                play.Do("tap UITextWindow.OnSend", "wait 1");
                Assert.All(buttons, b => Assert.True(b.enabled));
            }
        }

        [Fact]
        public void TheStatusBarShowsTheBatteryTheDeviceReports()
        {
            using (var play = new Play("Stage02"))
            {
                // Set after the session starts, and read within the next second: 0.42 is shown as
                // 42%.
                SystemInfo.batteryLevel = 0.42f;
                Assert.Contains("label: 42%\n", play.Do("wait 1", "show"));
            }
        }

        [Fact]
        public void TheJoystickGivesTheAxisOfAFingerHeldOffItsCentre()
        {
            using (var play = new Play("Stage02"))
            {
                // The finger at (10, 0) is 10 to the right of the stick's centre, so the expected
                // axis is 10/35, about 0.286 on x and 0 on y.
                play.Do("wait 4", "tap UITextWindow.OnSend", "wait 1", "tap UIToolBar.JoyStickActive true", "tap UIJoyStick.JoyStickDown", "touch 10 0");
                // The stick reaches 35 from its centre (its background's height, 100, times 0.35).
                Assert.Equal(new Vector2(10f / 35f, 0f), Object.FindObjectOfType<UI.UIJoyStick>().Axis);
            }
        }
    }
}
