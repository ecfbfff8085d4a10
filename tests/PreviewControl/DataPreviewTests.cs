using PreviewControl;
using Xunit;

namespace Tests.PreviewControlTests
{
    public class DataPreviewTests
    {
        // The preview's playback as the recorder views start it (the preview of a
        // _PreviewControl, StartPlayBackEx): the playback timer starts and the listeners are
        // told, and the stop tells them it finished.
        [Fact]
        public void PlaybackStartsAndStopsWithItsListenersTold()
        {
            DataPreview preview = new _PreviewControl().GetDataPreview();
            int begun = 0, finished = 0;
            preview.PlayBackBegin += (s, e) => begun++;
            preview.PlayBackFinished += (s, e) => finished++;

            Assert.True(preview.StartPlayBackEx());
            preview.StopPlayBack();

            Assert.Equal(1, begun);
            Assert.Equal(1, finished);
        }
    }
}
