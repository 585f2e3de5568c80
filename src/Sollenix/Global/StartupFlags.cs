using System;
using System.Linq;

namespace Sollenix.Global
{
    public static class StartupFlags
    {
        /// <summary>True when the program runs in a console rather than as a service.</summary>
        public static bool ConsoleMode { get; private set; }

        /// <summary>
        /// Reads the command line: <c>-console</c>, in any case, sets <see cref="ConsoleMode"/>.
        /// </summary>
        public static void Initialize(string[] args)
        {
            ConsoleMode = args.Any(arg => string.Equals(arg, "-console", StringComparison.OrdinalIgnoreCase));
        }
    }
}
