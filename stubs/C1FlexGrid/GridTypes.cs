// Stand-in for ComponentOne's C1FlexGrid (not available here): the types that the grid and its
// callers use, written from those callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public enum AllowDraggingEnum { None }
    public enum AllowResizingEnum { Columns }
    public enum AllowSortingEnum { None, SingleColumn }
    public enum HighLightEnum { WithFocus }
    public enum ShowButtonsEnum { WhenEditing }
    [Flags]
    public enum ClearFlags { Content = 1 }
    [Flags]
    public enum SortFlags { Ascending = 1, Descending = 2 }

    /// <summary>
    /// An editor that the grid hosts in a cell while it is edited.
    /// </summary>
    public interface IC1EmbeddedEditor
    {
        string C1EditorFormat(object value, string mask);
        UITypeEditorEditStyle C1EditorGetStyle();
        object C1EditorGetValue();
        void C1EditorInitialize(object value, IDictionary editorAttributes);
        bool C1EditorKeyDownFinishEdit(KeyEventArgs e);
        void C1EditorUpdateBounds(Rectangle rc);
        bool C1EditorValueIsValid();
    }

    /// <summary>
    /// A grid row: its cell values and its current position.
    /// </summary>
    public class Row
    {
        private List<object> _values = new List<object>();

        /// <summary>
        /// The row's current position in the grid.
        /// </summary>
        public int Index
        {
            get { return this._index; }
            internal set { this._index = value; }
        }
        private int _index;

        internal Row(int index)
        {
            this._index = index;
        }

        /// <summary>
        /// The value of the cell in the given column; null when it holds none.
        /// </summary>
        public object this[int col]
        {
            get { return col < this._values.Count ? this._values[col] : null; }
            set
            {
                while (this._values.Count <= col)
                {
                    this._values.Add(null);
                }
                this._values[col] = value;
            }
        }
    }

    /// <summary>
    /// A grid column: its editor and display format.
    /// </summary>
    public class Column
    {
        /// <summary>
        /// The control, implementing IC1EmbeddedEditor, that edits this column's cells.
        /// </summary>
        public Control Editor
        {
            get { return this._editor; }
            set { this._editor = value; }
        }
        private Control _editor;

        /// <summary>
        /// The format string that the column's values are shown with; null for none.
        /// </summary>
        public string Format
        {
            get { return this._format; }
            set { this._format = value; }
        }
        private string _format;
    }

    /// <summary>
    /// The grid's rows; the first Fixed of them are header rows.
    /// </summary>
    public class RowCollection
    {
        internal List<Row> Items
        {
            get { return this._items; }
        }
        private List<Row> _items = new List<Row>();

        public int Count
        {
            get { return this.Items.Count; }
            set
            {
                while (this.Items.Count < value)
                {
                    this.Items.Add(new Row(this.Items.Count));
                }
                this.Items.RemoveRange(value, this.Items.Count - value);
            }
        }

        public int Fixed
        {
            get { return this._fixed; }
            set { this._fixed = value; }
        }
        private int _fixed = 1;

        public Row this[int index]
        {
            get { return this.Items[index]; }
        }
    }

    /// <summary>
    /// The grid's columns.
    /// </summary>
    public class ColumnCollection
    {
        private List<Column> _items = new List<Column>();

        public int Count
        {
            get { return this._items.Count; }
            set
            {
                while (this._items.Count < value)
                {
                    this._items.Add(new Column());
                }
                this._items.RemoveRange(value, this._items.Count - value);
            }
        }

        public Column this[int index]
        {
            get { return this._items[index]; }
        }
    }

    /// <summary>
    /// A block of cells from (Row1, Col1) to (Row2, Col2), in either order until Normalize.
    /// </summary>
    public class CellRange
    {
        private C1FlexGrid _grid;

        public int Row1 { get { return this._row1; } }
        private int _row1;
        public int Col1 { get { return this._col1; } }
        private int _col1;
        public int Row2 { get { return this._row2; } }
        private int _row2;
        public int Col2 { get { return this._col2; } }
        private int _col2;

        public CellRange(C1FlexGrid grid, int row1, int col1, int row2, int col2)
        {
            this._grid = grid;
            this._row1 = row1;
            this._col1 = col1;
            this._row2 = row2;
            this._col2 = col2;
        }

        /// <summary>
        /// Orders the corners so that Row1 and Col1 are the top-left cell.
        /// </summary>
        public void Normalize()
        {
            int row = Math.Min(this._row1, this._row2);
            int col = Math.Min(this._col1, this._col2);
            this._row2 = Math.Max(this._row1, this._row2);
            this._col2 = Math.Max(this._col1, this._col2);
            this._row1 = row;
            this._col1 = col;
        }

        /// <summary>
        /// Whether the cell lies in the range.
        /// </summary>
        public bool Contains(int row, int col)
        {
            CellRange range = this.Normalized();
            return row >= range._row1 && row <= range._row2 && col >= range._col1 && col <= range._col2;
        }

        /// <summary>
        /// Empties every cell of the range; an empty selection (-1) clears nothing.
        /// </summary>
        public void Clear(ClearFlags flags)
        {
            CellRange range = this.Normalized();
            for (int r = Math.Max(range._row1, 0); r <= range._row2; r++)
            {
                for (int c = Math.Max(range._col1, 0); c <= range._col2; c++)
                {
                    this._grid[r, c] = null;
                }
            }
        }

        private CellRange Normalized()
        {
            CellRange range = new CellRange(this._grid, this._row1, this._col1, this._row2, this._col2);
            range.Normalize();
            return range;
        }
    }

    public delegate void RangeEventHandler(object sender, RangeEventArgs e);

    public class RangeEventArgs : EventArgs
    {
        public CellRange OldRange { get { return this._oldRange; } }
        private CellRange _oldRange;
        public CellRange NewRange { get { return this._newRange; } }
        private CellRange _newRange;

        public RangeEventArgs(CellRange oldRange, CellRange newRange)
        {
            this._oldRange = oldRange;
            this._newRange = newRange;
        }
    }

    public delegate void SortColEventHandler(object sender, SortColEventArgs e);

    public class SortColEventArgs : EventArgs
    {
        public int Col { get { return this._col; } }
        private int _col;
        public SortFlags Order { get { return this._order; } }
        private SortFlags _order;

        /// <summary>
        /// Set to true to stop the grid's own sort.
        /// </summary>
        public bool Cancel
        {
            get { return this._cancel; }
            set { this._cancel = value; }
        }
        private bool _cancel;

        public SortColEventArgs(int col, SortFlags order)
        {
            this._col = col;
            this._order = order;
        }
    }
}
