using System.Runtime.CompilerServices;

// the slope fit (SlopeHelper) is internal; the tests drive it directly
[assembly: InternalsVisibleTo("Tests")]
