using System.Runtime.CompilerServices;

// the option grouping of the channel grid (ParamHelper) is internal; the tests drive it directly
[assembly: InternalsVisibleTo("Tests")]
