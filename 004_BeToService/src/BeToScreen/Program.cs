using BeToService.Def;
using Evritra.AppFW.RegistryUtils;
using Evritra.AppFW.RegUtils.Exceptions;
using System.Security.Principal;
using System.Windows;
using System.Windows.Threading;

namespace BeToScreen
{
    internal class Program
    {
        public const string APP_EXE_NAME = "BeToScreen";
        public const string COMPANY = "Evritra";
        public const string PRODUCT = "BeTo";
        public const string SUB_PRODUCT = "BeTo Screen";

        /// <summary>
        /// A fixed GUID names the executable. Changing it changes any identity keyed on it.
        /// </summary>
        public const string EXE_GUID = "DC27EF0E-3366-4134-9548-03A869C31B8C";
    }
}
