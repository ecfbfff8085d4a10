using JalneTec.Wpf3D.Core;
using Xunit;

namespace Tests.JalneTec.Wpf3D.CoreTests
{
    public class LimitedStackTests
    {
        [Fact]
        public void KeepsOnlyTheNewestFrames()
        {
            LimitedStack<AnimationData> frames = new LimitedStack<AnimationData>();
            frames.LimitedSize = 2;
            AnimationData[] data = { new AnimationData(), new AnimationData(), new AnimationData() };
            foreach (var d in data)
            {
                frames.Push(d);
            }
            Assert.Equal(2, frames.Count);
            Assert.Same(data[2], frames.Pop());
            Assert.Same(data[1], frames.Pop());
        }
    }
}
