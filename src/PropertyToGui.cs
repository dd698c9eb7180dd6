/*
 * Turns each Property into a labelled WinForms control in a TableLayoutPanel and moves values
 * between that control and a WMIConfig keyed by RealName. MakePropertyControl runs first: it
 * builds the control, stores the Property in its Tag and hooks the caller's handler.
 * LoadControlValue and SaveControlValue later read that Tag and convert by VarType. In config-only
 * mode, combos start with a no-change item that shifts stored indexes by one, and choosing that
 * item removes the key. Password properties use a two-button panel whose dialogs change the
 * password and then reload the panel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SolraDor {
    /// <summary> Contains all of the functions to convert a Property into one or more controls </summary> 
    class PropertyToGui {
        /// <summary>
        /// Text of the leading config-only combo item. Load and Save detect the one-place offset by
        /// comparing Items[0] with this string, and a selection equal to it means no key is stored.
        /// </summary>
        private static String DEFAULT_VAL_NAME = Strings.NoChange;

        /// <summary>
        /// Refills the combo with the parent's boot devices and widens it to fit its longest item.
        /// The Clear also drops any no-change item MakePropertyControl added, so boot device combos
        /// never carry that offset.
        /// </summary>
        private static void CreateBootDeviceCombo(ComboBox box, Property prop) {
            box.Items.Clear();
            BootDevice[] bootDevices = prop.Parent.BootDevices;
            foreach (BootDevice bootDevice in bootDevices) {
                box.Items.Add(bootDevice);
            }
            Util.ComboResizeToFitText(box);
        }

        /// <summary>
        /// Shows the property's ShowWarningOnDisable text in a modal OK-only box owned by the main
        /// form. It only informs, so the disable is stored afterwards regardless.
        /// </summary>
        private static void DisplayWarning(Property prop) {
            MessageBox.Show(Program.AppForm, prop.ShowWarningOnDisable, 
                Strings.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);            
        }

        /// <summary>
        /// Expects the panel built for VarType.Password, where Controls[0] is the change button and
        /// Controls[1] is the clear button. A stored "1", which SavePasswordValue writes after
        /// setting a password, is handled like a disconnected config: the first button reads
        /// ButtonPwChange and the clear button is shown.
        /// </summary>
        private static void LoadPasswordValue(Property prop, Control ctrl, WMIConfig config) {
            bool connected = config.Connected;
            FlowLayoutPanel panel = (FlowLayoutPanel)ctrl;
            // check if we've just now cleared the password
            bool passwordIsClear = false;
            if (config.ContainsKey(prop.RealName) && config[prop.RealName] == "1") {
                passwordIsClear = true;
            }
            if (!connected || passwordIsClear) {
                // we aren't connected so we know there isn't a password
                panel.Controls[0].Text = Strings.ButtonPwChange;
                panel.Controls[1].Visible = true;
            } else {
                // we're connected, but we don't know if a password has been set or not
                panel.Controls[0].Text = Strings.ButtonPwSet;
                panel.Controls[1].Visible = false;
            }
        }

        /// <summary>
        /// Receives the clicked button, so the button's caption picks the action, and ctrl.Parent
        /// is the panel whose Tag holds the same Property. Each successful branch reloads that
        /// panel with LoadControlValue so the captions follow the new stored flag. Cancelled
        /// dialogs change nothing.
        /// </summary>
        private static void SavePasswordValue(Property prop, Control ctrl, WMIConfig config) {
            if (ctrl.Text == Strings.ButtonPwClear) {
                // Only SupervisorPassword is cleared after a plain Yes/No confirmation. Any other
                // password property opens ChangePasswordForm so the old password can be collected
                // first.
                if (prop.RealName == "SupervisorPassword") {
                    // if this is the supervisor password then we ask the user twice
                    DialogResult dialogResult = MessageBox.Show(String.Format(Strings.ClearPassword, prop.DisplayName), 
                        Strings.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    if (dialogResult == DialogResult.Yes) {
                        config.ClearPassword(prop.RealName);
                        // and set the value back to false
                        config[prop.RealName] = "0";
                        // reload the current panel
                        LoadControlValue(ctrl.Parent, config);
                    }
                } else {
                    // A connected config requires the old password; without a connection it may be
                    // left out.
                    ChangePasswordMode mode;
                    if (config.Connected) {
                        mode = ChangePasswordMode.OldPassword;
                    } else {
                        mode = ChangePasswordMode.OptionalOldPassword;
                    }
                    // change hard drive password, supervisor password
                    using ChangePasswordForm form = new ChangePasswordForm(mode);
                    
                    DialogResult dialogResult = form.ShowDialog(ctrl);
                    if (dialogResult == DialogResult.OK) {
                        // remove user password
                        config.ClearPassword("UserPassword");
                        // The entry cleared is always the fixed name UserPassword, whichever
                        // property was clicked. The old password that was typed is kept under the
                        // %OldUserPassword% key.
                        config.SetPassword("%OldUserPassword%", form.GetOldPassword());
                        // and set the value back to false
                        config[prop.RealName] = "0";
                        // reload the current panel
                        LoadControlValue(ctrl.Parent, config);
                    }
                }
            } else if (ctrl.Text == Strings.ButtonPwSet || ctrl.Text == Strings.ButtonPwChange) {
                // change the hard drive password and supervisor password
                ChangePasswordMode? mode;
                // SupervisorPassword always asks only for a new value. Other properties ask for a
                // new value only (connected, Set), for old and new (connected, Change), or for an
                // optional old and a new value (disconnected).
                if (prop.RealName == "SupervisorPassword") {
                    mode = ChangePasswordMode.NewPassword;
                } else {
                    if (config.Connected) {
                        if (ctrl.Text == Strings.ButtonPwSet) {
                            mode = ChangePasswordMode.NewPassword;
                        } else {
                            mode = ChangePasswordMode.OldAndNewPassword;
                        }
                    } else {
                        mode = ChangePasswordMode.OptionalOldAndNewPassword;
                    }
                }
                if (!mode.HasValue) {
                    throw new InvalidOperationException("Unexpected condition");
                }
                using ChangePasswordForm form = new ChangePasswordForm(mode.Value);
                DialogResult dialogResult = form.ShowDialog(ctrl);
                if (dialogResult == DialogResult.OK) {
                    // A null old password clears any earlier %OldUserPassword% entry, so a
                    // previous value does not remain next to the new password.
                    if (form.GetOldPassword() != null) {
                        config.SetPassword("%OldUserPassword%", form.GetOldPassword());
                    } else {
                        config.ClearPassword("%OldUserPassword%");
                    }
                    config.SetPassword(prop.RealName, form.GetPassword());
                    // Marks the property as just set; LoadPasswordValue reads this "1" to show the
                    // Change caption and the clear button.
                    config[prop.RealName] = "1";
                    LoadControlValue(ctrl.Parent, config);
                }
            }
        }        

        /// <summary>
        /// Writes one control's state into config as a string under prop.RealName, or removes the
        /// key when the control shows no choice. Properties that are disabled for this config, or
        /// read-only, are skipped entirely, and any existing entry stays untouched.
        /// </summary>
        public static void SaveControlValue(Control ctrl, WMIConfig config) {            
            Property prop = (Property)ctrl.Tag;
            if (!prop.IsEnabled(config) || prop.ReadOnly) {
                return;
            }
            switch (prop.DataType) {
                case VarType.BooleanCombo:
                    {
                        ComboBox box = (ComboBox)ctrl;
                        // With the no-change item, the items are [no change, Disable, Enable]:
                        // picking Enable at index 2 stores "1" and Disable at index 1 stores "0".
                        // Without that item, the index is stored unchanged.
                        bool hasDefaultVal = box.Items[0].Equals(DEFAULT_VAL_NAME);
                        string selectedItem = (String)box.SelectedItem;
                        if (selectedItem != DEFAULT_VAL_NAME) {
                            int selectedIndex = 
                                hasDefaultVal ? box.SelectedIndex - 1 : box.SelectedIndex;
                            // Index 0 after the shift is Disable, the only choice that shows the
                            // optional warning before the value is stored.
                            if (selectedIndex == 0) {
                                // if selected ==
                                // 0/"Disable"... handle ShowWarningOnDisable
                                if (prop.ShowWarningOnDisable != null) {
                                    DisplayWarning(prop);
                                }
                            }

                            config[prop.RealName] =
                                selectedIndex.ToString();
                        } else {
                            config.Remove(prop.RealName);
                        }
                        break;
                    }
                case VarType.BooleanCheck:
                    {
                        CheckBox box = (CheckBox)ctrl;
                        // The check box always writes "0" or "1", so unlike the combo types it
                        // never removes the key.
                        config[prop.RealName] = 
                            box.Checked ? "1" : "0";                        
                        break;
                    }
                case VarType.String:
                    {                        
                        TextBox textBox = (TextBox)ctrl;
                        config[prop.RealName] = textBox.Text;
                        break;
                    }
                case VarType.ByteWithNA:
                    {
                        TextBox textBox = (TextBox)ctrl;
                        // An empty or disabled box removes the key and resets the colour. Because
                        // LoadControlValue disables the box when it shows N/A, a property loaded
                        // as "255" is removed on save rather than written back.
                        if (textBox.Text.Length == 0 || !textBox.Enabled) {
                            config.Remove(prop.RealName);
                            textBox.BackColor = System.Drawing.Color.White;
                        } else {
                            try {
                                // byte.Parse rejects text that is not a whole number from 0 to
                                // 255, such as "300" or "abc", which lands in the catch. A valid
                                // entry like "07" is stored as "7".
                                config[prop.RealName] = byte.Parse(textBox.Text).ToString();
                                textBox.BackColor = System.Drawing.Color.White;
                            } catch (Exception exception) {
                                // The error box appears only while the box is still white. Once it
                                // is tinted red, further bad text stays silent until a valid or
                                // empty entry turns it white again.
                                if (textBox.BackColor == System.Drawing.Color.White) {
                                    Program.ShowError(String.Format(Strings.ByteParseFail, textBox.Text, exception.Message));
                                    textBox.BackColor = System.Drawing.Color.FromArgb(255, 100, 100);
                                }
                            }
                        }
                        break;
                    }
                case VarType.Enum:
                    {
                        ComboBox box = (ComboBox)ctrl;
                        bool hasDefaultVal = box.Items[0].Equals(DEFAULT_VAL_NAME);                        

                        EnumValue selectedItem;
                        // The no-change string is not an EnumValue, so selecting it, or selecting
                        // nothing, removes the key. Otherwise the value's own Index is stored, not
                        // its position in the combo.
                        if (box.SelectedItem is EnumValue) {
                            selectedItem = (EnumValue)box.SelectedItem;
                            config[prop.RealName] =
                                selectedItem.Index.ToString();
                        } else {
                            config.Remove(prop.RealName);
                        }                        
                        break;
                    }
                case VarType.Password:
                    SavePasswordValue(prop, ctrl, config);
                    break;
                case VarType.BootDevice:
                    {
                        ComboBox box = (ComboBox)ctrl;
                        BootDevice selectedItem;
                        if (box.SelectedItem is BootDevice) {
                            selectedItem = (BootDevice)box.SelectedItem;
                            // Stores the device's Type string, which LoadControlValue turns back
                            // into a device through GetBootDeviceForType.
                            config[prop.RealName] = selectedItem.Type;
                        } else {
                            config.Remove(prop.RealName);
                        }                        
                        break;
                    }
                default:
                    // Each VarType needs a case here, in LoadControlValue and in
                    // MakePropertyControl; a type missing from any of them throws.
                    throw new ArgumentException("Unexpected VarType: " + prop.DataType);
            }
        }        

        /// <summary>
        /// Pushes the config value into a control built by MakePropertyControl, setting Enabled
        /// from the property first. A missing key mostly leaves the control as it is. The
        /// exceptions: combos with a no-change item select it, ByteWithNA clears its text, and boot
        /// device combos select their last entry.
        /// </summary>
        public static void LoadControlValue(Control ctrl, WMIConfig config) {
            Property prop = (Property)ctrl.Tag;
            ctrl.Enabled = prop.IsEnabled(config);

            switch (prop.DataType) {
                case VarType.BooleanCombo:
                    {
                        ComboBox box = (ComboBox)ctrl;
                        bool hasDefaultVal = box.Items[0].Equals(DEFAULT_VAL_NAME);
                        if (!config.ContainsKey(prop.RealName)) {
                            if (hasDefaultVal) {
                                box.SelectedIndex = 0;
                            }
                        } else {
                            // ok, we should have a value now...
                            int selectedIndex = int.Parse(config[prop.RealName]);
                            // Reverses the save mapping: a stored "1" selects index 2 when the
                            // no-change item is present, and index 1 otherwise. int.Parse throws
                            // on a non-numeric stored value.
                            box.SelectedIndex = hasDefaultVal ? selectedIndex + 1 : selectedIndex;
                        }
                        break;
                    }
                case VarType.BooleanCheck:
                    {
                        CheckBox box = (CheckBox)ctrl;
                        if (config.ContainsKey(prop.RealName)) {
                            // Any stored value other than "0" counts as checked; a missing key
                            // leaves the current check state.
                            box.Checked = config[prop.RealName] != "0";
                        }
                        break;
                    }
                case VarType.String:
                    {
                        TextBox box = (TextBox)ctrl;            
                        if (config.ContainsKey(prop.RealName)) {
                            box.Text = config[prop.RealName];
                        }
                        break;
                    }
                case VarType.ByteWithNA:
                    {
                        TextBox box = (TextBox)ctrl;
                        if (config.ContainsKey(prop.RealName)) {
                            // A stored 255 is shown as N/A and disables the box whatever IsEnabled
                            // says, overriding the Enabled value set above.
                            if (config[prop.RealName] == "255") {
                                box.Text = "N/A";
                                box.Enabled = false;
                            } else {
                                box.Text = config[prop.RealName];
                                box.Enabled = prop.IsEnabled(config);
                            }
                        } else {
                            box.Text = "";
                            box.Enabled = prop.IsEnabled(config);
                        }
                        break;
                    }
                case VarType.Enum:
                    {
                        ComboBox box = (ComboBox)ctrl;
                        bool hasDefaultVal = box.Items[0].Equals(DEFAULT_VAL_NAME);
                        if (!config.ContainsKey(prop.RealName)) {
                            if (hasDefaultVal) {
                                box.SelectedIndex = 0;
                            }
                        } else {
                            // ok, we should have a value now...
                            int lookingFor = int.Parse(config[prop.RealName]);
                            // Searches by EnumValue.Index across the combo's own items, so values
                            // that a config-only combo leaves out shift nothing.
                            int selectedIndex = -1;
                            for (int i = 0; i < box.Items.Count; ++i) {
                                if (box.Items[i] is EnumValue && ((EnumValue)box.Items[i]).Index == lookingFor) {
                                    selectedIndex = i;
                                    break;
                                }
                            }
                            if (selectedIndex == -1) {
                                // something has gone terribly wrong...maybe this should throw an exception?  Throw the guy to the end of the list
                                selectedIndex = box.Items.Count - 1;
                            }
                            box.SelectedIndex = selectedIndex;
                        }
                        break;
                    }
                case VarType.Password:
                    // Receives the panel itself, whose Tag MakePropertyControl set to the
                    // Property.
                    LoadPasswordValue(prop, ctrl, config);
                    break;
                case VarType.BootDevice:
                    {
                        ComboBox box = (ComboBox)ctrl;
                        if (config.ContainsKey(prop.RealName)) {
                            // Looks up the device for the stored Type string through the
                            // property's parent and selects it as an object.
                            BootDevice device = prop.Parent.GetBootDeviceForType(config[prop.RealName]);
                            box.SelectedItem = device;
                        } else {
                            // With no stored value the last boot device is selected; these combos
                            // have no no-change item to fall back on.
                            box.SelectedIndex = box.Items.Count - 1;
                        }
                        break;
                    }
                default:
                    throw new ArgumentException("Unexpected Type: " + prop.DataType);
            }
        }

        /// <summary>
        /// Creates a separate ToolTip for each control that has tooltip text. It appears at once,
        /// stays up for 20 seconds (20000 ms), and shows even when the form is inactive.
        /// </summary>
        private static void SetTooltip(Control ctrl, Property prop) {
            if (prop.Tooltip != null) {
                ToolTip tip = new ToolTip();
                tip.AutoPopDelay = 20000;
                tip.InitialDelay = 0;
                tip.ReshowDelay = 0;
                tip.ShowAlways = true;
                tip.SetToolTip(ctrl, prop.Tooltip);
            }
        }

        /// <summary>
        /// Adds a label in column col and the editor in col + 1 of the given row, tags the editor
        /// with prop, hooks eventHandler to its change event and returns the editor. In configOnly
        /// mode, combos get the no-change item and enum values marked InvisibleIfConfigOnly are
        /// left out.
        /// </summary>
        public static Control MakePropertyControl(Property prop, TableLayoutPanel outPanel, int row, int col, EventHandler eventHandler, bool configOnly) {            
            Label label = new Label();
            label.AutoSize = true;
            label.Text = prop.DisplayName + ": ";
            label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            label.Dock = DockStyle.Fill;
            outPanel.Controls.Add(label, col, row);
            ComboBox box = new ComboBox();
            // DropDownList allows no free text, so SelectedItem is always one of the items added
            // here, or null.
            box.DropDownStyle = ComboBoxStyle.DropDownList;
            if (configOnly) {
                box.Items.Add(DEFAULT_VAL_NAME);
                box.SelectedIndex = 0;
            }
            box.Tag = prop;
            box.Dock = DockStyle.None;
            box.Anchor = AnchorStyles.Left;
            switch (prop.DataType) {
                case VarType.BooleanCombo:
                    box.Items.Add(Strings.ComboItemDisable);
                    box.Items.Add(Strings.ComboItemEnable);
                    outPanel.Controls.Add(box, col + 1, row);                    
                    SetTooltip(box, prop);
                    box.SelectedIndexChanged += eventHandler;
                    return box;
                case VarType.BooleanCheck:
                    CheckBox check = new CheckBox();
                    check.AutoSize = true;
                    check.Text = prop.DisplayName;
                    SetTooltip(check, prop);
                    // A check box carries its own caption, so the label is removed and the check
                    // box takes the label's column instead of col + 1.
                    outPanel.Controls.Remove(label);
                    outPanel.Controls.Add(check, col, row);
                    check.CheckedChanged += eventHandler;
                    check.Tag = prop;
                    return check;
                case VarType.Enum:
                    EnumType type = prop.EnumType;
                    // we already added a "no change" option to the list so there's no need to add it again
                    foreach (EnumValue value in type.Values) {
                        // Values marked InvisibleIfConfigOnly are left out only in config-only
                        // mode.
                        if (!value.InvisibleIfConfigOnly || !configOnly) {
                            box.Items.Add(value);
                        }
                    }
                    Util.ComboResizeToFitText(box);
                    SetTooltip(box, prop);
                    outPanel.Controls.Add(box, col + 1, row);
                    box.SelectedIndexChanged += eventHandler;
                    return box;
                case VarType.ByteWithNA:
                    TextBox textBox = new TextBox();
                    textBox.Anchor = AnchorStyles.Left;
                    // A read-only property gets a read-only box; SaveControlValue also skips such
                    // properties.
                    textBox.ReadOnly = prop.ReadOnly;
                    textBox.Text = "";
                    SetTooltip(textBox, prop);
                    outPanel.Controls.Add(textBox, col + 1, row);
                    textBox.TextChanged += eventHandler;
                    textBox.Tag = prop;
                    return textBox;
                case VarType.String:
                    TextBox stringBox = new TextBox();
                    // Free-text properties get a fixed 300-pixel box instead of the default width.
                    stringBox.Width = 300;
                    stringBox.Anchor = AnchorStyles.Left;
                    stringBox.ReadOnly = prop.ReadOnly;
                    stringBox.Text = "";
                    SetTooltip(stringBox, prop);
                    outPanel.Controls.Add(stringBox, col + 1, row);
                    stringBox.TextChanged += eventHandler;
                    stringBox.Tag = prop;
                    return stringBox;
                case VarType.BootDevice:                    
                    CreateBootDeviceCombo(box, prop);
                    SetTooltip(box, prop);
                    outPanel.Controls.Add(box, col + 1, row);
                    box.SelectedIndexChanged += eventHandler;
                    return box;
                case VarType.Password:
                    // Child order matters: LoadPasswordValue takes Controls[0] as the change
                    // button and Controls[1] as the clear button.
                    FlowLayoutPanel panel = new FlowLayoutPanel();
                    panel.Anchor = AnchorStyles.Left;                    
                    panel.Tag = prop;
                    panel.FlowDirection = FlowDirection.LeftToRight;
                    panel.WrapContents = false;

                    // Add the change button
                    Button changeButton = new Button();
                    changeButton.AutoSize = true;
                    changeButton.Text = Strings.ButtonPwChange;
                    SetTooltip(changeButton, prop);
                    panel.Controls.Add(changeButton);
                    // Both buttons share eventHandler and carry the Property in Tag.
                    // SavePasswordValue tells them apart by caption text, not by identity.
                    changeButton.Click += eventHandler;
                    changeButton.Tag = prop;

                    // Add the clear button
                    Button clearButton = new Button();
                    clearButton.AutoSize = true;
                    clearButton.Text = Strings.ButtonPwClear;
                    SetTooltip(clearButton, prop);
                    panel.Controls.Add(clearButton);
                    clearButton.Click += eventHandler;
                    clearButton.Tag = prop;

                    panel.AutoSize = true;
                    panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;

                    // Now add it to the outPanel
                    outPanel.Controls.Add(panel, col + 1, row);
                    // Returns the panel rather than a button, so LoadControlValue on the returned
                    // control goes through LoadPasswordValue.
                    return panel;
                default:
                    throw new ArgumentException("Unexpected Type: " + prop.DataType);
            }
        }
    }
}
