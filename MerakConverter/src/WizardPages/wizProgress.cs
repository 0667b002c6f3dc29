/*
 * Starts the conversion once and polls its shared progress object every 500 ms. Each poll shows
 * log text, domain and user progress bars, and their captions. The static AlreadyRun flag stops a
 * second start when the page is shown again. Each tick drains the pending log. Once conversion
 * completes, the tick sets the host form's buttons so only Finish stays enabled. StopButton asks
 * the converter to stop.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MerakConverter.WizardPages
{
    public class wizProgress : wizBase
    {
        /// <summary>
        /// Static, so it is shared by every instance; nothing on this page sets it back to false.
        /// </summary>
        public static bool AlreadyRun = false;
        private IContainer components;
        private TextBox txtLog;
        private Label label1;
        private ProgressBar pbUser;
        private ProgressBar pbDomain;
        private Label lblDomains;
        private Label lblUsers;
        private Button StopButton;
        private Timer timer1;

        public wizProgress()
        {
            this.InitializeComponent();
        }

        public override void DoInit()
        {
            if (AlreadyRun == false)
            {
                AlreadyRun = true;

                Converter.StartConverting();

                // A Windows Forms timer raises Tick on the UI thread, so the handler can update
                // controls directly.
                this.timer1.Enabled = true;
                this.timer1.Start();
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // The text read is cleared each tick, so it is appended once; anything written
            // between the read and ClearLog stays for the next tick.
            string logOutput = Converter.progress.Log;
            if (logOutput.Length > 0)
            {
                this.txtLog.AppendText(logOutput);
                Converter.progress.ClearLog(logOutput.Length);
            }

            // ProgressBar.Value throws outside Minimum..Maximum, which is 0–100 here, so the
            // percentages must stay in that range.
            pbDomain.Value = Converter.progress.DomainsPercent;
            pbUser.Value = Converter.progress.UsersPercent;
            lblDomains.Text = Converter.progress.DomainsText;
            lblUsers.Text = Converter.progress.UsersText;

            // if complete, change cancel to exit
            if (Converter.progress.ConversionComplete == true)
            {
                // The cast needs the page's container to sit directly inside the main form; any
                // other parent makes it throw. The timer keeps running, so this block runs again
                // on every tick after completion.
                frmMain parent = (frmMain)this.Parent.Parent;
                parent.progressStates.cancelButtonState.text = "Finish";
                parent.progressStates.cancelButtonState.enabled = true;
                parent.progressStates.backButtonState.enabled = false;
                parent.progressStates.nextButtonState.enabled = false;
                parent.FrameUpdateButtons();
            }
        }

        private void StopButton_Click(object sender, EventArgs e)
        {
            // The timer is not stopped here, so progress and log text reported afterwards still
            // appear.
            Converter.StopConverting();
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
            this.components = new Container();
            this.txtLog = new TextBox();
            this.label1 = new Label();
            this.pbUser = new ProgressBar();
            this.pbDomain = new ProgressBar();
            this.lblDomains = new Label();
            this.lblUsers = new Label();
            this.StopButton = new Button();
            this.timer1 = new Timer(this.components);
            base.SuspendLayout();
            this.txtLog.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right);
            this.txtLog.Location = new Point(12, 21);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = ScrollBars.Vertical;
            this.txtLog.Size = new Size(702, 162);
            this.txtLog.TabIndex = 0;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 4);
            this.label1.Name = "label1";
            this.label1.Size = new Size(25, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Log";
            this.pbUser.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right);
            this.pbUser.Location = new Point(12, 250);
            this.pbUser.Name = "pbUser";
            this.pbUser.Size = new Size(600, 23);
            this.pbUser.TabIndex = 2;
            this.pbDomain.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right);
            this.pbDomain.Location = new Point(12, 205);
            this.pbDomain.Name = "pbDomain";
            this.pbDomain.Size = new Size(702, 23);
            this.pbDomain.TabIndex = 3;
            this.lblDomains.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.lblDomains.AutoSize = true;
            this.lblDomains.Location = new Point(12, 189);
            this.lblDomains.Name = "lblDomains";
            this.lblDomains.Size = new Size(126, 13);
            this.lblDomains.TabIndex = 4;
            this.lblDomains.Text = "Domain 0/0: domain.com";
            this.lblUsers.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.lblUsers.AutoSize = true;
            this.lblUsers.Location = new Point(12, 233);
            this.lblUsers.Name = "lblUsers";
            this.lblUsers.Size = new Size(77, 13);
            this.lblUsers.TabIndex = 5;
            this.lblUsers.Text = "User 0/0: User";
            this.StopButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.StopButton.Location = new Point(618, 250);
            this.StopButton.Name = "StopButton";
            this.StopButton.Size = new Size(96, 23);
            this.StopButton.TabIndex = 6;
            this.StopButton.Text = "Stop Conversion";
            this.StopButton.UseVisualStyleBackColor = true;
            this.StopButton.Click += new EventHandler(this.StopButton_Click);
            this.timer1.Interval = 500;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.Controls.Add(this.StopButton);
            base.Controls.Add(this.lblUsers);
            base.Controls.Add(this.lblDomains);
            base.Controls.Add(this.pbDomain);
            base.Controls.Add(this.pbUser);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.txtLog);
            base.Name = "wizProgress";
            base.Size = new Size(728, 285);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
