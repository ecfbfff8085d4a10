using Algorithm;
using ZalneBex;
using Xunit;

namespace Tests.ZalneBexTests
{
    public class FileHeadInfoTests
    {
        [Fact]
        public void HeaderWrittenAsBytesReadsBackWithTheSignalHeaderBehindIt()
        {
            TransferHeader header = new TransferHeader { m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER, m_nTransType = 4 };
            FileHeadInfo info = new FileHeadInfo();
            info.SetSignalHeaderSize(1, System.Runtime.InteropServices.Marshal.SizeOf(typeof(TransferHeader)), 1);
            byte[] infoBytes = ObjectBytesMutualConvert.ObjectToBytes(info);
            byte[] headerBytes = ObjectBytesMutualConvert.ObjectToBytes(header);
            byte[] file = new byte[infoBytes.Length + headerBytes.Length];
            infoBytes.CopyTo(file, 0);
            headerBytes.CopyTo(file, infoBytes.Length);

            FileHeadInfo read = (FileHeadInfo)ObjectBytesMutualConvert.BytesToObject(file, 0, infoBytes.Length, typeof(FileHeadInfo));
            Assert.True(read.IsFlagCorrect());
            Assert.Equal(infoBytes.Length, read.GetHeadInfoSize());
            TransferHeader back = (TransferHeader)ObjectBytesMutualConvert.BytesToObject(file, read.GetHeadInfoSize(), read.GetSignalHeaderSize(), typeof(TransferHeader));
            Assert.Equal(SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER, back.m_SignalType);
            Assert.Equal(4, back.m_nTransType);
        }

        [Fact]
        public void UnfinishedSaveIsNotAccepted()
        {
            FileHeadInfo info = new FileHeadInfo();
            info.SetSignalHeaderSize(1, 64, 0);
            Assert.False(info.IsFlagCorrect());
        }
    }
}
