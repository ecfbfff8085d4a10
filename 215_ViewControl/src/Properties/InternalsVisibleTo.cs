using System.Runtime.CompilerServices;

// the fit and envelope lines (PackageHelper) are internal; the tests drive them directly
[assembly: InternalsVisibleTo("Tests")]
