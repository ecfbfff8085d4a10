using System.Runtime.CompilerServices;

// the new digital readout (NewDigitalChat) and its value reader and drawer are internal; the tests drive them directly
[assembly: InternalsVisibleTo("Tests")]
