/*
 * Reads an install folder from an ini file under the Windows root, then hooks assembly resolution
 * so matching libraries load from that folder, and finally runs extraction through the controller
 * singleton.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using FrogExtractorLibrary;
using SYMETROExtractorLibAdvance;

namespace Extractor
{
    class Program
    {
        private static string SYMETRO_INSTALLATION_FOLDER = string.Empty;

        static void Main(string[] args)
        {
            SYMETRO_INSTALLATION_FOLDER = SYMETROExtractorLibAdvance.Controller.Instance.ReadSYMETROIni(Environment.GetEnvironmentVariable("SystemRoot") + "\\SYMETRO.ini");
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            ((FrogExtractorLibrary.Controller)SYMETROExtractorLibAdvance.Controller.Instance).RunExtract();
        }

        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Only names carrying this token are loaded from the install folder; for any other
            // name the handler returns null and declines it.
            if (args.Name.Contains("21f532fe36bf9cd6"))
            {
                int index = args.Name.IndexOf(',');
                string dllName = args.Name.Substring(0, index);
                return Assembly.LoadFrom(SYMETRO_INSTALLATION_FOLDER + "\\" + dllName + ".dll");
            }
            else
                return null;
        }
    }
}
