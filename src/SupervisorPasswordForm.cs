/*
 * Modal password prompt. OK accepts only non-empty text, keeps it for GetPassword and closes with
 * DialogResult.OK; Cancel closes without keeping anything.
 */
using System;
using System.Resources;
using System.Windows.Forms;

namespace SolraDor
{
    public partial class SupervisorPasswordForm : Form
    {
        private string password;
        public SupervisorPasswordForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns null unless OK succeeded with non-empty text.
        /// </summary>
        public string GetPassword() {
            return password;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // make sure it's not empty
            if (txtPass.Text == "") {
                MessageBox.Show(this, Strings.BlankPassword, this.Text, 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            password = txtPass.Text;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void SupervisorPasswordForm_Load(object sender, EventArgs e)
        {
            this.ActiveControl = txtPass;
            // ResetText empties the box, so each showing starts with no text and the caret at
            // position 0.
            txtPass.ResetText();
            txtPass.Focus();
            txtPass.SelectionStart = txtPass.Text.Length;
        }

        private void txtPass_KeyPress(object sender, KeyPressEventArgs e)
        {
            //enter - accept
            if (e.KeyChar == '\n')
            {
                btnOK_Click(null, null);
                return;
            } 
            // CheckPasswordBox returns true to suppress the key in three cases: the paste
            // character, any code above 127 (with a warning balloon), and any key but backspace
            // once PASSWORD_MAX_LENGTH characters are typed.
            e.Handled = Util.CheckPasswordBox(txtPass, e.KeyChar);
        }
    }
}
