/*
 * Starts the Windows Forms application and models the settings catalogue read from properties.xml.
 * Main installs global exception handlers, forces the log header, shows the login form and runs a
 * message loop with no main form. LoadProperties finds the XML on disk or in resources.
 * PropertiesFile.Load then builds models, enums, boot devices and categorised properties, loading
 * enums before the properties that refer to them. Property decides from model and mark, visibility
 * and enable conditions whether a setting is shown and applied, and PCInfo reads this computer's
 * domain and model from WMI once.
 */
using System.DirectoryServices;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management;
using System.Xml;
using SolraDor.Properties;
using System.Security.Principal;

namespace SolraDor
{
    static class Program
    {
        /// <summary>
        /// Passed to the login form. It is separate from the providerVersion that each properties
        /// file declares.
        /// </summary>
        public const float REQUIRED_PROVIDER_VERSION = 3.12f;
        
        public const int PASSWORD_MAX_LENGTH = 32;
        public const int PASSWORD_MIN_LENGTH = 1;

        public const bool DEBUG = false;

        /// <summary>
        /// AppForm stays null until the main form is assigned, so error dialogs use LoginForm as
        /// their owner until then.
        /// </summary>
        public static SolraDorForm AppForm { get; set; }
        public static LoginForm LoginForm { get; set; }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Both handlers are hooked before any form exists, so failures during startup also
            // reach ExceptionOccured.
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            // Init has no body. Calling it runs LogFile's static constructor, so the log header is
            // written before the login form appears.
            LogFile.Init();
            LoginForm = new LoginForm(REQUIRED_PROVIDER_VERSION);
            LoginForm.Show();
            // Run without a form keeps the message loop alive until the application is told to
            // exit. Closing the login form alone does not end the process.
            Application.Run();
        }

        public static void ShowError(string msg)
        {
            Form form = AppForm ?? (Form) LoginForm;
            MessageBox.Show(form, msg, Strings.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            // MessageBox.Show blocks, so the message is logged only after the user dismisses the
            // dialog.
            LogFile.WriteLine("An error has occured: " + msg);
        }

        public static void ShowDebug(string msg)
        {
        }

        public static PropertiesFile LoadProperties()
        {
            PropertiesFile file = new PropertiesFile();
            TextReader reader = null;
            // Looks in the working directory first, then two folders up, then at the copy embedded
            // in resources. The first one found wins.
            if (File.Exists("properties.xml"))
                reader = new StreamReader(new FileStream("properties.xml", FileMode.Open));
            else if (File.Exists("../../properties.xml"))
                reader = new StreamReader(new FileStream("../../properties.xml", FileMode.Open));
            else
                reader = new StringReader(Resources.properties);
            try
            {
                file.Load(reader);
            }
            finally
            {
                // Closed in finally so the file handle is released even when Load throws on bad
                // XML.
                reader.Close();
            }
            return file;
        }

        private static void ExceptionOccured(Exception e)
        {
            Form form = AppForm ?? (Form)LoginForm;
            MessageBox.Show(form, Strings.UncaughtException + "\n" + Strings.Error + ": " + e.Message, 
                Strings.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            LogFile.WriteLine(e.ToString());
            // The user sees only the message, while the log gets the full text with stack trace.
            // The owning form is then closed.
            form.Close();
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            ExceptionOccured(e.Exception);
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ExceptionOccured(e.ExceptionObject as Exception);
        }
    }

    class BootDevice
    {
        public string Name { get; set; }
        public string Type { get; set; }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            // Equality is by Type alone, so devices with different Names but the same Type are
            // equal. This lets list searches such as Contains or IndexOf find a device by its
            // type.
            if (obj is BootDevice)
            {
                BootDevice d = (BootDevice)obj;
                if (this.Type.Equals(d.Type))
                    return true;
            }
            return false;
        }
    }

    class ModelMark
    {
        public Model Model { get; set; }
        public Mark Mark { get; set; }

        public ModelMark(Model model, Mark mark) 
        {
            Model = model;
            Mark = mark;
        }

