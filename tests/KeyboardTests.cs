using System;
using System.Linq;
using TORRALIN.Model;
using TORRALIN.Unity;
using UnityEngine;
using Xunit;

namespace TORRALIN.Tests
{
    /// <summary>The profile fields typed and chosen through their keys, and the SUS answers.</summary>
    [Collection("Scene")]
    public class KeyboardTests
    {
        private static Key Key(string widget, string name)
        {
            return GameObject.Find(widget).GetComponentsInChildren<Key>().First(key => key.name == name);
        }

        private static void Press(string widget, params string[] keys)
        {
            foreach (string key in keys) SceneFixture.Send(Key(widget, key).gameObject, "OnPressed");
        }

        private static string Symbol(string widget, string key) { return Key(widget, key).GetComponentInChildren<TextMesh>().text; }

        private static string Value(string widget) { return SceneFixture.Resource(widget + ".Value").Value; }

        private static int Count(string name) { return int.Parse(SceneFixture.Resource(name).Value); }

        [Fact]
        public void TypingTheNameSwitchesCaseAndCountsBackspaceAsError()
        {
            SceneFixture.GoTo("UseCase1Execution");
            SceneFixture.Resource("Name.Value").Value = "";
            int errors = Count("UseCase1AErrors"), time = Count("UseCase1ATime");
            SceneFixture.Send(GameObject.Find("Name"), "OnClicked");
            Assert.True(SceneFixture.Widget("Name").Selected);

            // Upper case first, lower after an upper-case letter, upper again after a space.
            Press("Name", "Key_A", "Key_A", "Key_Space", "Key_B");
            Assert.Equal("Aa B", Value("Name"));
            Assert.Equal("b", Symbol("Name", "Key_B"));
            // Erasing the "B" goes back to upper case and counts an error; then both symbol sets.
            Press("Name", "Key_Back", "Key_B", "Key_Sym", "Key_B", "Key_Sym", "Key_A", "Key_Case", "Key_A");
            Assert.Equal("Aa B1?A", Value("Name"));
            Assert.Equal(errors + 1, Count("UseCase1AErrors"));
            Assert.Equal("a", Symbol("Name", "Key_A"));

            SceneFixture.Frames(31);
            Assert.True(Count("UseCase1ATime") >= time + 1);
            Press("Name", "Key_OK");
            SceneFixture.Frames(1);
            Assert.False(SceneFixture.Widget("Name").Selected);
            Assert.Equal("Aa B1?A", GameObject.Find("Name").transform.Find("Value").GetComponent<TextMesh>().text);
        }

        [Fact]
        public void AddressEmailAndPhoneKeepTheirOwnKeySets()
        {
            SceneFixture.GoTo("UseCase1Execution");
            foreach (string field in new[] { "Address", "Email", "Phone" }) SceneFixture.Resource(field + ".Value").Value = "";
            int errors = Count("UseCase1AErrors");

            // Digits are set 4 and leave the case alone; upper case then switches to lower.
            Press("Address", "Key_Num", "Key_A", "Key_Case", "Key_A", "Key_A");
            Assert.Equal("1Aa", Value("Address"));
            // Lower case first and no case switching by itself.
            Press("Email", "Key_A", "Key_Case", "Key_A", "Key_A", "Key_Sym", "Key_A");
            Assert.Equal("aAA@", Value("Email"));
            // A backspace on nothing still counts; a held key repeats once per half second.
            Press("Phone", "Key_Back", "Key_2");
            for (int i = 0; i < 20; i++)
            {
                SceneFixture.Send(Key("Phone", "Key_1").gameObject, "OnCrossed");
                SceneFixture.Frames(1);
            }
            Assert.Equal("21", Value("Phone"));
            Assert.Equal(errors + 1, Count("UseCase1AErrors"));
        }

