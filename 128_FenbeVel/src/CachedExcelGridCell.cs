/*
 * Stores one grid cell's row and column position and its completed and selected flags as plain
 * values, exposed through the IExcelGridCell contract. The constructor passes each new cell to the
 * static partial InitializeCell hook, so that setup runs before the caller gets the object.
 */
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace FenbeVel
{
    public partial class CachedExcelGridCell : IExcelGridCell
    {
        int _RowIndex;
        public int RowIndex
        {
            // NoInlining keeps each accessor a real call and stops it being folded into callers.
            // The accessors only read or write the backing field and check no range, so a negative
            // index is stored as given.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _RowIndex;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _RowIndex = value;
            }
        }

        int _ColumnIndex;
        public int ColumnIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _ColumnIndex;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _ColumnIndex = value;
            }
        }

        bool _IsCompleted;
        public bool IsCompleted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _IsCompleted;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _IsCompleted = value;
            }
        }
        bool _IsSelected;
        public bool IsSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _IsSelected;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _IsSelected = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CachedExcelGridCell()
        {
            // The hook receives the cell while its fields still hold their defaults: both indexes
            // 0 and both flags false.
            InitializeCell(this);
        }

        static partial void InitializeCell(CachedExcelGridCell cell);
    }
}