        public override bool Equals(object obj)
        {
            if (this == obj) return true;
            if (typeof(ModelMark) != obj.GetType()) return false;
            var o = (ModelMark)obj;
            // Model and Mark do not overload ==, so this compares references. That works because
            // LoadModel gives the same Model and Mark instances to every ModelMark built from
            // them.
            return Model == o.Model && Mark == o.Mark;
        }

        public override string ToString()
        {
            // Joins the display name, "MK" and the mark number with no spaces, so model "X" with
            // mark 2 gives "XMK2". The float is formatted in the current culture, so 2.5 may
            // appear as 2,5.
            return Model.DisplayName + "MK" + Mark.Num;
        }
    }

    class Model
    {
        public string DisplayName { get; set; }
        public string Prefix { get; set; }
        public Mark[] Marks { get; set; }

        public override bool Equals(object obj)
        {
            if (this == obj) return true;
            if (typeof(Model) != obj.GetType()) return false;
            var m = (Model)obj;
            // Two models are equal when their prefixes match, whatever their display names or
            // marks.
            return Prefix == m.Prefix;
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }

    class Mark
    {
        public float Num { get; set; }
        public string[] Prefixes { get; set; } 

        public override bool Equals(object obj)
        {
            if (this == obj) return true;
            if (typeof(Mark) != obj.GetType()) return false;
            var o = (Mark) obj;
            // Compares the mark numbers as exact floats.
            return Num == o.Num;
        }

        public override string ToString()
        {
            return "MK" + Num;
        }
    }

    class EnumValue
    {
        public Int32 Index { get; set; }
        public bool InvisibleIfConfigOnly { get; set; }
        public string DisplayName { get; set; }

        public override string ToString()
        {
            return DisplayName;
        }
    }

    class EnumType
    {
        public string Name { get; set; }
        public EnumValue[] Values { get; set; }
        public override string ToString()
        {
            return Name;
        }
    }

    class Property
    {
        public string Name { get; set; }

        public string RealName
        {
            get
            {
                // Drops a single trailing '~', so "Foo~" gives "Foo". The key in
                // PropertiesFile.Properties still keeps the '~'.
                if (Name.EndsWith("~"))
                    return Name.Substring(0, Name.Length - 1);
                return Name;
            }
        }

        public string ShowWarningOnDisable { get; set; }

        public string Tooltip { get; set; }
        public string DisplayName { get; set; }
        public VarType DataType { get; set; }
        public EnumType EnumType { get; set; }
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Keyed by model display name. Each value is a [min, max] mark range in which -1 leaves
        /// that side open, and an empty dictionary means every model is supported.
        /// </summary>
        public Dictionary<string, float[]> supportedModels = new Dictionary<string, float[]>();

        public Category Category { get; set; }

        public bool Visible { get; set; }
        public bool InvisibleIfConfigOnly { get; set; }

        public PropertiesFile Parent { get; set; }

        public Condition VisibleCondition { get; set; }
        public Condition EnableCondition { get; set; }

        public Property()
        {
            // Visible defaults to true because the XML attribute that can turn it off is optional.
            Visible = true;
        }

        public bool IsEnabled(WMIConfig config)
        {
            // A property with no enable condition counts as enabled.
            return EnableCondition == null || EnableCondition.Evaluate(config);
        }

        public bool IsVisible(WMIConfig config, Dictionary<Property, bool> invisibleProps, bool connected)
        {
            // Checked in order: the static flag, then config-only hiding when not connected, then
            // an invisibleProps entry set to false. A property with no entry in invisibleProps
            // stays visible.
            if (!Visible)
                return false;
            if (!connected && InvisibleIfConfigOnly)
                return false;
            if (invisibleProps.ContainsKey(this) && !invisibleProps[this])
                return false;
            return true;
        }

        public bool IsApplyToBIOS(ModelMark modelMark, WMIConfig config, Dictionary<Property, bool> invisibleProps, bool connected)
        {
            // Properties that are read-only, on an unsupported model, hidden, disabled or named
            // with a leading '%' are not applied. A null modelMark skips only the model check.
            if (ReadOnly)
                return false;
            if (modelMark != null)
            {
                if (!SupportsModel(modelMark))
                    return false;
            }
            if (!IsVisible(config, invisibleProps, connected))
                return false;
            if (!IsEnabled(config))
                return false;
            if (Name.StartsWith("%"))
                return false;
            return true;
        }

