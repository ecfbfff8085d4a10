using System.Runtime.CompilerServices;

// the page limits (XYRecorderQuery) and the control (XYRecorderControl) are internal; the tests drive them directly
[assembly: InternalsVisibleTo("Tests")]
