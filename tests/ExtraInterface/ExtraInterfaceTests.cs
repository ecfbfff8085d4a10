using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Algorithm;
using Xunit;
using Extra = ExtraInterface.ExtraInterface;

namespace Tests.ExtraInterfaceTests
{
    public class ExtraInterfaceTests
    {
        static object Call(string name, params object[] args)
        {
            return typeof(Extra).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        [Fact]
        public void LoadXmlInfoMapsIdsFirstEntryWinsAndBadIdsAreSkipped()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Extra.ConfigFilePath));
            try
            {
                File.WriteAllText(Extra.ConfigFilePath,
                    "<Root><Channel><item machineid='1' channelid='2' id='C12'/><item machineid='1' channelid='2' id='dup'/>" +
                    "<item machineid='x' channelid='3' id='bad'/></Channel>" +
                    "<Machine><item machineid='7' id='M7'/></Machine>" +
                    "<MachineStatus><item value='0' text='online'/><item value='1' text='offline'/></MachineStatus></Root>");
                Extra.LoadXmlInfo();
                Assert.Equal("C12", Call("GetChannelIdInfo", 1, 2));
                Assert.Equal("", Call("GetChannelIdInfo", 1, 3));
                Assert.Equal("M7", Call("GetMachineIdInfo", 7));
                Assert.Equal("offline", Call("GetMachineStatus", 1));

                // a missing section throws
                File.WriteAllText(Extra.ConfigFilePath, "<Root><Channel/></Root>");
                Assert.Throws<NullReferenceException>(() => Extra.LoadXmlInfo());
            }
            finally
            {
                File.Delete(Extra.ConfigFilePath);
            }
        }

        [Fact]
        public void InitDataInfoDealKeepsOneBufferPerMachineChannelPair()
        {
            Signal a = new Signal(), b = new Signal(), c = new Signal();
            a.GetAttri().m_MachineID = b.GetAttri().m_MachineID = c.GetAttri().m_MachineID = 1;
            a.GetAttri().m_MacChnID = b.GetAttri().m_MacChnID = 1;
            c.GetAttri().m_MacChnID = 2;
            a.SetSampleFreq(100f);
            b.SetSampleFreq(200f);
            Extra.InitDataInfoDeal(new List<Signal> { a, b, c });
            IList deals = (IList)typeof(Extra).GetField("m_LstDataInfoDeal", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Equal(2, deals.Count);
            Assert.NotNull(Call("GetDataInfoDeal", b));
        }
    }
}