        public bool SupportsModel(ModelMark modelMark)
        {
            // Take an entry mapping X to [2, -1]: mark 1.5 fails at the lower bound, and mark 3
            // passes because the upper bound is open. A listed model with no known mark is
            // accepted, and an unlisted model is refused.
            if (supportedModels.Count == 0)
                return true;
            if (!supportedModels.ContainsKey(modelMark.Model.DisplayName))
                return false;
            if (modelMark.Mark == null)
                return true;
            float[] range = supportedModels[modelMark.Model.DisplayName];
            float actualMark = modelMark.Mark.Num;
            if(range[0] == -1)
                return true;
            if(range[0] > actualMark)
                return false;
            if(range[1] == -1)
                return true;
            if(actualMark > range[1])
                return false;
            return true;
        }
    }

    class Category
    {
        public string Name { get; set; }
        public Property[] Properties { get; set; }
    }

    class PropertiesFile
    {
        private static char[] SPLIT_CHAR = new char[] { ',' };

        public Version AppVersion { get; set; }

        //Minimum provider version that is need to use this properties file
        public float ProviderVersion { get; set; }

        public Model[] Models { get; set; }
        public Dictionary<string, EnumType> Enums { get; set; }
        public Dictionary<string, Property> Properties { get; set; }
        public Category[] Categories { get; set; }
        public BootDevice[] BootDevices { get; set; }

        /// <summary>
        /// These bound the lengths of modelDB keys so prefix probing stays short. They start at the
        /// extremes so the first key sets both, and with no keys the lookup loop never runs.
        /// </summary>
        public int minModelIdLen = int.MaxValue;
        public int maxModelIdLen = 0;
        /// <summary>
        /// Maps model prefix plus mark prefix to its ModelMark. LoadModels rebuilds it.
        /// </summary>
        private Dictionary<string, ModelMark> modelDB;

        public BootDevice GetBootDeviceForType(string type)
        {
            // Linear search that returns the first device whose Type matches, or null.
            foreach (BootDevice d in BootDevices)
                if (d.Type.Equals(type))
                    return d;
            return null;
        }

        public Category GetCategory(string name)
        {
            foreach (Category cat in Categories)
                if (cat.Name == name)
                    return cat;
            return null;
        }

        public ModelMark GetModelMarkForModel(string modelNum)
        {
            // Probes prefixes from shortest to longest and returns the first hit, so the shortest
            // matching key wins. With keys "AB1" and "AB12", "AB12Z" resolves to "AB1". The loop
            // stops at the model string's length, so Substring never overruns.
            for (int len = minModelIdLen; len <= maxModelIdLen && len <= modelNum.Length; len++)
            {
                string sub = modelNum.Substring(0, len);
                if (modelDB.ContainsKey(sub))
                    return modelDB[sub];
            }
            return null;
        }

        private bool CheckElement(XmlNode node, string name)
        {
            // Rejects comments, whitespace and text nodes as well as elements with other names.
            if (node.NodeType != XmlNodeType.Element)
                return false;
            if (node.Name != name)
                return false;
            return true;
        }

