/*
 * Runs each job of the program end to end through its forms and checks the results. Each Fact
 * opens a Session, acts on controls found by name, and asserts on message texts, the config, the
 * title bar, the log and the BIOS values. The static helpers chain together: PasswordDialog opens
 * the change-password form, Fill types into it and presses OK, and SetPassword waits for it to
 * close. FileOk sets a file dialog's name and runs the form's handler directly. Actions that may
 * open a modal box or dialog go through s.Post, and other control changes go through s.Do.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SolraDor;
using Xunit;
using static Session;

/// <summary>One test a job of the program, each run from Program.Main as a user runs it.</summary>
public class JobTests
{
    /// <summary>
    /// FileShare.ReadWrite lets the test read the log while the program still has it open for
    /// writing.
    /// </summary>
    static string Log()
    {
        using (var reader = new StreamReader(new FileStream(LogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            return reader.ReadToEnd();
    }

    /// <summary>
    /// Offline start: no connection, the model filter shown, the Apply button hidden, an untitled
    /// window, and five categories under the tree's root node in this order.
    /// </summary>
    [Fact]
    public void Job01_Start_ConfigOnlyOpensTheMainWindowOffline()
    {
        using (var s = new Session())
        {
            SolraDorForm main = s.Open(local: false);
            Assert.False(s.Config.Connected);
            Assert.False(WMIProvider.IsConnected());
            Assert.True(Find<ComboBox>(main, "cmbFilterModel").Visible);
            Assert.False(Find<Button>(main, "btnApplyBios").Visible);
            Assert.Equal("SolraDor GUI - Untitled", main.Text);
            TreeView tree = Find<TreeView>(main, "treeCategories");
            Assert.Equal(new[] { "Security", "Devices", "Boot", "Power", "System" },
                tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
        }
    }

    /// <summary>
    /// Three sessions cover the connection checks: no provider, a provider older than required, and
    /// password retries.
    /// </summary>
    [Fact]
    public void Job02_LocalConnection_ChecksProviderVersionAndSupervisorPassword()
    {
        using (var s = new Session(noBios: true))
        {
            s.Connect(local: true);
            Assert.Equal(Strings.NoWMIProvider, s.Answered());
            // No main window is created when connecting fails.
            Assert.Null(s.Main);
        }
        // Lowering the BIOS version to 3.0 yields the old-version message, formatted with the
        // required 3.12 and the found "3.0".
        using (var s = new Session(bios => bios.Replace("Version=3.12", "Version=3.0")))
        {
            s.Connect(local: true);
            Assert.Equal(string.Format(Strings.WMIProviderOldVersion, 3.12f, "3.0"), s.Answered());
            Assert.Null(s.Main);
        }
        using (var s = new Session())
        {
            s.Connect(local: true);
            // A blank and then a wrong password each get their own message, and the prompt stays
            // until "admin" is accepted.
            s.EnterPassword("");
            Assert.Equal(Strings.BlankPassword, s.Answered());
            s.EnterPassword("wrong");
            Assert.Equal(Strings.IncorrectPass, s.Answered());
            s.EnterPassword("admin");
            s.WaitMain();
            Assert.True(s.Config.Connected);
            Assert.True(WMIProvider.IsConnected());
        }
    }

    [Fact]
    public void Job03_Connected_DetectsTheModelAndReadsTheKnownSettings()
    {
        // Adds a setting that the properties do not know; the assertion below expects it to stay
        // out of the config.
        using (var s = new Session(bios => bios.Replace("[Settings]", "[Settings]\nUnknownSetting=1")))
        {
            s.Open(local: true);
            // The model number maps to Slate10 mark 2. The config stores this as "Slate10.2",
            // while the log writes it as "Slate10MK2".
            Assert.Equal("Slate10.2", s.Config["%ModelMark%"]);
            Assert.Equal("1", s.Config["Wireless"]);
            Assert.Equal("admin", s.BiosValue("SupervisorPassword"));
            // The config holds "1" for a set password, while the BIOS holds the password itself.
            Assert.Equal("1", s.Config["SupervisorPassword"]);
            Assert.False(s.Config.ContainsKey("UnknownSetting"));
            Assert.Contains("Detected Model number and mark: Slate10MK2", Log());
            Assert.Equal(new[] { "Wireless", "Bluetooth", "Camera" }, s.Category("Devices").Keys);
        }
        // A model number no model prefix fits ends the program after its message.
        using (var s = new Session(bios => bios.Replace("Model=SL10C-0042", "Model=XX99")))
        {
            s.Connect(local: true);
            s.EnterPassword("admin");
            Assert.Equal(string.Format(Strings.CannotFindModel, "XX99"), s.Answered());
            Assert.True(s.Ended);
        }
    }

    /// <summary>
    /// Offline and connected sessions check which editor each property gets and which conditions
    /// hide or disable it.
    /// </summary>
    [Fact]
    public void Job04_Categories_ShowEachPropertyWithItsEditorAndConditions()
    {
        using (var s = new Session())
        {
            s.Open(local: false);
            var boot = s.Category("Boot");
            var bootMode = (ComboBox)boot["BootMode"];
            // Offline, choice lists start with the NoChange item, and index 0 leaves the property
            // without a value.
            Assert.Equal(new object[] { Strings.NoChange, "Legacy", "UEFI", "UEFI with Secure Boot" },
                bootMode.Items.Cast<object>().Select(i => i.ToString()));
            Assert.Equal(0, bootMode.SelectedIndex);
            Assert.All(((ComboBox)boot["FirstBootDevice"]).Items.Cast<object>(), i => Assert.IsType<BootDevice>(i));
            // PXERetries is absent until NetworkBoot meets its condition, which Job05 shows.
            Assert.False(boot.ContainsKey("PXERetries"));
            var devices = s.Category("Devices");
            Assert.IsType<CheckBox>(devices["Bluetooth"]);
            Assert.Contains("BarcodeReader", devices.Keys);
            // A value written straight into the config is kept, and its list shows 4 items.
            s.Do(() => s.Config["ChargeLimit"] = "3");
            var power = s.Category("Power");
            Assert.False(power["WakeOnLanOnBattery"].Enabled);
            Assert.Equal(4, ((ComboBox)power["ChargeLimit"]).Items.Count);
            Assert.Equal("3", s.Config["ChargeLimit"]);
            Assert.True(((TextBox)s.Category("System")["BIOSVersion"]).ReadOnly);
            Assert.IsType<FlowLayoutPanel>(s.Category("Security")["UserPassword"]);
        }
        using (var s = new Session())
        {
            s.Open(local: true);
            var charge = (ComboBox)s.Category("Power")["ChargeLimit"];
            // Connected, the editors show the values read from the BIOS, and Wireless offers only
            // "Disable" and "Enable" with no NoChange item.
            Assert.Equal("Adaptive (set by the BIOS)", charge.SelectedItem.ToString());
            Assert.Equal(new[] { "Disable", "Enable" }, ((ComboBox)s.Category("Devices")["Wireless"]).Items.Cast<string>());
            Assert.Equal("1.07", s.Category("System")["BIOSVersion"].Text);
        }
    }

    /// <summary>
    /// Edits write to the config, mark the title with '*', and re-evaluate which dependent
    /// properties appear or are enabled.
    /// </summary>
    [Fact]
    public void Job05_Editing_WritesTheConfigAndReevaluatesConditions()
    {
        using (var s = new Session())
        {
            SolraDorForm main = s.Open(local: false);
            var wireless = (ComboBox)s.Category("Devices")["Wireless"];
            // Index 1 is "Disable" after NoChange, so it writes "0"; index 0 removes the key
            // again.
            s.Do(() => wireless.SelectedIndex = 1);
            Assert.Equal("0", s.Config["Wireless"]);
            Assert.Equal("SolraDor GUI - Untitled*", main.Text);
            s.Do(() => wireless.SelectedIndex = 0);
            Assert.False(s.Config.ContainsKey("Wireless"));

            s.Do(() => ((ComboBox)s.Category("Boot")["NetworkBoot"]).SelectedIndex = 2);
            // PXERetries is looked up through s.Properties() because it appears only after
            // NetworkBoot changed.
            var retries = (TextBox)s.Properties()["PXERetries"];
            s.Do(() => retries.Text = "3");
            s.Do(() => retries.Text = "30");
            // 300 does not fit in a byte, so the message appears, the box turns red, and the
            // config keeps the last valid "30".
            s.Post(() => retries.Text = "300");
            Assert.Equal(string.Format(Strings.ByteParseFail, "300"), s.Answered());
            Assert.Equal(System.Drawing.Color.FromArgb(255, 100, 100), retries.BackColor);
            Assert.Equal("30", s.Config["PXERetries"]);
            s.Do(() => retries.Text = "7");
            Assert.Equal("7", s.Config["PXERetries"]);
            s.Do(() => ((ComboBox)s.Properties()["NetworkBoot"]).SelectedIndex = 1);
            // Setting NetworkBoot back to index 1 hides PXERetries again.
            Assert.False(s.Properties().ContainsKey("PXERetries"));

            s.Do(() => ((ComboBox)s.Category("Power")["WakeOnLan"]).SelectedIndex = 2);
            Assert.True(s.Properties()["WakeOnLanOnBattery"].Enabled);

            var tpm = (ComboBox)s.Category("Security")["TPM"];
            // Disabling TPM shows the property's warning, and "0" is still written once it is
            // answered.
            s.Post(() => tpm.SelectedIndex = 1);
            Assert.Equal(((Property)tpm.Tag).ShowWarningOnDisable, s.Answered());
            Assert.Equal("0", s.Config["TPM"]);
        }
    }

    /// <summary>Presses the password property's first button and fills the dialog that opens.</summary>
    static Form PasswordDialog(Session s, string property)
    {
        var panel = (FlowLayoutPanel)s.Category("Security")[property];
        s.Post(() => ((Button)panel.Controls[0]).PerformClick());
        return s.Dialog("ChangePasswordForm");
    }

    /// <summary>
    /// confirm defaults to password. old is typed only when given, because the old-password box
    /// exists only in some modes.
    /// </summary>
    static void Fill(Session s, Form dialog, string password, string confirm = null, string old = null)
    {
        s.Do(() =>
        {
            if (old != null)
                Find<TextBox>(dialog, "txtOldPass").Text = old;
            Find<TextBox>(dialog, "txtPass").Text = password;
            Find<TextBox>(dialog, "txtConfirm").Text = confirm ?? password;
        });
        s.Post(() => Find<Button>(dialog, "btnOk").PerformClick());
    }

    static void SetPassword(Session s, string property, string password, string old = null)
    {
        Form dialog = PasswordDialog(s, property);
        Fill(s, dialog, password, old: old);
        // Blocks until the password dialog is hidden.
        Wait(() => dialog.Visible ? null : dialog);
    }

    /// <summary>
    /// Calls the protected OnKeyPress through reflection so the box's KeyPress handlers run. It
    /// returns true when a handler marked the key handled, that is, refused it.
    /// </summary>
    static bool Refused(Session s, TextBox box, char key)
    {
        var e = new KeyPressEventArgs(key);
        s.Do(() => typeof(Control).GetMethod("OnKeyPress", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(box, new object[] { e }));
        return e.Handled;
    }

    /// <summary>
    /// Covers passwords offline (set, mismatch, clear, old user password) and connected (the Set
    /// button becoming Change).
    /// </summary>
    [Fact]
    public void Job06_Passwords_SetChangeAndClearInTheirModes()
    {
        using (var s = new Session())
        {
            s.Open(local: false);
            var panel = (FlowLayoutPanel)s.Category("Security")["SupervisorPassword"];
            Assert.Equal(Strings.ButtonPwChange, panel.Controls[0].Text);
            Form dialog = PasswordDialog(s, "SupervisorPassword");
            Assert.Empty(dialog.Controls.Find("txtOldPass", true));
            TextBox box = Find<TextBox>(dialog, "txtPass");
            // 'é' is refused. After 32 characters a further 'y' is refused, but backspace is still
            // let through.
            Assert.True(Refused(s, box, 'é'));
            s.Do(() => box.Text = new string('x', 32));
            Assert.True(Refused(s, box, 'y'));
            Assert.False(Refused(s, box, '\b'));
            Fill(s, dialog, "secret", "other");
            Assert.Equal(Strings.NotMatchingPassword, s.Answered());
            Fill(s, dialog, "secret");
            Wait(() => dialog.Visible ? null : dialog);
            Assert.Equal("secret", s.Config.GetPassword("SupervisorPassword"));
            Assert.Equal("1", s.Config["SupervisorPassword"]);

            panel = (FlowLayoutPanel)s.Properties()["SupervisorPassword"];
            s.Post(() => ((Button)panel.Controls[1]).PerformClick());
            // The second button clears the password after a Yes: the password becomes "" and the
            // config value "0".
            Assert.Equal(Strings.ClearPassword, s.Answered(DialogResult.Yes));
            Assert.Equal("", s.Config.GetPassword("SupervisorPassword"));
            Assert.Equal("0", s.Config["SupervisorPassword"]);

            dialog = PasswordDialog(s, "UserPassword");
            Assert.NotEmpty(dialog.Controls.Find("txtOldPass", true));
            Fill(s, dialog, "");
            // An empty user password is refused with the 1 to 32 length bounds.
            Assert.Equal(string.Format(Strings.PasswordTooShort, 1, 32), s.Answered());
            Fill(s, dialog, "user", old: "before");
            Wait(() => dialog.Visible ? null : dialog);
            Assert.Equal("user", s.Config.GetPassword("UserPassword"));
            // The old user password typed here is kept as %OldUserPassword%, which SaveConfig and
            // the exported script pass as the old value.
            Assert.Equal("before", s.Config.GetPassword("%OldUserPassword%"));
        }
        using (var s = new Session())
        {
            s.Open(local: true);
            var panel = (FlowLayoutPanel)s.Category("Security")["UserPassword"];
            Assert.Equal(Strings.ButtonPwSet, panel.Controls[0].Text);
            Assert.False(panel.Controls[1].Visible);
            Form dialog = PasswordDialog(s, "UserPassword");
            // Connected with no user password set, the dialog has no old-password box. After
            // setting one, the buttons switch to Change and clear.
            Assert.Empty(dialog.Controls.Find("txtOldPass", true));
            Fill(s, dialog, "user");
            Wait(() => dialog.Visible ? null : dialog);
            Assert.Equal(Strings.ButtonPwChange, panel.Controls[0].Text);
            Assert.True(panel.Controls[1].Visible);
        }
    }

    /// <summary>
    /// The filter writes %ModelMark% as "Model" or "Model.Mark" and hides properties that the
    /// chosen model or mark does not have.
    /// </summary>
    [Fact]
    public void Job07_ModelAndMarkFilter_FiltersPropertiesAndIsWrittenToTheConfig()
    {
        using (var s = new Session())
        {
            SolraDorForm main = s.Open(local: false);
            var model = Find<ComboBox>(main, "cmbFilterModel");
            var mark = Find<ComboBox>(main, "cmbFilterMark");
            Assert.Equal(new[] { "None", "Slate10", "Slate12" }, model.Items.Cast<object>().Select(i => i.ToString()));
            // Opens Devices first so the s.Properties() calls below list that category.
            s.Category("Devices");
            s.Do(() => model.SelectedIndex = 1);
            Assert.Equal("Slate10", s.Config["%ModelMark%"]);
            Assert.Equal(new[] { "None", "MK1", "MK2" }, mark.Items.Cast<object>().Select(i => i.ToString()));
            Assert.Equal(new[] { "Wireless", "Bluetooth", "Camera", "FingerprintReader" }, s.Properties().Keys);
            // With MK1 chosen, Camera disappears; choosing model None removes the key and shows
            // every property again, BarcodeReader included.
            s.Do(() => mark.SelectedIndex = 1);
            Assert.Equal("Slate10.1", s.Config["%ModelMark%"]);
            Assert.Equal(new[] { "Wireless", "Bluetooth", "FingerprintReader" }, s.Properties().Keys);
            s.Do(() => model.SelectedIndex = 0);
            Assert.False(s.Config.ContainsKey("%ModelMark%"));
            Assert.Contains("BarcodeReader", s.Properties().Keys);
        }
    }

    /// <summary>
    /// Sets the file dialog's FileName and invokes the form's dialog + "_FileOk" handler with fresh
    /// CancelEventArgs, so no file dialog is shown.
    /// </summary>
    static void FileOk(Session s, string dialog, string path)
    {
        s.Do(() =>
        {
            ((FileDialog)Field(s.Main, dialog)).FileName = path;
            Call(s.Main, dialog + "_FileOk", null, new System.ComponentModel.CancelEventArgs());
        });
    }

    /// <summary>Config only, Slate10 MK2 chosen, Wireless LAN set to Disable.</summary>
    static SolraDorForm OfflineSlate10Mk2WithWirelessOff(Session s)
    {
        // Model index 1 is Slate10 and mark index 2 is MK2, so the config gets "Slate10.2" and
        // Wireless "0".
        SolraDorForm main = s.Open(local: false);
        s.Do(() => Find<ComboBox>(main, "cmbFilterModel").SelectedIndex = 1);
        s.Do(() => Find<ComboBox>(main, "cmbFilterMark").SelectedIndex = 2);
        s.Do(() => ((ComboBox)s.Category("Devices")["Wireless"]).SelectedIndex = 1);
        return main;
    }

    /// <summary>
    /// Save As writes the file and titles the window with its name. Save rewrites the same file,
    /// New clears everything, and Open restores the values, the password and the filter.
    /// </summary>
    [Fact]
    public void Job08_Files_NewOpenSaveAndSaveAs()
    {
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
        using (var s = new Session())
        {
            SolraDorForm main = OfflineSlate10Mk2WithWirelessOff(s);
            SetPassword(s, "UserPassword", "user");
            FileOk(s, "dlgSaveFile", file);
            Assert.Equal("SolraDor GUI - " + Path.GetFileName(file), main.Text);
            string[] lines = File.ReadAllLines(file);
            Assert.Contains("%ModelMark%=Slate10.2", lines);
            Assert.Contains("Wireless=0", lines);
            // A password is saved under its name prefixed with "pass", in plain text.
            Assert.Contains("passUserPassword=user", lines);

            s.Do(() => ((ComboBox)s.Category("Devices")["Wireless"]).SelectedIndex = 2);
            s.Do(() => Find<MenuStrip>(main, "menu").Items.Cast<ToolStripMenuItem>().First().DropDownItems["menuFileSave"].PerformClick());
            Assert.Contains("Wireless=1", File.ReadAllLines(file));

            s.Do(() => Find<MenuStrip>(main, "menu").Items.Cast<ToolStripMenuItem>().First().DropDownItems["menuFileNew"].PerformClick());
            Assert.Equal("SolraDor GUI - Untitled", main.Text);
            Assert.False(s.Config.ContainsKey("Wireless"));
            // The filter is reset before opening, so the checks below show that the file's
            // %ModelMark% restores Slate10 and MK2.
            s.Do(() => Find<ComboBox>(main, "cmbFilterModel").SelectedIndex = 0);

            FileOk(s, "dlgOpenFile", file);
            Assert.Equal("1", s.Config["Wireless"]);
            Assert.Equal("user", s.Config.GetPassword("UserPassword"));
            Assert.Equal("Slate10", Find<ComboBox>(main, "cmbFilterModel").SelectedItem.ToString());
            Assert.Equal("MK2", Find<ComboBox>(main, "cmbFilterMark").SelectedItem.ToString());
        }
        // Connected to a Slate10 MK2, opening a Slate12 MK1 file asks first. No keeps the config.
        // Yes loads Wireless but keeps the machine's "Slate10.2".
        File.WriteAllText(file, "%ModelMark%=Slate12.1\n\nWireless=0\n");
        using (var s = new Session())
        {
            s.Open(local: true);
            s.Post(() => Call(s.Main, "OpenFile", file));
            Assert.Equal(string.Format(Strings.IncompatibleSettingsFile, "Slate10MK2", "Slate12MK1"), s.Answered(DialogResult.No));
            Assert.Equal("1", s.Config["Wireless"]);
            s.Post(() => Call(s.Main, "OpenFile", file));
            s.Answered(DialogResult.Yes);
            Assert.Equal("0", s.Config["Wireless"]);
            Assert.Equal("Slate10.2", s.Config["%ModelMark%"]);

            // A file without %ModelMark% opens without that question and leaves the machine's
            // model and mark in place.
            File.WriteAllText(file, "Bluetooth=0\n");
            FileOk(s, "dlgOpenFile", file);
            Assert.Equal("0", s.Config["Bluetooth"]);
            Assert.Equal("Slate10.2", s.Config["%ModelMark%"]);
        }
        File.Delete(file);
    }

    /// <summary>
    /// Apply asks for confirmation, writes to the BIOS and reads it back; afterwards the config
    /// shows "1" for the user password that was written.
    /// </summary>
    [Fact]
    public void Job09_ApplyToBios_WritesTheSettingsAndReadsThemAgain()
    {
        using (var s = new Session())
        {
            SolraDorForm main = s.Open(local: true);
            // Connected, index 0 is "Disable", since this list has no NoChange item.
            s.Do(() => ((ComboBox)s.Category("Devices")["Wireless"]).SelectedIndex = 0);
            SetPassword(s, "UserPassword", "user");
            s.Post(() => Find<Button>(main, "btnApplyBios").PerformClick());
            Assert.Equal(Strings.ApplyBiosConfig, s.Answered(DialogResult.Yes));
            Assert.Equal(string.Format(Strings.BiosConfigApplied, Environment.MachineName), s.Answered());
            Assert.Equal("0", s.BiosValue("Wireless"));
            Assert.Equal("user", s.BiosValue("UserPassword"));
            Assert.Equal("1", s.Config["UserPassword"]);

            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
            File.WriteAllText(file, "%ModelMark%=Slate10.2\nFingerprintReader=1\nCamera=0\n");
            FileOk(s, "dlgOpenFile", file);
            File.Delete(file);
            s.Post(() => Find<Button>(main, "btnApplyBios").PerformClick());
            s.Answered(DialogResult.Yes);
            // A write from this file fails, so the warning message is shown. Camera is still
            // written, because SaveConfig carries on after a failure.
            Assert.Equal(string.Format(Strings.BiosConfigAppliedWarning, Environment.MachineName), s.Answered());
            Assert.Equal("0", s.BiosValue("Camera"));
        }
    }

    /// <summary>
    /// The first session checks the exported script's calls, quoting, model check, version check
    /// and messages; the second checks a connected export with no edits.
    /// </summary>
    [Fact]
    public void Job10_ExportToVbs_WritesAScriptThatAppliesTheConfig()
    {
        string script = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".vbs");
        using (var s = new Session())
        {
            SolraDorForm main = OfflineSlate10Mk2WithWirelessOff(s);
            s.Do(() => s.Category("System")["AssetTag"].Text = "Say \"hi\"");
            SetPassword(s, "UserPassword", "user");
            FileOk(s, "dlgSaveScript", script);
            string vbs = File.ReadAllText(script);
            Assert.Contains("objBIOS.SetSetting(\"Wireless\", \"0\", strPassword)", vbs);
            Assert.Contains("objBIOS.SetSetting(\"AssetTag\", \"Say \"\"hi\"\"\", strPassword)", vbs);
            Assert.Contains("objBIOS.SetPassword(\"UserPassword\", \"user\", \"\")", vbs);
            // Splitting on "objBIOS.Set" gives one part more than the number of matches. Length -
            // 2 == 2 therefore means exactly three calls: Wireless, AssetTag and UserPassword.
            Assert.Equal(2, vbs.Split(new[] { "objBIOS.Set" }, StringSplitOptions.None).Length - 2);
            Assert.Contains("Case \"SL10C\"", vbs);
            Assert.Contains("If Val(objBIOS.Version) < 3.12", vbs);
            foreach (string message in new[] { Strings.VBSNoWMIProvider, Strings.VBSProviderOldVersion, Strings.VBSUnsupportedModel,
                Strings.VBSNeedPass, Strings.VBSIncorrectPass, Strings.VBSUserPassNotSpecified, Strings.VBSUnsupportedProperty,
                Strings.VBSCallError, Strings.VBSConfigApplied })
                Assert.Contains("\"" + message + "\"", vbs);
        }
        using (var s = new Session())
        {
            s.Open(local: true);
            FileOk(s, "dlgSaveScript", script);
            string vbs = File.ReadAllText(script);
            // Connected, values read from the BIOS such as TPM are exported. BIOSVersion is not,
            // and no SetPassword appears because no new password was chosen.
            Assert.Contains("objBIOS.SetSetting(\"TPM\", \"1\", strPassword)", vbs);
            Assert.DoesNotContain("BIOSVersion", vbs);
            Assert.DoesNotContain("SetPassword", vbs);
        }
        File.Delete(script);
    }

    [Fact]
    public void Job11_About_ShowsTheAssemblysAttributes()
    {
        using (var s = new Session())
        {
            SolraDorForm main = s.Open(local: false);
            s.Do(() => ((ToolStripMenuItem)Find<MenuStrip>(main, "menu").Items[1]).DropDownItems["menuHelpAbout"].PerformClick());
            Form about = s.Dialog("AboutDialog");
            Assert.Equal(Strings.About + " SolraDor GUI", about.Text);
            Assert.Equal("SolraDor GUI", Find<Label>(about, "labelProductName").Text);
            // The version label shows the AssemblyConfiguration text, not the AssemblyVersion.
            Assert.Equal(Strings.Version + " 1.5 (WMI provider 3.12 or later)", Find<Label>(about, "labelVersion").Text);
            Assert.Equal("Copyright © SolraDor 2026", Find<Label>(about, "labelCopyright").Text);
            Assert.Equal("SolraDor", Find<Label>(about, "labelCompanyName").Text);
            Assert.StartsWith("Reads and edits", Find<TextBox>(about, "textBoxDescription").Text);
        }
    }

    /// <summary>
    /// Closing with unsaved edits asks to save. Cancel keeps the window, Yes followed by a
    /// cancelled save dialog keeps it too, and No ends the program.
    /// </summary>
    [Fact]
    public void Job12_Close_AsksToSaveAndEndsTheProgram()
    {
        using (var s = new Session())
        {
            SolraDorForm main = s.Open(local: false);
            s.Do(() => ((ComboBox)s.Category("Devices")["Wireless"]).SelectedIndex = 1);
            s.Post(main.Close);
            Assert.Equal(string.Format(Strings.SaveChangesOnClose, Strings.Untitled), s.Answered(DialogResult.Cancel));
            Assert.True(main.Visible);
            s.Post(main.Close);
            s.Answered(DialogResult.Yes);
            Form saveAs = s.Dialog("DialogForm");
            s.Do(() => saveAs.DialogResult = DialogResult.Cancel);
            Wait(() => saveAs.Visible ? null : saveAs);
            s.Do(() => { });
            Assert.True(main.Visible);
            s.Post(main.Close);
            s.Answered(DialogResult.No);
            Assert.True(s.Ended);
            string log = Log();
            // The log must also contain the machine information lines: time, domain and model
            // number.
            Assert.Contains("Time: ", log);
            Assert.Contains("Domain: ", log);
            Assert.Contains("Model#: ", log);
        }
    }
}
