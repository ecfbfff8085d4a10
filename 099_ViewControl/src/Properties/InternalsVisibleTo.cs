using System.Runtime.CompilerServices;

// the chart's command and query numbers (INNER_CMD_TYPE, OUTTER_CMD_TYPE) are internal; the tests send them as the chart does
[assembly: InternalsVisibleTo("Tests")]
