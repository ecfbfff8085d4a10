using System.Runtime.CompilerServices;

// the packet builder and the sender are internal; the tests drive them directly
[assembly: InternalsVisibleTo("Tests")]
