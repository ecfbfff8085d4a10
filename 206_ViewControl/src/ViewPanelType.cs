/*
 * Holds named string constants, each a GUID in text form, for view panel kinds and a few related
 * items, so callers can refer to a name instead of repeating the text.
 */
namespace ViewControl
{
    public class ViewPanelType
    {
        /// <summary>
        /// C# inlines const strings into every assembly that reads them, so a changed value only
        /// takes effect in callers after they are rebuilt.
        /// </summary>
        public const string VIEWPANEL_RECORDER = "68A2CEEA-53C9-41AF-A4D7-B661A92C8424";
        public const string VIEWPANEL_FFT = "499716D9-63DD-4FBA-854A-0AEE1FED679E";
        public const string VIEWPANEL_OCTAVE = "34765AF1-77D7-4F0A-83B9-E3EEE4A90B66";
        public const string VIEWPANEL_XYRECORDER = "8BFCC171-30F3-43FF-B466-AE2F7EE24F4E";
        public const string VIEWPANEL_BAR = "5218217E-36E8-4C34-A10F-D8F24FD7AC2D";
        public const string VIEWPANEL_DIGITAL = "02F83D6A-EA48-41CB-8276-3DC072F61581";
        public const string METER_GUID = "D3C67B6D-3359-4215-9660-E4F6A760A121";
        public const string VIEWPANEL_2D = "85C950BE-936A-436B-A267-351613C422ED";
        public const string VIEWPANEL_TABLE = "E2B9E3E3-3CC3-42F9-9EC8-36779A9CAD07";
        public const string VIEWPANEL_OVERLOAD = "38E3A905-083F-410C-4A3D-78C05AC12343";
        public const string VIEWPANEL_SCATTERCHAT = "576EE4B6-C07E-4BB5-9EE7-77407A40AEDD";
        public const string CABLEPROJECT = "37318100-98F6-4A6B-B9D2-1DA68C9395E3";
        public const string VIEWPANEL_THREED = "86F8FFBD-A233-4712-8000-1F4391C05FBB";
        public const string VIEWPANEL_Light = "F704CF13-CEA6-4427-8840-321ACABCDD83";
        public const string WATERGAS_GUID = "3F15C94B-4EC7-4936-8F3E-EEBA197679BC";
        public const string WATERPRESS_GUID = "F644DA0A-25F7-4EEA-93FC-172CD01E99FE";
        public const string VIEWPANEL_CAMPBELL = "F68C9061-E618-4489-AC1E-D543FAD4C790";
        public const string ViewPanel_Calibration = "29C385AB-D66A-4FCE-97F6-6B3A23A91456";
        public const string ViewPanel_VARecorder = "1488EAE2-8C4B-4C65-AF39-9FDACD326014";
        public const string SPEEDMILE_GUID = "D8578AE7-33A4-40F2-9375-E8E0DF76ABB4";
    }
}
