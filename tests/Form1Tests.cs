/*
 * These xUnit tests drive Form1 and the Methods classes end to end against files under stubs/ and
 * temporary instance folders. They read results from the tooltip, the status label and the message
 * box each job ends in. Every test writes config.cfg in the working directory before creating a
 * Form1, because the constructor reads it. pump keeps the message loop running until a condition
 * holds. install fills the static text boxes, calls Tasks.validateUser and returns the text of the
 * message box that results.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZallaZo;
using ZallaZo.Methods;

// Form1 and its controls are static: one test at a time, on a thread whose WinForms context receives WebClient's events.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Form1Tests
{
    private string messageBox;
    private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

    public Form1Tests()
    {
        // xUnit makes a new instance for each test, so every test sets this context and deletes
        // any config.cfg left by an earlier test.
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        File.Delete("config.cfg");
    }

    // The message boxes that a job ends in are closed by this timer; pump the form's messages until done() or 20 s.
    private bool pump(Func<bool> done)
    {
        // A WinForms timer ticks on this same thread, so it only fires while the loop below calls
        // DoEvents.
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (s, e) => {
            // Any open form other than Form1 is treated as the message box: its private
            // msgbox_text field is read, and at most one form is closed per tick.
            foreach (Form form in Application.OpenForms) {
                if (form is Form1) continue;
                messageBox = (string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                form.Close();
                return;
            }
        };
        timer.Start();
        DateTime end = DateTime.Now.AddSeconds(20);
        // The loop stops when done() holds or after 20 s. The final done() call decides the
        // result, so a condition met right at the deadline still passes.
        while (!done() && DateTime.Now < end) {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        timer.Dispose();
        return done();
    }

    /// <summary>
    /// Builds the instance folder with an old mod jar and options.cfg, so tests can check whether
    /// an install removed them.
    /// </summary>
    private string instance(string version)
    {
        string inst = Directory.CreateDirectory(Path.Combine(dir, "instance")).FullName;
        File.WriteAllText(inst + "/instance.cfg", "");
        File.WriteAllText(inst + "/version.txt", version);
        Directory.CreateDirectory(inst + "/minecraft/mods");
        Directory.CreateDirectory(inst + "/minecraft/config");
        File.WriteAllText(inst + "/minecraft/mods/old.jar", "");
        File.WriteAllText(inst + "/minecraft/options.cfg", "");
        return inst;
    }

    // Form1 as Program creates it, on the stand-ins' config.cfg from stubs/; the download not chosen points at nothing.
    private Form1 start(string inst, bool ftp)
    {
        // other is the package URL for the transport not under test. Renaming it to missing makes
        // any use of it fail, so a passing install shows the chosen transport was used. For
        // example, with ftp true, 8765/package.zip becomes 8765/missing.zip and 2121/package.zip
        // stays.
        string other = ftp ? "8765/package.zip" : "2121/package.zip";
        string config = File.ReadAllText("../../../../stubs/config.cfg").Replace("ftp=false", ftp ? "ftp=true" : "ftp=false").Replace(other, other.Replace("package", "missing"));
        File.WriteAllText("config.cfg", config + "instance=" + inst + "\n");
        Form1 form = new Form1();
        form.Show();
        return form;
    }

    private string install(string user, string password)
    {
        // Cleared first so pump waits for the message box from this call, not an earlier one.
        messageBox = null;
        Form1.textBoxUsername.Text = user;
        Form1.textBoxPassword.Text = password;
        Tasks.validateUser();
        Assert.True(pump(() => messageBox != null), "no message box");
        return messageBox;
    }

    [Fact]
    public void UpdateCheckComparesTheInstanceVersionWithTheServers()
    {
        // The server has 1.2.0 and the instance has 1.1.9, so an update is expected. A trailing
        // newline is included on the server side.
        File.WriteAllText(dir + "/version.txt", "1.2.0\n");
        string inst = instance("1.1.9");
        // new Uri turns the local path into a file: URI, so the version check reads from disk; all
        // other settings fall back to their defaults.
        File.WriteAllText("config.cfg", "urlVersion=" + new Uri(dir + "/version.txt") + "\ninstance=" + inst + "\n");
        using (Form1 form = new Form1()) {
            form.Show();
            Assert.True(pump(() => Form1.toolTip1.GetToolTip(Form1.pictureBox1) == "Update Found!"));
            File.WriteAllText(inst + "/version.txt", "1.2.0");
            Network.update();
            Assert.True(pump(() => Form1.toolTip1.GetToolTip(Form1.pictureBox1) == "You Are Up To Date!"));
            Assert.Equal("Status: Waiting", Form1.label2.Text);
            // Appending .missing points at a file that does not exist, which drives the error
            // path.
            Form1.urlVersion += ".missing";
            Network.update();
            Assert.True(pump(() => messageBox == "Count Not Retrieve Package"));
        }
    }

    [Fact]
    public void VersionRules()
    {
        // getVersion is expected to split on dots and ignore the trailing newline.
        Assert.Equal(new[] { 1, 20, 3 }, Local.getVersion("1.20.3\n"));
        // Versions compare by major, then minor, then patch: 2.0.0 beats 1.9.9 on major, and equal
        // versions are not new.
        Assert.True(Local.isNew(new[] { 2, 0, 0 }, new[] { 1, 9, 9 }));
        Assert.True(Local.isNew(new[] { 1, 3, 0 }, new[] { 1, 2, 9 }));
        Assert.True(Local.isNew(new[] { 1, 2, 4 }, new[] { 1, 2, 3 }));
        Assert.False(Local.isNew(new[] { 1, 2, 3 }, new[] { 1, 2, 3 }));
        Assert.False(Local.isNew(new[] { 1, 2, 9 }, new[] { 1, 3, 0 }));
        Assert.False(Local.isNew(new[] { 0, 9, 9 }, new[] { 1, 0, 0 }));
    }

    [Fact]
    public void SettingsAreWrittenWithDefaultsAndTheInstanceIsKeptAcrossARestart()
    {
        // A first start with no config.cfg writes every default, including ftp=false.
        new Form1().Dispose();
        Assert.Contains("ftp=false", File.ReadAllLines("config.cfg"));
        // Two separate Config objects edit the file, and the next Form1 must see both values.
        new Config("config.cfg").setKey("instance", dir);
        new Config("config.cfg").setKey("urlPackage", "http://203.0.113.10/get.php?file=package.zip");
        using (new Form1()) {
            Assert.Equal(dir, Form1.textBox1.Text);
            Assert.Equal("http://203.0.113.10/get.php?file=package.zip", Form1.urlPackage);
            // urlVersion was never edited, so it still holds the default saved on the first start.
            Assert.Equal("http://203.0.113.10/version.txt", Form1.urlVersion);
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void InstallReplacesTheModsAndConfigWithThePack(bool ftp)
    {
        string inst = instance("1.0.0");
        using (start(inst, ftp)) {
            Assert.Equal(ftp, Form1.ftping);
            Assert.Equal("Sucessfully Installed.", install("Steve", "diamond"));
        }
        // After installing, version.txt must match the pack's, the old mods and options.cfg must
        // be gone, and no temp folder may remain in the working directory.
        Assert.Equal(File.ReadAllText("../../../../stubs/pack/version.txt"), File.ReadAllText(inst + "/version.txt"));
        Assert.True(File.Exists(inst + "/minecraft/mods/example.jar"));
        Assert.True(File.Exists(inst + "/minecraft/config/example.cfg"));
        Assert.False(File.Exists(inst + "/minecraft/mods/old.jar"));
        Assert.False(File.Exists(inst + "/minecraft/options.cfg"));
        Assert.False(Directory.Exists("temp"));
    }

    [Fact]
    public void InstallRefusesAndLeavesTheInstanceAsItWas()
    {
        string inst = instance("1.0.0");
        // Starting with no instance makes the first check fail. Later steps break the download,
        // then the whitelist, then the login URL, each one earlier in the chain than the last, so
        // only that break is reported.
        using (start("", false)) {
            Assert.Equal("Must Select 'MODPACK_NAME' MultiMC Instance.", install("Steve", "diamond"));
            Form1.textBox1.Text = dir;
            Assert.Equal("Selected Folder Is Not A MultiMC Instance.", install("Steve", "diamond"));
            Form1.textBox1.Text = inst;
            // Steve with this password fails the account check. Alex with the same password passes
            // it and fails the whitelist instead.
            Assert.Equal("Could Not Validate Your Account.", install("Steve", "emerald"));
            Assert.Equal("You Are Not WhiteListed.", install("Alex", "emerald"));
            Form1.urlPackage = Form1.urlPackage.Replace("package", "missing");
            Assert.Equal("Unable To Download ModPack.", install("Steve", "diamond"));
            Form1.urlWhiteList += ".missing";
            Assert.Equal("Could Not Grab WhiteList", install("Steve", "diamond"));
            Form1.urlLogin = Form1.urlLogin.Replace("login", "missing");
            Assert.Equal("Could Not Retrive Response From MC", install("Steve", "diamond"));
        }
        // None of the refused installs may change the instance's files.
        Assert.True(File.Exists(inst + "/minecraft/mods/old.jar"));
        Assert.True(File.Exists(inst + "/minecraft/options.cfg"));
        Assert.Equal("1.0.0", File.ReadAllText(inst + "/version.txt"));
    }
}
