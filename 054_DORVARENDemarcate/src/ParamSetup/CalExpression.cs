/*
 * Fits a straight line between measured and standard values and returns it as localized text of
 * the form label plus "y=ax+b". Cal rejects empty or mismatched arrays, maps the bridge-type name
 * to index 0, 1 or 5, and has Algorithm.Calibration fit the points. The fitted intercept is scaled
 * by CalMiddleValue and then, for the chosen index only, scaled back by CalB. GetShowText then
 * supplies the label. CalB divides by exactly the factor CalMiddleValue multiplied by, so the
 * printed intercept equals the fitted one up to float rounding.
 */
using System.Collections.Generic;
using DORVAREN.Demarcate;
using ObdeVio;

namespace ParamSetup
{
    class CalExpression
    {
        /// <summary>
        /// 计算桥路出处的计算表达式
        /// </summary>
        /// <param name="standardValue"></param>
        /// <param name="measureValue"></param>
        /// <param name="reversedEnabled"></param>
        /// <param name="cycleCount"></param>
        /// <param name="selectBridgeType"></param>
        /// <param name="posion"></param>
        /// <returns></returns>
        public static List<string> Cal(float[] standardValue, float[] measureValue, bool reversedEnabled, 
            int cycleCount, string selectBridgeType, float posion)
        {
            List<string> ret = new List<string>();

            // Null, empty or unequal-length arrays give an empty list, so the caller gets no
            // expression text at all.
            if (standardValue == null || standardValue.Length == 0 || measureValue == null || measureValue.Length == 0 ||
                standardValue.Length != measureValue.Length)
            {
                return ret;
            }

            // A name that matches none of the three cases keeps index 0 and is treated like a
            // quarter bridge.
            int nBridgeType = 0;

            // Each case accepts either the DemarcateEnv constant or the localized text. Only
            // indexes 0, 1 and 5 are ever chosen here, so the 2 to 4 branches of the helpers are
            // not reached from Cal.
            if (selectBridgeType == DemarcateEnv.BridgeQuarter || selectBridgeType == MultiLanguage.GetText(35310) )
            {
                nBridgeType = 0;
            }
            else if (selectBridgeType == DemarcateEnv.BridgeHalf || selectBridgeType == MultiLanguage.GetText(35309))
            {
                nBridgeType = 1;
            }
            else if (selectBridgeType == DemarcateEnv.BridgeFull || selectBridgeType == MultiLanguage.GetText(35308))
            {
                nBridgeType = 5;
            }

            Algorithm.Calibration caler = new Algorithm.Calibration();
            // The reversed flag is passed to the calibrator as the integer 0 or 1.
            int nIsReversed = reversedEnabled ? 1 : 0;

            caler.SetParam(nIsReversed, cycleCount);
            // The fit covers all measureValue.Length points. Afterwards coefficient [1] is used as
            // the slope and [0] as the intercept.
            caler.CalCalibrationInfo(0, 1, measureValue.Length, measureValue, standardValue);
            float aCoef = caler.m_fCoefficient[1];
            // Example: full bridge (index 5) with a fitted intercept of 0.3 gives 0.3 * 4 = 1.2.
            float bCoef = CalMiddleValue(caler.m_fCoefficient[0], nBridgeType, posion);

			// All six indexes are walked, but only the one equal to nBridgeType emits text. A
			// valid input therefore always yields a list with exactly one string.
			for (int bridgeType = 0; bridgeType < 6; bridgeType++)
            {
                // 计算当前所选桥路类型的表达式
                if (nBridgeType == bridgeType)
                {
                    // Undoes the CalMiddleValue scaling: for index 5, 1.2 / 4 gives back 0.3.
                    float curBCoef = CalB(bCoef, bridgeType, posion);
                    string expression = GetShowText(bridgeType) + "y=";
                    // A slope of exactly 1 is printed as a bare "x" with no coefficient.
                    if (aCoef == 1)
                    {
                        expression += "x";
                    }
                    else
                    {
                        expression += aCoef + "x";
                    }
                    // A zero intercept is left out. A positive one gets an explicit "+", and a
                    // negative one relies on its own minus sign, so a = 2, b = -0.5 prints
                    // "y=2x-0.5".
                    if (curBCoef != 0)
                    {
                        if (curBCoef > 0)
                        {
                            expression += "+" + curBCoef;
                        }
                        else
                        {
                            expression += curBCoef;
                        }
                    }

                    ret.Add(expression);
                }
            }

            return ret;
        }

