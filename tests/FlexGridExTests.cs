/*
 * Exercises FlexGridEx through its public members and, via reflection, its protected key, mouse
 * and editing handlers: defaults, cell deletion, header-click sorting, NullBottomRowComparer and
 * behaviour after disposal. Grids builds each grid as a header row plus one data row per argument
 * array, and Column reads a column back from row 1 down, so assertions cover data rows only.
 * Create sets the current culture, and the assembly attribute runs tests one at a time.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using NorroRio.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorroRio.ComponentOne.Controls.Tests
{
    internal static class Grids
    {
        /// <summary>
        /// A FlexGridEx joined as the example joins it: code, name, quantity and price columns
        /// below a header row.
        /// </summary>
        public static FlexGridEx Create(params object[][] rows)
        {
            // Numbers are read and written as the invariant culture does.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var grid = new FlexGridEx();
            grid.AllowEditing = true;
            grid.AllowSorting = AllowSortingEnum.SingleColumn;
            grid.Cols.Count = 4;
            grid.Cols[0].Editor = new TextCellEditor(6, PermitType.Numeric | PermitType.Alphabet);
            grid.Cols[2].Editor = new NumericCellEditor(typeof(int), 9, 0);
            grid.Cols[3].Editor = new NumericCellEditor(typeof(decimal), 9, 2, true);
            grid.Cols[3].Format = "N2";
            // Row 0 is the header, so data array r lands in grid row r + 1.
            grid.Rows.Count = rows.Length + 1;
            for (int r = 0; r < rows.Length; r++)
            {
                for (int c = 0; c < rows[r].Length; c++)
                {
                    // A short array fills only its leading columns, so a one-element row sets
                    // column 0 and leaves the rest unset.
                    grid[r + 1, c] = rows[r][c];
                }
            }
            return grid;
        }

        /// <summary>
        /// Calls a protected method, throwing what it throws.
        /// </summary>
        public static object Call(object target, string name, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrowing the inner exception with its original stack lets Assert.Throws see
                // the handler's own exception type instead of TargetInvocationException.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                // Throw never returns, but a catch block must end in a jump, so this line is never
                // reached.
                throw;
            }
        }

        public static object[] Column(FlexGridEx grid, int col)
        {
            // Range(1, Count - 1) skips header row 0; with three rows it reads rows 1 and 2.
            return Enumerable.Range(1, grid.Rows.Count - 1).Select(r => grid[r, col]).ToArray();
        }
    }

    public class FlexGridExTests
    {
        [Fact]
        public void NewGridHasItsDefaultsAndRaisesAllowCellDeleteChangedOnlyOnChange()
        {
            var grid = new FlexGridEx();
            // Only non-public static fields whose names start with Default are paired with
            // properties, and exactly ten must exist.
            var defaults = typeof(FlexGridEx).GetFields(BindingFlags.NonPublic | BindingFlags.Static)
                .Where(f => f.Name.StartsWith("Default")).ToList();
            Assert.Equal(10, defaults.Count);
            foreach (FieldInfo field in defaults)
            {
                // Substring(7) strips the seven letters of Default, so DefaultAllowCellDelete maps
                // to AllowCellDelete, and DeclaredOnly limits the match to properties FlexGridEx
                // itself declares.
                PropertyInfo property = typeof(FlexGridEx).GetProperty(field.Name.Substring(7),
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                Assert.Equal(field.GetValue(null), property.GetValue(grid));
            }
            int raised = 0;
            grid.AllowCellDeleteChanged += (sender, e) => raised++;
            // Setting true raises nothing, which shows true is already the value, so the event
            // fires only on an actual change.
            grid.AllowCellDelete = true;
            Assert.Equal(0, raised);
            grid.AllowCellDelete = false;
            // A second identical assignment must not raise again, leaving the count at one.
            grid.AllowCellDelete = false;
            Assert.Equal(1, raised);
        }

        [Fact]
        public void DeleteEmptiesTheSelectionAndRaisesCellDeleted()
        {
            var grid = Grids.Create(new object[] { "B200", "Bolt", 120, 0.35m }, new object[] { "N050", "Nut", 80, 1m });
            CellRange deleted = null;
            grid.CellDeleted += (sender, e) => deleted = e.NewRange;
            // Covers the name and quantity columns of both rows, so column 0 must keep its codes.
            grid.Select(1, 1, 2, 2);
            Grids.Call(grid, "OnKeyDown", new KeyEventArgs(Keys.Delete));
            Assert.Equal(new object[] { null, null }, Grids.Column(grid, 1));
            Assert.Equal(new object[] { null, null }, Grids.Column(grid, 2));
            Assert.Equal(new object[] { "B200", "N050" }, Grids.Column(grid, 0));
            // The event's NewRange must match the selection exactly.
            Assert.Equal(new[] { 1, 1, 2, 2 }, new[] { deleted.Row1, deleted.Col1, deleted.Row2, deleted.Col2 });
        }

        /// <summary>
        /// Each case blocks deletion by one condition alone: a Shift modifier, editing turned off,
        /// or cell delete turned off.
        /// </summary>
        [Theory]
        [InlineData(Keys.Shift | Keys.Delete, true, true)]
        [InlineData(Keys.Delete, false, true)]
        [InlineData(Keys.Delete, true, false)]
        public void DeleteLeavesCellsWithAModifierOrWhenOff(Keys key, bool allowEditing, bool allowCellDelete)
        {
            var grid = Grids.Create(new object[] { "B200", "Bolt", 120, 0.35m });
            grid.AllowEditing = allowEditing;
            grid.AllowCellDelete = allowCellDelete;
            bool raised = false;
            grid.CellDeleted += (sender, e) => raised = true;
            grid.Select(1, 0, 1, 3);
            Grids.Call(grid, "OnKeyDown", new KeyEventArgs(key));
            Assert.Equal("B200", grid[1, 0]);
            Assert.False(raised);
        }

        [Fact]
        public void HeaderClicksSortBothWaysWithAllEmptyRowsLast()
        {
            var grid = Grids.Create(
                new object[] { "B200", "Bolt", 120, 0.35m },
                new object[] { null, null, null, null },
                new object[] { "W010", "Washer", null, -2.25m },
                new object[] { "N050", "Nut", 80, 1m });
            // X of 225 and Y of 2 are meant to fall in the header of the quantity column, index 2.
            var quantityHeader = new MouseEventArgs(MouseButtons.Left, 1, 2 * 110 + 5, 2, 0);
            Grids.Call(grid, "OnMouseDown", quantityHeader);
            // Ascending puts W010's empty quantity before 80 and 120, yet the fully empty row
            // stays last; descending gives 120, 80, then W010, with the empty row still last.
            Assert.Equal(new object[] { "W010", "N050", "B200", null }, Grids.Column(grid, 0));
            Grids.Call(grid, "OnMouseDown", quantityHeader);
            Assert.Equal(new object[] { "B200", "N050", "W010", null }, Grids.Column(grid, 0));
        }

        [Fact]
        public void ComparerKeepsRowOrderForSameOrNullCellsAndIgnoresCase()
        {
            var grid = Grids.Create(
                new object[] { null, "abc" },
                new object[] { null, "ABC" });
            foreach (SortFlags order in new[] { SortFlags.Ascending, SortFlags.Descending })
            {
                // Two null cells compare below zero in both orders, so row 1 stays ahead of row 2.
                Assert.True(new NullBottomRowComparer(0, 2, order).Compare(grid.Rows[1], grid.Rows[2]) < 0);
                // abc and ABC compare as equal, so case is ignored.
                Assert.Equal(0, new NullBottomRowComparer(1, 2, order).Compare(grid.Rows[1], grid.Rows[2]));
            }
        }

        [Fact]
        public void GuardsAreQuietOnlyOnceDisposed()
        {
            var grid = Grids.Create(new object[] { "B200" });
            // The throwing handler proves OnMouseDown raises MouseDown and lets its exceptions out
            // while the grid is alive.
            grid.MouseDown += (sender, e) => { throw new InvalidOperationException(); };
            var click = new MouseEventArgs(MouseButtons.Left, 1, 5, 30, 0);
            Assert.Throws<InvalidOperationException>(() => Grids.Call(grid, "OnMouseDown", click));
            // Row 9, column 9 lies outside the one-row grid, so editing there throws before
            // disposal.
            Assert.Throws<ArgumentOutOfRangeException>(() => Grids.Call(grid, "StartEditing", 9, 9, Point.Empty, true));
            grid.Dispose();
            Grids.Call(grid, "OnMouseDown", click);
            // After Dispose the same calls are quiet: the mouse handler's exception no longer
            // surfaces and StartEditing returns false.
            Assert.Equal(false, Grids.Call(grid, "StartEditing", 9, 9, Point.Empty, true));
        }
    }
}
