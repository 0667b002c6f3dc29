/*
 * Shows a read-only summary of the chosen conversion settings just before the run begins, and
 * records the test-mode choice when the user moves on. DoInit rebuilds the summary each time the
 * page is shown. DoValidate copies the checkbox into Converter.SM.TestMode and always lets the
 * wizard continue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MerakConverter.WizardPages
{
    public class wizAboutToStart : wizBase
    {
        private IContainer components;
        private Label label1;
        private Label label2;
        private CheckBox chkTestMode;
        private TextBox txtSummary;

        public wizAboutToStart()
        {
            this.InitializeComponent();
        }

        public override void DoInit()
        {
            System.Text.StringBuilder settingsSummary = new System.Text.StringBuilder();
            // The license line always prints True; it reads no stored state.
            settingsSummary.AppendFormat("License agreement accepted: {0}\r\n\r\n", true.ToString());
            settingsSummary.AppendFormat("Domain List Path: {0}\r\n", Converter.SM.DomainListPath);
            settingsSummary.AppendFormat("Relative Domain Path: {0}\r\n", Converter.SM.RelativeDomainPath);
            settingsSummary.AppendFormat("Domains Path: {0}\r\n", Converter.SM.DomainPath);
            settingsSummary.AppendFormat("Default IP: {0}\r\n", Converter.SM.DefaultIP);
            settingsSummary.AppendFormat("Require Authentication: {0}\r\n\r\n", Converter.SM.RequireSMTPAuth);
            // Counts the array that wizChooseDomains.DoValidate stores.
            settingsSummary.AppendFormat("Number of Domains: {0}\r\n", ToolInterface.DomainsToConvert.Length);

            // Trim removes the trailing CRLF left by the last AppendFormat.
            this.txtSummary.Text = settingsSummary.ToString().Trim();

            base.DoInit();
        }

        public override bool DoValidate()
        {
            // Read only on leaving the page, so if the user goes back and forth, only the last
            // state of the box is kept.
            Converter.SM.TestMode = this.chkTestMode.Checked;

            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.chkTestMode = new CheckBox();
            this.txtSummary = new TextBox();
            base.SuspendLayout();
            this.label1.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            this.label1.Font = new Font("Arial", 14.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label1.Location = new Point(25, 24);
            this.label1.Name = "label1";
            this.label1.Size = new Size(517, 32);
            this.label1.TabIndex = 0;
            this.label1.Text = "Ready to start the conversion process";
            this.label2.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            this.label2.Location = new Point(26, 56);
            this.label2.Name = "label2";
            this.label2.Size = new Size(517, 35);
            this.label2.TabIndex = 1;
            this.label2.Text = "The conversion process is ready to start.  A summary of the settings you have chosen appears below.  To start the conversion, click on [Next] below.";
            this.chkTestMode.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.chkTestMode.AutoSize = true;
            this.chkTestMode.Location = new Point(28, 246);
            this.chkTestMode.Name = "chkTestMode";
            this.chkTestMode.Size = new Size(346, 17);
            this.chkTestMode.TabIndex = 2;
            this.chkTestMode.Text = "Run in \"Test Mode\" (reads data but does not save it to ZallaLio)";
            this.chkTestMode.UseVisualStyleBackColor = true;
            this.txtSummary.Anchor = ((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            this.txtSummary.Location = new Point(28, 94);
            this.txtSummary.Multiline = true;
            this.txtSummary.Name = "txtSummary";
            this.txtSummary.ReadOnly = true;
            this.txtSummary.ScrollBars = ScrollBars.Vertical;
            this.txtSummary.Size = new Size(511, 141);
            this.txtSummary.TabIndex = 3;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.Controls.Add(this.txtSummary);
            base.Controls.Add(this.chkTestMode);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.Name = "wizAboutToStart";
            base.Size = new Size(566, 279);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
