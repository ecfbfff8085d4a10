/*
 * Builds and adjusts the columns of a WPF DataGrid for an input view. Initialize stores the grid
 * and appends one factory-made column per requested type, in the given order. The display and hide
 * methods later add or drop a noise column at the end. The last column is kept at star width so it
 * fills the remaining space. Initialize must run before the other two methods, because they use
 * the stored grid.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Algorithm
{
    public class InputViewContext
    {
        private DataGrid datagrid;

        /// <summary>
        /// Repeated column types add repeated columns, and a value with no case adds nothing.
        /// Columns already on the grid are kept.
        /// </summary>
        public void Initialize(DataGrid datagrid, params ColumnTypes[] columnTypes)
        {
            this.datagrid = datagrid;
            foreach (var item in columnTypes)
            {
                switch (item)
                {
                    case ColumnTypes.Noise:
                        datagrid.Columns.Add(InputViewColumnFactory.CreateNoise());
                        break;

                    case ColumnTypes.Path:
                        datagrid.Columns.Add(InputViewColumnFactory.CreatePath());
                        break;

                    case ColumnTypes.PathInfo:
                        datagrid.Columns.Add(InputViewColumnFactory.CreatePathInfo());
                        break;

                    case ColumnTypes.SensorA:
                        datagrid.Columns.Add(InputViewColumnFactory.CreateSensorA());
                        break;

                    case ColumnTypes.SensorB:
                        datagrid.Columns.Add(InputViewColumnFactory.CreateSensorB());
                        break;

                    case ColumnTypes.Surface:
                        datagrid.Columns.Add(InputViewColumnFactory.CreateSurface());
                        break;

                    case ColumnTypes.TestArea:
                        datagrid.Columns.Add(InputViewColumnFactory.CreateTestArea());
                        break;

                    case ColumnTypes.TestInfo:
                        datagrid.Columns.Add(InputViewColumnFactory.CreateTestInfo());
                        break;

                    case ColumnTypes.TestNo:
                        datagrid.Columns.Add(InputViewColumnFactory.CreateTestNo());
                        break;

                    case ColumnTypes.TunnelNo:
                        datagrid.Columns.Add(InputViewColumnFactory.CreateTunnelNo());
                        break;
                    default:
                        
                        break;
                }
            }
            // Guards against an empty grid, for example when no column types are passed.
            if (datagrid.Columns.Count > 0)
            {
                datagrid.Columns[datagrid.Columns.Count - 1].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            }
        }

        /// <summary>
        /// [动态显示]   噪音级的列
        /// </summary>
        public void DisplayNoiseColumn()
        {
            if (datagrid.Columns.Count > 0)
            {
                // Gives the current last column a fixed width again before the noise column takes
                // over star sizing, so two columns do not share the leftover space.
                datagrid.Columns[datagrid.Columns.Count - 1].Width = InputViewColumnFactory.GetWidth(datagrid.Columns[datagrid.Columns.Count - 1]);
            }

            // There is no check for an existing noise column, so calling this twice appends two.
            datagrid.Columns.Add(InputViewColumnFactory.CreateNoise());
            if (datagrid.Columns.Count > 0)
            {
                datagrid.Columns[datagrid.Columns.Count - 1].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            }
        }

        /// <summary>
        /// [动态隐藏]  隐藏噪音级的列
        /// </summary>
        public void HiddenNoiseColumn()
        {
            if (datagrid.Columns.Count > 0)
            {
                // 如果最后一个列是噪音级的时候就删除
                bool isNoise = InputViewColumnFactory.GetIsColumnNoise(datagrid.Columns[datagrid.Columns.Count - 1]);
                // Only a trailing noise column is removed; if another column follows it, nothing
                // changes.
                if (isNoise)
                {
                    datagrid.Columns.Remove(datagrid.Columns[datagrid.Columns.Count - 1]);
                    if (datagrid.Columns.Count > 0)
                    {
                        // The new last column gets star width again, replacing the fixed width it
                        // was given when the noise column was shown.
                        datagrid.Columns[datagrid.Columns.Count - 1].Width = new DataGridLength(1, DataGridLengthUnitType.Star); 
                    }
                }
            }
        }
    }
}
