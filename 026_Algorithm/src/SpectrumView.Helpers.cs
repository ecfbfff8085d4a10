using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Algorithm;
using FenbeVel;
using ObdeVio;
using ZalneBex;
using SpectrumSignal = ZalneBex.SpectrumSignal;

namespace Algorithm
{
    // The view's helpers that cast their arguments, as in AnalysisMath's MathView.cs: each one hands
    // on to the member of the control, the spectrum group, its trigger step or the signal.
    public partial class SpectrumView
    {
        #region controls
        internal static void ApplySelectedIndex(object selector, int index)
        {
            ((Selector)selector).SelectedIndex = index;
        }

        internal static void ApplySelectedValue(object selector, object value)
        {
            ((Selector)selector).SelectedValue = value;
        }

        internal static void ApplySelectedItem(object selector, object item)
        {
            ((Selector)selector).SelectedItem = item;
        }

        internal static void SetComboBoxText(object comboBox, object text)
        {
            ((ComboBox)comboBox).Text = (string)text;
        }

        internal static void ApplyNumericValue(object numericBox, double value)
        {
            ((NumericBox)numericBox).Value = value;
        }

        internal static void ApplyIsEnabled(object element, bool isEnabled)
        {
            ((UIElement)element).IsEnabled = isEnabled;
        }

        internal static void ApplyVisibility(object element, Visibility visibility)
        {
            ((UIElement)element).Visibility = visibility;
        }

        internal static void ApplyContent(object control, object content)
        {
            ((ContentControl)control).Content = content;
        }

        internal static void ApplyTag(object element, object tag)
        {
            ((FrameworkElement)element).Tag = tag;
        }

        internal static ItemCollection ReadItems(object itemsControl)
        {
            return ((ItemsControl)itemsControl).Items;
        }

        internal static void AddItem(object items, object item)
        {
            ((ItemCollection)items).Add(item);
        }

        internal static void ClearItems(object items)
        {
            ((ItemCollection)items).Clear();
        }

        internal static void ClearSignalList(object signals)
        {
            ((SigList)signals).Clear();
        }

        internal static object FloatToText(float value)
        {
            return System.Convert.ToString(value);
        }
        #endregion

        #region spectrum group and its trigger step
        internal static AVERAGE_TYPE ReadAverageType(object group)
        {
            return ((SpectrumGroup)group).AverageType;
        }

        internal static int ReadAverageCount(object group)
        {
            return ((SpectrumGroup)group).AverageCount;
        }

        internal static float ReadExpValue(object group)
        {
            return ((SpectrumGroup)group).ExpValue;
        }

        internal static int GetOverlap(object group)
        {
            return ((SpectrumGroup)group).Overlap;
        }

        internal static int ReadTransType(object group)
        {
            return ((SpectrumGroup)group).TransType;
        }

        internal static object ReadTrigTimeAlgorithm(object group)
        {
            return ((SpectrumGroup)group).GetTrigTimeAlgorithm();
        }

        internal static bool QueryIsOnLine(object analysis)
        {
            return ((Analysis)analysis).IsOnLine;
        }

        internal static int ReadStoreType(object trigAlg)
        {
            return ((TrigTimeAlgorithm)trigAlg).GetStoreType();
        }

        internal static int ReadTrigType(object trigAlg)
        {
            return ((TrigTimeAlgorithm)trigAlg).GetTrigType();
        }

        internal static Signal ReadTrigSignal(object trigAlg)
        {
            return ((TrigTimeAlgorithm)trigAlg).GetTrigSignal();
        }

        internal static float ReadTrigLevel(object trigAlg)
        {
            return ((TrigTimeAlgorithm)trigAlg).GetTrigLevel();
        }

        internal static bool QueryNegativeTrig(object trigAlg)
        {
            return ((TrigTimeAlgorithm)trigAlg).IsNegativeTrig();
        }

        internal static int ReadDelayCount(object trigAlg)
        {
            return ((TrigTimeAlgorithm)trigAlg).GetDelayCount();
        }

        internal static int ReadPPPercent(object trigAlg)
        {
            return ((TrigTimeAlgorithm)trigAlg).GetPPPercent();
        }

