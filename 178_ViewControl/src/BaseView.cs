/*
 * Base for the step views. Init, SetStyleParamter and Dispose are overridable no-ops, and StepType
 * reports Non unless a view overrides it, as AlgorithmSetView does.
 */
using System.Windows;
using System.Windows.Controls;
using Display;

namespace ViewControl
{
    public class BaseView : UserControl
    {
        public virtual void Init()
        {
            
        }

        public virtual StepType StepType
        {
            get { return ViewControl.StepType.Non; }
        }

        public virtual void SetStyleParamter(StyleParamter styleParamter)
        {
            
        }

        public virtual void Dispose()
        {
            
        }
    }
}
