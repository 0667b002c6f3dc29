/*
 * The wizard's first page, which shows the welcome text and a license agreement checkbox; its
 * DoValidate lets the wizard move on only when the box is ticked, and otherwise shows an error and
 * returns false.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MerakConverter.WizardPages
{
    public class wizWelcome : wizBase
    {
        private IContainer components;
        private Label label1;
        private Label label2;
        /// <summary>
        /// InitializeComponent never sets Checked, so the box starts unticked and the user must
        /// tick it.
        /// </summary>
        private CheckBox chkAccept;

        public wizWelcome()
        {
            this.InitializeComponent();
        }

        public override bool DoValidate()
        {
            // The wizard goes on only once the license agreement is accepted.
            if (chkAccept.Checked == false)
            {
                MessageBox.Show(this, "You must accept the license agreement before continuing.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);

                return false;
            }

            return true;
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
            this.label1 = new Label();
            this.label2 = new Label();
            this.chkAccept = new CheckBox();
            base.SuspendLayout();
            this.label1.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            this.label1.Font = new Font("Arial", 14.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label1.Location = new Point(25, 24);
            this.label1.Name = "label1";
            this.label1.Size = new Size(517, 32);
            this.label1.TabIndex = 0;
            this.label1.Text = "Welcome to the IceWarp Mail to ZallaLio Converter";
            this.label2.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            this.label2.Location = new Point(26, 56);
            this.label2.Name = "label2";
            this.label2.Size = new Size(517, 80);
            this.label2.TabIndex = 1;
            this.label2.Text = "This wizard reads the domains, accounts, aliases, mailing lists and mail of your IceWarp server and writes them to ZallaLio's domain folders and domain list.  To continue, accept the license agreement and click on [Next] below.";
            this.chkAccept.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.chkAccept.AutoSize = true;
            this.chkAccept.Location = new Point(28, 246);
            this.chkAccept.Name = "chkAccept";
            this.chkAccept.Size = new Size(346, 17);
            this.chkAccept.TabIndex = 2;
            this.chkAccept.Text = "I accept the license agreement";
            this.chkAccept.UseVisualStyleBackColor = true;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.Controls.Add(this.chkAccept);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.Name = "wizWelcome";
            base.Size = new Size(566, 279);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
