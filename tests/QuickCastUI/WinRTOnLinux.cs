using System.Reflection;
using System.Runtime.CompilerServices;

namespace Tests.QuickCastUI
{
    /// <summary>
    /// On Linux every WinRT activation (the BLE, radio and Wi-Fi calls of the code under test) builds a
    /// WinRT.WinRTModule whose constructor throws for want of the COM library, and whose finalizer then
    /// throws too and ends the test host at the next collection. One module is put in place without
    /// its constructor and without a finalizer, so activations throw as before and leave nothing to
    /// finalize.
    /// </summary>
    public static class WinRTOnLinux
    {
        [ModuleInitializer]
        internal static void Use()
        {
            var moduleType = typeof(WinRT.IObjectReference).Assembly.GetType("WinRT.WinRTModule");
            object module = RuntimeHelpers.GetUninitializedObject(moduleType);
            System.GC.SuppressFinalize(module);
            moduleType.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, module);
        }
    }
}
