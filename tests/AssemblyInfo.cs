using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

// The host stand-in is one process-wide state (active document, its static events, loaded plug-ins), and GDI+
// text measuring under Mono is not thread-safe: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
  // net48 lacks the attribute; the compiler only needs its name.
  [AttributeUsage(AttributeTargets.Method)]
  sealed class ModuleInitializerAttribute : Attribute
  {
  }
}

namespace Flamingo.Tests
{
  static class LegacyAssembly
  {
    // 005 sits in Legacy/ beside 004, where the plug-in loads it from. Bound before any test runs: the host
    // stand-in looks through every loaded assembly's types, and a failed bind of this one is remembered.
    [ModuleInitializer]
    internal static void Resolve()
    {
      string path = Path.Combine(Path.GetDirectoryName(typeof(LegacyAssembly).Assembly.Location), "Legacy", "Flamingo.Legacy.dll");
      AppDomain.CurrentDomain.AssemblyResolve += (sender, e) => new AssemblyName(e.Name).Name == "Flamingo.Legacy" ? Assembly.LoadFrom(path) : null;
    }
  }
}
