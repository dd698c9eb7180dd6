using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SolraDor;
using Xunit;

/// <summary>The rules that the jobs rest on: conditions, models and marks, files, the provider's calls, the script.</summary>
public class RuleTests
{
    /// <summary>
    /// Loaded once for the class; the tests index Models[0] as Slate10 and Models[1] as Slate12, so
    /// they depend on the order of models in the file.
    /// </summary>
    static readonly PropertiesFile properties = Program.LoadProperties();

    /// <summary>
    /// First throws if the first model has no mark with this Num; 1 and 2 are exact floats, so the
    /// == comparison holds.
    /// </summary>
    static ModelMark Slate10(float mark) =>
        new ModelMark(properties.Models[0], properties.Models[0].Marks.First(m => m.Num == mark));

    /// <summary>
    /// Each pair is split at its first '=' only, so "AssetTag=a=b" gives key AssetTag and value
    /// "a=b"; a pair with no '=' throws IndexOutOfRangeException.
    /// </summary>
    static WMIConfig Config(bool connected, params string[] pairs)
    {
        var config = new WMIConfig(connected);
        foreach (string pair in pairs)
            config[pair.Split(new[] { '=' }, 2)[0]] = pair.Split(new[] { '=' }, 2)[1];
        return config;
    }

    [Fact]
    public void Conditions_CompareValuesAndTreatUndefinedKeysByOperator()
    {
        WMIConfig config = Config(false, "A=1");
        Assert.True(Condition.Parse("A == 1").Evaluate(config));
        Assert.False(Condition.Parse("A!=1").Evaluate(config));
        // For an undefined key, both == and != are false, while !== is true; for A=1, !== is
        // false.
        Assert.False(Condition.Parse("B==1").Evaluate(config));
        Assert.False(Condition.Parse("B!=1").Evaluate(config));
        Assert.True(Condition.Parse("B!==1").Evaluate(config));
        Assert.False(Condition.Parse("A!==1").Evaluate(config));
        // An unsupported operator such as '<' is refused when parsing, not when evaluating.
        Assert.Throws<ArgumentException>(() => Condition.Parse("A<1"));
    }

    [Fact]
    public void ModelNumbers_MapToModelAndMarkByTheirPrefix()
    {
        // The letter after the model prefix picks the mark: C gives MK2 for Slate10, and D gives
        // MK2 for Slate12. A number with no mark letter, or with an unknown one such as Z, gives
        // null.
        Assert.Equal("Slate10MK2", properties.GetModelMarkForModel("SL10C-0042").ToString());
        Assert.Equal("Slate12MK2", properties.GetModelMarkForModel("SL12D").ToString());
        Assert.Null(properties.GetModelMarkForModel("SL10"));
        Assert.Null(properties.GetModelMarkForModel("SL10Z-1"));
    }

    [Fact]
    public void SupportedModels_ReadMarkRanges()
    {
        Property camera = properties.Properties["Camera"];
        Property fingerprint = properties.Properties["FingerprintReader"];
        var slate12 = new ModelMark(properties.Models[1], properties.Models[1].Marks[0]);
        // Camera starts at Slate10's mark 2, while FingerprintReader is not on Slate12. A
        // ModelMark with a null mark still counts as supported.
        Assert.False(camera.SupportsModel(Slate10(1)));
        Assert.True(camera.SupportsModel(Slate10(2)));
        Assert.True(camera.SupportsModel(slate12));
        Assert.True(fingerprint.SupportsModel(Slate10(2)));
        Assert.False(fingerprint.SupportsModel(slate12));
        Assert.True(fingerprint.SupportsModel(new ModelMark(properties.Models[0], null)));
        Assert.True(properties.Properties["Wireless"].SupportsModel(slate12));
    }

    [Fact]
    public void ModelMarkConfig_IsReadOrRefused()
    {
        // With no %ModelMark% the result is null; a bare model name gives a ModelMark whose Mark
        // is null. "Model.mark" picks the mark by number, and an unknown mark or model throws
        // InvalidOperationException.
        Assert.Null(Util.ReadModelMarkConfig(Config(false), properties));
        Assert.Null(Util.ReadModelMarkConfig(Config(false, "%ModelMark%=Slate12"), properties).Mark);
        Assert.Equal("Slate10MK2", Util.ReadModelMarkConfig(Config(false, "%ModelMark%=Slate10.2"), properties).ToString());
        Assert.Throws<InvalidOperationException>(() => Util.ReadModelMarkConfig(Config(false, "%ModelMark%=Slate10.7"), properties));
        Assert.Throws<InvalidOperationException>(() => Util.ReadModelMarkConfig(Config(false, "%ModelMark%=Tower"), properties));
    }

