/*
 * Base control for wizard pages. frmMain calls DoInit whenever it shows a page, DoValidate before
 * a validated forward move, and DoDone once that passes; the defaults do nothing and accept.
 */
using System.Windows.Forms;

namespace MerakConverter.WizardPages
{
    public class wizBase : UserControl
    {
        private System.ComponentModel.IContainer components = null;

        public wizBase()
        {
            InitializeComponent();
        }

        public virtual void DoInit()
        {

        }

        public virtual bool DoValidate()
        {
            return true;
        }

        public virtual void DoDone()
        {
           
        }

        /// <summary>
        /// The dialog title is the hosting form's caption, so the page must already sit on a form.
        /// </summary>
        public DialogResult ShowYesNoError(string errortext)
        {
            return ShowYesNoError(errortext, this.ParentForm.Text);
        }

        private DialogResult ShowYesNoError(string errortext, string title)
        {
            using (frmYesNo frm = new frmYesNo(title, errortext))
                return frm.ShowDialog(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "wizBase";
            this.Size = new System.Drawing.Size(610, 311);
            this.ResumeLayout(false);
        }
    }
}
