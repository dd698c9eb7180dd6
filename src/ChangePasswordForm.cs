/*
 * Shows a modal dialog that asks for an old password, a new password with confirmation, or both,
 * depending on the ChangePasswordMode passed in. The constructor removes the unused text boxes and
 * closes the gap they leave. The Load handler focuses whichever first box remains. The OK handler
 * validates input before storing it in fields that callers read through GetOldPassword and
 * GetPassword after ShowDialog returns OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace SolraDor
{
	public class ChangePasswordForm : Form
	{
		private IContainer components;

		private Label lblPass;

		private TextBox txtPass;

		private Label lblConfirm;

		private TextBox txtConfirm;

		private Button btnOk;

		private Button btnCancel;

		private Label lblOldPass;

		private TextBox txtOldPass;

		/// <summary>
		/// Fixed at construction; it decides both which controls the constructor removes and which
		/// checks btnOk_Click runs.
		/// </summary>
		private ChangePasswordMode changePasswordMode;

		private string oldPassword;

		private string newPassword;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ChangePasswordForm));
			lblPass = new Label();
			txtPass = new TextBox();
			lblConfirm = new Label();
			txtConfirm = new TextBox();
			btnOk = new Button();
			btnCancel = new Button();
			lblOldPass = new Label();
			txtOldPass = new TextBox();
			SuspendLayout();
			resources.ApplyResources(lblPass, "lblPass");
			lblPass.Name = "lblPass";
			resources.ApplyResources(txtPass, "txtPass");
			txtPass.Name = "txtPass";
			txtPass.UseSystemPasswordChar = true;
			txtPass.KeyPress += new KeyPressEventHandler(txtPass_KeyPress);
			resources.ApplyResources(lblConfirm, "lblConfirm");
			lblConfirm.Name = "lblConfirm";
			resources.ApplyResources(txtConfirm, "txtConfirm");
			txtConfirm.Name = "txtConfirm";
			txtConfirm.UseSystemPasswordChar = true;
			txtConfirm.KeyPress += new KeyPressEventHandler(txtConfirm_KeyPress);
			resources.ApplyResources(btnOk, "btnOk");
			btnOk.Name = "btnOk";
			btnOk.UseVisualStyleBackColor = true;
			btnOk.Click += new EventHandler(btnOk_Click);
			btnCancel.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(btnCancel, "btnCancel");
			btnCancel.Name = "btnCancel";
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += new EventHandler(btnCancel_Click);
			resources.ApplyResources(lblOldPass, "lblOldPass");
			lblOldPass.Name = "lblOldPass";
			resources.ApplyResources(txtOldPass, "txtOldPass");
			txtOldPass.Name = "txtOldPass";
			txtOldPass.UseSystemPasswordChar = true;
			txtOldPass.KeyPress += new KeyPressEventHandler(txtOldPass_KeyPress);
			base.AcceptButton = btnOk;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			base.CancelButton = btnCancel;
			base.ControlBox = false;
			base.Controls.Add(txtOldPass);
			base.Controls.Add(lblOldPass);
			base.Controls.Add(btnCancel);
			base.Controls.Add(btnOk);
			base.Controls.Add(txtConfirm);
			base.Controls.Add(lblConfirm);
			base.Controls.Add(txtPass);
			base.Controls.Add(lblPass);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "ChangePasswordForm";
			base.ShowIcon = false;
			base.SizeGripStyle = SizeGripStyle.Hide;
			base.TopMost = true;
			base.Load += new EventHandler(ChangePasswordForm_Load);
			ResumeLayout(false);
			PerformLayout();
		}

		public ChangePasswordForm(ChangePasswordMode changePasswordMode)
		{
			InitializeComponent();
			this.changePasswordMode = changePasswordMode;
			SuspendLayout();
			int shrinkHeight = 0;
			// Both combined modes match no case, so every control is kept and shrinkHeight stays
			// 0.
			switch (changePasswordMode)
			{
			case ChangePasswordMode.OldPassword:
			case ChangePasswordMode.OptionalOldPassword:
				// The gap equals the summed heights of the four removed controls. With labels 13
				// high and boxes 20 high this gives 66, so both buttons move up 66 pixels and the
				// form loses 66 pixels of height.
				shrinkHeight = lblPass.Height + txtPass.Height + lblConfirm.Height + txtConfirm.Height;
				Controls.Remove(lblPass);
				Controls.Remove(txtPass);
				Controls.Remove(lblConfirm);
				Controls.Remove(txtConfirm);
				btnCancel.SetBounds(btnCancel.Location.X, btnCancel.Location.Y - shrinkHeight, btnCancel.Width, btnCancel.Height);
				btnOk.SetBounds(btnOk.Location.X, btnOk.Location.Y - shrinkHeight, btnOk.Width, btnOk.Height);
				break;
			case ChangePasswordMode.NewPassword:
				shrinkHeight = lblOldPass.Size.Height + txtOldPass.Size.Height;
				Controls.Remove(lblOldPass);
				Controls.Remove(txtOldPass);
				// Here the removed controls sit above everything else, so each remaining control,
				// buttons included, is moved up rather than only the buttons.
				foreach (Control control in Controls)
				{
					control.SetBounds(control.Location.X, control.Location.Y - shrinkHeight, control.Width, control.Height);
				}
				break;
			}
			Height -= shrinkHeight;
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Returns null until OK succeeds in a mode that reads the old-password box, and stays null
		/// in NewPassword mode.
		/// </summary>
		public string GetOldPassword()
		{
			return oldPassword;
		}

		public string GetPassword()
		{
			return newPassword;
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			if (changePasswordMode == ChangePasswordMode.OldAndNewPassword || changePasswordMode == ChangePasswordMode.OldPassword)
			{
				string enteredOldPassword = txtOldPass.Text;
				// Modes that require the old password enforce the minimum length; the optional
				// modes below accept any text, including empty.
				if (enteredOldPassword == null || enteredOldPassword.Length < Program.PASSWORD_MIN_LENGTH)
				{
					MessageBox.Show(this, string.Format(Strings.PasswordTooShort, Program.PASSWORD_MIN_LENGTH, Program.PASSWORD_MAX_LENGTH), Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				oldPassword = enteredOldPassword;
			}
			else if (changePasswordMode == ChangePasswordMode.OptionalOldPassword || changePasswordMode == ChangePasswordMode.OptionalOldAndNewPassword)
			{
				oldPassword = txtOldPass.Text;
			}
			// In OldPassword and OptionalOldPassword mode this branch is skipped, and the dialog
			// closes with OK once the old password is stored.
			if (changePasswordMode == ChangePasswordMode.OldAndNewPassword || changePasswordMode == ChangePasswordMode.NewPassword || changePasswordMode == ChangePasswordMode.OptionalOldAndNewPassword)
			{
				string enteredNewPasswd = txtPass.Text;
				// Equality is checked before length, so a mismatch reports only the mismatch. On
				// any failure the dialog stays open with DialogResult unset.
				if (enteredNewPasswd.Equals(txtConfirm.Text))
				{
					if (enteredNewPasswd.Length < Program.PASSWORD_MIN_LENGTH)
					{
						MessageBox.Show(this, string.Format(Strings.PasswordTooShort, Program.PASSWORD_MIN_LENGTH, Program.PASSWORD_MAX_LENGTH), Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
						return;
					}
					newPassword = enteredNewPasswd;
					base.DialogResult = DialogResult.OK;
					Close();
				}
				else
				{
					MessageBox.Show(this, Strings.NotMatchingPassword, Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
			else
			{
				base.DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Util.CheckPasswordBox decides for each typed character; returning true marks the key
		/// handled, so the character never reaches the box.
		/// </summary>
		private void txtPass_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled = Util.CheckPasswordBox(txtPass, e.KeyChar);
		}

		private void txtConfirm_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled = Util.CheckPasswordBox(txtConfirm, e.KeyChar);
		}

		private void txtOldPass_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled = Util.CheckPasswordBox(txtOldPass, e.KeyChar);
		}

		private void ChangePasswordForm_Load(object sender, EventArgs e)
		{
			TextBox textBox;
			// The constructor may have removed txtOldPass, so membership in Controls shows which
			// box is the first visible one.
			if (Controls.Contains(txtOldPass))
			{
				textBox = txtOldPass;
			}
			else
			{
				textBox = txtPass;
			}
			ActiveControl = textBox;
			textBox.ResetText();
			textBox.Focus();
		}
	}

	public enum ChangePasswordMode
	{
		OldPassword,
		OptionalOldPassword,
		NewPassword,
		OldAndNewPassword,
		OptionalOldAndNewPassword
	}
}
