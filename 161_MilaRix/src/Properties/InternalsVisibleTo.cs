using System.Runtime.CompilerServices;

// the channel item under the resonance view (ResonanceFreqSignalItem) is internal; the tests drive it directly
[assembly: InternalsVisibleTo("Tests")]
