/*
 * Builds the three keyboard prefabs of use case 1 from plain named child objects, then drives them
 * in one test through the shared scene. SceneFixture selects widgets with OnClicked, and Press
 * sends OnPressed to a key and runs one frame. The test then reads back resource values, key
 * symbols, material textures and transforms. The static CameraImage.FinalImage and the first
 * user's first persona are shared with other tests in the Scene collection, so the test reuses an
 * existing image and puts the persona's gender and laterality back at the end.
 */
using TORRALIN.Model;
using TORRALIN.Unity;
using UnityEngine;
using Xunit;

namespace TORRALIN.Tests
{
    /// <summary>The photo, salute and avatar keyboards of use case 1.</summary>
    [Collection("Scene")]
    public class CaptureTests
    {
        /// <summary>
        /// Lays the keys out in one row at y -0.4, starting at x -0.4 and stepping 0.08, so the
        /// tenth avatar key sits at -0.4 + 0.08 × 9 = 0.32; each key's name is passed both as its
        /// name and as the last argument.
        /// </summary>
        private static void Keys(GameObject keyboard, params string[] names)
        {
            for (int i = 0; i < names.Length; i++)
                Prefabs.Key(keyboard, names[i], -0.4f + 0.08f * i, -0.4f, names[i]);
        }

        /// <summary>
        /// The keys go on the keyboard object that Prefabs.Field hands back through out, while the
        /// root it returns is what the prefab yields.
        /// </summary>
        [Prefab("KeyboardPhoto")]
        public static GameObject Photo()
        {
            GameObject root = Prefabs.Field<KeyboardPhoto>("KeyboardPhoto", out GameObject keyboard, "Instructions");
            Keys(keyboard, "Key_OK", "PhotoButton");
            return root;
        }

        [Prefab("KeyboardSound")]
        public static GameObject Sound()
        {
            GameObject root = Prefabs.Field<KeyboardSound>("KeyboardSound", out GameObject keyboard, "Instructions");
            Keys(keyboard, "Key_Record", "Key_Play", "Key_OK");
            return root;
        }

        [Prefab("KeyboardAvatar")]
        public static GameObject Avatar()
        {
            // Beyond the keys, the avatar keyboard needs the hierarchy the test inspects:
            // Turntable/Model with an Animator and a one-second Salute clip, a Head raised to y
            // 1.7 with a rendered Face, a Skeleton, and six body meshes named from model and
            // figure, Male001 to Male003 and Female001 to Female003.
            GameObject root = Prefabs.Field<KeyboardAvatar>("KeyboardAvatar", out GameObject keyboard,
                "ModelLabel", "HeightLabel", "FigureLabel", "Instructions", "ModelValue", "HeightValue", "FigureValue");
            GameObject avatar = Prefabs.Child(Prefabs.Child(keyboard, "Turntable"), "Model");
            avatar.AddComponent<Animator>();
            avatar.AddComponent<Animation>().AddClip(new AnimationClip { length = 1 }, "Salute");
            Prefabs.Child(Prefabs.Child(avatar, "Head", 0, 1.7f), "Face").AddComponent<MeshRenderer>();
            Prefabs.Child(avatar, "Skeleton");
            foreach (string model in new[] { "Male", "Female" })
                for (int figure = 1; figure <= 3; figure++)
                    Prefabs.Child(avatar, model + "00" + figure).AddComponent<MeshRenderer>();
            Keys(keyboard, "Key_11", "Key_12", "Key_21", "Key_22", "Key_31", "Key_32", "Key_41", "Key_42", "AvatarBase", "Key_OK");
            return root;
        }

        /// <summary>
        /// Returns the first object with the given name among the transforms
        /// GetComponentsInChildren yields under the widget's object, or null when none matches; it
        /// searches every depth, unlike Transform.Find, which follows a path of direct children.
        /// </summary>
        private static GameObject Find(string widget, string name)
        {
            foreach (Transform child in GameObject.Find(widget).GetComponentsInChildren<Transform>())
                if (child.name == name) return child.gameObject;
            return null;
        }

        /// <summary>
        /// A key's label is the TextMesh on its child named Symbol.
        /// </summary>
        private static string Symbol(string widget, string key) { return Find(widget, key).transform.Find("Symbol").GetComponent<TextMesh>().text; }

        /// <summary>
        /// The frame after the message lets the press take effect before the caller asserts.
        /// </summary>
        private static void Press(string widget, string key)
        {
            SceneFixture.Send(Find(widget, key), "OnPressed");
            EngineHost.Frame();
        }

