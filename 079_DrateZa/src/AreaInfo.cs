/*
 * Carries a saved-data count that BufferInfo uses as a serial offset.
 */
namespace DrateZa
{

    public struct AreaInfo
    {
        public long HaveSaveDataCount;
    }
}
