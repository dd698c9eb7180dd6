/*
 * Holds configuration properties as a string dictionary, with password properties kept in a second
 * dictionary, and reads or writes both as "key=value" text lines. Password entries are stored on
 * disk with a "pass" prefix on the key, which Load strips to route them back into the password
 * dictionary. The Connected flag is set only by the constructors.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SolraDor
{
    class WMIConfig : Dictionary<string, string>
    {
        bool connected;
        public bool Connected { 
            get { return connected; }
        }

        Dictionary<string, string> passwords = new Dictionary<string, string>();

        public WMIConfig(bool connected) {
            this.connected = connected;
        }

        /// <summary>
        /// Copies the property entries through the base constructor and the password entries in the
        /// loop, so the two configs do not share dictionaries.
        /// </summary>
        public WMIConfig(WMIConfig config, bool connected) : base(config) {
            this.connected = connected;
            foreach (KeyValuePair<string, string> pair in config.passwords)
            {
                this.passwords[pair.Key] = pair.Value;
            }
        }
        public void ClearAll() { 
            Clear();
            passwords.Clear();
        }

        public void SetPassword(string propertyName, string newPassword)
        {
            passwords[propertyName] = newPassword;
        }
        /// <summary>
        /// Stores an empty string rather than removing the key, so GetPassword returns "" instead
        /// of null and Save still writes a "pass" line for it.
        /// </summary>
        public void ClearPassword(string propertyName)
        {
            passwords[propertyName] = "";
        }

        public string GetPassword(string propertyName)
        {
            if (!passwords.ContainsKey(propertyName))
            {
                return null;
            }
            return passwords[propertyName];
        }

        /// <summary>
        /// Returns the live dictionary, so changes made by the caller alter this config.
        /// </summary>
        public Dictionary<string, string> GetPasswords()
        {
            return passwords;
        }

        /// <summary>
        /// FileMode.Create truncates an existing file. The stream is closed when the writer in
        /// Save(Stream) is disposed.
        /// </summary>
        public void Save(string filePath) {
            Save(new FileStream(filePath, FileMode.Create));
        }
        public void Load(string filePath) {
            Load(new FileStream(filePath, FileMode.Open));
        }

        public void Save(Stream stream) {
            using (StreamWriter writer = new StreamWriter(stream)) { 
                foreach (KeyValuePair<string, string> pair in this) {
                    writer.WriteLine(pair.Key + "=" + pair.Value);
                }
                // The "pass" prefix written here is what Load uses to tell password lines apart
                // from ordinary properties.
                foreach (KeyValuePair<string, string> pair in passwords)
                {
                    writer.WriteLine("pass" + pair.Key + "=" + pair.Value);
                }
            }
        }
        public void Load(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream))
            {
                // Entries are added to the existing contents or overwrite them; nothing is cleared
                // first.
                while (!reader.EndOfStream)
                {
                    String line = reader.ReadLine();
                    if (line.Trim().StartsWith("#")) {
                        continue; //skip commented lines
                    }
                    // Splitting at the first '=' lets values contain '='; "passAdmin=a=b" stores
                    // "a=b" under the password key "Admin".
                    int separatorKeyValue = line.IndexOf("=");
                    if (separatorKeyValue == -1) {
                        continue; //skip blank lines and lines without a value
                    }
                    string key = line.Substring(0, separatorKeyValue);
                    string value = line.Substring(separatorKeyValue + 1);
                    if (key.StartsWith("pass")) {
                        passwords[key.Substring(4)] = value;
                    }
                    else {
                        this[key] = value;
                    }
                }
            }
        }
    }
}
