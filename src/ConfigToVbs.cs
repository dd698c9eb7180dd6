/*
 * Builds, as text, a VBScript that applies a config through the BIOS WMI provider on whichever
 * machine runs it. ConvertConfigToVBS emits a fixed prologue first: it finds the provider, checks
 * its version, optionally runs the model check that AppendModelCheck writes, and checks the
 * supervisor password. It then writes one SetSetting or SetPassword line per property that
 * applies, and ends with the Quit and Report subs those lines call. Config values and messages go
 * through Quote before they are embedded. Properties are chosen by the same test as in
 * WMIProvider.SaveConfig.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SolraDor
{
    /// <summary>
    /// Turns a config into a VBScript that applies it through the BIOS WMI provider. The script
    /// takes the supervisor password as its first argument: cscript config.vbs [password]
    /// </summary>
    class ConfigToVbs
    {
        public static StringBuilder ConvertConfigToVBS(PropertiesFile properties, WMIConfig config, Dictionary<Property, bool> invisibleProps, bool connected)
        {
            // Null when the config names no model or mark; then no model check is emitted, and the
            // null is passed on to IsApplyToBIOS.
            ModelMark modelMark = Util.ReadModelMarkConfig(config, properties);
            StringBuilder vbs = new StringBuilder();
            vbs.AppendLine("' " + Strings.AppTitle + ": applies a BIOS configuration through the BIOS WMI provider.");
            vbs.AppendLine("' Usage: cscript <script>.vbs [SupervisorPassword]");
            vbs.AppendLine("Option Explicit");
            vbs.AppendLine("Dim objBIOS, objItem, strModel, strPassword, lngResult, bSupported, bFailed, i");
            vbs.AppendLine();
            // Resume Next turns a missing WMI namespace or class into the readable Quit message
            // below instead of a script runtime error. It is switched off again right after that
            // check, so any later error stops the script.
            vbs.AppendLine("On Error Resume Next");
            vbs.AppendLine("For Each objItem In GetObject(\"winmgmts:{impersonationLevel=impersonate}!\\\\.\\root\\WMI\").InstancesOf(\"Lorvolin_BIOS\")");
            vbs.AppendLine("    Set objBIOS = objItem");
            vbs.AppendLine("Next");
            vbs.AppendLine("If Err.Number <> 0 Or IsEmpty(objBIOS) Then Quit " + Quote(Strings.VBSNoWMIProvider));
            vbs.AppendLine("On Error GoTo 0");
            // Val makes the comparison numeric. InvariantCulture keeps a decimal point in the
            // emitted number whatever the current culture is, which yields "< 3.12" as the export
            // test expects.
            vbs.AppendLine("If Val(objBIOS.Version) < " + Program.REQUIRED_PROVIDER_VERSION.ToString(CultureInfo.InvariantCulture)
                + " Then Quit " + Quote(Strings.VBSProviderOldVersion));

            if (modelMark != null)
                AppendModelCheck(vbs, properties, modelMark);

            vbs.AppendLine();
            vbs.AppendLine("strPassword = \"\"");
            vbs.AppendLine("If WScript.Arguments.Count > 0 Then strPassword = WScript.Arguments(0)");
            // CheckPassword returns 0 when the password is accepted. A result of 2 gets one
            // message for a blank argument and another for a wrong one. Any other non-zero code is
            // shown through VBSCallError, with its "{0}" replaced by the code at run time.
            vbs.AppendLine("lngResult = objBIOS.CheckPassword(strPassword)");
            vbs.AppendLine("If lngResult = 2 And strPassword = \"\" Then Quit " + Quote(Strings.VBSNeedPass));
            vbs.AppendLine("If lngResult = 2 Then Quit " + Quote(Strings.VBSIncorrectPass));
            vbs.AppendLine("If lngResult <> 0 Then Quit Replace(" + Quote(Strings.VBSCallError) + ", \"{0}\", lngResult)");
            vbs.AppendLine();
            // Report sets bFailed on any non-zero result, so the script tries every write and only
            // exits with code 1 after the last one.
            vbs.AppendLine("bFailed = False");
            foreach (Property prop in properties.Properties.Values)
            {
                // This is the same filter SaveConfig uses: the property must apply to the BIOS for
                // this model and mark and must have a value in the config. A property left at "no
                // change" has no key, so it emits nothing.
                if (!prop.IsApplyToBIOS(modelMark, config, invisibleProps, connected) || !config.ContainsKey(prop.RealName))
                    continue;
                string name = Quote(prop.RealName);
                if (prop.DataType != VarType.Password)
                {
                    // Report gets empty old-password messages here; its codes 3 and 4 would then
                    // print only the property name.
                    vbs.AppendLine("Report " + name + ", objBIOS.SetSetting(" + name + ", " + Quote(config[prop.RealName]) + ", strPassword), \"\", \"\"");
                    continue;
                }
                string newPassword = config.GetPassword(prop.RealName);
                // Null means no new password was chosen for this property, so no call is emitted.
                if (newPassword == null)
                    continue;
                // The supervisor password's old value is the script's argument; the others' is
                // the config's %OldUserPassword%.
                if (prop.RealName == "SupervisorPassword")
                {
                    // On success strPassword takes the new value, so SetSetting lines emitted
                    // after this one authorise with it. Lines emitted earlier in Properties.Values
                    // order still use the old one.
                    vbs.AppendLine("lngResult = objBIOS.SetPassword(" + name + ", " + Quote(newPassword) + ", strPassword)");
                    vbs.AppendLine("Report " + name + ", lngResult, " + Quote(Strings.VBSMissingOldPass) + ", " + Quote(Strings.VBSIncorrectOldPass));
                    vbs.AppendLine("If lngResult = 0 Then strPassword = " + Quote(newPassword));
                }
                else
                {
                    // With no %OldUserPassword% in the config, the old password passed is "". For
                    // example, a user password "user" set offline emits
                    // SetPassword("UserPassword", "user", "").
                    string oldPassword = config.GetPassword("%OldUserPassword%") ?? "";
                    vbs.AppendLine("Report " + name + ", objBIOS.SetPassword(" + name + ", " + Quote(newPassword) + ", " + Quote(oldPassword) + "), "
                        + Quote(Strings.VBSUserPassNotSpecified) + ", " + Quote(Strings.VBSUserPassNotSpecified));
                }
            }
            vbs.AppendLine("If bFailed Then WScript.Quit 1");
            vbs.AppendLine("WScript.Echo " + Quote(Strings.VBSConfigApplied));
            vbs.AppendLine();

            vbs.AppendLine("Sub Quit(strMessage)");
            vbs.AppendLine("    WScript.Echo strMessage");
            vbs.AppendLine("    WScript.Quit 1");
            vbs.AppendLine("End Sub");
            vbs.AppendLine();
            // Report handles the result codes. Code 0 returns silently. Code 1 prints the
            // unsupported-property message and code 2 the incorrect-password message. Codes 3 and
            // 4 print the caller's old-password messages. Any other code prints the generic error
            // with its number. Every non-zero code sets the global bFailed.
            vbs.AppendLine("Sub Report(strName, lngResult, strOldPassMissing, strOldPassIncorrect)");
            vbs.AppendLine("    Select Case lngResult");
            vbs.AppendLine("        Case 0: Exit Sub");
            vbs.AppendLine("        Case 1: WScript.Echo strName & \": \" & " + Quote(Strings.VBSUnsupportedProperty));
            vbs.AppendLine("        Case 2: WScript.Echo strName & \": \" & " + Quote(Strings.VBSIncorrectPass));
            vbs.AppendLine("        Case 3: WScript.Echo strName & \": \" & strOldPassIncorrect");
            vbs.AppendLine("        Case 4: WScript.Echo strName & \": \" & strOldPassMissing");
            vbs.AppendLine("        Case Else: WScript.Echo strName & \": \" & Replace(" + Quote(Strings.VBSCallError) + ", \"{0}\", lngResult)");
            vbs.AppendLine("    End Select");
            vbs.AppendLine("    bFailed = True");
            vbs.AppendLine("End Sub");
            return vbs;
        }

        /// <summary>
        /// The machine's model number must start with a model and mark prefix of the config's
        /// model (and mark, when one is chosen); as in GetModelMarkForModel, the shortest known
        /// prefix decides.
        /// </summary>
        private static void AppendModelCheck(StringBuilder vbs, PropertiesFile properties, ModelMark modelMark)
        {
            // accepted gets the quoted prefixes that resolve to the config's model and mark, and
            // others gets the rest. Duplicates are dropped by comparing the quoted form.
            List<string> accepted = new List<string>();
            List<string> others = new List<string>();
            foreach (Model model in properties.Models)
                foreach (Mark mark in model.Marks)
                    foreach (string prefix in mark.Prefixes)
                    {
                        string key = model.Prefix + prefix;
                        // The joined key is resolved again rather than taken from the loop's model
                        // and mark. This way the list a key lands in matches how the program
                        // itself classifies that model number.
                        ModelMark found = properties.GetModelMarkForModel(key);
                        // A null Mark in the config lets every mark of the model fit.
                        bool fits = found.Model.Equals(modelMark.Model) && (modelMark.Mark == null || modelMark.Mark.Equals(found.Mark));
                        List<string> list = fits ? accepted : others;
                        if (!list.Contains(Quote(key)))
                            list.Add(Quote(key));
                    }

            vbs.AppendLine("For Each objItem In GetObject(\"winmgmts:\\\\.\\root\\cimv2\").InstancesOf(\"Win32_ComputerSystem\")");
            vbs.AppendLine("    strModel = objItem.Model");
            vbs.AppendLine("Next");
            vbs.AppendLine("bSupported = False");
            // Prefixes of the machine's model number are tried from one character upward, and the
            // first Case that matches ends the loop. For example, if "SL10C" is accepted,
            // "SL10C-0042" matches at i = 5 and sets bSupported.
            vbs.AppendLine("For i = 1 To Len(strModel)");
            vbs.AppendLine("    Select Case Left(strModel, i)");
            // An empty list is skipped so that no Case without values is written. When no prefix
            // is accepted at all, every machine fails the check.
            if (accepted.Count > 0)
            {
                vbs.AppendLine("        Case " + String.Join(", ", accepted.ToArray()));
                vbs.AppendLine("            bSupported = True");
                vbs.AppendLine("            Exit For");
            }
            if (others.Count > 0)
            {
                // Listing the other models' prefixes stops the loop at a shorter prefix of another
                // model, so a longer accepted prefix cannot match afterwards.
                vbs.AppendLine("        Case " + String.Join(", ", others.ToArray()));
                vbs.AppendLine("            Exit For");
            }
            vbs.AppendLine("    End Select");
            vbs.AppendLine("Next");
            vbs.AppendLine("If Not bSupported Then Quit " + Quote(Strings.VBSUnsupportedModel));
        }

        /// <summary>
        /// A VBScript string literal: quotes inside are doubled.
        /// </summary>
        private static string Quote(string value)
        {
            // For example, Say "hi" becomes "Say ""hi""", as the export test asserts. value must
            // not be null, since Replace is called on it.
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }
}
