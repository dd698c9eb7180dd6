// Stand-in for System.Management (WMI), built in off Windows, where Mono's System.Management only
// throws. It has just the members that WMIProvider and PCInfo call, and emulates Windows' WMI with
// the BIOS vendor's provider: its state (provider version, model number, settings, passwords) is
// the plain text file named by the environment variable WMI_STANDIN_FILE (see stubs/bios.ini),
// read again on each call and rewritten on each change. With no such file the root\WMI classes
// do not exist.
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message)
        {
        }
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get { return values.ContainsKey(propertyName) ? values[propertyName] : null; }
            internal set { values[propertyName] = value; }
        }

        /// <summary>
        /// The methods of Lorvolin_BIOS; the return value is the method's uint return code.
        /// </summary>
        public object InvokeMethod(string methodName, object[] args)
        {
            StandInBios bios = StandInBios.Open();
            if (bios == null)
                throw new ManagementException("Invalid namespace");
            string supervisor = bios.Get("Passwords", "SupervisorPassword") ?? "";
            switch (methodName)
            {
                case "CheckPassword":
                    return supervisor == "" || supervisor == Arg(args, 0) ? 0u : 2u;
                case "SetSetting":
                    if (supervisor != "" && supervisor != Arg(args, 2))
                        return 2u;
                    if (bios.Get("Settings", Arg(args, 0)) == null)
                        return 1u;
                    bios.Set("Settings", Arg(args, 0), Arg(args, 1));
                    return 0u;
                case "SetPassword":
                    string current = bios.Get("Passwords", Arg(args, 0));
                    if (current == null)
                        return 1u;
                    if (current != "" && Arg(args, 2) == "")
                        return 4u;
                    if (current != "" && current != Arg(args, 2))
                        return 3u;
                    bios.Set("Passwords", Arg(args, 0), Arg(args, 1));
                    return 0u;
                default:
                    throw new ManagementException("Invalid method");
            }
        }

        private static string Arg(object[] args, int index)
        {
            return args != null && index < args.Length && args[index] != null ? args[index].ToString() : "";
        }
    }

    public class ManagementClass : ManagementObject
    {
        private readonly string path;

        /// <summary>
        /// path is "Class" (root\cimv2) or "namespace:Class".
        /// </summary>
        public ManagementClass(string path)
        {
            this.path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            int colon = path.IndexOf(':');
            string ns = colon == -1 ? @"root\cimv2" : path.Substring(0, colon);
            string className = path.Substring(colon + 1);
            StandInBios bios = StandInBios.Open();
            var instances = new List<ManagementObject>();

            if (ns.Equals(@"root\cimv2", StringComparison.OrdinalIgnoreCase)
                && className.Equals("Win32_ComputerSystem", StringComparison.OrdinalIgnoreCase))
            {
                var computer = new ManagementObject();
                computer["Domain"] = Environment.UserDomainName;
                computer["UserName"] = Environment.UserDomainName + "\\" + Environment.UserName;
                computer["PartOfDomain"] = false;
                computer["Model"] = bios == null ? null : bios.Get("BIOS", "Model");
                instances.Add(computer);
            }
            else if (bios == null || !ns.Equals(@"root\WMI", StringComparison.OrdinalIgnoreCase))
                throw new ManagementException("Invalid namespace");
            else if (className.Equals("Lorvolin_BIOS", StringComparison.OrdinalIgnoreCase))
            {
                var instance = new ManagementObject();
                instance["Version"] = bios.Get("BIOS", "Version");
                instances.Add(instance);
            }
            else if (className.Equals("Lorvolin_BIOSSetting", StringComparison.OrdinalIgnoreCase))
            {
                foreach (KeyValuePair<string, string> setting in bios.Section("Settings"))
                    instances.Add(Setting(setting.Key, setting.Value));
                // A password setting shows 1 while it is set and 0 while it is not.
                foreach (KeyValuePair<string, string> pass in bios.Section("Passwords"))
                    instances.Add(Setting(pass.Key, pass.Value == "" ? "0" : "1"));
            }
            else
                throw new ManagementException("Invalid class");
            return new ManagementObjectCollection(instances);
        }

        private static ManagementObject Setting(string name, string value)
        {
            var setting = new ManagementObject();
            setting["Name"] = name;
            setting["Value"] = value;
            return setting;
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    /// <summary>
    /// The emulated BIOS: an ini file of [BIOS] (Version, Model), [Settings] and [Passwords]
    /// sections of Name=Value lines; lines starting with ';' are comments.
    /// </summary>
    internal class StandInBios
    {
        private readonly string file;
        private readonly List<string> lines;

        private StandInBios(string file)
        {
            this.file = file;
            lines = new List<string>(File.ReadAllLines(file));
        }

        /// <summary>
        /// Null when WMI_STANDIN_FILE is unset or names no file: the provider is not installed.
        /// </summary>
        public static StandInBios Open()
        {
            string file = Environment.GetEnvironmentVariable("WMI_STANDIN_FILE");
            return string.IsNullOrEmpty(file) || !File.Exists(file) ? null : new StandInBios(file);
        }

        /// <summary>
        /// The keys of a section with the index of their line.
        /// </summary>
        private IEnumerable<KeyValuePair<string, int>> Entries(string section)
        {
            string current = null;
            for (int i = 0; i < lines.Count; i++)
            {
                string text = lines[i].Trim();
                if (text.StartsWith("[") && text.EndsWith("]"))
                    current = text.Substring(1, text.Length - 2);
                else if (current == section && text.Contains("=") && !text.StartsWith(";"))
                    yield return new KeyValuePair<string, int>(text.Substring(0, text.IndexOf('=')).Trim(), i);
            }
        }

        private string Value(int line)
        {
            return lines[line].Substring(lines[line].IndexOf('=') + 1).Trim();
        }

        public IEnumerable<KeyValuePair<string, string>> Section(string section)
        {
            foreach (KeyValuePair<string, int> entry in Entries(section))
                yield return new KeyValuePair<string, string>(entry.Key, Value(entry.Value));
        }

        public string Get(string section, string key)
        {
            foreach (KeyValuePair<string, int> entry in Entries(section))
                if (entry.Key == key)
                    return Value(entry.Value);
            return null;
        }

        /// <summary>
        /// Rewrites the line of an existing key and saves the file.
        /// </summary>
        public void Set(string section, string key, string value)
        {
            foreach (KeyValuePair<string, int> entry in Entries(section))
                if (entry.Key == key)
                {
                    lines[entry.Value] = key + "=" + value;
                    File.WriteAllLines(file, lines);
                    return;
                }
        }
    }
}
