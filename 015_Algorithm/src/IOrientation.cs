/*
 * View contract: time area, anchor point per source index, and freezing.
 */
namespace Algorithm
{
    public interface IOrientation
    {
        void SetTimeArea(PreviewInfo info);

        void SetAnchorPoint(int instantIndex, double pos);

        void Freeze(bool isFreeze);
    }
}
