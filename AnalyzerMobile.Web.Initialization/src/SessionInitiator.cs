/*
 * Gives session lifecycle entry points: Start takes no arguments, and End receives the application
 * state and the ending session. Both bodies are empty.
 */
using AnalyzerMobile.Authentication;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.SessionState;

namespace AnalyzerMobile.Web.Initialization
{
    public class SessionInitiator
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Start()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void End(HttpApplicationState application, HttpSessionState session)
        {

        }
    }
}