        private Model LoadModel(XmlNode modelNode)
        {
            // A missing displayName or prefix attribute leaves the indexer null, and reading Value
            // then throws.
            string displayName = modelNode.Attributes["displayName"].Value;
            string prefix = modelNode.Attributes["prefix"].Value;
            Model model = new Model();
            model.DisplayName = displayName;
            model.Prefix = prefix;

            List<Mark> marks = new List<Mark>();
            for (XmlNode child = modelNode.FirstChild; child != null; child = child.NextSibling)
            {
                if (CheckElement(child, "Mark"))
                {
                    // Parsed with the invariant culture so "2.5" reads the same under every system
                    // locale.
                    float num = float.Parse(child.Attributes["num"].Value, CultureInfo.InvariantCulture);

                    // The list is comma-separated and each part is trimmed, so "A, B" gives "A"
                    // and "B".
                    string[] prefixes = child.Attributes["prefixes"].Value.Split(SPLIT_CHAR);
                    for (int i = 0; i < prefixes.Length; i++)
                        prefixes[i] = prefixes[i].Trim();

                    Mark mark = new Mark();
                    mark.Num = num;
                    mark.Prefixes = prefixes;

                    foreach (string p in prefixes)
                    {
                        string modelDBEntry = prefix + p;
                        // Assigning through the indexer means a key repeated across marks or
                        // models silently replaces the earlier entry.
                        modelDB[modelDBEntry] = new ModelMark(model, mark);
                        minModelIdLen = Math.Min(minModelIdLen, modelDBEntry.Length);
                        maxModelIdLen = Math.Max(maxModelIdLen, modelDBEntry.Length);
                    }
                    marks.Add(mark);
                }
            }
            model.Marks = marks.ToArray();
            return model;
        }

        private void LoadModels(XmlNode modelsNode)
        {
            List<Model> models = new List<Model>();
            // A fresh dictionary on each load, so models from an earlier load do not remain.
            modelDB = new Dictionary<string, ModelMark>();
            for (XmlNode node = modelsNode.FirstChild; node != null; node = node.NextSibling)
            {
                if (CheckElement(node, "Model"))
                {
                    Model model = LoadModel(node);
                    models.Add(model);
                }
            }
            Models = models.ToArray();
        }

