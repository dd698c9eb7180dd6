/*
 * Lets the user choose between connecting to the local machine's WMI provider and working on
 * configuration only, then opens the main SolraDorForm and closes itself. A local connection is
 * retried in a loop that asks for a supervisor password whenever the provider demands one. Closing
 * this form without having created Program.AppForm ends the application's message loop.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace SolraDor
{
    public class LoginForm : Form
    {
        /// <summary>
        /// Minimum provider version, passed to WMIProvider.ConnectToLocal and shown in the
        /// old-version error.
        /// </summary>
        private float requiredProviderVersion;

        private IContainer components;
        private RadioButton radLocal;
        private GroupBox grpLocal;
        private Button btnConnect;
        private RadioButton radConfigOnly;

        public LoginForm(float requiredProviderVersion)
        {
            this.InitializeComponent();
            this.requiredProviderVersion = requiredProviderVersion;
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            if (this.radLocal.Checked)
            {
                // The first attempt uses an empty password, so a non-empty pwd means a password
                // from an earlier prompt was rejected.
                string pwd = "";
                using SupervisorPasswordForm pwdForm = new SupervisorPasswordForm();
                bool connected = false;
                // Every listed error except SupervisorPasswordNeeded returns from the handler. Any
                // result not named in the switch ends the loop as connected.
                while (!connected)
                {
                    switch (WMIProvider.ConnectToLocal(pwd, this.requiredProviderVersion))
                    {
                        case WMIProvider.ConnectError.UnknownError:
                            Cursor.Current = Cursors.Default;
                            Program.ShowError(Strings.UnknownError);
                            return;

                        case WMIProvider.ConnectError.LorvolinWMIUnavailable:
                            Cursor.Current = Cursors.Default;
                            Program.ShowError(Strings.NoWMIProvider);
                            return;

                        case WMIProvider.ConnectError.LorvolinWMIOldVersion:
                            Cursor.Current = Cursors.Default;
                            Program.ShowError(string.Format(Strings.WMIProviderOldVersion, this.requiredProviderVersion, WMIProvider.ProviderVersion));
                            return;

                        case WMIProvider.ConnectError.ServerNotOperational:
                            Cursor.Current = Cursors.Default;
                            Program.ShowError(string.Format(Strings.UnreachablePC, Environment.MachineName));
                            return;

                        case WMIProvider.ConnectError.SupervisorPasswordNeeded:
                            if (pwd != "")
                            {
                                Program.ShowError(Strings.IncorrectPass);
                            }
                            Cursor.Current = Cursors.Default;
                            // Cancelling the prompt abandons the connection and leaves this form
                            // open.
                            if (pwdForm.ShowDialog(this) == DialogResult.Cancel)
                            {
                                return;
                            }
                            Cursor.Current = Cursors.WaitCursor;
                            pwd = pwdForm.GetPassword();
                            break;

                        default:
                            connected = true;
                            break;
                    }
                }
                // Program.AppForm must be set before Close, because LoginForm_FormClosed exits the
                // thread when it is still null.
                Program.AppForm = new SolraDorForm(true);
                Program.AppForm.Show();
                base.Close();
                Cursor.Current = Cursors.Default;
            }
            else if (this.radConfigOnly.Checked)
            {
                // Configuration-only mode skips every WMI connection attempt and passes false to
                // SolraDorForm.
                Program.AppForm = new SolraDorForm(false);
                Program.AppForm.Show();
                base.Close();
                Cursor.Current = Cursors.Default;
            }
        }

        private void LoginForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Null means no main form was opened, so the user closed the login window and nothing
            // else would keep the application running.
            if (Program.AppForm == null)
            {
                Application.ExitThread();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LoginForm));
            this.radLocal = new RadioButton();
            this.grpLocal = new GroupBox();
            this.radConfigOnly = new RadioButton();
            this.btnConnect = new Button();
            this.grpLocal.SuspendLayout();
            base.SuspendLayout();
            resources.ApplyResources(this.radLocal, "radLocal");
            this.radLocal.Checked = true;
            this.radLocal.Name = "radLocal";
            this.radLocal.TabStop = true;
            this.radLocal.UseVisualStyleBackColor = true;
            this.grpLocal.Controls.Add(this.radConfigOnly);
            this.grpLocal.Controls.Add(this.radLocal);
            resources.ApplyResources(this.grpLocal, "grpLocal");
            this.grpLocal.Name = "grpLocal";
            this.grpLocal.TabStop = false;
            resources.ApplyResources(this.radConfigOnly, "radConfigOnly");
            this.radConfigOnly.Name = "radConfigOnly";
            this.radConfigOnly.TabStop = true;
            this.radConfigOnly.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.btnConnect, "btnConnect");
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Click += new EventHandler(this.btnConnect_Click);
            base.AcceptButton = this.btnConnect;
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.btnConnect);
            base.Controls.Add(this.grpLocal);
            base.FormBorderStyle = FormBorderStyle.Fixed3D;
            base.MaximizeBox = false;
            base.Name = "LoginForm";
            base.SizeGripStyle = SizeGripStyle.Hide;
            base.FormClosed += new FormClosedEventHandler(this.LoginForm_FormClosed);
            this.grpLocal.ResumeLayout(false);
            this.grpLocal.PerformLayout();
            base.ResumeLayout(false);
        }
    }
}
