/*
 * Builds the main window and loads its settings from config.cfg into static fields that the
 * Methods classes read. Network.update runs when the form loads and again after a folder is
 * picked. Tasks.validateUser runs when Install is clicked.
 */
using System;
using System.Windows.Forms;

namespace ZallaZo
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// These are static, so every Form1 shares one set of values, and each constructor
        /// overwrites them from config.cfg.
        /// </summary>
        public static string urlVersion, urlPackage, urlWhiteList, urlLogin, urlFTP, user, dMain;
        public static bool ftping;
        private Config config = new Config("config.cfg");

        public Form1()
        {
            InitializeComponent();
            textBox1.Text = config.getString("instance");
            urlVersion = setting("urlVersion", "http://203.0.113.10/version.txt");
            urlPackage = setting("urlPackage", "http://203.0.113.10/package.zip");
            urlWhiteList = setting("urlWhiteList", "http://203.0.113.10/whitelist.txt");
            urlLogin = setting("urlLogin", "http://login.minecraft.net/");
            urlFTP = setting("urlFTP", "ftp://203.0.113.10/package.zip");
            // Only the exact text "true" turns FTP on; "True" or "yes" leave it off.
            ftping = setting("ftp", "false") == "true";
        }

        /// <summary>
        /// Returns the stored value for key, first saving the given default if the key is absent,
        /// so a fresh config.cfg ends up listing every setting.
        /// </summary>
        private string setting(string key, string value)
        {
            if (!config.keyExists(key)) config.setKey(key, value);
            return config.getString(key);
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            Methods.Network.update();
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowser = new FolderBrowserDialog();
            if (folderBrowser.ShowDialog() != DialogResult.OK) return;
            textBox1.Text = folderBrowser.SelectedPath;
            // Saved before the update check, so the next start puts this folder back into
            // textBox1.
            config.setKey("instance", textBox1.Text);
            Methods.Network.update();
        }

        private void buttonInstall_Click(object sender, EventArgs e)
        {
            Methods.Tasks.validateUser();
        }
    }
}
