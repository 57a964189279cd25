// Stand-in for TouchConsole's command system (Opencoding.CommandHandlerSystem): registers the static [CommandHandler]
// methods of a type by name and runs a typed line such as "GiveItem coins 50".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Opencoding.CommandHandlerSystem
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandHandlerAttribute : Attribute { }

    public static class CommandHandlers
    {
        static readonly Dictionary<string, MethodInfo> s_handlers = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);

        public static void RegisterCommandHandlers(Type type)
        {
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
            {
                if (method.IsDefined(typeof(CommandHandlerAttribute)))
                {
                    s_handlers[method.Name] = method;
                }
            }
        }

        /// <summary>
        /// Runs a line: the command's name, then its arguments converted to the parameter types. An unknown name, a
        /// wrong argument count or an argument that does not convert is reported on standard error and answers false.
        /// </summary>
        public static bool Execute(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || !s_handlers.TryGetValue(words[0], out MethodInfo method))
            {
                return Fail("unknown command: " + line);
            }
            ParameterInfo[] parameters = method.GetParameters();
            if (parameters.Length != words.Length - 1)
            {
                return Fail(method.Name + " takes " + parameters.Length + " argument(s)");
            }
            object[] args = new object[parameters.Length];
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    args[i] = Convert.ChangeType(words[i + 1], parameters[i].ParameterType, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                return Fail(method.Name + ": " + e.Message);
            }
            method.Invoke(null, args);
            return true;
        }

        static bool Fail(string message)
        {
            Console.Error.WriteLine("[Console] " + message);
            return false;
        }
    }
}
