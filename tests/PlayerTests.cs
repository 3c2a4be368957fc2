/*
 * Runs the player as a separate dotnet process on the experiment document and checks the whole
 * session from outside. A script of host events goes to its standard input. Its HTTP proxy points
 * at an in-process results server that stores each upload in a temporary folder. After the process
 * exits, the test checks standard output and standard error, then checks that the failsafe XML in
 * the data folder and the uploaded XML both end on the thanks section.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using Xunit;
using ServerStandIn = TORRALIN.ResultsServer.ResultsServer;

namespace TORRALIN.Tests
{
    /// <summary>The start: the player runs the experiment document on a script of host events.</summary>
    public class PlayerTests
    {
        /// <summary>
        /// Each name becomes a "tap &lt;name&gt;Next" line in this order, after the console probes
        /// and before the save and quit taps.
        /// </summary>
        private static readonly string[] Sections =
        {
            "EULA", "GeneralInstructions", "UseCase1Instructions", "UseCase1Execution", "UseCase1UserMetrics",
            "UseCase2Instructions", "UseCase2Execution", "UseCase2UserMetrics", "UseCase3Instructions",
            "UseCase3Execution", "UseCase3UserMetrics", "UseCase0UserMetrics"
        };

        [Fact]
        public void PlayerRunsTheSessionSavesUploadsAndQuits()
        {
            string data = Directory.CreateTempSubdirectory("torralin-player").FullName;
            string uploads = Directory.CreateTempSubdirectory("torralin-player-uploads").FullName;
            TcpListener server = ServerStandIn.Start(0, uploads);
            // The script expects "tap Nobody" to produce an error line rather than end the run,
            // and it ends with two Quit taps even though only one is expected to be echoed.
            string script = string.Join("\n",
                new[] { "# open the console, show a node's attributes, close it", "key Escape", "key Escape", "key Escape",
                    "button [+]", "button USER: participant", "screen", "tap Nobody", "key Escape", "found Workbench" }
                .Concat(Sections.Select(section => "tap " + section + "Next"))
                .Concat(new[] { "tap SaveResults", "tap Quit", "tap Quit" }));

            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            foreach (string argument in new[] { Path.Combine(AppContext.BaseDirectory, "TORRALIN.Player.dll"), "--data", data, "Experiment.xml" })
                start.ArgumentList.Add(argument);
            start.Environment["http_proxy"] = "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port;
            string output, errors;
            using (Process player = Process.Start(start))
            {
                player.StandardInput.Write(script + "\n");
                // Closing standard input marks the end of the script for the player.
                player.StandardInput.Close();
                output = player.StandardOutput.ReadToEnd();
                errors = player.StandardError.ReadToEnd();
                // Waits at most 60000 ms, so a player that hangs fails the test instead of
                // blocking it.
                Assert.True(player.WaitForExit(60000));
                Assert.Equal(0, player.ExitCode);
            }
            server.Stop();

            Assert.Contains("Entity Hierarchy:", output);
            Assert.Contains("[ [+] ] [ PLATFORM: tablet ]", output);
            Assert.Contains("[ fov: 60 ]", output);
            Assert.Contains("No object named Nobody", errors);
            Assert.Contains("Warning: Results uploaded to the server", output);
            Assert.Contains("Warning: QUIT", output);
            // Exactly one echoed "> tap Quit" line shows that the player stopped reading after the
            // first Quit.
            Assert.Single(output.Split('\n'), line => line.StartsWith("> tap Quit"));

            var failsafe = new XmlDocument();
            failsafe.Load(Directory.GetFiles(data, "*.xml").Single());
            Assert.Equal("ThanksSection", failsafe.SelectSingleNode("/resource/text[@id='Section']").InnerText);
            var uploaded = new XmlDocument();
            uploaded.Load(Directory.GetFiles(uploads).Single());
            Assert.Equal("ThanksSection", uploaded.SelectSingleNode("/resource/text[@id='Section']").InnerText);
        }
    }
}
