/*
 * Dialog showing the given caption and a read-only message; the text starts unselected at its top,
 * and Enter answers No.
 */
using System.Windows.Forms;

namespace MerakConverter
{
    public partial class frmYesNo : Form
    {
        public frmYesNo(string title, string message)
        {
            InitializeComponent();
            Text = title;
            MessageText.Text = message;
            MessageText.SelectionStart = 0;
            MessageText.SelectionLength = 0;
            NoButton.Focus();
        }
    }
}
