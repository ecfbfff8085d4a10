using System.Runtime.CompilerServices;

// FFTControl and its spectrum parameters (FFTChatParam) are internal; the tests drive them directly
[assembly: InternalsVisibleTo("Tests")]
