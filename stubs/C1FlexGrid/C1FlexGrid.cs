// Stand-in for ComponentOne's C1FlexGrid (not available here): a plain grid that holds, paints,
// selects, sorts through OnBeforeSort and edits cells through IC1EmbeddedEditor, written from
// what FlexGridEx and its editors call.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    /// <summary>
    /// A grid of cells with a fixed header row.
    /// </summary>
    public class C1FlexGrid : Control
    {
        private const int ColumnWidth = 110;

        private RowCollection _rows = new RowCollection();
        private ColumnCollection _cols = new ColumnCollection();
        private int _row = -1;
        private int _col = -1;
        private int _rowSel = -1;
        private int _colSel = -1;
        private bool _selecting;
        private int _sortCol = -1;
        private SortFlags _sortOrder;
        private Control _editor;
        private int _editRow;
        private int _editCol;

        public C1FlexGrid()
        {
            this.DoubleBuffered = true;
            this.BackColor = SystemColors.Window;
        }

        #region Stored settings

        public AllowDraggingEnum AllowDragging
        {
            get { return this._allowDragging; }
            set { this._allowDragging = value; }
        }
        private AllowDraggingEnum _allowDragging;

        public AllowResizingEnum AllowResizing
        {
            get { return this._allowResizing; }
            set { this._allowResizing = value; }
        }
        private AllowResizingEnum _allowResizing;

        public HighLightEnum HighLight
        {
            get { return this._highLight; }
            set { this._highLight = value; }
        }
        private HighLightEnum _highLight;

        public ShowButtonsEnum ShowButtons
        {
            get { return this._showButtons; }
            set { this._showButtons = value; }
        }
        private ShowButtonsEnum _showButtons;

        public bool AllowDelete
        {
            get { return this._allowDelete; }
            set { this._allowDelete = value; }
        }
        private bool _allowDelete;

        public bool AutoClipboard
        {
            get { return this._autoClipboard; }
            set { this._autoClipboard = value; }
        }
        private bool _autoClipboard;

        #endregion

        /// <summary>
        /// Whether a click on a header cell sorts by that column.
        /// </summary>
        public AllowSortingEnum AllowSorting
        {
            get { return this._allowSorting; }
            set { this._allowSorting = value; }
        }
        private AllowSortingEnum _allowSorting;

        /// <summary>
        /// Whether the header shows the mark that ShowSortAt set.
        /// </summary>
        public bool ShowSort
        {
            get { return this._showSort; }
            set
            {
                this._showSort = value;
                this.Invalidate();
            }
        }
        private bool _showSort;

        /// <summary>
        /// Whether a double-click or F2 edits a cell with its column's editor.
        /// </summary>
        public bool AllowEditing
        {
            get { return this._allowEditing; }
            set { this._allowEditing = value; }
        }
        private bool _allowEditing;

        public RowCollection Rows
        {
            get { return this._rows; }
        }

        public ColumnCollection Cols
        {
            get { return this._cols; }
        }

        /// <summary>
        /// The value of a cell.
        /// </summary>
        public object this[int row, int col]
        {
            get { return this._rows[row][col]; }
            set
            {
                this._rows[row][col] = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// The selected cells, from the cell first clicked to the cell the selection extends to.
        /// </summary>
        public CellRange Selection
        {
            get { return new CellRange(this, this._row, this._col, this._rowSel, this._colSel); }
        }

        /// <summary>
        /// Selects the cells from (row, col) to (rowSel, colSel).
        /// </summary>
        public void Select(int row, int col, int rowSel, int colSel)
        {
            this._row = row;
            this._col = col;
            this._rowSel = rowSel;
            this._colSel = colSel;
            this.Invalidate();
        }

        /// <summary>
        /// Reorders the rows below the header with the comparer; each Row's Index follows.
        /// </summary>
        public void Sort(IComparer comparer)
        {
            int fixedCount = Math.Min(this._rows.Fixed, this._rows.Count);
            Row[] body = this._rows.Items.GetRange(fixedCount, this._rows.Count - fixedCount).ToArray();
            Array.Sort(body, comparer);
            this._rows.Items.RemoveRange(fixedCount, body.Length);
            this._rows.Items.AddRange(body);
            for (int i = 0; i < this._rows.Count; i++)
            {
                this._rows[i].Index = i;
            }
            this.Invalidate();
        }

        /// <summary>
        /// Shows the sort mark for the order on the column's header.
        /// </summary>
        public void ShowSortAt(SortFlags order, int col)
        {
            this._sortOrder = order;
            this._sortCol = col;
            this.Invalidate();
        }

        /// <summary>
        /// Raised when a header click asks for a sort.
        /// </summary>
        public event SortColEventHandler BeforeSort;

        /// <summary>
        /// Raises BeforeSort. The grid itself sorts nothing: a handler or override does.
        /// </summary>
        protected virtual void OnBeforeSort(SortColEventArgs e)
        {
            if (this.BeforeSort != null)
                this.BeforeSort(this, e);
        }

        /// <summary>
        /// Opens the column's editor on the cell. Returns false when editing is off, the cell is a
        /// header or its column has no editor.
        /// </summary>
        protected virtual bool StartEditing(int row, int col, Point ptMouse, bool dblClick)
        {
            Control editor = this._cols[col].Editor;
            object value = this[row, col];
            if (!this.AllowEditing || row < this._rows.Fixed || editor == null)
                return false;
            if (editor.Parent != this)
            {
                editor.Visible = false;
                this.Controls.Add(editor);
                editor.KeyDown += this.Editor_KeyDown;
                editor.Leave += this.Editor_Leave;
            }
            Hashtable attributes = new Hashtable();
            attributes["Font"] = this.Font;
            attributes["Format"] = this._cols[col].Format;
            ((IC1EmbeddedEditor)editor).C1EditorInitialize(value, attributes);
            ((IC1EmbeddedEditor)editor).C1EditorUpdateBounds(this.GetCellRect(row, col));
            this._editRow = row;
            this._editCol = col;
            this._editor = editor;
            editor.Visible = true;
            editor.Focus();
            return true;
        }

        private void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (sender != this._editor)
                return;
            if (((IC1EmbeddedEditor)sender).C1EditorKeyDownFinishEdit(e))
            {
                e.SuppressKeyPress = true;
                this.FinishEditing();
            }
            else if (e.KeyData == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                this.CloseEditor();
            }
        }

        private void Editor_Leave(object sender, EventArgs e)
        {
            this.FinishEditing();
        }

        /// <summary>
        /// Stores the editor's value and closes it when the editor finds it valid; otherwise the
        /// edit goes on.
        /// </summary>
        private void FinishEditing()
        {
            IC1EmbeddedEditor editor = this._editor as IC1EmbeddedEditor;
            if (editor == null || !editor.C1EditorValueIsValid())
                return;
            this[this._editRow, this._editCol] = editor.C1EditorGetValue();
            this.CloseEditor();
        }

        private void CloseEditor()
        {
            Control editor = this._editor;
            this._editor = null;
            editor.Visible = false;
            this.Focus();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyData == Keys.F2 && this._row >= 0)
                this.StartEditing(this._row, this._col, Point.Empty, false);
        }

        /// <summary>
        /// A click on a header asks for a sort (descending when the column is sorted ascending); a
        /// click on a cell selects it, or with Shift extends the selection to it.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            this.Focus();
            int row, col;
            if (e.Button != MouseButtons.Left || !this.HitTest(e.Location, out row, out col))
                return;
            if (row < this._rows.Fixed)
            {
                if (this.AllowSorting != AllowSortingEnum.None)
                {
                    bool descending = col == this._sortCol && this._sortOrder == SortFlags.Ascending;
                    this.OnBeforeSort(new SortColEventArgs(col, descending ? SortFlags.Descending : SortFlags.Ascending));
                }
                return;
            }
            if ((Control.ModifierKeys & Keys.Shift) == 0 || this._row < 0)
            {
                this._row = row;
                this._col = col;
            }
            this.Select(this._row, this._col, row, col);
            this._selecting = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int row, col;
            if (this._selecting && this.HitTest(e.Location, out row, out col) && row >= this._rows.Fixed)
                this.Select(this._row, this._col, row, col);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this._selecting = false;
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            int row, col;
            if (this.HitTest(e.Location, out row, out col))
                this.StartEditing(row, col, e.Location, true);
        }

        private int RowHeight
        {
            get { return this.Font.Height + 8; }
        }

        private Rectangle GetCellRect(int row, int col)
        {
            return new Rectangle(col * ColumnWidth, row * this.RowHeight, ColumnWidth, this.RowHeight);
        }

        private bool HitTest(Point pt, out int row, out int col)
        {
            row = pt.Y / this.RowHeight;
            col = pt.X / ColumnWidth;
            return pt.X >= 0 && pt.Y >= 0 && row < this._rows.Count && col < this._cols.Count;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            CellRange selection = this.Selection;
            for (int r = 0; r < this._rows.Count; r++)
            {
                for (int c = 0; c < this._cols.Count; c++)
                {
                    Rectangle rc = this.GetCellRect(r, c);
                    bool header = r < this._rows.Fixed;
                    bool selected = !header && selection.Contains(r, c);
                    object value = this[r, c];
                    IC1EmbeddedEditor editor = this._cols[c].Editor as IC1EmbeddedEditor;
                    string text = !header && editor != null ? editor.C1EditorFormat(value, this._cols[c].Format)
                        : Convert.ToString(value);
                    e.Graphics.FillRectangle(header ? SystemBrushes.Control : selected ? SystemBrushes.Highlight : SystemBrushes.Window, rc);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, rc);
                    TextRenderer.DrawText(e.Graphics, text, this.Font, rc, selected ? SystemColors.HighlightText : SystemColors.ControlText,
                        TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                    if (header && this.ShowSort && c == this._sortCol)
                    {
                        int x = rc.Right - 14;
                        int y = rc.Top + rc.Height / 2;
                        int tip = this._sortOrder == SortFlags.Descending ? 4 : -4;
                        e.Graphics.FillPolygon(SystemBrushes.ControlText,
                            new Point[] { new Point(x, y - tip), new Point(x + 8, y - tip), new Point(x + 4, y + tip) });
                    }
                }
            }
        }
    }
}
