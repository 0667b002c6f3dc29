/*
 * A wizard page that asks where the converted data goes: the domain list file, the domains folder
 * relative to it, a default IP address and whether SMTP requires authentication. DoValidate checks
 * the list path, copies every value into Converter.SM, derives the absolute domains folder and
 * then loads the existing domain list through Utility.LoadDomainlist. It returns false, keeping
 * the wizard on this page, when the path is empty, when the user declines a list that does not
 * exist yet, or when the load throws. Converter.SM is written before the load, so a failed load
 * still leaves the new values set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace MerakConverter.WizardPages
{
    public class wizSMLocations : wizBase
    {
        private IContainer components;
        private Label label1;
        private TextBox txtDomainListPath;
        private Button BrowseButton;
        private OpenFileDialog openFileDialog1;
        private Label label2;
        private TextBox txtRelativeDomainPath;
        private Label label3;
        private TextBox txtDefaultIP;
        private CheckBox chkRequireSMTPAuth;

        public wizSMLocations()
        {
            this.InitializeComponent();
        }

        private void BrowseButton_Click(object sender, EventArgs e)
        {
            openFileDialog1.FileName = "domainList.xml";
            openFileDialog1.Filter = "domainList.xml|domainList.xml";
            // The dialog accepts a file that does not exist yet, which matches DoValidate's offer
            // to go on and create the list at the end.
            openFileDialog1.CheckFileExists = false;
            if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
                this.txtDomainListPath.Text = openFileDialog1.FileName;
        }

        public override bool DoValidate()
        {
            string domainListPath = this.txtDomainListPath.Text.Trim();
            if (domainListPath.Length == 0)
            {
                MessageBox.Show(this, "Please enter the location of ZallaLio's domain list.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);

                return false;
            }

            if (File.Exists(domainListPath) == false)
            {
                // Any answer other than Yes keeps the user on this page.
                if (ShowYesNoError("The domain list file '" + domainListPath + "' does not exist yet.\r\n\r\n"
                    + "It will be created when the conversion finishes. Do you want to continue?") != DialogResult.Yes)
                    return false;
            }

            // The domains folder is given relative to the domain list's folder; a rooted path
            // stays as it is.
            Converter.SM.DomainListPath = domainListPath;
            Converter.SM.RelativeDomainPath = this.txtRelativeDomainPath.Text.Trim();
            // GetFullPath first makes a relative list path absolute so that GetDirectoryName gives
            // a real folder; for example, "c:\Program Files\ZallaLio\domainList.xml" with
            // "Domains" gives "c:\Program Files\ZallaLio\Domains".
            Converter.SM.DomainPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(domainListPath)), Converter.SM.RelativeDomainPath);
            Converter.SM.DefaultIP = this.txtDefaultIP.Text.Trim();
            Converter.SM.RequireSMTPAuth = this.chkRequireSMTPAuth.Checked;

            // The domains and aliases already in the list are kept when the conversion rewrites it.
            try
            {
                Utility.LoadDomainlist(domainListPath);
            }
            catch (Exception ex)
            {
                // The message includes the exception text so the user can see why the list could
                // not be read.
                MessageBox.Show(this, "Unable to read the domain list '" + domainListPath + "':\r\n\r\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);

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
            this.txtDomainListPath = new TextBox();
            this.BrowseButton = new Button();
            this.openFileDialog1 = new OpenFileDialog();
            this.label2 = new Label();
            this.txtRelativeDomainPath = new TextBox();
            this.label3 = new Label();
            this.txtDefaultIP = new TextBox();
            this.chkRequireSMTPAuth = new CheckBox();
            base.SuspendLayout();
            this.label1.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            this.label1.Location = new Point(3, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(549, 36);
            this.label1.TabIndex = 0;
            this.label1.Text = "Please select the location of ZallaLio's domain list (domainList.xml).";
            this.txtDomainListPath.Location = new Point(8, 50);
            this.txtDomainListPath.Name = "txtDomainListPath";
            this.txtDomainListPath.Size = new Size(335, 20);
            this.txtDomainListPath.TabIndex = 1;
            this.txtDomainListPath.Text = "c:\\Program Files\\ZallaLio\\domainList.xml";
            this.BrowseButton.Location = new Point(349, 48);
            this.BrowseButton.Name = "BrowseButton";
            this.BrowseButton.Size = new Size(75, 23);
            this.BrowseButton.TabIndex = 2;
            this.BrowseButton.Text = "Browse";
            this.BrowseButton.UseVisualStyleBackColor = true;
            this.BrowseButton.Click += new EventHandler(BrowseButton_Click);
            this.openFileDialog1.FileName = "openFileDialog1";
            this.label2.Location = new Point(5, 85);
            this.label2.Name = "label2";
            this.label2.Size = new Size(549, 20);
            this.label2.TabIndex = 3;
            this.label2.Text = "Domains folder (relative to the domain list's folder):";
            this.txtRelativeDomainPath.Location = new Point(8, 107);
            this.txtRelativeDomainPath.Name = "txtRelativeDomainPath";
            this.txtRelativeDomainPath.Size = new Size(335, 20);
            this.txtRelativeDomainPath.TabIndex = 4;
            this.txtRelativeDomainPath.Text = "Domains";
            this.label3.Location = new Point(5, 142);
            this.label3.Name = "label3";
            this.label3.Size = new Size(549, 20);
            this.label3.TabIndex = 5;
            this.label3.Text = "Default IP address for domains that have none:";
            this.txtDefaultIP.Location = new Point(8, 164);
            this.txtDefaultIP.Name = "txtDefaultIP";
            this.txtDefaultIP.Size = new Size(335, 20);
            this.txtDefaultIP.TabIndex = 6;
            this.chkRequireSMTPAuth.AutoSize = true;
            this.chkRequireSMTPAuth.Checked = true;
            this.chkRequireSMTPAuth.Location = new Point(8, 200);
            this.chkRequireSMTPAuth.Name = "chkRequireSMTPAuth";
            this.chkRequireSMTPAuth.Size = new Size(346, 17);
            this.chkRequireSMTPAuth.TabIndex = 7;
            this.chkRequireSMTPAuth.Text = "SMTP requires authentication";
            this.chkRequireSMTPAuth.UseVisualStyleBackColor = true;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.Controls.Add(this.chkRequireSMTPAuth);
            base.Controls.Add(this.txtDefaultIP);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.txtRelativeDomainPath);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.BrowseButton);
            base.Controls.Add(this.txtDomainListPath);
            base.Controls.Add(this.label1);
            base.Name = "wizSMLocations";
            base.Size = new Size(568, 230);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
