using System.Reflection;

namespace Sollenix.Commons.Application
{
    public static class ApplicationUtils
    {
        /// <summary>
        /// The product version of this program's own assembly, whichever host started it.
        /// </summary>
        public static string ProductVersion
        {
            get
            {
                return typeof(ApplicationUtils).Assembly
                    .GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;
            }
        }
    }
}
