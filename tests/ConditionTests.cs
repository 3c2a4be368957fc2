/*
 * Checks condition text in two ways: the form Context.FromString parses and ToString prints back,
 * and Enabled on nested widgets whose conditions test the same key in different sections. The
 * nested widgets are added to the shared platform's Workbench, so they stay in Root for the rest
 * of the collection.
 */
using System;
using TORRALIN.Data;
using TORRALIN.Model;
using TORRALIN.Unity;
using Xunit;

namespace TORRALIN.Tests
{
    /// <summary>Conditions parsed from text, inherited from enclosing widgets, evaluated in Element.</summary>
    [Collection("Scene")]
    public class ConditionTests
    {
        [Fact]
        public void ParsesConnectorsAndOperatorsAndRefusesMalformedConditions()
        {
            var context = new Context("context");
            context.FromString("Section == EULA and Count } 2 or Mode != NULL");
            // The text is normalised: == prints as =, } as >, and NULL as an empty value, which
            // leaves two spaces after !=.
            Assert.Equal("Section = EULA and Count > 2 or Mode !=  ", context.ToString());

            // A chained comparison and an unknown operator both throw; Assert.Throws needs exactly
            // System.Exception, not a subclass.
            Assert.Throws<Exception>(() => new Context("context").FromString("a==1==2"));
            Assert.Throws<Exception>(() => new Context("context").FromString("a ~ 1"));
        }

        [Fact]
        public void ACloserConditionOnTheSameKeyWinsOverTheEnclosingOne()
        {
            Platform platform = Root.Instance.Platforms[0];
            var outer = new Widget("ConditionOuter", platform.Widgets["Workbench"].Widgets);
            outer.Type.Value = "Window";
            outer.Context.FromString("Section == UseCase2Execution");
            var inner = new Widget("ConditionInner", outer.Widgets);
            inner.Type.Value = "Button";
            inner.Context.FromString("Section == UseCase1Execution");

            SceneFixture.GoTo("UseCase1Execution");
            // In UseCase1Execution the inner widget is enabled although its enclosing window is
            // not, so the inner Section test replaces the outer one.
            Assert.False(SceneFixture.Widget("ConditionOuter").Enabled);
            Assert.True(SceneFixture.Widget("ConditionInner").Enabled);

            SceneFixture.GoTo("UseCase2Execution");
            Assert.True(SceneFixture.Widget("ConditionOuter").Enabled);
            Assert.False(SceneFixture.Widget("ConditionInner").Enabled);
        }
    }
}
