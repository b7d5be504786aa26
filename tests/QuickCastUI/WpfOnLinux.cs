using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;

namespace Tests.QuickCastUI
{
    /// <summary>
    /// The main program's assembly attributes name WPF's ThemeInfoAttribute, and there is no WPF here:
    /// reading any of its assembly attributes, as LanguageT's ResourceManager does, fails to load
    /// PresentationFramework. An assembly of that name holding only that attribute type is handed in
    /// when it is asked for, so the attributes can be read; any other WPF type still fails to load.
    /// </summary>
    public static class WpfOnLinux
    {
        [ModuleInitializer]
        internal static void Use()
        {
            AssemblyLoadContext.Default.Resolving += (context, name) => name.Name == "PresentationFramework" ? Build(context) : null;
        }

        static Assembly Build(AssemblyLoadContext context)
        {
            var assembly = new PersistedAssemblyBuilder(new AssemblyName("PresentationFramework"), typeof(object).Assembly);
            var module = assembly.DefineDynamicModule("PresentationFramework");
            module.DefineType("System.Windows.ThemeInfoAttribute", TypeAttributes.Public | TypeAttributes.Sealed, typeof(Attribute)).CreateType();
            var image = new MemoryStream();
            assembly.Save(image);
            image.Position = 0;
            return context.LoadFromStream(image);
        }
    }
}
