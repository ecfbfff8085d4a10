using System.Runtime.CompilerServices;

// the channel item under the sensitivity view (SignalItem) is internal; the tests drive it directly
[assembly: InternalsVisibleTo("Tests")]
