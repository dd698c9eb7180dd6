using System;
using System.Windows.Forms;
using BalloonCS;
using System.Drawing;
using System.Globalization;

namespace SolraDor
{
    /// <summary>
    /// Shared helpers for password text boxes, the model/mark setting and sizing combo boxes.
    /// </summary>
    class Util
    {
        /// <summary>
        /// Give the user a balloon notice telling them that they entered an illegal character
        /// </summary>
        /// <param name="ctrl"></param>
        static void ShowCharacterBalloon(Control ctrl)
        {
            // The balloon is anchored to the control that received the rejected character.
            EditBalloon balloon = new EditBalloon(ctrl);
            balloon.TitleIcon = TooltipIcon.Warning;
            balloon.Title = Strings.DialogTitleInvalidChar;
            balloon.Text = Strings.DialogMsgInvalidChar;
            balloon.Show();
        }
        
        /// <summary>
        /// Check if the character the user is trying to enter is valid
        /// </summary>
        /// <returns>true if the character is valid, false if it isn't</returns>
        static bool CheckBIOSCharacter(char keyCode)
        {
            //no unicode, 128 is the highest character we support
            return (keyCode <= 127);
        }

        /// <summary>
        /// All we need to do here is to filter the clipboard text... thank
        /// God that in .net everything is a string :)
        /// </summary>
        /// <param name="textBox"></param>
        static void HandleCopyAndPaste(TextBox textBox)
        {
            // Keeps only characters 0–127 and then cuts to 32. For example, 40 ASCII characters
            // plus one "é" leave the first 32 ASCII characters and show the balloon.
            String newText = "";
            bool badCharTyped = false;
            for (int i=0; i < textBox.Text.Length; i++)
            {
                char keyCode = textBox.Text[i];
                if (CheckBIOSCharacter(keyCode))
                {
                    newText += keyCode;
                }
                else 
                {
                    badCharTyped = true;
                }
            }

            // Clip the text if it's too long
            if (newText.Length > Program.PASSWORD_MAX_LENGTH)
                newText = newText.Substring(0, Program.PASSWORD_MAX_LENGTH);

            textBox.Text = newText;

            // We've got to display this last so that the user immediately
            // sees the change
            if (badCharTyped)
            {
                ShowCharacterBalloon(textBox);
            }
        }

        /// <summary>
        /// Here we check each character that's typed.  The text box will strip the character
        /// </summary>
        /// <param name="textBox"></param>
        /// <param name="keyChar"></param>
        /// <returns></returns>
        public static bool CheckPasswordBox(TextBox textBox, char keyChar)
        {
            // pasting from the clipboard
            if (keyChar == 22)
            {
                // 22 is the Ctrl+V character. It is reported as handled before the checks below,
                // so pasted text is never checked here.
                return true;
            }

            // A character above 127 is swallowed and the balloon explains why.
            if (!CheckBIOSCharacter(keyChar))
            {
                ShowCharacterBalloon(textBox);
                return true;
            }
            // A key is swallowed only when the box already holds 32 characters and the key is not
            // backspace. Backspace always passes so a full box can be shortened.
            return (keyChar != '\b' && textBox.Text.Length >= Program.PASSWORD_MAX_LENGTH);
        }

        /// <summary>
        /// Reads "%ModelMark%" as "Model.Mark": "Alpha.3" gives model "Alpha" and mark 3, and
        /// "Alpha" alone gives the model with a null mark. Returns null when the key is absent.
        /// Throws InvalidOperationException when the model or mark is not in properties.
        /// </summary>
        public static ModelMark ReadModelMarkConfig(WMIConfig config, PropertiesFile properties)
        {
            if (config.ContainsKey("%ModelMark%"))
            {
                String modelMarkName = config["%ModelMark%"];
                // Splits at the first dot. The rest goes to float.Parse, which throws
                // FormatException if it is not a number.
                int dotPos = modelMarkName.IndexOf('.');
                String modelName;
                float markNum;
                if (dotPos != -1)
                {
                    modelName = modelMarkName.Substring(0, dotPos);
                    markNum = float.Parse(modelMarkName.Substring(dotPos + 1), CultureInfo.InvariantCulture);
                }
                else
                {
                    modelName = modelMarkName;
                    markNum = -1;
                }
                foreach (Model model in properties.Models)
                {
                    // Exact, case-sensitive match on DisplayName; the first matching model wins.
                    if (model.DisplayName == modelName)
                    {
                        if (markNum == -1)
                        {
                            return new ModelMark(model, null);
                        }
                        
                        foreach (Mark mark in model.Marks)
                        {
                            if (mark.Num == markNum)
                            {
                                return new ModelMark(model, mark);
                            }
                        }
                        throw new InvalidOperationException(String.Format(Strings.CannotFindMark, markNum, modelName));
                    }
                }
                throw new InvalidOperationException(String.Format(Strings.CannotFindModel, modelName));
            }
            return null;
        }

        public static void ComboResizeToFitText(ComboBox comboBox)
        {
            // Starts from the current DropDownWidth, so the combo only ever widens.
            int width = comboBox.DropDownWidth;
            using (Graphics g = comboBox.CreateGraphics())
            {
                for (int i = 0; i < comboBox.Items.Count; ++i)
                {
                    string s = comboBox.Items[i].ToString();
                    // Each item gets 20 px on top of its text width: text measuring 130.6 gives
                    // 150.
                    int newWidth = (int)g.MeasureString(s, comboBox.Font).Width + 20;
                    if (newWidth > width)
                        width = newWidth;
                }
            }
            comboBox.Width = width;
            comboBox.DropDownWidth = width;
        }
    }
}
