/*
 * Returns 1, then 2, 3 and so on; each instance counts separately.
 */
namespace OfficeReport.Excel.Wizards
{
    public class RandomIdGenerator
    {
        protected uint currentId = 0;
        public uint GetRandomId()
        {
            currentId++;
            return currentId;
        }
    }
}
