using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using SYMETRO.Utilities;
using ThirdPartyCommands;

namespace PartnerCommands
{
    /// <summary>
    /// Example of a partner program: runs the command named on the command line with the arguments
    /// its ExecuteCommand takes, signed in as the partner of %SystemRoot%\SYMETRO.ini, and prints the
    /// document that comes back.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: PartnerCommands <command class> [argument ...]");
                return 2;
            }
            INIFile ini = new INIFile(Environment.GetEnvironmentVariable("SystemRoot") + "\\SYMETRO.ini");
            Type type = typeof(PartnerCommand).Assembly.GetType("ThirdPartyCommands." + args[0]);
            MethodInfo execute = type == null ? null : type.GetMethods().FirstOrDefault(m => m.Name == "ExecuteCommand" && m.GetParameters().Length == args.Length - 1);
            if (execute == null)
            {
                Console.WriteLine("No command " + args[0] + " with " + (args.Length - 1) + " argument(s)");
                return 2;
            }
            object command = Activator.CreateInstance(type, ini.Read("Database", "Server", ""), ini.Read("Database", "Database", ""), false,
                ini.Read("Extract", "UserName", ""), ini.Read("Extract", "Password", ""), 0);
            object[] arguments = execute.GetParameters().Select((p, i) => Argument(args[i + 1], p.ParameterType)).ToArray();
            try
            {
                XmlDocument document = (XmlDocument)execute.Invoke(command, arguments);
                Console.WriteLine(document == null ? args[0] + " refused its arguments (no document)" : document.OuterXml);
                return document == null ? 1 : 0;
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(args[0] + " failed: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                return 1;
            }
        }

        /// <summary>
        /// The command-line text as the parameter's type (int, char, string, DateTime; "null" for a
        /// DateTime? left out).
        /// </summary>
        private static object Argument(string text, Type type)
        {
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
                return text == "null" ? null : Argument(text, underlying);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
