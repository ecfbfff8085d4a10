/*
 * Data preview contract: sets and reads back a time area and a yellow-line position.
 */
namespace Algorithm
{
    public interface IDataPreview
    {
        void SetTimeArea(PreviewInfo info);

        void SetYellowLinePos(double pos);

        double GetYellowLinePos();

        PreviewInfo GetTimeArea();

        void GetAllTimeArea(out int instantIndex, out double useBeginTime, out double userEndTime);
    }
}