        /// <summary>
        /// Joins two localized pieces: a prefix chosen by index 0 to 5, and a quarter, half or full
        /// bridge name taken from Channel.StrainParam.GetBridgeType. Any index or bridge kind
        /// outside these cases adds nothing.
        /// </summary>
        protected static string GetShowText(int bridgeType)
        {
            string showInfo = "";
            switch (bridgeType)
            {
                case 0:
                    showInfo += MultiLanguage.GetText(35340);
                    break;

                case 1:
                    showInfo += MultiLanguage.GetText(35341);
                    break;

                case 2:
                    showInfo += MultiLanguage.GetText(35342);
                    break;

                case 3:
                    showInfo += MultiLanguage.GetText(35343);
                    break;

                case 4:
                    showInfo += MultiLanguage.GetText(35344);
                    break;

                case 5:
                    showInfo += MultiLanguage.GetText(35345);
                    break;
            }

            Channel.BRIDGE_TYPE nBridgeType = Channel.StrainParam.GetBridgeType(bridgeType);
            switch (nBridgeType)
            {
                case Channel.BRIDGE_TYPE.BRIDGE_QUARTER_TYPE:
                    showInfo += MultiLanguage.GetText(35310);
                    break;

                case Channel.BRIDGE_TYPE.BRIDGE_HALF_TYPE:
                    showInfo += MultiLanguage.GetText(35309);
                    break;

                case Channel.BRIDGE_TYPE.BRIDGE_FULL_TYPE:
                    showInfo += MultiLanguage.GetText(35308);
                    break;
            }

            return showInfo;
        }

        /// <summary>
        /// Scales the intercept by a factor for each index: 2 gives (1+posion), 3 gives 2, 4 gives
        /// 2(1+posion) and 5 gives 4, while 0 and 1 stay unchanged. Example: index 4 with posion
        /// 0.3 turns 0.5 into 0.5 * 1.3 * 2 = 1.3.
        /// </summary>
        private static float CalMiddleValue(float bCoief, int selectBridgeType, float posion)
        {
            float midValue = bCoief;

            switch (selectBridgeType)
            {
                case 2: //带温度补偿的1/4桥，补偿片与测量片处于同一个位置
                    midValue *= (1 + posion);
                    break;
                case 3://半桥，邻臂
                    midValue *= 2;
                    break;
                case 4://带温度补偿的半桥，测量、补偿片分别位于两个桥臂，全桥，补偿片贴在测量片+X方向
                    midValue *= (1 + posion);
                    midValue *= 2;
                    break;
                case 5://全桥
                    midValue *= 4;
                    break;
            }
            return midValue;
        }

        /// <summary>
        /// The exact inverse of CalMiddleValue: each index divides by the same factor it multiplied
        /// by there.
        /// </summary>
        private static float CalB(float middleValue, int bridgeType, float posion)
        {
            float b = middleValue;
            switch (bridgeType)
            {
                case 2://带温度补偿的1/4桥，补偿片与测量片处于同一个位置
                    b /= (1 + posion);
                    break;
                case 3://半桥，邻臂
                    b /= 2;
                    break;
                case 4://带温度补偿的半桥，测量、补偿片分别位于两个桥臂，全桥，补偿片贴在测量片+X方向
                    b /= (1 + posion);
                    b /= 2;
                    break;
                case 5://全桥
                    b /= 4;
                    break;
            }
            return b;
        }
    }
}
