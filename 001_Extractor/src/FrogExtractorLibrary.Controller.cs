using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using ThirdPartyCommands;

namespace FrogExtractorLibrary
{
    /// <summary>
    /// Runs the extract: signs the partner in through the partner commands and writes what each
    /// read command returns to the output folder.
    /// </summary>
    public class Controller
    {
        protected string Server = string.Empty;
        protected string Database = string.Empty;
        protected string UserName = string.Empty;
        protected string Password = string.Empty;
        protected string OutputFolder = string.Empty;

        /// <summary>
        /// Runs every read command whose ExecuteCommand needs nothing beyond an effective date
        /// (today), and writes its result as &lt;command class name&gt;.xml;
        /// a command that fails is reported on the console and the others still run.
        /// </summary>
        public void RunExtract()
        {
            Directory.CreateDirectory(OutputFolder);
            foreach (Type type in typeof(PartnerCommand).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(PartnerCommand))).OrderBy(t => t.Name))
            {
                MethodInfo execute = type.GetMethods().FirstOrDefault(m => m.Name == "ExecuteCommand"
                    && (m.GetParameters().Length == 0 || (m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(DateTime))));
                if (execute == null)
                    continue;
                object command = Activator.CreateInstance(type, Server, Database, false, UserName, Password, 0);
                object[] arguments = execute.GetParameters().Length == 0 ? new object[0] : new object[] { DateTime.Today };
                try
                {
                    XmlDocument document = (XmlDocument)execute.Invoke(command, arguments);
                    string path = Path.Combine(OutputFolder, type.Name + ".xml");
                    document.Save(path);
                    Console.WriteLine("Wrote " + path);
                }
                catch (TargetInvocationException e)
                {
                    // One command that fails does not stop the others.
                    Console.WriteLine(type.Name + " failed: " + e.InnerException.Message);
                }
            }
        }
    }
}
