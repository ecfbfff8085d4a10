/*
 * Pairs two serial strings marking the source and destination ends of a line.
 */
namespace Algorithm
{
	public class CustomLine
	{
		public string SourceSerial { get; set; }

		public string DestSerial { get; set; }
	}
}
