using JalneTec.Wpf3D.Core;
using Xunit;

namespace Tests.JalneTec.Wpf3D.CoreTests
{
    public class AnimationQueueTests
    {
        [Fact]
        public void DequeueOnEmptyQueueRaisesQueueEmptyed()
        {
            AnimationQueue<AnimationData> queue = new AnimationQueue<AnimationData>();
            int emptied = 0;
            queue.QueueEmptyed += q => emptied++;
            AnimationData first = new AnimationData();
            queue.Enqueue(first);
            queue.Enqueue(new AnimationData());
            Assert.Same(first, queue.Dequeue());
            queue.Dequeue();
            Assert.Equal(0, emptied);
            queue.Dequeue();
            Assert.Equal(1, emptied);
        }
    }
}
