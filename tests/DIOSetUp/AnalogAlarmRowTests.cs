extern alias DIOSetUp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Algorithm;
using Xunit;

namespace Tests.DIOSetUpTests
{
    public class AnalogAlarmRowTests
    {
        // The alarm setup window's analog row (WpfAnalog) takes the averaging count the user types;
        // a count above 100000 is refused and the row keeps the last accepted one, and the bound
        // box is told to read it back.
        [Fact]
        public void AveragingCountAbove100000IsRefusedAndTheBoxReadsTheOldOneBack()
        {
            Signal analog = new Signal();
            analog.ChangeSignalName("AI1-01");
            // WpfAnalog is internal; AlarmSetupWindow creates it for the chosen analog signal
            Type t = typeof(DIOSetUp::ParamSetup.ParamSetupPlugin).Assembly.GetType("ParamSetup.WpfAnalog");
            INotifyPropertyChanged row = (INotifyPropertyChanged)Activator.CreateInstance(t, new object[] { analog });
            PropertyInfo aveCount = t.GetProperty("AveCount");
            List<string> raised = new List<string>();
            row.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            aveCount.SetValue(row, 100000);
            aveCount.SetValue(row, 150000);

            Assert.Equal(100000, aveCount.GetValue(row));
            Assert.Equal(new[] { "AveCount", "AveCount" }, raised);
        }
    }
}
