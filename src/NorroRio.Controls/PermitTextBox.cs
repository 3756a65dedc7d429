using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace NorroRio.Controls
{
    /// <summary>
    /// Text box that takes only the kinds of characters that PermitType allows.
    /// </summary>
    public class PermitTextBox : TextBox
    {
        /// <summary>
        /// 入力を許可する文字の種類を取得または設定します。
        /// </summary>
        [DefaultValue(PermitType.All)]
        public PermitType PermitType
        {
            get { return this._permitType; }
            set { this._permitType = value; }
        }
        private PermitType _permitType = PermitType.All;

        /// <summary>
        /// Refuses a character of a kind that PermitType leaves out. Control keys pass.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (!char.IsControl(e.KeyChar) && (this.PermitType & GetPermitType(e.KeyChar)) == 0)
                e.Handled = true;
        }

        private static PermitType GetPermitType(char c)
        {
            if (c >= '0' && c <= '9')
                return PermitType.Numeric;
            if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'))
                return PermitType.Alphabet;
            if (c >= ' ' && c <= '~')
                return PermitType.Symbol;
            return PermitType.Wide;
        }
    }

    /// <summary>
    /// The kinds of characters a PermitTextBox takes.
    /// </summary>
    [Flags]
    public enum PermitType
    {
        /// <summary>0-9</summary>
        Numeric = 1,
        /// <summary>A-Z, a-z</summary>
        Alphabet = 2,
        /// <summary>Any other printable ASCII character, space included.</summary>
        Symbol = 4,
        /// <summary>Any other character.</summary>
        Wide = 8,
        All = Numeric | Alphabet | Symbol | Wide,
    }
}
