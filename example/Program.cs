/*
 * Builds a form with a four-column FlexGridEx, each column with its own cell editor and sorting on
 * header clicks. A check box docked above switches AllowCellDelete, and the grid's CellDeleted and
 * AllowCellDeleteChanged events are written to the console.
 */
using System;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using NorroRio.ComponentOne.Controls;
using NorroRio.Controls;

namespace NorroRio.ComponentOne.Controls.Example
{
    /// <summary>
    /// Shows FlexGridEx with both cell editors, and writes its events to the console.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            var grid = new FlexGridEx();
            grid.Dock = DockStyle.Fill;
            grid.AllowEditing = true;
            grid.AllowSorting = AllowSortingEnum.SingleColumn;
            grid.ShowSort = true;
            // Creates the Column objects; Cols[0] to Cols[3] below would throw without it.
            grid.Cols.Count = 4;
            // Only digits and ASCII letters pass, so a code like B200 can be typed but a symbol
            // such as '-' is refused.
            grid.Cols[0].Editor = new TextCellEditor(6, PermitType.Numeric | PermitType.Alphabet);
            grid.Cols[1].Editor = new TextCellEditor();
            grid.Cols[2].Editor = new NumericCellEditor(typeof(int), 9, 0);
            grid.Cols[3].Editor = new NumericCellEditor(typeof(decimal), 9, 2, true);
            grid.Cols[3].Format = "N2";
            object[][] data =
            {
                new object[] { "Code", "Name", "Quantity", "Price" },
                new object[] { "B200", "Bolt", 120, 0.35m },
                new object[] { "N050", "Nut", 80, 1234.5m },
                new object[] { null, null, null, null },
                new object[] { "W010", "Washer", null, -2.25m },
                new object[] { "A7", "anchor", 15, 12m },
            };
            // Row 0 is the header because Rows.Fixed starts at 1, so the six arrays give the
            // header plus five body rows, one of them all empty.
            grid.Rows.Count = data.Length;
            for (int r = 0; r < data.Length; r++)
            {
                for (int c = 0; c < data[r].Length; c++)
                {
                    grid[r, c] = data[r][c];
                }
            }
            grid.CellDeleted += (sender, e) => Console.WriteLine("CellDeleted: rows {0}-{1}, cols {2}-{3}",
                e.NewRange.Row1, e.NewRange.Row2, e.NewRange.Col1, e.NewRange.Col2);
            grid.AllowCellDeleteChanged += (sender, e) => Console.WriteLine("AllowCellDeleteChanged: {0}", grid.AllowCellDelete);

            var allowCellDelete = new CheckBox();
            allowCellDelete.Text = "AllowCellDelete";
            allowCellDelete.Dock = DockStyle.Top;
            allowCellDelete.Checked = grid.AllowCellDelete;
            allowCellDelete.CheckedChanged += (sender, e) => grid.AllowCellDelete = allowCellDelete.Checked;

            var form = new Form();
            form.Text = "FlexGridEx example";
            form.ClientSize = new System.Drawing.Size(460, 260);
            form.Controls.Add(grid);
            // Added last so it is docked first: WinForms lays out docked controls from the end of
            // the Controls collection, so the check box takes the top strip and the Fill grid gets
            // the rest.
            form.Controls.Add(allowCellDelete);
            Application.Run(form);
        }
    }
}
