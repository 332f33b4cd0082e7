// Stand-in for the host CAD program's API: the host's older SDK stand-in (stubs/Rhino_DotNet) wraps the
// same document, and the host example (stubs/Host) drives it, through its internal parts.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Rhino_DotNet")]
[assembly: InternalsVisibleTo("RhinoWindows")]
[assembly: InternalsVisibleTo("Host")]
[assembly: InternalsVisibleTo("Flamingo.Tests")]
