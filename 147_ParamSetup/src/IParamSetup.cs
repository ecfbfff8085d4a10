/*
 * Contract for a plugin's WPF settings control: supply, initialize, dispose.
 */
using System.Windows.Controls;
namespace ParamSetup {
    public interface IParamSetup {

        UserControl GetUserControl();

        void InitUI(bool isLoad);

        void DisposeControl();
    }
}
