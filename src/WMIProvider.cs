// AD.cs names the same enum without its class.
global using ConnectError = SolraDor.WMIProvider.ConnectError;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management;
using System.Runtime.InteropServices;

namespace SolraDor
{
    /// <summary>
    /// The BIOS vendor's WMI provider on this machine: root\WMI:Lorvolin_BIOS for the version and
    /// the methods, root\WMI:Lorvolin_BIOSSetting for the settings.
    /// </summary>
    static class WMIProvider
    {
        /// <summary>
        /// Outcome of ConnectToLocal; None means the connection succeeded and the password was
        /// stored.
        /// </summary>
        public enum ConnectError
        {
            None,
            UnknownError,
            InvalidLogin,
            ServerNotOperational,
            LorvolinWMIUnavailable,
            LorvolinWMIOldVersion,
            SupervisorPasswordNeeded
        }

        private const string BIOS_CLASS = @"root\WMI:Lorvolin_BIOS";
        private const string SETTING_CLASS = @"root\WMI:Lorvolin_BIOSSetting";
        private const string SUPERVISOR_PASSWORD = "SupervisorPassword";
        // HRESULT_FROM_WIN32(RPC_S_SERVER_UNAVAILABLE)
        private const uint RPC_SERVER_UNAVAILABLE = 0x800706BA;

        /// <summary>
        /// The provider version that the last connection found.
        /// </summary>
        public static string ProviderVersion { get; private set; }

        /// <summary>
        /// Process-wide state: set only by a successful ConnectToLocal and cleared by Disconnect.
        /// Inside SaveConfig a parameter with the same name hides this field.
        /// </summary>
        private static bool connected = false;
        // The accepted supervisor password, used for every later write.
        private static string password;

        /// <summary>
        /// The steps run in order: read the version, compare it, then check the password. The
        /// password and the connected flag are stored only after CheckPassword returns 0, so a
        /// failed attempt leaves both as they were.
        /// </summary>
        public static ConnectError ConnectToLocal(string password, float requiredProviderVersion)
        {
            try
            {
                ManagementObject bios = GetBios();
                ProviderVersion = bios["Version"].ToString();
                LogFile.WriteLine("WMI provider version: " + ProviderVersion);
                // Parsed with the invariant culture so that "3.12" reads the same in every locale.
                // For example, "3.0" below 3.12 yields LorvolinWMIOldVersion. Text that does not
                // parse falls to the last catch and yields UnknownError.
                if (float.Parse(ProviderVersion, CultureInfo.InvariantCulture) < requiredProviderVersion)
                    return ConnectError.LorvolinWMIOldVersion;
                // Any non-zero code, not only 2, is reported as SupervisorPasswordNeeded.
                if (Invoke(bios, "CheckPassword", password) != 0)
                    return ConnectError.SupervisorPasswordNeeded;
                WMIProvider.password = password;
                connected = true;
                return ConnectError.None;
            }
            catch (ManagementException e)
            {
                // This also catches GetBios finding no instance, so an installed provider class
                // with no instance counts as unavailable.
                LogFile.WriteLine(e.ToString());
                return ConnectError.LorvolinWMIUnavailable;
            }
            catch (COMException e)
            {
                LogFile.WriteLine(e.ToString());
                // ErrorCode is an int; the cast lets it be compared with the HRESULT constant,
                // whose high bit is set.
                if ((uint)e.ErrorCode == RPC_SERVER_UNAVAILABLE)
                    return ConnectError.ServerNotOperational;
                return ConnectError.UnknownError;
            }
            catch (Exception e)
            {
                LogFile.WriteLine(e.ToString());
                return ConnectError.UnknownError;
            }
        }

        /// <summary>
        /// Win32_ComputerSystem's Model, read as PCInfo reads it but afresh on every call.
        /// </summary>
        public static string GetModelNum()
        {
            // The last instance with a non-null Model wins; the result is null when there is none.
            string model = null;
            foreach (ManagementObject o in new ManagementClass("Win32_ComputerSystem").GetInstances())
                if (o["Model"] != null)
                    model = o["Model"].ToString();
            return model;
        }

        public static void LoadConfig(WMIConfig config)
        {
            // Overwrites or adds an entry for every setting the provider lists, but never removes
            // entries already in the config.
            foreach (ManagementObject setting in new ManagementClass(SETTING_CLASS).GetInstances())
                config[setting["Name"].ToString()] = setting["Value"].ToString();
        }

        /// <summary>
        /// Writes every property of the config that applies to its model and mark; true when every
        /// write succeeded.
        /// </summary>
        public static bool SaveConfig(WMIConfig config, PropertiesFile properties, Dictionary<Property, bool> invisibleProps, bool connected)
        {
            // Uses the same filter as ConvertConfigToVBS, so a direct apply and an exported script
            // write the same set of properties.
            ModelMark modelMark = Util.ReadModelMarkConfig(config, properties);
            ManagementObject bios = GetBios();
            bool fullSuccess = true;
            foreach (Property prop in properties.Properties.Values)
            {
                if (!prop.IsApplyToBIOS(modelMark, config, invisibleProps, connected) || !config.ContainsKey(prop.RealName))
                    continue;
                uint result;
                if (prop.DataType == VarType.Password)
                {
                    string newPassword = config.GetPassword(prop.RealName);
                    if (newPassword == null)
                        continue;
                    // The supervisor password's old value is the one accepted at connection. Other
                    // passwords use the config's %OldUserPassword%, or "" when that is absent.
                    string oldPassword = prop.RealName == SUPERVISOR_PASSWORD ? password : config.GetPassword("%OldUserPassword%");
                    result = Invoke(bios, "SetPassword", prop.RealName, newPassword, oldPassword ?? "");
                    // Keeping the stored password current lets later writes in this loop, and
                    // later saves, authorise with the new value.
                    if (result == 0 && prop.RealName == SUPERVISOR_PASSWORD)
                        password = newPassword;
                }
                else
                    result = Invoke(bios, "SetSetting", prop.RealName, config[prop.RealName], password);
                // A failed write does not stop the loop; it is logged and shows up only in the
                // return value.
                if (result != 0)
                {
                    LogFile.WriteLine("Failed to apply " + prop.RealName + ": error " + result);
                    fullSuccess = false;
                }
            }
            return fullSuccess;
        }

        public static bool IsConnected()
        {
            return connected;
        }

        public static void Disconnect()
        {
            // Forgetting the password means a new ConnectToLocal is needed before any further
            // write.
            connected = false;
            password = null;
        }

        private static ManagementObject GetBios()
        {
            // Returns the first instance. With none it throws the ManagementException that
            // ConnectToLocal maps to LorvolinWMIUnavailable.
            foreach (ManagementObject bios in new ManagementClass(BIOS_CLASS).GetInstances())
                return bios;
            throw new ManagementException("No instance of " + BIOS_CLASS);
        }

        private static uint Invoke(ManagementObject bios, string method, params object[] args)
        {
            return Convert.ToUInt32(bios.InvokeMethod(method, args));
        }
    }
}
