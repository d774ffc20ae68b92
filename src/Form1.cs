/*
 * Handles installing a local Redis server and recording it in a web API's Web.config. The Install
 * handler first finds Web.config by searching the executable's parent folder and each ancestor for
 * a WebAPI folder. It then tries the existing Tordarix.Redis.Cache connection string and stops if
 * that server answers. Otherwise it runs a quiet MSI install on the port typed in the box, checks
 * the server with a write and read, and only then saves the new connection string to Web.config.
 * The port box is created hidden with the text 6379.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using StackExchange.Redis;

namespace RedisSetup
{
    public partial class Form1 : Form
    {
        private Label lblRedisPortNo;

        private Button btnInstall;
        private Label lblRedisHost;
        private Label lblRedisHostName;
        private Button btnClose;
        private Panel panel1;
        private TextBox txtRedisPortNo;

        public Form1()
        {
            this.InitializeComponent();

        }
        private void btnInstall_Click(object sender, EventArgs e)
        {

            string rootPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            DirectoryInfo di = new DirectoryInfo(rootPath);
            DirectoryInfo parentDir = di.Parent;
            string[] apiFolderNames = new string[] { "TORDARIX.WEBAPI", "WEBAPI" };
            DirectoryInfo apiFolder = null;
            // First looks among the siblings of the executable's folder; names are compared
            // upper-cased, so "WebApi" also matches.
            if (parentDir != null)
                apiFolder = parentDir.GetDirectories().Where(o => apiFolderNames.Contains(o.Name.ToUpper())).FirstOrDefault();

            // Walks up one ancestor at a time until a folder named TORDARIX.WEBAPI or WEBAPI (any
            // case) is found, stopping at the drive root.
            while (apiFolder == null && parentDir != null && parentDir.Parent != null)
            {
                parentDir = parentDir.Parent;
                if (parentDir != null)
                    apiFolder = parentDir.GetDirectories()
                        .Where(o => apiFolderNames.Contains(o.Name.ToUpper())).FirstOrDefault();
            }

            // If no API folder was found, Web.config is looked for beside the executable instead.
            rootPath = apiFolder != null ? apiFolder.FullName : rootPath;

            var webConfigFile = Path.Combine(rootPath, "Web.config");
            // A missing Web.config ends the handler before anything is installed or written.
            if (!File.Exists(webConfigFile))
            {
                MessageBox.Show("Unable to find Web.config in WebAPI folder.  " + webConfigFile);
                return;
            }

            XDocument xdoc = XDocument.Load(webConfigFile);
            // Yields the connectionString attribute of the first matching add entry, or null if
            // there is none, in which case no connection is tried.
            var redisNode = xdoc.Descendants("connectionStrings").Descendants("add")
                .Where(o => o.Attribute("name").Value == "Tordarix.Redis.Cache")
                .Select(o => o.Attribute("connectionString")).FirstOrDefault();
            string redisHost = "";
            bool redisInstalled = false;
            if (redisNode != null)
            {
                redisHost = redisNode.Value;

                // Every connect failure is swallowed, so an unreachable server or a bad string
                // leads on to a fresh install.
                try
                {
                    using (ConnectionMultiplexer redis = ConnectionMultiplexer.Connect(redisHost))
                    {
                        IDatabase db = redis.GetDatabase();
                        // Reached only if Connect returned without throwing, which is taken to
                        // mean a server is running.
                        redisInstalled = true;
                    }
                }
                catch (Exception)
                {
                }
            }

            if (redisInstalled)
            {
                 MessageBox.Show("Redis server already installed.");
                return;
            }

            int redisPortNo = 6379;
            // TryParse overwrites the 6379 default; for non-numeric text the handler stops here.
            if (!int.TryParse(txtRedisPortNo.Text, out redisPortNo))
            {
                MessageBox.Show("Port No. should be integer value.");
                return;
            }

            // For example, 6379 passes, while 80 or 50000 is rejected.
            if (redisPortNo < 1024 || redisPortNo > 49151)
            {
                MessageBox.Show("Please provide proper Port No. Port no. should be between 1024 to 49151.");
                return;
            }

            try
            {
                using (System.Diagnostics.Process proc = new System.Diagnostics.Process())
                {
                    proc.StartInfo.FileName = "msiexec";
                    // The MSI file name is relative, so it is resolved against the process's
                    // working directory.
                    proc.StartInfo.Arguments = string.Format(@" /quiet /i Redis-x64-3.2.100.msi PORT={0} ADD_FIREWALL_RULE=1", redisPortNo);
                    proc.StartInfo.Verb = "runas";
                    proc.Start();
                    // Waiting ensures the connection test below runs only after the installer
                    // exits; its exit code is not read.
                    proc.WaitForExit();
                }

                // For example, "localhost:6379".
                redisHost = "localhost:" + redisPortNo.ToString();
                using (ConnectionMultiplexer redis = ConnectionMultiplexer.Connect(redisHost))
                {
                    IDatabase db = redis.GetDatabase();
                    string value = "abcdefg";
                    // This write and read prove the new server works; a connect failure jumps to
                    // the RedisConnectionException handler, leaving Web.config unchanged.
                    db.StringSet("testkey", value);
                    string newValue = db.StringGet("testkey");
                }

                var redisNewNode = xdoc.Descendants("connectionStrings").Descendants("add")
                    .Where(o => o.Attribute("name").Value == "Tordarix.Redis.Cache").FirstOrDefault();
                if (redisNewNode == null)
                {
                    redisNewNode = new XElement("add",
                        new XAttribute("name", "Tordarix.Redis.Cache"),
                        new XAttribute("connectionString", redisHost));

                    xdoc.Descendants("connectionStrings").FirstOrDefault().Add(redisNewNode);
                    xdoc.Save(webConfigFile);
                }
                else
                {
                    // An existing entry keeps its position and other attributes; only its
                    // connection string is replaced.
                    redisNewNode.Attribute("connectionString").Value = redisHost;
                    xdoc.Save(webConfigFile);
                }

                MessageBox.Show("Redis server installation completed.");
            }
            catch (RedisConnectionException)
            {
                MessageBox.Show("Unable to connect redis server.");
            }
            catch (Exception ex)
            {
                // Any other failure, such as msiexec failing to start or an XML save error, is
                // shown as its message.
                MessageBox.Show(ex.Message);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
