/*
 * Gathers display constants in one static class: pixel sizes for cursors, legends, marks and
 * buttons, octave band type codes, two separate sets of weighting type codes, and sentinel values
 * that mark special rows in octave data. FormatOctaveString turns those sentinels into short
 * labels and uses the weighting code to pick the label for the weight row. The static constructor
 * fills StatItemName with localized text and sets the two scale counts, which stay public and
 * writable.
 */
namespace Display
{
    using ObdeVio;

  public  class ViewDefine
    {
        public const int DATA_LIMIT_EXPONENT = 15;
        public const int MIN_DATACOUNT = 1;
        public const double PI = 3.1415926;
        public const int MAX_LOG_PRECISION = -10;
        public const int CURSOR_WIDTH = 7;
        public const int CURSOR_HEIGHT = 4;
        public const int COORD_LENGTH = 4;
        public const int LEGEND_WIDTH = 15;
        public const int LEGEND_HEIGHT = 15;
        public const int ZoomInOutBtn_HEIGHT = 0x2d;
        public const int RIGHT_LEAVE = 4;
        public const int MARK_WIDTH = 4;
        public const int RECAL_WIDTH = 100;
        public const int RECAL_HEIGHT = 50;
        public const int TYPE_NONE_OCTAVE = -1;
        public const int TYPE_ONE_OCTAVE = 0;
        public const int TYPE_THIRD_OCTAVE = 1;
        public const int TYPE_SIXTH_OCTAVE = 2;
        public const int TYPE_TWELFTH_OCTAVE = 3;
        public const int TYPE_TWENTYFOURTH_OCTAVE = 4;
        /// <summary>
        /// These weighting codes run from 0 to 15 and are the values FormatOctaveString switches
        /// on.
        /// </summary>
        public const int WEIGHT_TYPE_NONE = 0;
        public const int WEIGHT_TYPE_A = 1;
        public const int WEIGHT_TYPE_B = 2;
        public const int WEIGHT_TYPE_C = 3;
        public const int WEIGHT_TYPE_COMBINED = 4;
        public const int WEIGHT_TYPE_BASEFREQ_K = 5;
        public const int WEIGHT_TYPE_BASEFREQ_D = 6;
        public const int WEIGHT_TYPE_BASEFREQ_F = 7;
        public const int WEIGHT_TYPE_ADDFREQ_C = 8;
        public const int WEIGHT_TYPE_ADDFREQ_E = 9;
        public const int WEIGHT_TYPE_ADDFREQ_J = 10;
        public const int WEIGHT_TYPE_ADDFREQ_M = 11;
        public const int WEIGHT_TYPE_SOUNDD = 12;
        public const int WEIGHT_TYPE_ADDFREQ_A = 13;
        public const int WEIGHT_TYPE_ADDFREQ_V = 14;
        public const int WEIGHT_TYPE_BASEFREQ_K2 = 15;
        /// <summary>
        /// A second, separate numbering that reuses 0 to 3, so these values collide with
        /// WEIGHT_TYPE_NONE through WEIGHT_TYPE_C, and a bare 2 cannot tell the two sets apart.
        /// </summary>
        public const int WEIGHT_TYPE_WD = 0;
        public const int WEIGHT_TYPE_WK = 1;
        public const int WEIGHT_TYPE_WC = 2;
        public const int WEIGHT_TYPE_L = 3;
        /// <summary>
        /// As floats these widen to exactly -10000.0, -20000.0 and -30000.0, which is why
        /// FormatOctaveString can compare against them with ==.
        /// </summary>
        public const float OCTAVE_L_VALUE = -10000f;
        public const float OCTAVE_WEIGHT_VALUE = -20000f;
        public const float OCTAVE_SUM_VALUE = -30000f;
        public const int XY_SINGLE_X_AXIS = 0;
        public const int XY_SINGLE_Y_AXIS = 1;
        public const int XY_PAIR_AXIS = 2;
        /// <summary>
        /// Mutable statics, both set to 10 in the static constructor; any assignment elsewhere
        /// changes them for every user of the class.
        /// </summary>
        public static int X_SCALE_COUNT;
        public static int Y_SCALE_COUNT;
        public static string[] StatItemName;

      /// <summary>
      /// Maps a sentinel value to its label: -10000 gives L, -30000 gives SUM, and -20000 gives the
      /// label for the weighting code in type; any other value, including real data, returns an
      /// empty string.
      /// </summary>
      public  static string FormatOctaveString(double value, int type)
        {
            if (value == -10000.0)
            {
                return "L";
            }
            if (value == -20000.0)
            {
                // Codes 0 and 12 share the label NONE, and any code outside 0 to 15 falls through
                // to the NONE after the switch; for example, type 5 returns wk and type 15 returns
                // wk(2).
                switch (type)
                {
                    case 0:
                    case 12:
                        return "NONE";

                    case 1:
                        return "A";

                    case 2:
                        return "B";

                    case 3:
                        return "C";

                    case 4:
                        return "D";

                    case 5:
                        return "wk";

                    case 6:
                        return "wd";

                    case 7:
                        return "wf";

                    case 8:
                        return "wc";

                    case 9:
                        return "we";

                    case 10:
                        return "wj";

                    case 11:
                        return "wm";

                    case 13:
                        return "wa";

                    case 14:
                        return "wv";

                    case 15:
                        return "wk(2)";
                }
                return "NONE";
            }
            if (value == -30000.0)
            {
                return "SUM";
            }
            return "";
        }

        static ViewDefine()
        {
            // 0x19 is 25 slots, filled from 25 consecutive text ids, 0x28a0 through 0x28b8, so
            // slot i always takes id 0x28a0 plus i; adding an item means growing the array and
            // extending the id run together.
            string[] strArray = new string[0x19];
            strArray[0] = MultiLanguage.GetText(0x28a0);
            strArray[1] = MultiLanguage.GetText(0x28a1);
            strArray[2] = MultiLanguage.GetText(0x28a2);
            strArray[3] = MultiLanguage.GetText(0x28a3);
            strArray[4] = MultiLanguage.GetText(0x28a4);
            strArray[5] = MultiLanguage.GetText(0x28a5);
            strArray[6] = MultiLanguage.GetText(0x28a6);
            strArray[7] = MultiLanguage.GetText(0x28a7);
            strArray[8] = MultiLanguage.GetText(0x28a8);
            strArray[9] = MultiLanguage.GetText(0x28a9);
            strArray[10] = MultiLanguage.GetText(0x28aa);
            strArray[11] = MultiLanguage.GetText(0x28ab);
            strArray[12] = MultiLanguage.GetText(0x28ac);
            strArray[13] = MultiLanguage.GetText(0x28ad);
            strArray[14] = MultiLanguage.GetText(0x28ae);
            strArray[15] = MultiLanguage.GetText(0x28af);
            strArray[0x10] = MultiLanguage.GetText(0x28b0);
            strArray[0x11] = MultiLanguage.GetText(0x28b1);
            strArray[0x12] = MultiLanguage.GetText(0x28b2);
            strArray[0x13] = MultiLanguage.GetText(0x28b3);
            strArray[20] = MultiLanguage.GetText(0x28b4);
            strArray[0x15] = MultiLanguage.GetText(0x28b5);
            strArray[0x16] = MultiLanguage.GetText(0x28b6);
            strArray[0x17] = MultiLanguage.GetText(0x28b7);
            strArray[0x18] = MultiLanguage.GetText(0x28b8);
            // The array is assigned to the public field only after every slot is filled.
            StatItemName = strArray;
            X_SCALE_COUNT = 10;
            Y_SCALE_COUNT = 10;
        }
    }
}
