using System.Runtime.CompilerServices;

// the level and frequency table of one signal (DataInfo) is internal; the tests drive it directly
[assembly: InternalsVisibleTo("Tests")]
