using System.Runtime.CompilerServices;

// the Valrolor file classes (IValrolorFile and its subclasses) are internal; the tests drive them directly
[assembly: InternalsVisibleTo("Tests")]
