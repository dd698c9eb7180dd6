using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// AboutDialog shows these; the version must equal properties.xml's appVersion.
[assembly: AssemblyTitle("SolraDor GUI")]
[assembly: AssemblyDescription("Reads and edits a tablet's BIOS settings through the BIOS WMI provider, or offline in a settings file, applies them to the BIOS and exports a VBScript that applies them elsewhere.")]
[assembly: AssemblyConfiguration("1.5 (WMI provider 3.12 or later)")]
[assembly: AssemblyCompany("SolraDor")]
[assembly: AssemblyProduct("SolraDor GUI")]
[assembly: AssemblyCopyright("Copyright © SolraDor 2026")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.5.0.0")]
[assembly: AssemblyFileVersion("1.5.0.0")]
[assembly: InternalsVisibleTo("SolraDor.Tests")]
