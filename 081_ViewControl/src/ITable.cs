/*
 * Contract for a table view that says which signal types it supports, builds a channel row from a
 * signal using a naming scheme, binds a collection view to its DataGrid and reports column widths.
 */
using Common;
using ObdeVio;
using FenbeVel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CheckBox = System.Windows.Controls.CheckBox;
using MessageBox = System.Windows.MessageBox;

namespace ViewControl {
    internal interface ITable {
        List<int> GetSupportSiganlType();
        BaseChannel CreateBaseChannel(Algorithm.Signal signal, NameType nameType);
        System.Windows.Controls.DataGrid DataGrid {
            get;
        }
        void SetDataSource(System.Windows.Data.ListCollectionView dataView);
        double GetColumnWidth(int columnIndex);
        void Dispose();
        UserControl GetUserControl();
    }
}
