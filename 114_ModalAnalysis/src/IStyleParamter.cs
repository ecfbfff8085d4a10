/*
 * Contract for views that apply a StyleParamter and refresh their parameters.
 */
using Display;

namespace ModalAnalysis
{
    public interface IStyleParamter
    {
        void ParamChange(StyleParamter styleParam);

        void RefreshParam();
    }
}
