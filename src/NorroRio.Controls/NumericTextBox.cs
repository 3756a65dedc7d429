using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace NorroRio.Controls
{
    /// <summary>
    /// Text box for a number with at most DecimalDigits digits before the decimal point and
    /// DecimalPlace after it, negative only when AllowMinus is set.
    /// </summary>
    public class NumericTextBox : TextBox
    {
        private const NumberStyles Styles = NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands;

        /// <summary>
        /// Runs the box's own check, and skips it for one Validating event on request.
        /// </summary>
        protected ValidatingWindow _nativeWindow;

        public NumericTextBox()
        {
            this._nativeWindow = new ValidatingWindow(this);
        }

        /// <summary>
        /// 整数部の桁数を取得または設定します。
        /// </summary>
        [DefaultValue(10)]
        public int DecimalDigits
        {
            get { return this._decimalDigits; }
            set { this._decimalDigits = value; }
        }
        private int _decimalDigits = 10;

        /// <summary>
        /// 小数部の桁数を取得または設定します。0 は整数のみです。
        /// </summary>
        [DefaultValue(0)]
        public int DecimalPlace
        {
            get { return this._decimalPlace; }
            set { this._decimalPlace = value; }
        }
        private int _decimalPlace;

        /// <summary>
        /// 先頭に '-' を入力できるかどうかを取得または設定します。
        /// </summary>
        [DefaultValue(false)]
        public bool AllowMinus
        {
            get { return this._allowMinus; }
            set { this._allowMinus = value; }
        }
        private bool _allowMinus;

        /// <summary>
        /// The text's value; null for empty text, a lone "-" or text that is no number.
        /// </summary>
        public decimal? GetDecimal()
        {
            decimal value;
            if (decimal.TryParse(this.Text, Styles, CultureInfo.CurrentCulture, out value))
                return value;
            return null;
        }

        public short? GetInt16()
        {
            return (short?)this.GetDecimal();
        }

        public int? GetInt32()
        {
            return (int?)this.GetDecimal();
        }

        public long? GetInt64()
        {
            return (long?)this.GetDecimal();
        }

        public float? GetSingle()
        {
            return (float?)this.GetDecimal();
        }

        public double? GetDouble()
        {
            return (double?)this.GetDecimal();
        }

        /// <summary>
        /// Shows the value; null empties the box.
        /// </summary>
        public void SetValue(decimal? value)
        {
            this.Text = value.HasValue ? value.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
        }

        /// <summary>
        /// Whether the text is empty, a lone "-", or a number within DecimalDigits, DecimalPlace
        /// and AllowMinus.
        /// </summary>
        private bool IsValidText(string text)
        {
            if (text.Length == 0 || text == "-")
                return true;
            decimal value;
            if (!decimal.TryParse(text, Styles, CultureInfo.CurrentCulture, out value) || (text.StartsWith("-") && !this.AllowMinus))
                return false;
            NumberFormatInfo format = NumberFormatInfo.CurrentInfo;
            string[] parts = text.TrimStart('-').Replace(format.NumberGroupSeparator, string.Empty)
                .Split(new string[] { format.NumberDecimalSeparator }, StringSplitOptions.None);
            return parts[0].Length <= this.DecimalDigits
                && (parts.Length == 1 || (this.DecimalPlace > 0 && parts[1].Length <= this.DecimalPlace));
        }

        /// <summary>
        /// Refuses a character that would take the text outside the limits; only digits, the
        /// decimal separator and a leading '-' go in. Control keys pass.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (char.IsControl(e.KeyChar))
                return;
            string key = e.KeyChar.ToString();
            string text = this.Text.Remove(this.SelectionStart, this.SelectionLength).Insert(this.SelectionStart, key);
            bool allowed = char.IsDigit(e.KeyChar) || key == NumberFormatInfo.CurrentInfo.NumberDecimalSeparator
                || (key == "-" && this.SelectionStart == 0 && this.AllowMinus);
            if (!allowed || !this.IsValidText(text))
                e.Handled = true;
        }

        /// <summary>
        /// Cancels the event when the text fails the check, unless the event is to be skipped.
        /// </summary>
        protected override void OnValidating(CancelEventArgs e)
        {
            if (!this._nativeWindow.OnValidating())
                e.Cancel = true;
            base.OnValidating(e);
        }

        /// <summary>
        /// The box's Validating check, which can skip the next Validating event: the one raised
        /// while a grid binds the box as its editor.
        /// </summary>
        protected class ValidatingWindow
        {
            private NumericTextBox _owner;
            private bool _skipValidating;

            public ValidatingWindow(NumericTextBox owner)
            {
                this._owner = owner;
            }

            /// <summary>
            /// Makes the next Validating event pass unchecked.
            /// </summary>
            public void RemoveValidating()
            {
                this._skipValidating = true;
            }

            /// <summary>
            /// Runs the box's check; true when the text passes.
            /// </summary>
            public bool PerformValidating()
            {
                return this._owner.IsValidText(this._owner.Text);
            }

            internal bool OnValidating()
            {
                if (!this._skipValidating)
                    return this.PerformValidating();
                this._skipValidating = false;
                return true;
            }
        }
    }
}
