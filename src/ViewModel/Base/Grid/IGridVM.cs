/*
 * Grid view model contract combining page info, columns, a data source and feature toggles, with
 * property change notification and disposal.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Web.ViewModel.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ElviLor.Web.ViewModel.Base.Grid
{
    /// <summary>
    /// Page info and column types need a public parameterless constructor; the data source type
    /// must be a reference type.
    /// </summary>
    public interface IGridVM<TPageInfo, TDataSourceDef, TColumnDef>
        : INotifyPropertyChanged, IDisposable where TPageInfo : PageInfo, new()
                                where TDataSourceDef : class
                                where TColumnDef : ColumnDef, new()
    {
        TPageInfo PageInfo { get; set; }

        int Total { get; set; }

        int FilteredTotal { get; set; }

        bool Groupable { get; }

        bool Sortable { get; }

        bool Resizable { get; }

        bool Filterable { get; }

        bool Orderable { get; }

        string DetailTemplate { get; }

        bool IncludeActions { get; }

        int TableHeight { get; }

        List<TColumnDef> Columns { get; }

        TDataSourceDef DataSource { get; }

        void SetDataList();

        /// <summary>
        /// Removes one record identified by its GUID string.
        /// </summary>
        void RemoveRecord(GuidString guid);
    }
}