        [Fact]
        public void PhotoSaluteAndAvatarKeyboardsRecordTheirResults()
        {
            SceneFixture.GoTo("UseCase1Execution");
            // Set only when no earlier test left an image, since FinalImage is static; the
            // assertions compare by reference, so any texture will do.
            if (CameraImage.FinalImage == null) CameraImage.FinalImage = new Texture2D(256, 256);

            // Photo: selecting shows the captured image on the photo button; pressing it marks the photo taken.
            SceneFixture.Send(GameObject.Find("Photo"), "OnClicked");
            // Selecting the photo widget puts the captured image into the photo button's _Texture2
            // material slot.
            Assert.Same(CameraImage.FinalImage, GameObject.Find("PhotoButton").renderer.material.GetTexture("_Texture2"));
            Press("Photo", "PhotoButton");
            Assert.Equal("Photo taken", SceneFixture.Resource("Photo.Value").Value);
            Assert.Equal("True", SceneFixture.Resource("PhotoModeActive").Value);
            Press("Photo", "Key_OK");
            Assert.False(SceneFixture.Widget("Photo").Selected);

            // Salute: record three seconds as "Salute", keys restored after the delay, then play back.
            SceneFixture.Send(GameObject.Find("Salute"), "OnClicked");
            Assert.Equal("Record", Symbol("Salute", "Key_Record"));
            Press("Salute", "Key_Record");
            // The recorded data has 3 × 11025 × 2 = 66150 entries, the factor 3 being the three
            // seconds of recording.
            Assert.Equal(3 * 11025 * 2, OutputManager.GetSoundData("Salute").Length);
            Assert.Equal("Recording...", Symbol("Salute", "Key_Record"));
            Press("Salute", "Key_Play");
            // Counting the frames run by the two presses, the value is still empty 82 frames after
            // the record press and set 94 frames after it, which brackets when the delay ends.
            SceneFixture.Frames(80);
            Assert.Equal("", SceneFixture.Resource("Salute.Value").Value);
            SceneFixture.Frames(12);
            Assert.Equal("Salute recorded", SceneFixture.Resource("Salute.Value").Value);
            Assert.Equal("Record", Symbol("Salute", "Key_Record"));
            Press("Salute", "Key_Play");
            Assert.Equal("Playing...", Symbol("Salute", "Key_Play"));
            // While playing, the record key's label is blank; 92 frames later the play key reads
            // Play again.
            Assert.Equal("", Symbol("Salute", "Key_Record"));
            SceneFixture.Frames(92);
            Assert.Equal("Play", Symbol("Salute", "Key_Play"));

            // Avatar: the model follows the gender until picked, laterality mirrors, keys step values.
            Persona persona = Root.Instance.Users[0].Personas[0];
            // Saved as ints so they can be restored at the end, because the persona belongs to the
            // shared Root.
            int gender = persona.Gender, laterality = persona.Laterality;
            persona.Gender.Update(1);
            persona.Laterality.Update(1);
            // A frame after the updates lets the scene pick up gender and laterality 1 before the
            // avatar keyboard opens.
            EngineHost.Frame();
            SceneFixture.Send(GameObject.Find("Avatar"), "OnClicked");
            Press("Avatar", "Key_22");
            // Female here comes from the gender set above, as no model key has been pressed yet;
            // after Key_22 the height reads Tall.
            Assert.Equal("Female", SceneFixture.Resource("Avatar.AvatarModelValue").Value);
            Assert.Equal("Female", Find("Avatar", "ModelValue").GetComponent<TextMesh>().text);
            Assert.Equal("Tall", SceneFixture.Resource("Avatar.AvatarHeightValue").Value);
            Assert.True(Find("Avatar", "Female002").renderer.enabled);
            Assert.False(Find("Avatar", "Male002").renderer.enabled);
            Vector3 skeleton = Find("Avatar", "Skeleton").transform.localScale;
            // Laterality 1 mirrors the skeleton on x, and the height scales it by 1.6 / 1.7 ≈
            // 0.9412, the new head height over the 1.7 the prefab gave the head; 4 is the decimal
            // precision.
            Assert.Equal(-1.6f / 1.7f, skeleton.x, 4);
            Assert.Equal(1.6f / 1.7f, skeleton.y, 4);
            Assert.Equal(1.6f, Find("Avatar", "Head").transform.localPosition.y, 4);
            Assert.Same(CameraImage.FinalImage, GameObject.Find("Face").renderer.material.GetTexture("_Texture2"));

            // After Key_31 and Key_11 the figure is Slim, Male001 shows and Female002 is hidden;
            // setting gender 1 again then leaves Male, so the picked model no longer follows the
            // gender.
            Press("Avatar", "Key_31");
            Press("Avatar", "Key_11");
            Assert.Equal("Slim", SceneFixture.Resource("Avatar.AvatarFigureValue").Value);
            Assert.True(Find("Avatar", "Male001").renderer.enabled);
            Assert.False(Find("Avatar", "Female002").renderer.enabled);
            persona.Gender.Update(1);
            EngineHost.Frame();
            Assert.Equal("Male", SceneFixture.Resource("Avatar.AvatarModelValue").Value);
            Press("Avatar", "Key_41");
            // Key_41 turns the turntable to 30 degrees about its y axis, compared to three
            // decimals.
            Assert.Equal(30f, Find("Avatar", "Turntable").transform.localEulerAngles.y, 3);
            Press("Avatar", "AvatarBase");
            // AvatarBase starts the Salute clip on Model.
            Assert.True(Find("Avatar", "Model").animation.isPlaying);
            Press("Avatar", "Key_OK");
            Assert.False(SceneFixture.Widget("Avatar").Selected);
            Assert.Equal("Avatar ready", SceneFixture.Resource("Avatar.Value").Value);

            // Once the keyboard is gone, the user's data settles without it.
            Object.Destroy(Find("Avatar", "Keyboard"));
            EngineHost.Frame();
            int times = persona.TimesUpdated;
            persona.Gender.Update(gender);
            persona.Laterality.Update(laterality);
            EngineHost.Frame();
            Assert.Equal(times + 1, persona.TimesUpdated);
        }
    }
}