        private Property LoadProperty(Category category, XmlNode propertyNode)
        {
            Property prop = new Property();
            prop.Parent = this;

            string name = propertyNode.Attributes["name"].Value;
            string type = propertyNode.Attributes["type"].Value;
            // Any type other than "enum_..." must exactly match a VarType member name. Enum.Parse
            // is called case-sensitively here, and an unknown name throws and aborts the load.
            VarType varType;

            if (type.StartsWith("enum_"))
            {
                // Drops the five-character "enum_" prefix, so "enum_Foo" becomes "Foo". Enums must
                // already be filled, which Load ensures by loading enums before properties.
                string typeName = type.Substring(5, type.Length - 5);
                prop.EnumType = Enums[typeName];
                if (prop.EnumType == null)
                    throw new InvalidDataException("Expected enum name, got: '" + typeName + "'");
                type = "enum";
                varType = VarType.Enum;
            }
            else varType = (VarType)Enum.Parse(typeof(VarType), type);

            if (propertyNode.Attributes["readonly"] != null)
            {
                string readOnly = propertyNode.Attributes["readonly"].Value;
                // bool.Parse accepts "true" or "false" in any letter case and throws on anything
                // else. The same holds for the flags below.
                prop.ReadOnly = bool.Parse(readOnly);
            }

            if (propertyNode.Attributes["visible"] != null)
            {
                string visible = propertyNode.Attributes["visible"].Value;
                prop.Visible = bool.Parse(visible);
            }

            if (propertyNode.Attributes["invisibleIfConfigOnly"] != null)
            {
                string invisible = propertyNode.Attributes["invisibleIfConfigOnly"].Value;
                prop.InvisibleIfConfigOnly = bool.Parse(invisible);
            }

            if (propertyNode.Attributes["tooltip"] != null)
            {
                string tooltip = propertyNode.Attributes["tooltip"].Value;
                prop.Tooltip = tooltip;
            }

            // Without displayName, the raw name is shown, including any trailing '~'.
            if (propertyNode.Attributes["displayName"] != null)
                prop.DisplayName = propertyNode.Attributes["displayName"].Value;
            else
                prop.DisplayName = name;

            if (propertyNode.Attributes["models"] != null)
            {
                string[] models = propertyNode.Attributes["models"].Value.Split(SPLIT_CHAR);
                foreach (string m in models)
                {
                    string model = m.Trim();
                    // Each entry is split at '.': the first part is the model display name and the
                    // second part an optional mark limit. "X" allows all marks, "X.2+" allows
                    // marks 2 and up, "X.1-3" allows marks 1 to 3, and "X.2" allows only mark 2.
                    string[] ranges = model.Split('.');
                        
                    float[] supportedRange = new float[2];
                    // then this model is supported
                    if (ranges.Length == 1)
                        supportedRange[0] = supportedRange[1] = -1;
                    // then this model has some limitation for certain marks
                    else
                    {
                        if(ranges[1].EndsWith("+"))
                        {
                            ranges[1] = ranges[1].Substring(0, ranges[1].Length - 1);
                            supportedRange[0] = float.Parse(ranges[1], CultureInfo.InvariantCulture);
                            supportedRange[1] = -1;
                        }
                        else if(ranges[1].Contains("-"))
                        {
                            string[] mm = ranges[1].Split('-');
                            supportedRange[0] = float.Parse(mm[0], CultureInfo.InvariantCulture);
                            supportedRange[1] = float.Parse(mm[1], CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            supportedRange[0] = supportedRange[1] = float.Parse(ranges[1], CultureInfo.InvariantCulture);
                        }
                    }
                    // A model listed twice keeps its last range.
                    prop.supportedModels[ranges[0]] = supportedRange;
                }
            }

            if (propertyNode.Attributes["disableIfZero"] != null)
            {
                // The attribute is rejected outright, so any file that still carries it fails to
                // load.
                throw new ArgumentException("disableIfZero property is deprecated");
            }

            if(propertyNode.Attributes["visibleCondition"] != null)
            {
                prop.VisibleCondition = Condition.Parse(
                    propertyNode.Attributes["visibleCondition"].Value);
            }

            if(propertyNode.Attributes["enableCondition"] != null)
            {
                prop.EnableCondition = Condition.Parse(
                    propertyNode.Attributes["enableCondition"].Value);
            }

            if (propertyNode.Attributes["showWarningOnDisable"] != null)
                prop.ShowWarningOnDisable = propertyNode.Attributes["showWarningOnDisable"].Value;

            prop.Name = name;
            prop.Category = category;
            prop.DataType = varType;
            return prop;
        }

        private Category LoadCategory(XmlNode categoryNode)
        {
            string categoryName = categoryNode.Attributes["name"].Value;
            Category cat = new Category();
            cat.Name = categoryName;

            List<Property> properties = new List<Property>();
            XmlNode node = categoryNode.FirstChild;
            while (node != null)
            {
                if (!CheckElement(node, "Property"))
                {
                    node = node.NextSibling;
                    continue;
                }
                Property prop = LoadProperty(cat, node);
                properties.Add(prop);
                node = node.NextSibling;
            }

            cat.Properties = properties.ToArray();
            return cat;
        }

        private void LoadProperties(XmlNode propertiesNode)
        {
            Properties = new Dictionary<string, Property>();

            List<Category> categories = new List<Category>(); 
            XmlNode node = propertiesNode.FirstChild;
            while (node != null)
            {
                if (!CheckElement(node, "Category"))
                {
                    node = node.NextSibling;
                    continue;
                }
                Category cat = LoadCategory(node);
                categories.Add(cat);
                foreach (Property prop in cat.Properties)
                    Properties.Add(prop.Name, prop);
                node = node.NextSibling;
            }

            Categories = categories.ToArray();
        }

        private void LoadEnums(XmlNode enumsNode)
        {
            Enums = new Dictionary<string, EnumType>();

            XmlNode node = enumsNode.FirstChild;
            while (node != null)
            {
                if (!CheckElement(node, "Enum"))
                {
                    node = node.NextSibling;
                    continue;
                }

                // Sized by all child nodes, comments and text included; cut to the Value elements
                // below.
                EnumValue[] values = new EnumValue[node.ChildNodes.Count];

                EnumType enumType = new EnumType();
                enumType.Name = node.Attributes["name"].Value;

                // The enum is registered by name before its values are read. A repeated enum name
                // replaces the earlier one.
                Enums[enumType.Name] = enumType;

                int length = 0;

                XmlNode child = node.FirstChild;
                while (child != null)
                {
                    if (!CheckElement(child, "Value"))
                    {
                        child = child.NextSibling;
                        continue;
                    }
                    int index = int.Parse(child.Attributes["index"].Value);
                    string displayName = child.Attributes["name"].Value;
                    bool invisible = false;
                    if(child.Attributes["invisibleIfConfigOnly"] != null)
                        invisible = bool.Parse(child.Attributes["invisibleIfConfigOnly"].Value);
                    EnumValue value = new EnumValue();
                    value.InvisibleIfConfigOnly = invisible;
                    value.DisplayName = displayName;
                    value.Index = index;
                    values[length++] = value;
                    child = child.NextSibling;
                }
                // Shrinks the array to the Value elements actually found, so five child nodes
                // containing three Values leave three entries.
                Array.Resize(ref values, length);
                enumType.Values = values;
                node = node.NextSibling;
            }
        }

        private void LoadBootDevices(XmlNode devicesNode)
        {
            List<BootDevice> devices = new List<BootDevice>();
            XmlNode node = devicesNode.FirstChild;
            while (node != null) 
            {
                if (!CheckElement(node, "BootDevice"))
                {
                    node = node.NextSibling;
                    continue;
                }
                string type = node.Attributes["type"].Value;
                BootDevice device = new BootDevice();
                device.Name = node.Attributes["name"].Value;
                device.Type = type;
                devices.Add(device);
                node = node.NextSibling;
            }
            BootDevices = devices.ToArray();
        }

        public void Load(TextReader reader)
        {
            XmlDataDocument doc = new XmlDataDocument();
            doc.PreserveWhitespace = false;
            // With no resolver, external entities and DTDs the file refers to are not fetched.
            doc.XmlResolver = null;

            doc.Load(reader);
            // Each section is the first element of that name anywhere in the document. A missing
            // section yields null, and the first use of that node throws.
            XmlNode propertiesNode = doc.GetElementsByTagName("Properties")[0];
            XmlNode categoriesNode = doc.GetElementsByTagName("Categories")[0];
            XmlNode enumsNode = doc.GetElementsByTagName("Enums")[0];
            XmlNode devicesNode = doc.GetElementsByTagName("BootDevices")[0];
            XmlNode modelsNode = doc.GetElementsByTagName("Models")[0];

            string appVersion = propertiesNode.Attributes["appVersion"].Value;
            // Version expects dotted numbers such as "1.2.3" and throws on other text.
            AppVersion = new Version(appVersion);

            string providerVersion = propertiesNode.Attributes["providerVersion"].Value;
            ProviderVersion = float.Parse(providerVersion, CultureInfo.InvariantCulture);

            // Enums must load before LoadProperties, which looks up enum types by name. Models and
            // boot devices do not depend on the other sections.
            LoadModels(modelsNode);
            LoadEnums(enumsNode);
            LoadBootDevices(devicesNode);
            LoadProperties(categoriesNode);
        }
    }


    class PCInfo
    {
        public static string Model { get; set; }
        public static string UserName { get; set; }
        public static string Domain { get; set; }
        public static bool PartOfDomain { get; set; }

        /// <summary>
        /// Runs on first use of any PCInfo member and queries Win32_ComputerSystem once. A null WMI
        /// value leaves that property at its default, and if several instances come back, later
        /// ones overwrite earlier values.
        /// </summary>
        static PCInfo()
        {
            var mngClass = new ManagementClass("Win32_ComputerSystem");
            foreach (ManagementObject o in mngClass.GetInstances()) 
            {
                if(o["Domain"] != null)
                    Domain = o["Domain"].ToString();
                if (o["Model"] != null)
                    Model = o["Model"].ToString();
                if (o["UserName"] != null)
                    UserName = o["UserName"].ToString();
                if (o["PartOfDomain"] != null)
                    PartOfDomain = (bool)o["PartOfDomain"];
            }
        }
    }

    /// <summary>
    /// The "type" attribute of a property in properties.xml, parsed by name; "enum_..." types
    /// are Enum.
    /// </summary>
    enum VarType
    {
        BooleanCombo,
        BooleanCheck,
        String,
        ByteWithNA,
        Enum,
        Password,
        BootDevice
    }
}