    [Fact]
    public void PropertiesFile_SkipsCommentsInEnumsAndReadsNumbersWhateverTheCulture()
    {
        var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        // de-DE uses a comma as its decimal separator, so "3.12" and "1.5" parse right here only
        // if they are read culture-invariantly. The `finally` block restores the thread's culture
        // for the other tests.
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            var file = new PropertiesFile();
            file.Load(new StringReader("<Properties appVersion='1.5.0.0' providerVersion='3.12'><Enums><Enum name='E'>"
                + "<Value index='0' name='Off' /><!-- note --><Value index='1' name='On' /></Enum></Enums><BootDevices />"
                + "<Models><Model displayName='Slate' prefix='SL'><Mark num='1.5' prefixes='A' /></Model></Models><Categories /></Properties>"));
            Assert.Equal(3.12f, file.ProviderVersion);
            // The XML comment between the two Value elements is skipped, leaving just Off and On.
            Assert.Equal(new[] { "Off", "On" }, file.Enums["E"].Values.Select(v => v?.DisplayName));
            // The mark keeps its own dot: "Slate.1.5" is model Slate with mark 1.5.
            Assert.Equal(1.5f, Util.ReadModelMarkConfig(Config(false, "%ModelMark%=Slate.1.5"), file).Mark.Num);
        }
        finally
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    [Fact]
    public void SettingsFiles_KeepSettingsAndPasswordsApartAndSkipComments()
    {
        WMIConfig config = Config(false, "Wireless=0", "AssetTag=a=b");
        config.SetPassword("UserPassword", "user");
        var stream = new MemoryStream();
        config.Save(stream);
        string text = Encoding.UTF8.GetString(stream.ToArray());
        // Settings are written in insertion order, then passwords with a "pass" prefix, one per
        // line.
        Assert.Equal(new[] { "Wireless=0", "AssetTag=a=b", "passUserPassword=user" }, text.Trim().Split('\n').Select(l => l.TrimEnd('\r')));

        var loaded = new WMIConfig(false);
        // The leading '#' line is ignored. Count is 2 because the password is held apart from the
        // settings.
        loaded.Load(new MemoryStream(Encoding.UTF8.GetBytes("# comment\n" + text)));
        Assert.Equal("a=b", loaded["AssetTag"]);
        Assert.Equal("user", loaded.GetPassword("UserPassword"));
        Assert.Equal(2, loaded.Count);
    }

    [Fact]
    public void ApplyToBios_SkipsReadOnlyHiddenDisabledAndUnsupportedProperties()
    {
        WMIConfig config = Config(true, "WakeOnLan=0");
        var hidden = new Dictionary<Property, bool> { [properties.Properties["PXERetries"]] = false };
        // PXERetries is in the map passed as the hidden set, BIOSVersion is read-only, and
        // BarcodeReader is unsupported, so all three are skipped.
        Func<string, bool> applies = name => properties.Properties[name].IsApplyToBIOS(Slate10(2), config, hidden, true);
        Assert.True(applies("Wireless"));
        Assert.False(applies("BIOSVersion"));
        Assert.False(applies("PXERetries"));
        Assert.False(applies("WakeOnLanOnBattery"));
        Assert.False(applies("BarcodeReader"));
        // WakeOnLanOnBattery applies only once WakeOnLan is "1".
        config["WakeOnLan"] = "1";
        Assert.True(applies("WakeOnLanOnBattery"));
    }

    static string Bios(Func<string, string> edit)
    {
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
        File.WriteAllText(file, edit(File.ReadAllText(Path.Combine(Session.Root, "stubs", "bios.ini"))));
        Environment.SetEnvironmentVariable("WMI_STANDIN_FILE", file);
        return file;
    }

    [Fact]
    public void Provider_ConnectsOnlyToAReadableProviderWithTheRightPassword()
    {
        string file = Bios(b => b.Replace("Version=3.12", "Version=three"));
        try
        {
            // An unreadable provider version gives UnknownError. The password is case-sensitive,
            // so "Admin" is refused and leaves the provider disconnected.
            Assert.Equal(WMIProvider.ConnectError.UnknownError, WMIProvider.ConnectToLocal("admin", Program.REQUIRED_PROVIDER_VERSION));
            File.WriteAllText(file, File.ReadAllText(file).Replace("Version=three", "Version=3.2"));
            Assert.Equal(WMIProvider.ConnectError.SupervisorPasswordNeeded, WMIProvider.ConnectToLocal("Admin", Program.REQUIRED_PROVIDER_VERSION));
            Assert.False(WMIProvider.IsConnected());
            Assert.Equal(WMIProvider.ConnectError.None, WMIProvider.ConnectToLocal("admin", Program.REQUIRED_PROVIDER_VERSION));
            Assert.True(WMIProvider.IsConnected());
            Assert.Equal("SL10C-0042", WMIProvider.GetModelNum());
        }
        finally
        {
            WMIProvider.Disconnect();
            File.Delete(file);
        }
    }

