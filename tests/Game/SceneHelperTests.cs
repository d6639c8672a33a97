/*
 * Tests the rotation and texture-offset helper components, first on objects in the home scene and
 * then on bare GameObjects built here. Transform, Get and Offset read values through Scene.Call
 * reflection. Helper builds an inactive GameObject, adds a component, sets its fields from
 * name/value pairs and then activates it. Scene.Play advances simulated time with wait commands,
 * so each assertion compares a value read before a known interval with one read after it.
 */
using System;
using System.Globalization;
using System.Linq;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// The scene helpers on their objects, and the rules of the rotation and texture scrolling helpers.
    /// </summary>
    [Collection("Scene")]
    public class SceneHelperTests
    {
        /// <summary>
        /// Looks up a GameObject by its full hierarchy path and returns its transform.
        /// </summary>
        private static object Transform(Scene scene, string path) => scene.Call(scene.Call("UnityEngine.GameObject", "Find", path), "transform");

        /// <summary>
        /// Reads one float axis (x, y or z) of a vector property such as eulerAngles or
        /// localPosition.
        /// </summary>
        private static float Get(Scene scene, object target, string vector, string axis) => (float)scene.Call(scene.Call(target, vector), axis);

        /// <summary>
        /// Formats the offset as "x,y" with two decimals in the invariant culture, so the strings
        /// compare the same on any locale. Adding 0f turns a negative zero into positive zero, so a
        /// -0 offset prints as 0.00 rather than -0.00.
        /// </summary>
        private static string Offset(Scene scene, object material, string name = "_MainTex")
        {
            object offset = scene.Call(material, "GetTextureOffset", name);
            return ((float)scene.Call(offset, "x") + 0f).ToString("0.00", CultureInfo.InvariantCulture) + "," + ((float)scene.Call(offset, "y") + 0f).ToString("0.00", CultureInfo.InvariantCulture);
        }

        [Fact]
        public void HelpersTurnScrollAndResetOnTheirObjects()
        {
            Scene scene = FeverTests.AtHome();
            object windmill = Transform(scene, "HomeStage/Windmill"), circle = Transform(scene, "EnvironmentManager/GachaStage/LightCircle");
            object sea = scene.Call(scene.Call("UnityEngine.GameObject", "Find", "HomeStage/Sea"), "GetComponent", scene.Type("UnityEngine.Renderer"));
            Assert.Equal("Background -1", scene.Call(sea, "sortingLayerName") + " " + scene.Call(sea, "sortingOrder"));
            float turn = Get(scene, windmill, "eulerAngles", "y"), orbit = Get(scene, circle, "eulerAngles", "y");
            string offset = Offset(scene, scene.Call(sea, "sharedMaterial"));
            scene.Play("wait 1");
            // The windmill turns 30 degrees a second, so one second adds 30, wrapped by 360. For
            // example, a start of 350 gives 20. The check is to two decimal places.
            Assert.Equal((turn + 30f) % 360f, Get(scene, windmill, "eulerAngles", "y"), 2);
            Assert.NotEqual(offset, Offset(scene, scene.Call(sea, "sharedMaterial")));
            Assert.NotEqual(orbit, Get(scene, circle, "eulerAngles", "y"));
            // While the circle turns, its first child's local x must stay between 4 and 8.
            Assert.InRange(Get(scene, scene.Call(circle, "GetChild", 0), "localPosition", "x"), 4f, 8f);

            object opponent = Transform(scene, "HomeStage/Opponent");
            // Vector3.up sets the opponent to 1 degree about y, and the soul attack callback must
            // bring that back to 0 within a tenth of a second.
            scene.Call(opponent, "localEulerAngles", scene.Call("UnityEngine.Vector3", "up"));
            scene.Call(scene.Call(scene.Call("Solleren.GameManager", "Instance"), "HomeGameUIController"), "iTweenCallbackSoulAttackBall");
            scene.Play("wait 0.1");
            Assert.Equal(0f, Get(scene, opponent, "localEulerAngles", "y"));

            // With the book screen open, the windmill and the sea offset must not move, so
            // readings taken now must match those taken after the swipe and a second of waiting.
            scene.Play("tap " + GameHost.Hud + "BookButton\nwait 2");
            turn = Get(scene, windmill, "eulerAngles", "y");
            offset = Offset(scene, scene.Call(sea, "sharedMaterial"));
            object character = Transform(scene, "CanvasManager/MiddleLevel/SelectPlayerUI/Panel/SelectMainCharacterParent");
            // A horizontal swipe of 100 turns the select character to 10 degrees about y.
            scene.Play("swipe 100 0\nwait 1");
            Assert.Equal(turn, Get(scene, windmill, "eulerAngles", "y"));
            Assert.Equal(offset, Offset(scene, scene.Call(sea, "sharedMaterial")));
            Assert.Equal(10f, Get(scene, character, "eulerAngles", "y"), 3);
            // Once turned, a swipe turns by its own length alone.
            scene.Play("swipe 0 100\nwait 0.1");
            // The vertical swipe of 100 sets x to 10 and leaves y at 10, so each swipe axis drives
            // its own rotation axis.
            Assert.Equal(10f, Get(scene, character, "eulerAngles", "x"), 3);
            Assert.Equal(10f, Get(scene, character, "eulerAngles", "y"), 3);
        }

        /// <summary>
        /// The object is deactivated before AddComponent, so Unity runs the component's enable and
        /// start logic only after every field has been set. Fields alternate between a name and a
        /// value, and an odd-length array throws on fields[i + 1].
        /// </summary>
        private static object Helper(Scene scene, string type, params object[] fields)
        {
            object node = Activator.CreateInstance(scene.Type("UnityEngine.GameObject"));
            scene.Call(node, "SetActive", false);
            object helper = scene.Call(node, "AddComponent", scene.Type(type));
            for (int i = 0; i < fields.Length; i += 2)
            {
                scene.Call(helper, (string)fields[i], fields[i + 1]);
            }
            scene.Call(node, "SetActive", true);
            return helper;
        }

        [Fact]
        public void MaterialOffsetStepsEachFrameAndWrapsPastOne()
        {
            var scene = new Scene();
            scene.Start();
            // Both helpers below share this one material, so their offsets land on the same
            // object.
            object material = Activator.CreateInstance(scene.Type("UnityEngine.Material"), scene.Call("UnityEngine.Shader", "Find", "Sea"));
            object offset = scene.Enum("Solleren.MaterialAnimationController+MaterialAnimationEventType", "OFFSET");
            // The helper steps by 0.3 in x and 0.25 in y each frame, but the printed y offset goes
            // down, not up.
            Helper(scene, "Solleren.MaterialAnimationController", "RotateTime", 0f, "AddOffSetX", 0.3f, "AddOffSetY", 0.25f,
                "SelectMaterial", material, "SelectPropertyName", "_MainTex", "SelectMaterialAnimationEventType", offset);
            // This helper writes to _Other and runs only in HOME_GAME, which a bare started scene
            // does not enter, so that property must stay at 0.00,0.00.
            Helper(scene, "Solleren.MaterialAnimationController", "RotateTime", 0f, "AddOffSetX", 0.3f, "SelectMaterial", material,
                "SelectPropertyName", "_Other", "SelectMaterialAnimationEventType", offset, "SelectGameEventType", scene.Enum("Solleren.GameEventType", "HOME_GAME"));
            string steps = "";
            for (int i = 0; i < 5; i++)
            {
                // Each 0.01 wait advances one step in the trace. For four steps x rises by 0.3 and
                // y falls by 0.25. On the fifth step, with x past 1, the offset reads 0.20,0.00
                // instead of 1.50,-1.25.
                scene.Play("wait 0.01");
                steps += Offset(scene, material) + " ";
            }
            Assert.Equal("0.30,-0.25 0.60,-0.50 0.90,-0.75 1.20,-1.00 0.20,0.00 ", steps);
            Assert.Equal("0.00,0.00", Offset(scene, material, "_Other"));
        }

        [Fact]
        public void RotationRunsOnlyInItsEvent()
        {
            var scene = new Scene();
            scene.Start();
            // This helper turns 30 degrees a second about y in any event, so after 0.5 seconds it
            // reads 15.
            object always = Helper(scene, "Solleren.RotateAnimationController", "RotateY1", 30);
            // This helper has the same speed but is limited to HOME_GAME, which this scene never
            // enters, so it stays at 0.
            object home = Helper(scene, "Solleren.RotateAnimationController", "RotateY1", 30, "SelectGameEventType", scene.Enum("Solleren.GameEventType", "HOME_GAME"));
            // The tween form turns RotateZ1 = 90 degrees over m_ITween_Time = 1 second, so after
            // half a second it reads 45 about z.
            object tween = Helper(scene, "Solleren.RotateAnimationController", "RotateZ1", 90, "UseITween", true, "m_ITween_Time", 1);
            object homeTween = Helper(scene, "Solleren.RotateAnimationController", "RotateZ1", 90, "UseITween", true, "m_ITween_Time", 1, "SelectGameEventType", scene.Enum("Solleren.GameEventType", "HOME_GAME"));
            // A random speed is drawn in degrees a second too: from 30 up to 31, excluded.
            object random = Helper(scene, "Solleren.RotateAnimationController", "RotateY1", 30, "RotateY2", 31, "IsRandom", true);
            scene.Play("wait 0.5");
            // Rounding absorbs frame timing. The random helper still reads 15 because any speed
            // from 30 up to but not including 31, times 0.5, rounds to 15.
            Assert.Equal("15 0 45 0 15", string.Join(" ", new[] { always, home, tween, homeTween, random }.Select(h => Math.Round(Get(scene, scene.Call(h, "transform"), "eulerAngles", h == tween || h == homeTween ? "z" : "y")))));
        }
    }
}
