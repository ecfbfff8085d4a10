using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Common;
using DHHardWare;
using LorveRa;
using Xunit;

namespace Tests.HardWareUserTests
{
    public class CreateCheckAndLimitTests
    {
        // Main controller whose every bool query (IsUseGroupAllowInstantSample) gives the set answer.
        internal class Controller : RealProxy
        {
            bool m_bAnswer;
            public Controller(bool bAnswer) : base(typeof(IMainController)) { m_bAnswer = bAnswer; }
            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                return new ReturnMessage(m_bAnswer, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void DeviceGroupingAndMachinesPickTheCheckerAndLimiter()
        {
            RenbeToDevice device = new RenbeToDevice();
            CreateCheckAndLimit create = new CreateCheckAndLimit();
            create.m_HardWareControl = device;
            create.m_MainController = (IMainController)new Controller(true).GetTransparentProxy();
            device.m_lstManagedMachine.Add("A");
            Assert.IsType<CheckSampleMode_Common>(create.CreateSampleMode());
            Assert.IsType<LimitSampleParam_Common>(create.CreateLimitSampleParam());

            device.m_lstManagedMachine.Add("B");
            Assert.IsType<CheckSampleMode_MultiHardWareManage>(create.CreateSampleMode());
            Assert.IsType<LimitSampleParam_MultiHardWareManage_Instant>(create.CreateLimitSampleParam());

            device.SetUseTeam(1);
            create.m_MainController = (IMainController)new Controller(false).GetTransparentProxy();
            Assert.IsType<CheckSampleMode_Common_Group>(create.CreateSampleMode());
            Assert.IsType<LimitSampleParam_Common_Group>(create.CreateLimitSampleParam());
        }
    }
}
