using System;
using System.Globalization;
using System.IO;
using System.Xml;
using TORRALIN.Data;
using TORRALIN.Model;
using TORRALIN.Unity;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TORRALIN.Tests
{
    /// <summary>Documents load into the model through Document and Serialization.</summary>
    public class LoadingTests
    {
        private static Platform Load(string main, params (string name, string text)[] files)
        {
            string folder = Path.Combine(Path.GetTempPath(), "torralin-load-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Docs"));
            File.WriteAllText(Path.Combine(folder, "Docs", "main.xml"), main);
            foreach (var file in files)
                File.WriteAllText(Path.Combine(folder, "Docs", file.name), file.text);
            EngineHost.ResourcesFolder = folder;
            var platform = new Platform("platform");
            new Document("Docs/main.xml", platform).Deserialize();
            return platform;
        }

        [Fact]
        public void LoadsSetsAttributesAndIncludes()
        {
            Platform platform = Load(
                "<torralin>" +
                "<resource id='main'><text id='Section'>EULA</text><text>second</text><text id='Section'>taken</text>" +
                "<resource id='inner'><include href='more.xml'/></resource></resource>" +
                "<widget id='panel' type='Window' resource='main' position='1, 2, 3' context='Section == EULA'>" +
                "<widget id='button' resource='inner' behavior='click { Section = Done }'/></widget>" +
                "</torralin>",
                ("more.xml", "<torralin><text id='Leaf'>leaf</text></torralin>"));

            Resource main = platform.Resources["main"];
            Assert.Equal("EULA", main.Texts["Section"].Value);
            Assert.Equal("second", main.Texts["text1"].Value);
            Assert.Equal("taken", main.Texts["text2"].Value);
            Assert.Equal("leaf", main.Resources["inner"].Texts["Leaf"].Value);

            Widget panel = platform.Widgets["panel"];
            Assert.Equal("Window", panel.Type.Value);
            Assert.Equal(2f, panel.Position.Y.Value);
            Assert.Equal("Section", panel.Context.Conditions[0].Key.Value);
            Assert.Equal("Done", panel.Widgets["button"].Behavior.Actions["click"].Reactions[0].Value.Value);

            // The dotted lookup follows the enclosing widgets' resources.
            Assert.Same(main.Resources["inner"], platform["resource.main.resource.inner"]);
            Assert.Equal("leaf", Manager.GetResource(panel.Widgets["button"], "Leaf").Value);
            Assert.Null(platform["resource.main.resource.missing"]);
            Assert.Null(platform[""]);
        }

        [Fact]
        public void ReadsDotDecimalsWhiteSpaceAfterBehaviorsAndIncludesAtTheTop()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Platform platform = Load(
                    "<torralin><resource id='main'><number id='N'>1.5</number></resource>" +
                    "<widget id='panel' position='0.5, 2, 3' behavior='click { Section = Done; } '/></torralin>",
                    ("more.xml", "<torralin><text id='Leaf'>leaf</text></torralin>"));
                Assert.Equal(1.5f, platform.Resources["main"].Numbers["N"].Value);
                Widget panel = platform.Widgets["panel"];
                Assert.Equal(0.5f, panel.Position.X.Value);
                Assert.Single(panel.Behavior.Actions);
                Assert.Equal(1, panel.Behavior.Actions["click"].Reactions.ChildCount);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            // An include right under a node with no parent resolves against that node's document,
            // or stands alone where no node owns one.
            var top = new XmlDocument();
            top.LoadXml("<resource><include href='more.xml'/></resource>");
            var resource = new Resource("top");
            new Document("Docs/main.xml", resource);
            Serialization.Deserialize(resource, top.DocumentElement);
            Assert.Equal("leaf", resource.Texts["Leaf"].Value);
            top.LoadXml("<resource><include href='Docs/more.xml'/></resource>");
            resource = new Resource("alone");
            Serialization.Deserialize(resource, top.DocumentElement);
            Assert.Equal("leaf", resource.Texts["Leaf"].Value);
        }

        [Fact]
        public void RefusesWrongRootAndIncludeWithoutHref()
        {
            Assert.Throws<Exception>(() => Load("<document><resource id='main'/></document>"));
            Assert.Throws<Exception>(() => Load("<torralin><resource id='main'><include/></resource></torralin>"));
        }

        [Fact]
        public void SerializeWritesOnlyValuesChangedAfterTheFirstPass()
        {
            Platform platform = Load("<torralin><resource id='main'><text id='A'>a</text><text id='B'>b</text></resource></torralin>");
            platform.Update();
            Resource main = platform.Resources["main"];
            main.Texts["B"].Value = "changed";
            platform.Update();

            string file = Path.Combine(EngineHost.ResourcesFolder, "changed.xml");
            new Document(file, main).Serialize(2);
            var changed = new XmlDocument();
            changed.Load(file);
            XmlNodeList texts = changed.GetElementsByTagName("text");
            Assert.Single(texts);
            Assert.Equal("B", texts[0].Attributes["id"].Value);
            Assert.Equal("changed", texts[0].InnerText);

            new Document(file, main).Serialize(1);
            changed.Load(file);
            Assert.Equal(2, changed.GetElementsByTagName("text").Count);

            // The top node, which has no parent, is written under its own name.
            new Document(file, platform).Serialize(1);
            changed.Load(file);
            Assert.Equal("platform", changed.DocumentElement.Name);
        }
    }
}
