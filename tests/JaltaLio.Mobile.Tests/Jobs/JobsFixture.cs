using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using Xunit;

namespace JaltaLio.Mobile.Tests.Jobs
{
    /// <summary>
    /// Runs the program as a user does: the stand-in back ends on 127.0.0.1:5080 (the port in the app's config.json) and the
    /// host, driven by a script on standard input, each run with a data folder of its own.
    /// </summary>
    public sealed class JobsFixture : IDisposable
    {
        private readonly Process _server;
        private readonly string _root;

        public JobsFixture()
        {
            _root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(_root, "JaltaLio.Mobile.sln")))
            {
                _root = Path.GetDirectoryName(_root);
            }

            if (!IsListening())
            {
                _server = Start("stubs/JaltaLio.Api.Server", null);
                var deadline = DateTime.UtcNow.AddSeconds(60);
                while (!IsListening() && DateTime.UtcNow < deadline)
                {
                    Thread.Sleep(250);
                }
            }
        }

        /// <summary>Runs the host with the script and returns what it printed.</summary>
        public string Run(params string[] lines) => Run(null, lines);

        /// <summary>Runs the script on that data folder and keeps it, as the same phone starting the program again.</summary>
        public string RunOn(string dataFolder, params string[] lines) => Run(null, lines, dataFolder);

        /// <summary>Runs the script with only those tags in the simulated reader's field.</summary>
        public string RunWithTagsInField(string[] epcs, params string[] lines)
        {
            var file = Path.Combine(Path.GetTempPath(), "jaltalio-tags-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(file, JsonSerializer.Serialize(epcs.Select((epc, i) => new { epc, tid = $"E2801160{i:X16}", rssi = -40 })));
            try
            {
                return Run(file, lines);
            }
            finally
            {
                File.Delete(file);
            }
        }

        private string Run(string tagsFile, string[] lines, string dataFolder = null)
        {
            var data = dataFolder ?? Path.Combine(Path.GetTempPath(), "jaltalio-job-" + Guid.NewGuid().ToString("N"));
            using var host = Start("stubs/JaltaLio.Mobile.Host", data, tagsFile);
            var output = host.StandardOutput.ReadToEndAsync();
            host.StandardInput.Write(string.Join("\n", lines) + "\nquit\n");
            host.StandardInput.Close();
            Assert.True(host.WaitForExit(180_000), "the host did not end");
            if (dataFolder == null)
            {
                Directory.Delete(data, true);
            }

            return output.Result;
        }

        public void Dispose()
        {
            _server?.Kill(true);
            _server?.Dispose();
        }

        private Process Start(string project, string dataFolder, string tagsFile = null)
        {
            var info = new ProcessStartInfo("dotnet", $"run --no-build --project {Path.Combine(_root, project)}")
            {
                RedirectStandardInput = dataFolder != null,
                RedirectStandardOutput = dataFolder != null,
                UseShellExecute = false,
            };
            if (dataFolder != null)
            {
                info.Environment["JALTALIO_DATA"] = dataFolder;
            }

            if (tagsFile != null)
            {
                info.Environment["JALTALIO_READER_TAGS"] = tagsFile;
            }

            return Process.Start(info);
        }

        private static bool IsListening()
        {
            try
            {
                using var client = new TcpClient("127.0.0.1", 5080);
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }

    [CollectionDefinition(Name, DisableParallelization = true)]
    public class JobsCollection : ICollectionFixture<JobsFixture>
    {
        public const string Name = "Jobs";
    }
}
