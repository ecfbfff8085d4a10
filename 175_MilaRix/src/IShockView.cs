/*
 * Contract for SHOCK views: take a ShockManager, release resources, expose the control.
 */
using System.Windows.Controls;

namespace MilaRix
{
    /// <summary>
    /// SHOCK工程中的界面接口，
    /// </summary>
    interface IShockView
    {
        void SetParam(ShockManager shockManager);

        void Dispose();

        UserControl GetUserControl();
    }
}
