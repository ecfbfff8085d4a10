using System.Runtime.CompilerServices;

// the shock chart's control (StockWaveControl) is internal; the tests drive it directly
[assembly: InternalsVisibleTo("Tests")]
