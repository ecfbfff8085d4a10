extern alias MeasureModule;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using Xunit;
using WPFArtsShow = MeasureModule::MilaRix.WPFArtsShow;
using WPFArtsProcess = MeasureModule::MilaRix.WPFArtsProcess;
using DemarcateExportExtraHelper = MeasureModule::MilaRix.DemarcateExportExtraHelper;
using DemarcateExtraParam = MeasureModule::MilaRix.DemarcateExtraParam;

namespace Tests.MeasureModuleTests
{
    public class ArtsRecordsTests
    {
        static WPFArtsProcess Step(int id, float time, float temperature, float humidity, int ts1)
        {
            return new WPFArtsProcess { StepID = id, Time = time, Temperature = temperature, ShiDu = humidity, TSOne = ts1 };
        }

        // The temperature box's programme records: ArtsProcessWindow writes each programme's Save() joined
        // by '$' to its record file and reads each segment back with Load
        [Fact]
        public void ProgrammesWrittenToTheRecordFileAreReadBackStepByStep()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                WPFArtsShow cure = new WPFArtsShow { ID = 3, ArtsName = "Cure",
                    m_WPFArtsProcess = new List<WPFArtsProcess> { Step(1, 30, 85.5f, 40, 1), Step(2, 12.5f, -20, 0, 0) } };
                WPFArtsShow hold = new WPFArtsShow { ID = 4, ArtsName = "Hold",
                    m_WPFArtsProcess = new List<WPFArtsProcess> { Step(1, 60, 25, 50, 2) } };
                string file = cure.Save() + "$" + hold.Save();

                List<WPFArtsShow> read = new List<WPFArtsShow>();
                foreach (string line in file.Split('$'))
                {
                    WPFArtsShow entry = new WPFArtsShow();
                    entry.Load(line);
                    read.Add(entry);
                }

                Assert.Equal(2, read.Count);
                Assert.Equal(3, read[0].ID);
                Assert.Equal("Cure", read[0].ArtsName);
                Assert.Equal(2, read[0].m_WPFArtsProcess.Count);
                WPFArtsProcess second = read[0].m_WPFArtsProcess[1];
                Assert.Equal(2, second.StepID);
                Assert.Equal(12.5f, second.Time);
                Assert.Equal(-20f, second.Temperature);
                Assert.Equal("Hold", read[1].ArtsName);
                Assert.Equal(2, read[1].m_WPFArtsProcess[0].TSOne);
                Assert.Equal(50f, read[1].m_WPFArtsProcess[0].ShiDu);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        // A culture that writes 12,5 must not split a step's fractional time, temperature or humidity
        // into extra fields of the record
        [Fact]
        public void StepsWithFractionsAreReadBackUnderACommaDecimalCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                WPFArtsShow cure = new WPFArtsShow { ID = 3, ArtsName = "Cure",
                    m_WPFArtsProcess = new List<WPFArtsProcess> { Step(1, 12.5f, 85.5f, 40.5f, 1) } };

                WPFArtsShow read = new WPFArtsShow();
                read.Load(cure.Save());

                WPFArtsProcess step = Assert.Single(read.m_WPFArtsProcess);
                Assert.Equal(12.5f, step.Time);
                Assert.Equal(85.5f, step.Temperature);
                Assert.Equal(40.5f, step.ShiDu);
                Assert.Equal(1, step.TSOne);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        // A record cut short keeps what was read before the cut; a programme without step rows saves as
        // nothing, so an empty programme never reaches the file as a named entry
        [Fact]
        public void ATruncatedRecordKeepsItsHeadAndAProgrammeWithoutStepsSavesNothing()
        {
            WPFArtsShow entry = new WPFArtsShow();
            entry.Load("7|Soak");
            Assert.Equal(7, entry.ID);
            Assert.Equal("Soak", entry.ArtsName);
            Assert.Null(entry.m_WPFArtsProcess);

            Assert.Equal("", new WPFArtsShow { ID = 9, ArtsName = "Empty" }.Save());
        }

        // Main controller that is not sampling; its first IsSampling answer takes 2.5 s, as a slow export would
        class Controller : RealProxy
        {
            public ConcurrentBag<int> Callers = new ConcurrentBag<int>();
            int m_nCalls;
            public Controller() : base(typeof(Common.IMainController)) { }
            public override IMessage Invoke(IMessage msg)
            {
                Callers.Add(Thread.CurrentThread.ManagedThreadId);
                if (Interlocked.Increment(ref m_nCalls) == 1) Thread.Sleep(2500);
                return new ReturnMessage(false, null, 0, null, (IMethodCallMessage)msg);
            }
        }

        // Sampling stops while the export thread is busy past StopThread's wait, then starts again: only the
        // new export thread may go on
        [Fact]
        public void AnExportThreadLeftBehindByStopEndsWhenSamplingStartsAgain()
        {
            Controller controller = new Controller();
            DemarcateExportExtraHelper helper = new DemarcateExportExtraHelper(new DemarcateExtraParam(), (Common.IMainController)controller.GetTransparentProxy());
            helper.CreateExportThread();
            Thread.Sleep(300);
            helper.StopThread();
            helper.CreateExportThread();
            Thread.Sleep(300);
            controller.Callers = new ConcurrentBag<int>();
            Thread.Sleep(2200);
            helper.StopThread();
            Assert.Single(controller.Callers.Distinct());
        }
    }
}
