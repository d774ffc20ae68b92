/*
 * Exercises Form1 end to end: it shows the form, fills in its port box, clicks its buttons, then
 * checks the message box text, the Web.config on disk and whether a Redis server answers. Each
 * install test writes a Web.config into a folder Form1 searches and sets the working directory,
 * which decides whether an installer package is found. Each test deletes its folder in finally,
 * and tests that start a server stop it there too, so the ports can be used again on the next run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using StackExchange.Redis;
using Xunit;

namespace RedisSetup.Tests
{
    /// <summary>
    /// Drives Form1 as a user does. One class, since the tests share the display, the folders
    /// that Form1 searches for Web.config and the working directory.
    /// </summary>
    public class Form1Tests
    {
        /// <summary>
        /// Taken from the location of Form1's assembly rather than the working directory, so the
        /// tests that change Environment.CurrentDirectory do not move it.
        /// </summary>
        private static readonly string exeFolder = Path.GetDirectoryName(typeof(Form1).Assembly.Location);
        /// <summary>
        /// Four parent steps up from the exe folder; the static constructor puts this folder on
        /// PATH, and most tests make it the working directory.
        /// </summary>
        private static readonly string stubsFolder = Path.GetFullPath(Path.Combine(exeFolder, "..", "..", "..", "..", "stubs"));
        // The first place Form1 looks: a WebAPI folder beside the exe's folder.
        private static readonly string apiFolder = Path.Combine(exeFolder, "..", "WebAPI");

        /// <summary>
        /// Runs once before any test in the class; prepending keeps the rest of PATH reachable,
        /// while entries in stubs are found first.
        /// </summary>
        static Form1Tests()
        {
            // msiexec is the stand-in in stubs/.
            Environment.SetEnvironmentVariable("PATH", stubsFolder + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        [Fact]
        public void CloseButtonClosesTheWindow()
        {
            // The port does not matter here; closing a form shown with Show disposes it, which is
            // what the assert checks.
            Form1 form = ShowForm("6379");
            ((Button)form.Controls["btnClose"]).PerformClick();
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void InstallsThenReportsInstalled()
        {
            // The existing entry names port 16390, so reading 16379 afterwards proves the install
            // rewrote the entry rather than leaving it.
            string webConfig = WriteWebConfig(apiFolder, "localhost:16390");
            Environment.CurrentDirectory = stubsFolder;
            try
            {
                using (Form1 form = ShowForm("16379"))
                {
                    Assert.Equal("Redis server installation completed.", ClickInstall(form));
                    Assert.Equal("localhost:16379", CacheEntry(webConfig));
                    using (ConnectionMultiplexer redis = ConnectionMultiplexer.Connect("localhost:16379"))
                    {
                        // Reading a stored key proves a server is running on the chosen port and
                        // holds data.
                        Assert.Equal("abcdefg", (string)redis.GetDatabase().StringGet("testkey"));
                    }

                    // Saved so the second click can be shown to leave Web.config unchanged, byte
                    // for byte.
                    string written = File.ReadAllText(webConfig);
                    Assert.Equal("Redis server already installed.", ClickInstall(form));
                    Assert.Equal(written, File.ReadAllText(webConfig));
                }
            }
            finally
            {
                // nosave stops the server without writing a dump, freeing port 16379 for later
                // runs.
                Shutdown(16379);
                Directory.Delete(apiFolder, true);
            }
        }

        [Fact]
        public void AddsTheEntryToAnApiFolderFurtherUp()
        {
            // Two levels above the first place, named as in the code's list but in other case.
            string upperApiFolder = Path.Combine(exeFolder, "..", "..", "..", "Tordarix.WebApi");
            // A null host leaves connectionStrings empty, so Form1 must add the entry, and
            // apiFolder does not exist, so Form1 must search further up.
            string webConfig = WriteWebConfig(upperApiFolder, null);
            Environment.CurrentDirectory = stubsFolder;
            try
            {
                using (Form1 form = ShowForm("16380"))
                {
                    Assert.Equal("Redis server installation completed.", ClickInstall(form));
                }

                Assert.Equal("localhost:16380", CacheEntry(webConfig));
            }
            finally
            {
                Shutdown(16380);
                Directory.Delete(upperApiFolder, true);
            }
        }

        [Fact]
        public void RefusesWithoutWebConfigOrWithABadPort()
        {
            Environment.CurrentDirectory = stubsFolder;
            using (Form1 form = ShowForm("16382"))
            {
                // With no Web.config anywhere, the click must refuse, and the message must end
                // with that path.
                Assert.Equal("Unable to find Web.config in WebAPI folder.  " + Path.Combine(exeFolder, "Web.config"), ClickInstall(form));
                // Confirms the refusal did not start a server on the port.
                Assert.False(Answers(16382));

                string webConfig = WriteWebConfig(apiFolder, "localhost:16392");
                string original = File.ReadAllText(webConfig);
                try
                {
                    // "abc" fails the integer check; 49152 is one above the top of the allowed
                    // range, 1024 to 49151, so it tests the upper bound exactly.
                    SetPort(form, "abc");
                    Assert.Equal("Port No. should be integer value.", ClickInstall(form));
                    SetPort(form, "49152");
                    Assert.Equal("Please provide proper Port No. Port no. should be between 1024 to 49151.", ClickInstall(form));
                    Assert.False(Answers(49152));
                    // Neither refusal may touch Web.config.
                    Assert.Equal(original, File.ReadAllText(webConfig));
                }
                finally
                {
                    Directory.Delete(apiFolder, true);
                }
            }
        }

        [Fact]
        public void ReportsAFailedInstaller()
        {
            string webConfig = WriteWebConfig(apiFolder, "localhost:16393");
            string original = File.ReadAllText(webConfig);
            // The exe's folder holds no installer package.
            Environment.CurrentDirectory = exeFolder;
            try
            {
                using (Form1 form = ShowForm("16381"))
                {
                    Assert.Equal("Unable to connect redis server.", ClickInstall(form));
                }

                Assert.Equal(original, File.ReadAllText(webConfig));
            }
            finally
            {
                Directory.Delete(apiFolder, true);
            }
        }

        private static Form1 ShowForm(string port)
        {
            Form1 form = new Form1();
            form.Show();
            SetPort(form, port);
            return form;
        }

        /// <summary>
        /// Sets the hidden port box.
        /// </summary>
        private static void SetPort(Form1 form, string port)
        {
            // Searches all nested controls and takes the first match; Find returns an empty array
            // when the name is absent, so [0] would throw.
            form.Controls.Find("txtRedisPortNo", true)[0].Text = port;
        }

        /// <summary>
        /// Clicks Install Redis and returns the text of the message box it shows, closing the box.
        /// The timer ticks inside the box's modal loop.
        /// </summary>
        private static string ClickInstall(Form1 form)
        {
            // Stays null if no message box appears before PerformClick returns.
            string text = null;
            // A Windows Forms timer ticks through the UI message loop, so it can still fire while
            // PerformClick is blocked inside the box's modal loop.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    // The box is found by its class name, and its text is read from the private
                    // field msgbox_text by reflection, so this depends on those internals.
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(o => o.GetType().Name == "MessageBoxForm");
                    if (box != null)
                    {
                        text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                        // Closing the box ends its modal loop and lets PerformClick return; the
                        // timer keeps catching boxes until it is disposed.
                        box.Close();
                    }
                };
                timer.Start();
                ((Button)form.Controls["btnInstall"]).PerformClick();
            }

            return text;
        }

        /// <summary>
        /// Writes a Web.config whose connectionStrings hold the cache entry for host, or nothing
        /// when host is null.
        /// </summary>
        private static string WriteWebConfig(string folder, string host)
        {
            Directory.CreateDirectory(folder);
            string webConfig = Path.Combine(folder, "Web.config");
            string entry = host == null ? "" : "<add name=\"Tordarix.Redis.Cache\" connectionString=\"" + host + "\" />";
            File.WriteAllText(webConfig, "<configuration><connectionStrings>" + entry + "</connectionStrings></configuration>");
            return webConfig;
        }

        private static string CacheEntry(string webConfig)
        {
            // Single throws if the entry is missing or repeated, so the callers' asserts also
            // require exactly one entry.
            return XDocument.Load(webConfig).Descendants("add")
                .Where(o => o.Attribute("name").Value == "Tordarix.Redis.Cache")
                .Select(o => o.Attribute("connectionString").Value).Single();
        }

        /// <summary>
        /// Only a refused or failed connection counts as no server; other exceptions still reach
        /// the test.
        /// </summary>
        private static bool Answers(int port)
        {
            try
            {
                using (new TcpClient("localhost", port))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        private static void Shutdown(int port)
        {
            using (Process redisCli = Process.Start(new ProcessStartInfo("redis-cli", "-p " + port + " shutdown nosave") { UseShellExecute = false }))
            {
                // Waiting lets the shutdown finish before the folder is deleted and before later
                // tests reuse the port.
                redisCli.WaitForExit();
            }
        }
    }
}
