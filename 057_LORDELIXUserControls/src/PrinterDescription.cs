/*
 * Holds a printer's full name, its client print schema version and its default PrintTicket as
 * plain settable properties.
 */
using System.Printing;

namespace LORDELIX.UserControls
{
    public class PrinterDescription
    {
        public string FullName { get; set; }
        // printer version related properties
        public int ClientPrintSchemaVersion { get; set; }
        public PrintTicket DefaultPrintTicket { get; set; }
    }
}
