/*
 * Serves as the bindable row model for assigning a Signal to a measurement point. It exposes the
 * selected signal's test number, coordinate system, direction, modal-reference flag and window
 * settings, and raises PropertyChanged on edits. Two static lists are shared by all rows:
 * SourceSignals is the full candidate set, and AddedSourceSignals holds signals already chosen, so
 * Signals offers each row only what other rows have not taken. PropertyChangedHandler writes edits
 * back to the Signal and then calls InitSpectrumSignal; it unhooks itself while doing so. Static
 * helpers build the coordinate and direction choice lists and assign unused test numbers.
 */
#region namespace
using System;
using System.Collections.Generic;
using ObdeVio;
using Algorithm;
using System.Linq;
using System.Collections;
using System.Windows.Controls;
using System.Windows;
#endregion

namespace ZalneBex
{
    public class SpectrumSignal : NotifyPropertyChanged
    {
        #region Params & Properties

        /// <summary>
        /// Shared by every instance; Signals copies from it on each read.
        /// </summary>
        public static SigList SourceSignals;

        /// <summary>
        /// Signals chosen by any row; the handler swaps entries here when a row's selection
        /// changes.
        /// </summary>
        public static SigList AddedSourceSignals = new SigList();

        public int MeasureNo { get; set; }

        public bool IsInput { get; set; }

        public bool IsFirst { get; set; }

        Signal selectedSignal;
        public string SelectedSignalText
        {
            get
            {
                // With nothing selected the text is a localized placeholder from MultiLanguage.
                if (selectedSignal == null)
                {
                    return MultiLanguage.GetText(5757);
                }
                return selectedSignal.ToString();
            }
            set
            {
                // The value is ignored; setting it only raises a notification so bindings re-read
                // the getter.
                OnPropertyChanged("SelectedSignalText");
            }
        }

        public Signal OldSignal { get; set; }

        public Signal SelectedSignal
        {
            get
            {
                return selectedSignal;
            }
            set
            {
                // IsFirst records whether this is the row's first selection, and OldSignal keeps
                // the previous one so PropertyChangedHandler can release it from
                // AddedSourceSignals.
                if (this.selectedSignal == null)
                {
                    this.IsFirst = true;
                }
                else
                {
                    IsFirst = false;
                }
                OldSignal = this.selectedSignal;
                this.selectedSignal = value;
                this.OnPropertyChanged("SelectedSignalText");
                this.OnPropertyChanged("SelectedSignal");
            }
        }

        public SigList Signals
        {
            get
            {
                // Built fresh on each read: all sources minus every added signal except this row's
                // own selection. E.g. sources A, B, C with A chosen here and B elsewhere yield A
                // and C.
                SigList Signals = new SigList();

                Signals.AddRange(SourceSignals);

                foreach (Signal sig in AddedSourceSignals)
                {
                    if (sig != this.selectedSignal)
                    {
                        Signals.Remove(sig);
                    }
                }
                return Signals;
            }
        }

        int id;
        public int ID
        {
            get
            {
                return id;
            }
            set
            {
                if (value != id)
                {
                    id = value;
                    OnPropertyChanged("ID");
                }
            }
        }

        string _SignalDetail;

        public string SignalDetail
        {
            get { return _SignalDetail; }
            set { _SignalDetail = value; }
        }
        int testNumber;

        public int TestNumber
        {
            get { return testNumber; }
            set
            {
                testNumber = value;
                OnPropertyChanged("TestNumber");
            }
        }

        int structID;
        public int StructID
        {
            get
            {
                return structID;
            }
            set
            {
                if (value != structID)
                {
                    structID = value;
                    OnPropertyChanged("StructID");
                }
            }
        }

        bool isModalRef;

        public bool IsModalRef
        {
            get
            {
                return isModalRef;
            }
            set
            {
                if (isModalRef != value)
                {
                    isModalRef = value;
                    OnPropertyChanged("IsModalRef");
                }
            }
        }
        KeyValue coordinate;

        public KeyValue Coordinate
        {
            get { return coordinate; }
            set
            {
                coordinate = value;
                OnPropertyChanged("Coordinate");
            }
        }

        KeyValueList coordinates;

        public KeyValueList Coordinates
        {
            get { return coordinates; }
            set
            {
                coordinates = value;
                OnPropertyChanged("Coordinates");
            }
        }

        KeyValue direction;

        public KeyValue Direction
        {
            get { return direction; }
            set
            {
                direction = value;
                OnPropertyChanged("Direction");
            }
        }

        KeyValueList directions;

        public KeyValueList Directions
        {
            get { return directions; }
            set
            {
                directions = value;
                OnPropertyChanged("Directions");
            }
        }

        KeyValue winType;