        internal static bool QueryAutoDelData(object trigAlg)
        {
            return ((TrigTimeAlgorithm)trigAlg).IsAutoDelData();
        }

        internal static bool QueryDblClickDelData(object trigAlg)
        {
            return ((TrigTimeAlgorithm)trigAlg).IsDblClickDelData();
        }

        internal static bool QueryHandDelData(object trigAlg)
        {
            return ((TrigTimeAlgorithm)trigAlg).IsHandDelData();
        }

        internal static bool QuerySaveBlockData(object trigAlg)
        {
            return ((TrigTimeAlgorithm)trigAlg).IsSaveBlockData();
        }
        #endregion

        #region signals
        internal static int ReadSignalType(object signal)
        {
            return ((Signal)signal).GetSignalType();
        }

        internal static string ReadSignalName(object signal)
        {
            return ((Signal)signal).GetName();
        }

        internal static int ReadMeaNodeId(object signal)
        {
            return ((Signal)signal).GetMeaNodeID();
        }

        internal static int ReadSignalCoordinate(object signal)
        {
            return ((Signal)signal).GetCoordinate();
        }

        internal static bool QueryContinueSampleMode(object signal)
        {
            return ((Signal)signal).IsContinueSampleMode();
        }

        internal static bool QuerySignalValid(object signal)
        {
            return ((Signal)signal).IsSignalValid();
        }

        internal static bool ReadSignalIsSave(object signal)
        {
            return ((Signal)signal).IsStoreData();
        }

        internal static int GetSignalColor(object signal)
        {
            return ((Signal)signal).GetColor();
        }

        internal static object ColorToBrush(int color)
        {
            return ElriTix.GetColorBrush(color);
        }

        internal static Color GetBrushColor(object brush)
        {
            return ((SolidColorBrush)brush).Color;
        }

        internal static object ReadTrigTimeAttri(object trigSignal)
        {
            return ((TrigTimeSignal)trigSignal).GetTrigTimeAttri();
        }
        #endregion

        #region rows of the channel tables
        internal static KeyValueList ReadDefaultCoordinates()
        {
            return SpectrumSignal.GetCoordinates();
        }

        internal static KeyValueList ReadDirectionsXYZ()
        {
            return SpectrumSignal.GetDrectionsXYZ();
        }

        internal static object ReadDirectionsR0Z()
        {
            return SpectrumSignal.GetDrectionsR0Z();
        }

        internal static KeyValueList ReadDirectionsR0O()
        {
            return SpectrumSignal.GetDrectionsR0O();
        }

        internal static KeyValueList ReadDirections(object row)
        {
            return ((SpectrumSignal)row).Directions;
        }

        internal static KeyValueList ReadCoordinates(object row)
        {
            return ((SpectrumSignal)row).Coordinates;
        }

        internal static KeyValueList ReadWinTypes(object row)
        {
            return ((SpectrumSignal)row).WinTypes;
        }

        internal static object ReadSelectedSignal(object row)
        {
            return ((SpectrumSignal)row).SelectedSignal;
        }

        internal static void ApplyTestNumber(object row, int testNumber)
        {
            ((SpectrumSignal)row).TestNumber = testNumber;
        }

        internal static void ApplySignalDetail(object row, object detail)
        {
            ((SpectrumSignal)row).SignalDetail = (string)detail;
        }

        internal static void ApplyCoordinates(object row, KeyValueList coordinates)
        {
            ((SpectrumSignal)row).Coordinates = coordinates;
        }

        internal static void ApplyDirections(object row, KeyValueList directions)
        {
            ((SpectrumSignal)row).Directions = directions;
        }

        internal static void ApplyCoordinate(object row, KeyValue coordinate)
        {
            ((SpectrumSignal)row).Coordinate = coordinate;
        }

        internal static void ApplyWinType(object row, KeyValue winType)
        {
            ((SpectrumSignal)row).WinType = winType;
        }

        internal static void ApplyWinWidth(object row, object winWidth)
        {
            ((SpectrumSignal)row).WinWidth = (string)winWidth;
        }