        [Fact]
        public void ChoosersStoreBirthdayGenderTraitsInterestsAndColour()
        {
            SceneFixture.GoTo("UseCase1Execution");
            Persona persona = Root.Instance.Users[0].Personas[0];

            // From 01-01-1984 the day wraps within January, then a year on.
            Press("Birthday", "Key_11", "Key_32");
            Assert.Equal("31-01-1985", Value("Birthday"));
            Assert.Equal(new[] { 31, 1, 1985 }, new int[] { persona.Birthday.Day, persona.Birthday.Month, persona.Birthday.Year });
            Assert.Equal("enero", GameObject.Find("Birthday").GetComponentsInChildren<TextMesh>().First(text => text.name == "MonthValue").text);
            DateTime today = DateTime.Today;
            Assert.Equal((today.Year - 1985 - (today < new DateTime(today.Year, 1, 31) ? 1 : 0)).ToString(), SceneFixture.Resource("UserAge").Value);

            // A birth date after today is age zero, with no exception to open the console.
            int years = DateTime.Today.Year - 1984;
            Press("Birthday", Enumerable.Repeat("Key_32", years).ToArray());
            Assert.Equal("0", SceneFixture.Resource("UserAge").Value);
            Assert.False(DebugConsole.IsActivated());
            Press("Birthday", Enumerable.Repeat("Key_31", years).ToArray());

            // Four options make two pages; pages wrap, an empty slot is ignored, a page key stores nothing.
            int gender = persona.Gender.Value;
            Press("Gender", "Key_12");
            Assert.Equal(gender, persona.Gender.Value);
            Assert.Equal("2/2", Symbol("Gender", "PageNumber"));
            Assert.Equal("Other", Symbol("Gender", "Key_11"));
            Press("Gender", "Key_21", "Key_32", "Key_31");
            Assert.Equal("Non-binary", Value("Gender"));
            Assert.Equal(2, persona.Gender.Value);
            int errors = Count("UseCase1BErrors");
            SceneFixture.Send(GameObject.Find("Gender"), "OnClicked");
            Assert.Equal(errors + 1, Count("UseCase1BErrors"));
            Press("Gender", "Key_01");
            Assert.False(SceneFixture.Widget("Gender").Selected);

            // Index 0 is no choice; vision wraps to its last value; long summaries become ComplexValue.
            Press("Physical", "Key_12");
            Assert.Equal("Right-handed", Value("Physical"));
            Press("Physical", "Key_21");
            Assert.Equal("2", SceneFixture.Resource("Physical.Option1Value").Value);
            Assert.Equal("Several traits", Value("Physical"));
            Assert.Equal(new[] { 1, 2, 0 }, new int[] { persona.Laterality, persona.Vision, persona.ColorBlindness });

            // Chosen interests are joined in key order; a second press takes one back.
            Press("Interests", "Key_4", "Key_1");
            Assert.Equal("Music y Travel", Value("Interests"));
            Press("Interests", "Key_1");
            Assert.Equal("Travel", persona.Interests.Value);
            // Shown as the complex value, stored as chosen.
            Press("Interests", "Key_2", "Key_3");
            Assert.Equal("Many interests", Value("Interests"));
            Assert.Equal("Cinema y Reading y Travel", persona.Interests.Value);
            Press("Interests", "Key_2", "Key_3");

            // The colour becomes the main colour, which tints the key materials of every widget.
            Press("MainColor", "Key_Color5");
            Assert.Equal("Blue", Value("MainColor"));
            Assert.Equal(0.9f, (float)Root.Instance.Users[0].Preferences[0].MainColor.B, 3);
            UnityEngine.Color unselected = Key("SUSPoint01", "Key_1").renderer.sharedMaterial.color;
            Assert.Equal(0f, unselected.r);
            Assert.Equal(0.36f, unselected.b, 3);
        }

        [Fact]
        public void SusSelectorRecordsTheAnswerAndMarksItsKey()
        {
            SceneFixture.GoTo("UseCase0UserMetrics");
            Press("SUSPoint03", "Key_4");
            Assert.Equal("4", SceneFixture.Resource("SystemUsabilityScale.SUSPoint03Value").Value);

            // The key is marked once its press animation has played.
            SceneFixture.Frames(5);
            Assert.Equal("KeySelected", Key("SUSPoint03", "Key_4").renderer.sharedMaterial.name);
            Assert.Equal("KeyUnselected", Key("SUSPoint03", "Key_1").renderer.sharedMaterial.name);
            Assert.Equal("KeyUnselected", Key("SUSPoint04", "Key_4").renderer.sharedMaterial.name);
        }
    }
}
