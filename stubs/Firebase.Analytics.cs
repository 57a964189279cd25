// Stand-in for Firebase Analytics (Firebase.Analytics): each event is one line on standard error with its parameters.
using System;
using System.Globalization;
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string m_name;
        internal readonly object m_value;

        public Parameter(string parameterName, long parameterValue) { m_name = parameterName; m_value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { m_name = parameterName; m_value = parameterValue; }
        public Parameter(string parameterName, string parameterValue) { m_name = parameterName; m_value = parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, string parameterName, string parameterValue) => LogEvent(name, new Parameter(parameterName, parameterValue));

        /// <summary>
        /// Firebase checks event and parameter names; this stub writes any name as given.
        /// </summary>
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            string data = string.Join(", ", parameters.Select(p => p.m_name + "=" + Convert.ToString(p.m_value, CultureInfo.InvariantCulture)));
            Console.Error.WriteLine("[Firebase] " + name + " {" + data + "}");
        }
    }
}