        internal static void ApplyIsInput(object row, bool isInput)
        {
            ((SpectrumSignal)row).IsInput = isInput;
        }
        #endregion

        #region rows of the result list
        internal static object ReadMathShowGroupName(object group, int index)
        {
            return ((Group)group).GetMathShowGroupName(index);
        }

        internal static int ReadGroupSignalStatus(object group)
        {
            return ((Group)group).GetGroupSignalStatus();
        }

        internal static string ReadGroupAlgName(object group)
        {
            return ((Group)group).GetGroupAlgName();
        }

        internal static void ApplyShowGroupName(object groupMessage, object name)
        {
            ((GroupMessage)groupMessage).ShowGroupName = (string)name;
        }

        internal static void ApplyModule(object groupMessage, object module)
        {
            ((GroupMessage)groupMessage).Module = (string)module;
        }

        internal static void ApplyMeasure(object groupMessage, object measure)
        {
            ((GroupMessage)groupMessage).Measure = (string)measure;
        }

        internal static void ApplyGroup(object groupMessage, object group)
        {
            ((GroupMessage)groupMessage).Group = (Group)group;
        }

        internal static void ApplyMathImage(object groupMessage, object image)
        {
            ((GroupMessage)groupMessage).MathImage = (ImageSource)image;
        }

        internal static void ApplyMaxRand(object groupMessage, double value)
        {
            ((GroupMessage)groupMessage).MaxRand = value;
        }

        internal static void ApplyMinRand(object groupMessage, double value)
        {
            ((GroupMessage)groupMessage).MinRand = value;
        }

        internal static void ApplyIsShowOffline(object groupMessage, bool isShow)
        {
            ((GroupMessage)groupMessage).IsShowOFFline = isShow;
        }

        internal static void ApplySignalStatus(object groupMessage, int status)
        {
            ((GroupMessage)groupMessage).SignalStatus = status;
        }

        internal static void ApplyGroupMessageIsSave(object groupMessage, bool isSave)
        {
            ((GroupMessage)groupMessage).IsSave = isSave;
        }

        internal static void ApplyName(object groupMessage, object name)
        {
            ((GroupMessage)groupMessage).Name = (string)name;
        }

        internal static void ApplySetup(object groupMessage, object setup)
        {
            ((GroupMessage)groupMessage).Setup = (string)setup;
        }

        internal static void ApplySignalMessage(object groupMessage, object signalMessage)
        {
            ((GroupMessage)groupMessage).SignalMessage = (SignalMessage)signalMessage;
        }

        internal static object ReadSignalMessage(object groupMessage)
        {
            return ((GroupMessage)groupMessage).SignalMessage;
        }

        internal static void ApplySignalId(object signalMessage, int id)
        {
            ((SignalMessage)signalMessage).ID = id;
        }

        internal static void ApplyGroupMessage(object signalMessage, object groupMessage)
        {
            ((SignalMessage)signalMessage).GroupMessage = (GroupMessage)groupMessage;
        }

        internal static void ApplySignal(object signalMessage, object signal)
        {
            ((SignalMessage)signalMessage).Signal = (Signal)signal;
        }

        internal static void ApplySignalName(object signalMessage, object name)
        {
            ((SignalMessage)signalMessage).SignalName = (string)name;
        }

        internal static void ApplySignalMessageIsSave(object signalMessage, bool isSave)
        {
            ((SignalMessage)signalMessage).IsSave = isSave;
        }

        internal static void SetMessageValid(object signalMessage, bool isValid)
        {
            ((SignalMessage)signalMessage).IsValid = isValid;
        }

        internal static void SetMessageColor(object signalMessage, Color color)
        {
            ((SignalMessage)signalMessage).Color = color;
        }
        #endregion
    }

    internal static class NumericBoxInput
    {
        /// <summary>
        /// True while the box holds no text (the user has cleared it and not typed a number yet).
        /// </summary>
        internal static bool IsKeyBoardNull(this NumericBox box)
        {
            return string.IsNullOrWhiteSpace(box.Text);
        }
    }
}
