/*
 * Sort orders for tree items: Name is 0 and SianalType is 1.
 */
namespace GalnoDor
{
    public enum SortType
    {
        Name = 0,
        SianalType
    }
}