    [Fact]
    public void Provider_WritesWithTheLoginPasswordUntilTheSupervisorPasswordChanges()
    {
        string file = Bios(b => b.Replace("UserPassword=", "UserPassword=u1"));
        try
        {
            Assert.Equal(WMIProvider.ConnectError.None, WMIProvider.ConnectToLocal("admin", Program.REQUIRED_PROVIDER_VERSION));
            var config = new WMIConfig(true);
            WMIProvider.LoadConfig(config);
            // The user password is reported as "1" when one is set, not as its text.
            Assert.Equal("1", config["UserPassword"]);
            Assert.Equal("0", config["WakeOnLan"]);
            config["%ModelMark%"] = "Slate10.2";
            config["Wireless"] = "0";
            config["BIOSVersion"] = "9.99";
            config.SetPassword("SupervisorPassword", "root");
            Assert.True(WMIProvider.SaveConfig(config, properties, new Dictionary<Property, bool>(), true));
            // The new supervisor password and Wireless are written, while the read-only
            // BIOSVersion keeps its 1.07.
            Assert.Equal("root", Session.Value(file, "SupervisorPassword"));
            Assert.Equal("0", Session.Value(file, "Wireless"));
            Assert.Equal("1.07", Session.Value(file, "BIOSVersion"));

            config = new WMIConfig(true);
            WMIProvider.LoadConfig(config);
            config.SetPassword("UserPassword", "u2");
            // Changing the user password fails with %OldUserPassword% missing or wrong, and the
            // file keeps u1; it succeeds only with the right old password.
            Assert.False(WMIProvider.SaveConfig(config, properties, new Dictionary<Property, bool>(), true));
            config.SetPassword("%OldUserPassword%", "wrong");
            Assert.False(WMIProvider.SaveConfig(config, properties, new Dictionary<Property, bool>(), true));
            Assert.Equal("u1", Session.Value(file, "UserPassword"));
            config.SetPassword("%OldUserPassword%", "u1");
            Assert.True(WMIProvider.SaveConfig(config, properties, new Dictionary<Property, bool>(), true));
            Assert.Equal("u2", Session.Value(file, "UserPassword"));
        }
        finally
        {
            WMIProvider.Disconnect();
            File.Delete(file);
        }
    }

    [Fact]
    public void Script_ChecksTheModelOnlyWhenOneIsChosenAndCarriesTheNewSupervisorPassword()
    {
        WMIConfig config = Config(false, "Wireless=1", "SupervisorPassword=1");
        config.SetPassword("SupervisorPassword", "root");
        string vbs = ConfigToVbs.ConvertConfigToVBS(properties, config, new Dictionary<Property, bool>(), false).ToString();
        // With no %ModelMark% chosen, the script has no Win32_ComputerSystem model check.
        Assert.DoesNotContain("Win32_ComputerSystem", vbs);
        Assert.Contains("lngResult = objBIOS.SetPassword(\"SupervisorPassword\", \"root\", strPassword)", vbs);
        // After a successful change, strPassword holds the new password, so the later SetSetting
        // calls use it; the change must therefore come before the Wireless setting.
        Assert.Contains("If lngResult = 0 Then strPassword = \"root\"", vbs);
        Assert.True(vbs.IndexOf("SupervisorPassword\", \"root\"") < vbs.IndexOf("SetSetting(\"Wireless\""));

        config["%ModelMark%"] = "Slate10";
        vbs = ConfigToVbs.ConvertConfigToVBS(properties, config, new Dictionary<Property, bool>(), false).ToString();
        // The chosen model's prefixes set bSupported, and the other model's prefixes leave the
        // loop. CRLF is normalized so the match does not depend on line endings.
        Assert.Contains("        Case \"SL10A\", \"SL10B\", \"SL10C\"\n            bSupported = True", vbs.Replace("\r\n", "\n"));
        Assert.Contains("        Case \"SL12A\", \"SL12B\", \"SL12D\"\n            Exit For", vbs.Replace("\r\n", "\n"));
    }
}
