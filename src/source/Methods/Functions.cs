/*
 * Installs a modpack into a chosen MultiMC instance through a chain of asynchronous WebClient
 * calls whose completion handlers start the next step. validateUser sends the entered login, and
 * validateFinished then fetches a whitelist. whitelistFinished calls afterVal, which downloads the
 * package by FTP or HTTP, and downloadFinished calls afterDL to unzip it, clear old mods and
 * configs, and copy the new files into the instance. A separate update call compares a remote
 * version string with the instance's version.txt. All steps share state through static members of
 * Form1: text boxes, status label, progress bar, URLs, the user name and the instance folder
 * dMain.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows.Forms;

using System.IO;
using Ionic.Zip;

namespace ZallaZo.Methods {
    /// <summary>
    /// Event handlers for the async WebClient calls. Each one reports into the shared static
    /// controls on Form1 and, on success, starts the next step of the chain.
    /// </summary>
    class Threading {
        public static void downloadProgress(object sender, DownloadProgressChangedEventArgs e) {
            Form1.progressBar1.Value = e.ProgressPercentage;
            Form1.label2.Text = "Status: Downloading (" + e.ProgressPercentage + "%)";
        }
        /// <summary>
        /// A failed or cancelled download only shows a message. afterDL runs solely after a
        /// completed download, so the instance folder is not touched on failure.
        /// </summary>
        public static void downloadFinished(object sender, AsyncCompletedEventArgs e) {
            if (e.Cancelled || e.Error != null) {
                MessageBox.Show("Unable To Download ModPack.");
            } else
                Tasks.afterDL();
        }
        public static void updateProgress(object sender, DownloadProgressChangedEventArgs e){
            Form1.progressBar1.Value = e.ProgressPercentage;
        }
        /// <summary>
        /// Compares the remote version text with version.txt in the selected instance folder. With
        /// no local file, cVerI stays {0,0,0}, so any remote version above 0.0.0 shows the red
        /// 'Update Found!' marker. For example, remote '1.3.0' against local '1.2.9' counts as
        /// newer through the second check in isNew.
        /// </summary>
        public static void updateFinished(object sender, DownloadStringCompletedEventArgs e){
            if (!e.Cancelled && e.Error == null) {
                int[] nVerI = Methods.Local.getVersion(e.Result);
                int[] cVerI = new int[3];
                if (File.Exists(Form1.textBox1.Text + "/version.txt")) {
                    cVerI = Methods.Local.getVersion(File.ReadAllText(Form1.textBox1.Text + "/version.txt"));
                }
                Form1.pictureBox1.Image = (Methods.Local.isNew(nVerI, cVerI)) ? Properties.Resources.red_circle_th : Properties.Resources.green_circle_th;
                Form1.toolTip1.SetToolTip(Form1.pictureBox1, (Methods.Local.isNew(nVerI, cVerI)) ? "Update Found!" : "You Are Up To Date!");
                Form1.label2.Text = "Status: Waiting";
            } else {
                MessageBox.Show("Count Not Retrieve Package");
            }
        }
        public static void validateProgress(object sender, DownloadProgressChangedEventArgs e) {
            Form1.progressBar1.Value = e.ProgressPercentage;
        }
        /// <summary>
        /// Any response text containing 'Bad login' counts as a rejected account. Any other
        /// successful response moves on to the whitelist download with a fresh WebClient.
        /// </summary>
        public static void validateFinished(object sender, DownloadStringCompletedEventArgs e ) {
            Form1.label2.Text = "Status: Waiting";
            if (!e.Cancelled && e.Error == null) {
                if (e.Result.Contains("Bad login")) {
                    MessageBox.Show("Could Not Validate Your Account.");
                } else {
                    Form1.label2.Text = "Status: Checking WhiteList";
                    System.Net.WebClient wClient = new WebClient();
                    wClient.DownloadProgressChanged += whitelistProgress;
                    wClient.DownloadStringCompleted += whitelistFinished;
                    wClient.Credentials = new NetworkCredential("FTP", "PASSWORD_PLACEHOLDER");
                    wClient.DownloadStringAsync(new Uri(Form1.urlWhiteList));
                }
            } else {
                MessageBox.Show("Could Not Retrive Response From MC");
            }
        }

        public static void whitelistProgress(object sender, DownloadProgressChangedEventArgs e) {
            Form1.progressBar1.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Passes when the user name stored by validateUser appears anywhere in the whitelist text
        /// as a substring. Only then does afterVal start the install.
        /// </summary>
        public static void whitelistFinished(object sender, DownloadStringCompletedEventArgs e ) {
            Form1.label2.Text = "Status: Waiting";
            if (!e.Cancelled && e.Error == null) {
                if (!e.Result.Contains(Form1.user)) {
                    MessageBox.Show("You Are Not WhiteListed.");
                } else 
                    Tasks.afterVal();
            } else {
                MessageBox.Show("Could Not Grab WhiteList");
            }
        }

    }

    /// <summary>
    /// Both package downloads save to temp/package.zip, the path afterDL unzips. Form1.ftping,
    /// checked in afterVal, decides which one runs.
    /// </summary>
    class Network {
        
        public static void downloadPackage() {
            System.Net.WebClient wClient = new WebClient();
            wClient.DownloadProgressChanged += Methods.Threading.downloadProgress;
            wClient.DownloadFileCompleted += Methods.Threading.downloadFinished;
            wClient.DownloadFileAsync(new Uri(Form1.urlPackage), "temp/package.zip");
            wClient.Dispose();
        }
        public static void downloadFTP() {
            System.Net.WebClient wClient = new WebClient();
            wClient.DownloadProgressChanged += Methods.Threading.downloadProgress;
            wClient.DownloadFileCompleted += Methods.Threading.downloadFinished;
            wClient.Credentials = new NetworkCredential("FTP", "PASSWORD_PLACEHOLDER");
            wClient.DownloadFileAsync(new Uri(Form1.urlFTP), "temp/package.zip");
        }
        /// <summary>
        /// Independent of the install chain; through updateFinished it only sets the status marker
        /// and tooltip.
        /// </summary>
        public static void update() {
            Form1.label2.Text = "Status: Checking For Updates";
            System.Net.WebClient wClient = new WebClient();
            wClient.Credentials = new NetworkCredential("FTP", "PASSWORD_PLACEHOLDER");
            wClient.DownloadStringCompleted += Methods.Threading.updateFinished;
            wClient.DownloadProgressChanged += Methods.Threading.updateProgress;
            wClient.DownloadStringAsync(new Uri(Form1.urlVersion));
        }
    }

    class Tasks {
        /// <summary>
        /// The chosen folder must hold instance.cfg before anything is downloaded. It is saved in
        /// Form1.dMain, which afterDL uses as the install target.
        /// </summary>
        public static void afterVal() {
            Form1.dMain = Form1.textBox1.Text;
            if (Form1.dMain == "") {
                MessageBox.Show("Must Select 'MODPACK_NAME' MultiMC Instance.");
                return;
            }
            if (!File.Exists(Form1.dMain + "/instance.cfg")) {
                MessageBox.Show("Selected Folder Is Not A MultiMC Instance.");
                return;
            }
            // temp must exist before the download writes temp/package.zip into it.
            if (!Directory.Exists("temp")) Directory.CreateDirectory("temp");
            if (Form1.ftping) Methods.Network.downloadFTP();
            else Methods.Network.downloadPackage();
        }

        public static void afterDL() {
            Form1.label2.Text = "Status: Unzipping";
            Methods.Local.unzip("temp/package.zip", "temp/package");
            // Stops before deleting anything in the instance if extraction produced no package
            // folder.
            if (!Directory.Exists("temp/package")) return;
            Form1.label2.Text = "Status: Deleting Files";
            // Clears old mod archives and configs so files removed from the pack do not linger.
            // deleteFiles looks only at each folder's top level, so .cfg and .prop files are
            // removed from minecraft itself but not from its subfolders.
            Methods.Local.deleteFiles((Form1.dMain + "/minecraft/mods"), ".jar",".zip");
            Methods.Local.deleteFiles((Form1.dMain + "/minecraft/coremods"), ".jar",".zip");
            Methods.Local.deleteFiles((Form1.dMain + "/instMods"), ".jar",".zip");
            if (Directory.Exists(Form1.dMain + "/minecraft/config")) Directory.Delete(Form1.dMain + "/minecraft/config", true);
            Methods.Local.deleteFiles((Form1.dMain+"/minecraft"),".cfg",".prop");
            // Target paths are made by replacing this prefix with dMain, so
            // temp/package/minecraft/mods/x.jar lands at dMain/minecraft/mods/x.jar. Directories
            // are created first so File.Copy has a folder to write into.
            string tmpDir = Directory.GetCurrentDirectory() + "/temp/package";
            Form1.label2.Text = "Status: Adding Files";
            foreach (string dirPath in Directory.GetDirectories(tmpDir, "*", SearchOption.AllDirectories)) {
                if (!Directory.Exists(dirPath.Replace(tmpDir,Form1.dMain))) Directory.CreateDirectory(dirPath.Replace(tmpDir, Form1.dMain));
            }
            //Copy all the files & Replaces any files with the same name
            foreach (string newPath in Directory.GetFiles(tmpDir, "*.*", SearchOption.AllDirectories))
                File.Copy(newPath, newPath.Replace(tmpDir, Form1.dMain), true);
            Form1.label2.Text = "Status: Deleting Temp";
            // Removes the archive and the extracted files so the next run starts without a temp
            // folder.
            Directory.Delete("temp", true);
            Form1.label2.Text = "Status: Waiting";
            MessageBox.Show("Sucessfully Installed.");
        }


        /// <summary>
        /// Stores the entered name in Form1.user for the later whitelist check. Both fields are
        /// escaped before going into the query string, and a null field becomes an empty value.
        /// </summary>
        public static void validateUser() {
            Form1.label2.Text = "Status: Validating MC Account";
            string username = Form1.textBoxUsername.Text;
            Form1.user = Form1.textBoxUsername.Text;
            string password = Form1.textBoxPassword.Text;
            System.Net.WebClient wClient = new WebClient();
            wClient.Credentials = new NetworkCredential("FTP", "PASSWORD_PLACEHOLDER");
            wClient.DownloadProgressChanged += Methods.Threading.validateProgress;
            wClient.DownloadStringCompleted += Methods.Threading.validateFinished;
            wClient.DownloadStringAsync(new Uri(Form1.urlLogin + "?user=" + Uri.EscapeDataString(username ?? "") + "&password=" + Uri.EscapeDataString(password ?? "") + "&version=1337"));
        }
    }

    class Local {
        /// <summary>
        /// Extracts every entry under dest, overwriting existing files without prompting.
        /// </summary>
        public static void unzip(string src, string dest) {
            Ionic.Zip.ZipFile zipfile = Ionic.Zip.ZipFile.Read(src);
            foreach (ZipEntry e in zipfile) {
                e.Extract(dest, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
            }
            zipfile.Dispose();
        }

        /// <summary>
        /// Compares major, then minor, then patch; equal versions return false. A higher major wins
        /// regardless of the lower parts, so {1,0,5} against {0,9,0} is true by the first check.
        /// </summary>
        public static Boolean isNew(int[] nVer, int[] cVer) {
            if (nVer[0] > cVer[0]) return true;
            if (nVer[0] == cVer[0] && nVer[1] > cVer[1]) return true;
            if (nVer[0] == cVer[0] && nVer[1] == cVer[1] && nVer[2] > cVer[2]) return true;
            return false;
        }

        public static int[] getVersion(string sVer) {
            int[] iVer = new int[3];
            string[] tV = sVer.Split('.');
            for (int i = 0; i < 3; i++) {
                iVer[i] = Convert.ToInt32(tV[i]);
            }
            return iVer;
        }

        /// <summary>
        /// Checks each top-level file against every extension with a case-sensitive EndsWith. A
        /// missing folder is skipped.
        /// </summary>
        public static void deleteFiles(String src, params String[] extensions) {
            if (Directory.Exists(src)) {
                foreach (String filePath in Directory.GetFiles(src)) {
                    foreach (String extension in extensions) {
                        if (filePath.EndsWith(extension)) File.Delete(filePath);
                    }
                }
            }
        }
    }
}
