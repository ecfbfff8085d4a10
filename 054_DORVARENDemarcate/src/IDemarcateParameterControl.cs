/*
 * Contract for a calibration parameter editor: item name, display mode, initialization and
 * download.
 */
namespace DORVAREN.Demarcate
{
    public interface IDemarcateParameterControl
    {
        string DemarcateItemName
        {
            get;
            set;
        }
        bool DisplayMode
        { 
            set;
            get;
        }
        void Initialize();
        void Download();
    }
}