        public KeyValue WinType
        {
            get { return winType; }
            set
            {
                winType = value;
                WIN_TYPE nWinType = (WIN_TYPE)winType.Key.ToInt();
                // Window width is shown only for force and exponential windows.
                if (nWinType == WIN_TYPE.WIN_TYPE_FORCE || nWinType == WIN_TYPE.WIN_TYPE_EXPONENT)
                {
                    IsWinWidthVisibility = true;
                }
                else
                {
                    IsWinWidthVisibility = false;
                }
                OnPropertyChanged("WinType");
            }
        }

        KeyValueList winTypes;

        public KeyValueList WinTypes
        {
            get
            {
                return winTypes;
            }
            set
            {
                winTypes = value;
                OnPropertyChanged("WinTypes");
            }
        }

        bool isWinWidthVisibility;

        public bool IsWinWidthVisibility
        {
            get { return isWinWidthVisibility; }
            set
            {
                isWinWidthVisibility = value;
                OnPropertyChanged("IsWinWidthVisibility");
            }
        }
        string winWidth;

        public string WinWidth
        {
            // winWidth is held as a fraction and shown scaled by 100 with a percent sign.
            get { return (winWidth.ToFloat() * 100).ToString(2, "f") + "%"; }
            set
            {
                winWidth = value;
                OnPropertyChanged("WinWidth");
            }
        }

        WindowParam windowParam = new WindowParam();

        public WindowParam WinParam
        {
            get { return windowParam; }
            set
            {
                // Null is ignored and the previous WindowParam kept.
                if (value != null)
                {
                    windowParam = value;
                    OnPropertyChanged("WinParam");
                }
            }
        }

        float xBlowUp = 1;

        public float XBlowUp
        {
            get { return xBlowUp; }
            set { xBlowUp = value; }
        }

        int nowStartData;

        public int NowStartData
        {
            get { return nowStartData; }
            set { nowStartData = value; }
        }

        int nowDataCount;

        public int NowDataCount
        {
            get { return nowDataCount; }
            set { nowDataCount = value; }
        }
        #endregion

        #region Interface of CRUD
        public void PropertyChangedHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The sender is expected to be a SpectrumSignal.
            SpectrumSignal ss = sender as SpectrumSignal;
            Signal sig = ss.SelectedSignal;

            // Without a selected signal there is nothing to write back; SelectedSignalText changes
            // only notify and are ignored.
            if (sig == null || e.PropertyName == "SelectedSignalText")
            {
                return;
            }
            // Unhooked because InitSpectrumSignal assigns properties that raise PropertyChanged
            // again, which would re-enter this handler; it is re-attached at the end.
            ss.PropertyChanged -= PropertyChangedHandler;

            switch (e.PropertyName)
            {
                case "TestNumber":
                    sig.SetMeaNodeID(ss.TestNumber);
                    break;
                case "Coordinate":
                    sig.SetCoordinate(ss.Coordinate.Key.ToInt());
                    break;
                case "Direction":
                    sig.SetDirection(ss.Direction.Key.ToInt());
                    break;
                case "SelectedSignal":
                    // The row's current test number is carried over to the newly chosen signal.
                    sig.SetMeaNodeID(ss.TestNumber);

                    // Releases the previous signal so other rows can offer it again, then marks
                    // the new one as taken.
                    AddedSourceSignals.Remove(ss.OldSignal);

                    AddedSourceSignals.Add(sig);
                    break;
                case "IsModalRef":
                    sig.SetModalRef(ss.IsModalRef);
                    break;
                default:
                    break;
            }

            // Reloads the row's fields from the signal.
            InitSpectrumSignal();

            ss.PropertyChanged += PropertyChangedHandler;
        }

        public void InitSpectrumSignal()
        {
            Coordinates = SpectrumSignal.GetCoordinates();

            Signal sig = this.SelectedSignal;
            if (sig == null)
            {
                // With no signal, defaults to Cartesian with the first direction.
                this.Directions = GetDrectionsXYZ();
                this.Direction = Directions[0];
                Coordinate = Coordinates[0];
            }
            else
            {
                MeasureNo = sig.GetMeasureNo();
                TestNumber = sig.GetMeaNodeID();
                IsModalRef = sig.IsModalRef();

                int coordType = sig.GetCoordinate();
                // Type 0 is Cartesian, 1 cylindrical (R, θ, Z); any other value is treated as
                // spherical (R, θ, φ).
                if (coordType == 0)
                {
                    this.Directions = SpectrumSignal.GetDrectionsXYZ();
                }
                else if (coordType == 1)
                {
                    this.Directions = SpectrumSignal.GetDrectionsR0Z();
                }
                else
                {
                    this.Directions = SpectrumSignal.GetDrectionsR0O();
                }

                // The entry whose key matches the signal's stored value is chosen, for both
                // coordinate and direction.
                this.Coordinate = this.Coordinates.Find(F => F.Key.ToInt() == coordType);

                this.Direction = this.Directions.Find(F => F.Key.ToInt() == sig.GetDirection());
            }
        }

