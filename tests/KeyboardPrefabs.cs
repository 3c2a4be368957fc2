using System.Linq;
using TORRALIN.Unity;
using UnityEngine;

namespace TORRALIN.Tests
{
    /// <summary>
    /// The keyboard widgets' prefabs: a root with the texts "Label" and "Value" first (the keyboard
    /// writes to the widget's second text node), a holder, the keyboard under it (its parent's
    /// parent is the widget) and the keys, each a box with the key's values per key set.
    /// </summary>
    public static class KeyboardPrefabs
    {
        private static readonly string[] Back = { "<--", "<--", "<--", "<--", "<--" }, Ok = { "OK", "OK", "OK", "OK", "OK" };

        /// <summary>Keys lie in a grid inside the widget's box, so they cover nothing the widget does not.</summary>
        private static GameObject Field<T>(string type, string[] texts, params (string Name, string[] Values)[] keys) where T : Keyboard
        {
            GameObject root = Prefabs.Field<T>(type, out GameObject keyboard, texts);
            for (int i = 0; i < keys.Length; i++)
                Prefabs.Key(keyboard, keys[i].Name, -0.225f + 0.15f * (i % 4), -0.15f + 0.15f * (i / 4), keys[i].Values);
            return root;
        }

        private static (string, string[]) K(string name, params string[] values) { return (name, values); }

        [Prefab("KeyboardAlphabetic")]
        public static GameObject Alphabetic()
        {
            // Sets: 0 upper, 1 lower, 2 and 3 symbols.
            return Field<KeyboardAlphabetic>("KeyboardAlphabetic", new string[0],
                K("Key_A", "A", "a", "!", "?"), K("Key_B", "B", "b", "1", "2"), K("Key_Space", " ", " ", " ", " "),
                K("Key_Case", "abc", "ABC", "ABC", "ABC"), K("Key_Sym", "SYM", "SYM", "Sym", "SYM"), K("Key_Back", Back), K("Key_OK", Ok));
        }

        [Prefab("KeyboardAlphanumeric")]
        public static GameObject Alphanumeric()
        {
            // As the alphabetic one, plus set 4 of digits.
            return Field<KeyboardAlphanumeric>("KeyboardAlphanumeric", new string[0],
                K("Key_A", "A", "a", "!", "?", "1"), K("Key_Space", " ", " ", " ", " ", " "), K("Key_Case", "abc", "ABC", "ABC", "ABC", "ABC"),
                K("Key_Num", "123", "123", "123", "123", "ABC"), K("Key_Back", Back), K("Key_OK", Ok));
        }

        [Prefab("KeyboardEmailAddress")]
        public static GameObject EmailAddress()
        {
            // Sets: 0 lower, 1 upper, 2 symbols.
            return Field<KeyboardEmailAddress>("KeyboardEmailAddress", new string[0],
                K("Key_A", "a", "A", "@"), K("Key_Case", "ABC", "abc", "abc"), K("Key_Sym", "!#$", "!#$", "abc"), K("Key_Back", Back), K("Key_OK", Ok));
        }

        [Prefab("KeyboardNumeric")]
        public static GameObject Numeric()
        {
            return Field<KeyboardNumeric>("KeyboardNumeric", new string[0], K("Key_1", "1"), K("Key_2", "2"), K("Key_Back", Back), K("Key_OK", Ok));
        }

        [Prefab("KeyboardDate")]
        public static GameObject Date()
        {
            return Field<KeyboardDate>("KeyboardDate", new[] { "DayValue", "MonthValue", "YearValue" },
                K("Key_01", "OK"), K("Key_11", "-"), K("Key_12", "+"), K("Key_21", "-"), K("Key_22", "+"), K("Key_31", "-"), K("Key_32", "+"));
        }

        [Prefab("KeyboardSingleOption")]
        public static GameObject SingleOption()
        {
            // Options and page number are filled in by the keyboard.
            return Field<KeyboardSingleOption>("KeyboardSingleOption", new string[0],
                K("Key_01", "OK"), K("Key_11"), K("Key_21"), K("Key_31"), K("Key_12", "<"), K("PageNumber"), K("Key_32", ">"));
        }

        [Prefab("KeyboardMultipleOptions")]
        public static GameObject MultipleOptions()
        {
            return Field<KeyboardMultipleOptions>("KeyboardMultipleOptions",
                new[] { "Option0Label", "Option0Value", "Option1Label", "Option1Value", "Option2Label", "Option2Value" },
                K("Key_01", "OK"), K("Key_11", "<"), K("Key_12", ">"), K("Key_21", "<"), K("Key_22", ">"), K("Key_31", "<"), K("Key_32", ">"));
        }

        [Prefab("KeyboardMultipleSelection")]
        public static GameObject MultipleSelection()
        {
            // Nine option keys (their first value is the option), then OK; the keys' frame has a renderer.
            GameObject root = Field<KeyboardMultipleSelection>("KeyboardMultipleSelection", new string[0],
                Enumerable.Range(0, 9).Select(i => K("Key_" + i, "")).Append(K("Key_OK", "OK")).ToArray());
            root.transform.Find("Holder").Find("Keyboard").gameObject.AddComponent<MeshRenderer>();
            return root;
        }

        [Prefab("KeyboardColor")]
        public static GameObject ColorChooser()
        {
            return Field<KeyboardColor>("KeyboardColor", new[] { "Instructions" },
                Enumerable.Range(0, 8).Select(i => K("Key_Color" + i)).Append(K("Key_OK", "OK")).ToArray());
        }

        /// <summary>A SUS answer: the selector on the widget itself, keys 1 to 5 under it.</summary>
        [Prefab("ValueSelector")]
        public static GameObject ValueSelector()
        {
            GameObject root = Prefabs.Widget("ValueSelector");
            for (int i = 1; i <= 5; i++) Prefabs.Key(root, "Key_" + i, -0.225f + 0.15f * (i % 4), -0.15f + 0.15f * (i / 4), i.ToString());
            root.AddComponent<ValueSelector>();
            return root;
        }
    }
}
