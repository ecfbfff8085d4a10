/*
 * Shell file operation codes, numbered 1 to 4: move, copy, delete, rename.
 */
namespace ObdeVio
{
    public enum wFunc
    {
        FO_MOVE = 1,
        FO_COPY = 2,
        FO_DELETE = 3,
        FO_RENAME = 4,
    }
}
