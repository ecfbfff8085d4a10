using System.Runtime.CompilerServices;

// the table chart (TableChat) and its data models are internal; the tests drive them directly
[assembly: InternalsVisibleTo("Tests")]