        public static KeyValueList GetCoordinates()
        {
            KeyValueList coordinates = new KeyValueList();
            // Keys are the string forms of the coordinate type integers that InitSpectrumSignal
            // compares against.
            coordinates.Add(new KeyValue { Key = "0", Value = MultiLanguage.GetText(5706) });//"笛卡尔法"
            coordinates.Add(new KeyValue { Key = "1", Value = MultiLanguage.GetText(5708) });//"柱坐标系"
            coordinates.Add(new KeyValue { Key = "2", Value = MultiLanguage.GetText(5707) });//"球坐标系"
            return coordinates;
        }

        public static KeyValueList GetDrectionsXYZ()
        {
            KeyValueList directions = new KeyValueList();
            // All three direction lists use keys 0 to 5, so a stored direction value picks the
            // same slot in any coordinate system.
            directions.Add(new KeyValue { Key = "0", Value = "X+" });
            directions.Add(new KeyValue { Key = "1", Value = "X-" });
            directions.Add(new KeyValue { Key = "2", Value = "Y+" });
            directions.Add(new KeyValue { Key = "3", Value = "Y-" });
            directions.Add(new KeyValue { Key = "4", Value = "Z+" });
            directions.Add(new KeyValue { Key = "5", Value = "Z-" });
            return directions;
        }

        public static KeyValueList GetDrectionsR0Z()
        {
            KeyValueList directions = new KeyValueList();
            directions.Add(new KeyValue { Key = "0", Value = "R+" });
            directions.Add(new KeyValue { Key = "1", Value = "R-" });
            directions.Add(new KeyValue { Key = "2", Value = "θ+" });
            directions.Add(new KeyValue { Key = "3", Value = "θ-" });
            directions.Add(new KeyValue { Key = "4", Value = "Z+" });
            directions.Add(new KeyValue { Key = "5", Value = "Z-" });
            return directions;
        }

        public static KeyValueList GetDrectionsR0O()
        {
            KeyValueList directions = new KeyValueList();
            directions.Add(new KeyValue { Key = "0", Value = "R+" });
            directions.Add(new KeyValue { Key = "1", Value = "R-" });
            directions.Add(new KeyValue { Key = "2", Value = "θ+" });
            directions.Add(new KeyValue { Key = "3", Value = "θ-" });
            directions.Add(new KeyValue { Key = "4", Value = "φ+" });
            directions.Add(new KeyValue { Key = "5", Value = "φ-" });
            return directions;
        }

        #region Increase test number

        /// <summary>
        /// Returns the first number after the current item's test number that no item uses; a null
        /// or non-SpectrumSignal currentItem falls back to the last item. E.g. numbers 1, 2, 4 with
        /// current 1 give 3, with current 4 give 5; an empty collection gives 1. Cast throws if any
        /// element is not a SpectrumSignal.
        /// </summary>
        public static int GetTestNo(IEnumerable sourceCollection, Object currentItem)
        {
            List<SpectrumSignal> list = sourceCollection.Cast<SpectrumSignal>().ToList();

            int count = list.Count;
            if (count == 0)
            {
                return 1;
            }

            int num = 1;
            List<int> items = list.Select(F => F.TestNumber).ToList();

            SpectrumSignal sig = currentItem as SpectrumSignal;
            if (sig == null)
            {
                sig = list[count - 1];
            }
            if (sig != null)
            {
                num = sig.TestNumber;
                do
                {
                    num++;
                } while (items.Contains(num));
            }
            return num;
        }

        /// <summary>
        /// Renumbers every item after currentItem (or the last item) so each takes the next number
        /// after its predecessor, skipping numbers used by items before the current one's number.
        /// E.g. numbers 1, 5, 2, 3 with the second current give 1, 5, 6, 7.
        /// </summary>
        public static void IncreaseTestNo(IEnumerable sourceCollection, Object currentItem)
        {
            List<SpectrumSignal> list = sourceCollection.Cast<SpectrumSignal>().ToList();

            int count = list.Count;
            if (count == 0)
            {
                // An empty collection is left unchanged.
                return;
            }

            SpectrumSignal oldSig = currentItem as SpectrumSignal;
            if (oldSig == null)
            {
                oldSig = list[count - 1];
            }

            List<int> items = list.Select(F => F.TestNumber).ToList();

            int num = oldSig.TestNumber;

            int index = items.IndexOf(num);

            // Keeps only numbers that appear before the first occurrence of the current number;
            // later items are about to be overwritten, so their old numbers must not block reuse.
            items.RemoveRange(index, count - index);

            // Starts from the current number plus one, skipping any number still held by earlier
            // items.
            do
            {
                num++;
            } while (items.Contains(num));

            // Renumbering starts right after the current item's position in the list.
            index = list.IndexOf(oldSig) + 1;
            for (int i = index; i < count; i++)
            {
                if (list[i] != null)
                {
                    oldSig = list[i];
                    oldSig.TestNumber = num;
                    // The value just assigned becomes the base for the next item's number.
                    num = list[i].TestNumber;
                    do
                    {
                        num++;
                    } while (items.Contains(num));
                }
            }
        }
        #endregion
        #endregion
    }
}
