using TORRALIN.Unity;
using Xunit;

namespace TORRALIN.Tests
{
    /// <summary>Times per section, use case and task, and errors for a lost marker.</summary>
    [Collection("Scene")]
    public class MetricsTests
    {
        private static int Value(string name) { return int.Parse(SceneFixture.Resource(name).Value); }

        [Fact]
        public void SectionsTimeTheirUseCasesAndALostMarkerCountsErrors()
        {
            SceneFixture.GoTo("UseCase2Execution");
            int total = Value("UseCase0Time"), useCase = Value("UseCase2Time"), typing = Value("UseCase1ATime");
            SceneFixture.Frames(90);
            Assert.InRange(Value("UseCase0Time") - total, 2, 3);
            Assert.InRange(Value("UseCase2Time") - useCase, 2, 3);

            // A task of use case 1 counts only while its own execution section is current.
            MetricsManager.AddTime(MetricsManager.TaskId.UC1A, 5);
            Assert.Equal(typing, Value("UseCase1ATime"));

            // One error per full five seconds without a required marker.
            SceneFixture.Resource("MarkerRequired").Value = "True";
            SceneFixture.Resource("MarkerDetected").Value = "True";
            SceneFixture.Frames(1);
            int errors = Value("UseCase0CErrors");
            SceneFixture.Resource("MarkerDetected").Value = "False";
            SceneFixture.Frames(160);
            Assert.Equal(errors + 1, Value("UseCase0CErrors"));
            SceneFixture.Resource("MarkerRequired").Value = "False";
        }
    }
}
