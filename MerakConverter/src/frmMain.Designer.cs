using System;
using System.Windows.Forms;
using System.Drawing;
namespace MerakConverter
{
    partial class frmMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.SubPanel = new System.Windows.Forms.Panel();
            this.CancelDialogButton = new System.Windows.Forms.Button();
            this.NextButton = new System.Windows.Forms.Button();
            this.BackButton = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnlSeperator = new System.Windows.Forms.Panel();
            this.pnlProgress = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // SubPanel
            // 
            this.SubPanel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                        | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            this.SubPanel.Location = new System.Drawing.Point(158, 0);
            this.SubPanel.Name = "SubPanel";
            this.SubPanel.Size = new System.Drawing.Size(480, 358);
            this.SubPanel.TabIndex = 0;
            // 
            // CancelDialogButton
            // 
            this.CancelDialogButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.CancelDialogButton.Location = new System.Drawing.Point(551, 373);
            this.CancelDialogButton.Name = "CancelDialogButton";
            this.CancelDialogButton.Size = new System.Drawing.Size(75, 23);
            this.CancelDialogButton.TabIndex = 1;
            this.CancelDialogButton.Text = "Cancel";
            this.CancelDialogButton.UseVisualStyleBackColor = true;
            this.CancelDialogButton.Click += new System.EventHandler(this.CancelDialogButton_Click);
            // 
            // NextButton
            // 
            this.NextButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.NextButton.Location = new System.Drawing.Point(463, 373);
            this.NextButton.Name = "NextButton";
            this.NextButton.Size = new System.Drawing.Size(75, 23);
            this.NextButton.TabIndex = 2;
            this.NextButton.Text = "Next >";
            this.NextButton.UseVisualStyleBackColor = true;
            this.NextButton.Click += new System.EventHandler(this.NextButton_Click);
            // 
            // BackButton
            // 
            this.BackButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.BackButton.Location = new System.Drawing.Point(389, 373);
            this.BackButton.Name = "BackButton";
            this.BackButton.Size = new System.Drawing.Size(75, 23);
            this.BackButton.TabIndex = 3;
            this.BackButton.Text = "< Back";
            this.BackButton.UseVisualStyleBackColor = true;
            this.BackButton.Click += new System.EventHandler(this.BackButton_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
                        | AnchorStyles.Left)));
            this.panel1.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.panel1.Location = new System.Drawing.Point(158, -4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1, 363);
            this.panel1.TabIndex = 4;
            // 
            // pnlSeperator
            // 
            this.pnlSeperator.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.pnlSeperator.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.pnlSeperator.Location = new System.Drawing.Point(-2, 358);
            this.pnlSeperator.Name = "pnlSeperator";
            this.pnlSeperator.Size = new System.Drawing.Size(645, 1);
            this.pnlSeperator.TabIndex = 1;
            // 
            // pnlProgress
            // 
            this.pnlProgress.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.pnlProgress.Location = new System.Drawing.Point(-2, 0);
            this.pnlProgress.Name = "pnlProgress";
            this.pnlProgress.Size = new System.Drawing.Size(160, 358);
            this.pnlProgress.TabIndex = 5;
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(638, 408);
            this.Controls.Add(this.pnlProgress);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pnlSeperator);
            this.Controls.Add(this.BackButton);
            this.Controls.Add(this.NextButton);
            this.Controls.Add(this.CancelDialogButton);
            this.Controls.Add(this.SubPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "frmMain";
            this.Text = "IceWarp Mail to ZallaLio Converter";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.ResumeLayout(false);

        }

        #endregion

        public WizardFrame currentFrame;

        public WizardButtonStates progressStates = new WizardButtonStates();
        public WizardFrameCollection wizardFrames = new WizardFrameCollection();

        public MerakConverter.WizardPages.wizWelcome PageWelcome = new MerakConverter.WizardPages.wizWelcome();
        public MerakConverter.WizardPages.wizImport PageImport = new MerakConverter.WizardPages.wizImport();
        public MerakConverter.WizardPages.wizChooseDomains PageDomains = new MerakConverter.WizardPages.wizChooseDomains();
        public MerakConverter.WizardPages.wizSMLocations PageSM = new MerakConverter.WizardPages.wizSMLocations();
        public MerakConverter.WizardPages.wizAboutToStart PageStarting = new MerakConverter.WizardPages.wizAboutToStart();
        public MerakConverter.WizardPages.wizProgress PageProgress = new MerakConverter.WizardPages.wizProgress();

        #region Variables
        private Panel SubPanel;
        private Button CancelDialogButton;
        private Button NextButton;
        private Button BackButton;
        private Panel panel1;
        private Panel pnlSeperator;
        private Panel pnlProgress;
        #endregion
        #region Event Handlers
        private void frmMain_Load(object sender, EventArgs e)
        {
            
            SetupWizard();
            StartWizard();
        }
        #endregion
        #region Control Actions
        public void SetupWizard()
        {
            WizardButtonStates welcomeStates = new WizardButtonStates();
            WizardButtonStates pageStates = new WizardButtonStates();
            welcomeStates.backButtonState.enabled = false;
            progressStates.backButtonState.enabled = false;
            progressStates.nextButtonState.enabled = false;
            progressStates.cancelButtonState.enabled = false;

            wizardFrames.Add(new WizardFrame(PageWelcome, welcomeStates, "Welcome"));
            wizardFrames.Add(new WizardFrame(PageImport, pageStates, "Locate IceWarp"));
            wizardFrames.Add(new WizardFrame(PageDomains, pageStates, "Choose Domains"));
            wizardFrames.Add(new WizardFrame(PageSM, pageStates, "Locate ZallaLio"));
            wizardFrames.Add(new WizardFrame(PageStarting, pageStates, "About to Start"));
            wizardFrames.Add(new WizardFrame(PageProgress, progressStates, "Conversion"));

            int idx = 1;
            foreach (WizardFrame frame in wizardFrames.wizardFrameList)
            {
                Label label = new Label();
                label.Left = 8;
                label.Top = idx++ * 20;
                label.Height = 20;
                label.Text = frame.progressText;
                label.AutoSize = false;
                label.Width = 300;
                pnlProgress.Controls.Add(label);
                frame.progressControl = label;
            }
        }

        public void StartWizard()
        {
            currentFrame = wizardFrames.GetCurrentFrame();
            FrameUpdate();
        }



        public int FrameMask
        {
            get { return wizardFrames.FrameMask; }
            set { wizardFrames.FrameMask = value; }
        }


        

        

        public void FrameUpdate()
        {
            if (currentFrame == null)
            {
                return;
            }
            currentFrame.Control.DoInit();
            currentFrame.progressControl.Font = new Font(currentFrame.progressControl.Font, FontStyle.Bold);

            SubPanel.Controls.Clear();
            SubPanel.Controls.Add(currentFrame.Control);
            currentFrame.Control.Width = SubPanel.Width;
            currentFrame.Control.Height = SubPanel.Height;
            FrameUpdateButtons();
        }

        public void FrameUpdateButtons()
        {
            if (currentFrame == null)
            {
                return;
            }
            NextButton.Text = currentFrame.ButtonStates.nextButtonState.text;
            NextButton.Enabled = currentFrame.ButtonStates.nextButtonState.enabled;
            NextButton.Visible = currentFrame.ButtonStates.nextButtonState.visible;

            BackButton.Text = currentFrame.ButtonStates.backButtonState.text;
            BackButton.Enabled = currentFrame.ButtonStates.backButtonState.enabled;
            BackButton.Visible = currentFrame.ButtonStates.backButtonState.visible;

            CancelDialogButton.Text = currentFrame.ButtonStates.cancelButtonState.text;
            CancelDialogButton.Enabled = currentFrame.ButtonStates.cancelButtonState.enabled;
            CancelDialogButton.Visible = currentFrame.ButtonStates.cancelButtonState.visible;

        }

        public void MoveNext(bool validate, bool finish)
        {
            if (currentFrame != null)
            {
                if (validate && !currentFrame.Control.DoValidate())
                {
                    return;
                }
                if (finish)
                {
                    currentFrame.Control.DoDone();
                }    
            }            

            WizardFrame prevFrame = currentFrame;
            currentFrame = wizardFrames.MoveNext();
            FrameUpdate();
            try
            {
                prevFrame.progressControl.Font = new Font(currentFrame.progressControl.Font, FontStyle.Regular);

            }
            catch { }
            
        }

        #endregion

        #region Events

        private void BackButton_Click(object sender, EventArgs e)
        {
            WizardFrame prevFrame = currentFrame;
            currentFrame = wizardFrames.MovePrevious();
            FrameUpdate();
            try
            {
                prevFrame.progressControl.Font = new Font(currentFrame.progressControl.Font, FontStyle.Regular);
            }
            catch { }
        }

        private void NextButton_Click(object sender, EventArgs e)
        {
            MoveNext(true, true);
        }

        private void CancelDialogButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion
    }
}
