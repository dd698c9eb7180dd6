/*
 * Appends diagnostic lines to a log file under the user's application data folder and echoes each
 * line to the console. The static constructor opens the file and writes a header of time,
 * assembly, user, domain and model on the first use of any member, which is why the empty Init
 * exists.
 */
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System;

namespace SolraDor
{
    class LogFile
    {
        private const bool enabled = true;
        private static StreamWriter writer;

        static LogFile()
        {
            string dir = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), 
                "WMIProviderGUI");
            Directory.CreateDirectory(dir);
            string logFile = Path.Combine(dir, "solrador.log");

            // Append mode keeps the output of earlier runs in the same file.
            writer = new StreamWriter(new FileStream(logFile, FileMode.Append));
            WriteLine("Time: " + DateTime.Now);
            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyName name = assembly.GetName();
            WriteLine(name.FullName);
            
            WindowsIdentity id = System.Security.Principal.WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(id);
            bool isAdministrator = principal.IsInRole(WindowsBuiltInRole.Administrator);

            WriteLine("User: " + id.Name + (isAdministrator ? " (Administrator)" : ""));
            // Touching PCInfo here runs its WMI query as part of logging setup.
            WriteLine("Domain: " + PCInfo.Domain);
            WriteLine("Model#: " + PCInfo.Model);
            WriteLine("--------------");
        }
        
        public static void Init()
        {
        }

        public static void WriteLine(string line)
        {
            writer.WriteLine(line);
            // Each line is flushed so it reaches disk even if the process ends right after.
            writer.Flush();
            Console.WriteLine(line);
        }

        public static void Close()
        {
            writer.Close();
        }
    }
}
