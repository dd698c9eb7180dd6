/*
 * Shows an About box whose window title and labels are filled once, in the constructor, from
 * attributes on the executing assembly read through reflection. Each accessor looks up one
 * attribute type and uses the first match. Title and configuration fall back to the assembly file
 * name when the attribute is missing or its value is empty. The other accessors fall back to an
 * empty string. The OK button only closes the form.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace SolraDor
{
    internal partial class AboutDialog : Form
    {
        /// <summary>
        /// InitializeComponent must run before the label assignments because it creates the labels.
        /// The resource texts it applies are then overwritten with the assembly attribute values.
        /// </summary>
        public AboutDialog()
        {
            InitializeComponent();
            // change title
            this.Text = String.Format("{0} {1}", Strings.About, AssemblyTitle);
            // Initialize all of the text displayed on the About Box.
            this.labelProductName.Text = AssemblyProduct;
            this.labelVersion.Text = String.Format("{0} {1}", Strings.Version, AssemblyConfiguration);
            this.labelCopyright.Text = AssemblyCopyright;
            this.labelCompanyName.Text = AssemblyCompany;
            this.textBoxDescription.Text = AssemblyDescription;
        }

        #region Assembly Attribute Accessors

        /// <summary>
        /// Gets assembly configuration as specified in the AssemblyConfigurationAttribute
        /// </summary>
        public string AssemblyConfiguration
        {
            // Returns the first AssemblyConfigurationAttribute's value. A missing attribute or an
            // empty value falls back to the file name in CodeBase without its extension, so a code
            // base ending in Tool.exe gives Tool.
            get
            {
                // With inherit set to false, GetCustomAttributes returns the attributes declared
                // on this assembly. Only the first of them is used.
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyConfigurationAttribute), false);
                if (attributes.Length > 0)
                {
                    AssemblyConfigurationAttribute configurationAttribute = (AssemblyConfigurationAttribute)attributes[0];
                    if (configurationAttribute.Configuration != "")
                    {
                        return configurationAttribute.Configuration;
                    }
                }
                return Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        /// <summary>
        /// Gets the title as specified in the AssemblyTitleAttribute
        /// </summary>
        public string AssemblyTitle
        {
            // Uses the same lookup and file-name fallback as AssemblyConfiguration. The
            // constructor puts this value after the About caption in the window title.
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (attributes.Length > 0)
                {
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    if (titleAttribute.Title != "")
                    {
                        return titleAttribute.Title;
                    }
                }
                return Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        /// <summary>
        /// Gets the version as specified in the AssemblyVersionAttribute
        /// </summary>
        public string AssemblyVersion
        {
            get {
                // Version.ToString gives all four parts, for example 1.2.0.0.
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        /// <summary>
        /// Gets the description as specified in the AssemblyDescriptionAttribute
        /// </summary>
        public string AssemblyDescription
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        /// <summary>
        /// Gets the product as specified in the AssemblyProductAttribute
        /// </summary>
        public string AssemblyProduct
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        /// <summary>
        /// Gets the copyright as specified in the AssemblyCopyrightAttribute
        /// </summary>
        public string AssemblyCopyright
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        /// <summary>
        /// Gets the company as specified in the AssemblyCompanyAttribute
        /// </summary>
        public string AssemblyCompany
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }
        #endregion

        private void okButton_Click(object sender, EventArgs e)
        {
            // Closing is all the button does; nothing is read back from the dialog.
            Close();
        }

        private void AboutDialog_Load(object sender, EventArgs e)
        {
        }
    }
}
