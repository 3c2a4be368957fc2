using TORRALIN.Model;
using TORRALIN.Unity;
using UnityEngine;
using Xunit;

namespace TORRALIN.Tests
{
    /// <summary>Jobs 2 to 4: the scene built from the document, conditions and pointer input.</summary>
    [Collection("Scene")]
    public class SceneTests
    {
        [Fact]
        public void TappingASectionButtonMovesTheSessionOn()
        {
            SceneFixture.GoTo("EULA");
            Assert.True(SceneFixture.Widget("EULA").Enabled);
            Assert.False(SceneFixture.Widget("GeneralInstructions").Enabled);

            Player.Player.Execute("tap EULANext");

            Assert.Equal("GeneralInstructions", SceneFixture.Resource("Section").Value);
            Assert.False(SceneFixture.Widget("EULA").Enabled);
            Assert.True(SceneFixture.Widget("GeneralInstructions").Enabled);
            Assert.True(SceneFixture.Widget("GeneralInstructionsNext").Enabled);
        }
    }
}
