extern alias LoadingChat;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xunit;
using LC = LoadingChat::ViewControl;

namespace Tests.LoadingChatTests
{
    public class LoadingModelTests
    {
        // The collection step as LoadingControl.Init and DataTable fill it: zero pressed twice with channel 2 shown
        // (UpdateZeroData adds one record per signal each time), then one working condition holding channels 2 and 3.
        // Removing channel 2's signal (LoadingChat.DeleteController) hands its channel id to RemoveData.
        [Fact]
        public void RemovingAChannel_TakesAllItsZeroAndWorkingRecords()
        {
            LC.LoadingModel model = new LC.LoadingModel();
            model.LoadParamModel.WorkingData = new ObservableCollection<LC.Working>();
            model.LoadParamModel.ZeroData = new List<LC.SignalData>();
            model.LoadParamModel.ZeroData.Add(new LC.SignalData { ChnId = 2, Data = 0.1f });
            model.LoadParamModel.ZeroData.Add(new LC.SignalData { ChnId = 2, Data = 0.2f });
            model.LoadParamModel.WorkingData.Add(new LC.Working
            {
                Id = "1",
                SignalData = new List<LC.SignalData> { new LC.SignalData { ChnId = 2, Data = 5f }, new LC.SignalData { ChnId = 3, Data = 6f } }
            });

            model.RemoveData(2);

            Assert.Empty(model.LoadParamModel.ZeroData);
            Assert.Equal(new[] { 3 }, model.LoadParamModel.WorkingData[0].SignalData.Select(s => s.ChnId));
        }
    }
}
