/*
 * Declares two internal delegate shapes and the IDemarcateHelper contract for a calibration item.
 * The contract exposes the item's grid, names, status, precision settings, event handler and
 * selected channels. It also covers template setup, run control, configuration, signal source
 * selection and saving.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Algorithm;
using ObdeVio;
using DH.Windows.Forms;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// Combines any number of float values into a single float.
    /// </summary>
    internal delegate float FormulaAggregation(params float[] values);

    /// <summary>
    /// Receives a row index as its only argument.
    /// </summary>
    internal delegate void SetRowIndexHandler(int index);

    public interface IDemarcateHelper : IChat
    {
        DH.Windows.Forms.RowMergedGrid DataGrid { get; set; }
        string ItemName { get;}
        string TemplateName { get; }
        DemarcateStatusEnum Status { get;}
        bool IsHorizontalGrid { get;set;}
        float Precision { get; set; }
        float SourcePrecision { get; set; }
        ADemarcateEventHandler EventHandler { get; }

        List<Channel.Channel_Key> SelectedChannel { get; set; }

        void InitializeTemplate();
        void ClearTemplate();
        void DoDemarcate();
        void Stop();
        void Pause();
        void Continus();
        bool ShowConfig();
        bool SelectSignalSource();
        void Save(ReportComment reportHeader,string fileName);

        /// <summary>
        /// 标定参数设置界面
        /// </summary>
        ADemarcateParameterControl ParameterControl { get; }
    }
}
