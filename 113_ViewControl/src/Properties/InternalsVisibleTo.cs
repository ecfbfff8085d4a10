using System.Runtime.CompilerServices;

// the new meter view (NewMeterChatView) and its value reader are internal; the tests drive them directly
[assembly: InternalsVisibleTo("Tests")]
