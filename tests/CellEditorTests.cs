/*
 * Tests for the cell editors and their text boxes, which call the protected handlers through
 * Grids.Call with a member name and arguments. Key presses check what typing lets in, key downs on
 * a hosted editor check what the grid stores, and Validating calls check the final check.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NorroRio.Controls;
using Xunit;

namespace NorroRio.ComponentOne.Controls.Tests
{
    public class CellEditorTests
    {
        /// <summary>
        /// Puts the text and caret in place, sends one character to OnKeyPress, and reports true
        /// when the box left Handled false, meaning the character would go in.
        /// </summary>
        private static bool Accepts(TextBox box, string text, int caret, char key)
        {
            box.Text = text;
            box.SelectionStart = caret;
            var e = new KeyPressEventArgs(key);
            Grids.Call(box, "OnKeyPress", e);
            return !e.Handled;
        }

        /// <summary>
        /// The key goes to the editor's own OnKeyDown, which raises KeyDown; the grid subscribed to
        /// that event when it first hosted the editor. Enter is expected to store the value, Escape
        /// to close without storing, and F2 only to leave the editor open.
        /// </summary>
        private static void Edit(FlexGridEx grid, int row, int col, string text, Keys key)
        {
            Assert.True((bool)Grids.Call(grid, "StartEditing", row, col, Point.Empty, true));
            if (text != null)
                grid.Cols[col].Editor.Text = text;
            Grids.Call(grid.Cols[col].Editor, "OnKeyDown", new KeyEventArgs(key));
        }

        [Fact]
        public void TextCellEditorStoresTextOnEnterAndNothingOnEscape()
        {
            // Row 1 is the first body row; StartEditing refuses the header row above it.
            var grid = Grids.Create(new object[] { "B200" });
            Edit(grid, 1, 0, null, Keys.F2);
            Assert.Equal("B200", grid.Cols[0].Editor.Text);
            Assert.False(Accepts(grid.Cols[0].Editor as TextBox, "B200", 4, '-'));
            Edit(grid, 1, 0, "B201", Keys.Enter);
            Assert.Equal("B201", grid[1, 0]);
            // Escape reaches the grid's key handler, which closes the editor without storing, so
            // the cell keeps B201.
            Edit(grid, 1, 0, "X", Keys.Escape);
            Assert.Equal("B201", grid[1, 0]);
            Assert.Equal("B201", ((TextCellEditor)grid.Cols[0].Editor).C1EditorFormat(grid[1, 0], null));
        }

        [Fact]
        public void NumericCellEditorStoresCellTypeOnEnterAndInitialValueOnEscape()
        {
            var grid = Grids.Create(new object[] { "B200", "Bolt", 120, 1234.5m });
            Edit(grid, 1, 3, null, Keys.F2);
            // Opening the editor is expected to show the cell through the column's N2 format.
            Assert.Equal("1,234.50", grid.Cols[3].Editor.Text);
            Edit(grid, 1, 3, "-12.5", Keys.Enter);
            Assert.Equal(-12.5m, grid[1, 3]);
            Edit(grid, 1, 2, "42", Keys.Enter);
            // The int column must store a boxed int, not the decimal that the text box parses.
            Assert.Equal(42, grid[1, 2]);
            Edit(grid, 1, 3, "7", Keys.Escape);
            Assert.Equal(-12.5m, grid[1, 3]);
            Assert.Equal("1,234.50", ((NumericCellEditor)grid.Cols[3].Editor).C1EditorFormat(1234.5m, "N2"));
        }

        [Fact]
        public void GetValueIsBoxedAsCellType()
        {
            foreach (Type type in new[] { typeof(short), typeof(int), typeof(long), typeof(float), typeof(double), typeof(decimal) })
            {
                var editor = new NumericCellEditor(type);
                editor.Text = "12";
                Assert.IsType(type, editor.C1EditorGetValue());
            }
            // A type outside the supported six falls back to decimal.
            Assert.IsType<decimal>(new NumericCellEditor(typeof(byte)) { Text = "12" }.C1EditorGetValue());
        }

        /// <summary>
        /// For example, "-" with SetEmpty first becomes empty, and that empty text then goes
        /// through SetZero, giving "0". Undo restores the initialized 5.
        /// </summary>
        [Theory]
        [InlineData("", ValidateNumEmptyAction.None, ValidateNumMinusOnlyAction.None, true, "")]
        [InlineData("", ValidateNumEmptyAction.Undo, ValidateNumMinusOnlyAction.None, true, "5")]
        [InlineData("", ValidateNumEmptyAction.Invalid, ValidateNumMinusOnlyAction.None, false, "")]
        [InlineData("", ValidateNumEmptyAction.SetZero, ValidateNumMinusOnlyAction.None, true, "0")]
        [InlineData("-", ValidateNumEmptyAction.None, ValidateNumMinusOnlyAction.None, true, "-")]
        [InlineData("-", ValidateNumEmptyAction.None, ValidateNumMinusOnlyAction.Undo, true, "5")]
        [InlineData("-", ValidateNumEmptyAction.None, ValidateNumMinusOnlyAction.Invalid, false, "-")]
        [InlineData("-", ValidateNumEmptyAction.SetZero, ValidateNumMinusOnlyAction.SetEmpty, true, "0")]
        [InlineData("-", ValidateNumEmptyAction.None, ValidateNumMinusOnlyAction.SetZero, true, "0")]
        [InlineData("-", ValidateNumEmptyAction.None, ValidateNumMinusOnlyAction.SetMinusOne, true, "-1")]
        [InlineData("123456", ValidateNumEmptyAction.None, ValidateNumMinusOnlyAction.None, false, "123456")]
        public void EmptyAndMinusOnlyTextFollowTheActionsThenTheBoxCheck(string text, ValidateNumEmptyAction empty,
            ValidateNumMinusOnlyAction minusOnly, bool valid, string result)
        {
            // Five integer digits, two decimal places and a minus sign are allowed, so "123456"
            // fails the box check.
            var editor = new NumericCellEditor(typeof(decimal), 5, 2, true);
            editor.ValidateEmptyAction = empty;
            editor.ValidateMinusOnlyAction = minusOnly;
            var attributes = new Hashtable();
            attributes["Font"] = editor.Font;
            editor.C1EditorInitialize(5m, attributes);
            editor.Text = text;
            Assert.Equal(valid, editor.C1EditorValueIsValid());
            Assert.Equal(result, editor.Text);
        }

        [Fact]
        public void PermitTypeLetsInOnlyItsKinds()
        {
            char[] samples = { '7', 'q', '#', ' ', '\u3042' };
            // The space counts as Symbol because it lies in ' ' to '~'; the last sample lies above
            // ASCII, so it is Wide.
            PermitType[] kinds = { PermitType.Numeric, PermitType.Alphabet, PermitType.Symbol, PermitType.Symbol, PermitType.Wide };
            var box = new PermitTextBox();
            foreach (PermitType permit in new[] { PermitType.Numeric, PermitType.Alphabet, PermitType.Symbol, PermitType.Wide })
            {
                box.PermitType = permit;
                for (int i = 0; i < samples.Length; i++)
                {
                    Assert.Equal(kinds[i] == permit, Accepts(box, "", 0, samples[i]));
                }
                // Backspace is a control character and passes whatever PermitType is.
                Assert.True(Accepts(box, "", 0, '\b'));
            }
        }

        [Fact]
        public void NumericTextBoxKeepsTypingWithinDigitsPlacesAndMinus()
        {
            var box = new NumericTextBox { DecimalDigits = 3, DecimalPlace = 2 };
            // "12.34" has two integer digits of three and two places of two, so the key is taken.
            Assert.True(Accepts(box, "12.3", 4, '4'));
            Assert.False(Accepts(box, "12.34", 5, '5'));
            Assert.False(Accepts(box, "123", 3, '4'));
            Assert.False(Accepts(box, "12", 0, '-'));
            Assert.False(Accepts(box, "12", 2, 'a'));
            box.AllowMinus = true;
            Assert.True(Accepts(box, "12", 0, '-'));
            // A minus sign is allowed only at SelectionStart 0.
            Assert.False(Accepts(box, "12", 1, '-'));
            box.DecimalPlace = 0;
            // "12." splits into "12" and "", so the parts count is 2; with DecimalPlace 0 the
            // check fails.
            Assert.False(Accepts(box, "12", 2, '.'));
        }

        [Fact]
        public void NumericCellEditorSkipsOnlyTheFirstValidating()
        {
            var editor = new NumericCellEditor(typeof(int), 2, 0);
            editor.Text = "123";
            var first = new CancelEventArgs();
            var second = new CancelEventArgs();
            Grids.Call(editor, "OnValidating", first);
            Grids.Call(editor, "OnValidating", second);
            Assert.False(first.Cancel);
            // The first Validating passes despite the over-long text, while the second is
            // cancelled because "123" has three integer digits against a limit of two.
            Assert.True(second.Cancel);
        }
    }
}
