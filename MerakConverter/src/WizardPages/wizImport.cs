/*
 * Asks for the path of the server's tool.exe. On leaving the page it uses that path to set up the
 * tool interface and read server storage paths. DoInit shows a one-time yes/no warning and asks
 * the application to exit if the answer is No. DoValidate checks that the file exists and stores
 * the path. It then initializes from the tool's folder and saves the mail and config paths
 * reported by the server on the converter.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace MerakConverter.WizardPages
{
    public class wizImport : wizBase
    {
        // We just show the warning text the very first time they go here
        private bool warningGiven = false;
        private IContainer components;
        private Label label1;
        private TextBox txtToolPath;
        private Button BrowseButton;
        private OpenFileDialog openFileDialog1;
        private Label label2;

        public wizImport()
        {
            this.InitializeComponent();
        }

        private void BrowseButton_Click(object sender, EventArgs e)
        {
            // The filter uses the "description|pattern" form, so the dialog only offers files
            // named tool.exe.
            openFileDialog1.FileName = "tool.exe";
            openFileDialog1.Filter = "tool.exe|tool.exe";
            if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
                this.txtToolPath.Text = openFileDialog1.FileName;
        }

        public override void DoInit()
        {
            // The default button is No, so pressing Enter leaves the application.
            if(warningGiven == false) {
                DialogResult result = MessageBox.Show("Warning!\r\n\r\n"
                    + "1. This conversion utility will interface with IceWarps's API via\r\n"
                    + "the tool.exe program included with IceWarp Mail. Due to possible\r\n"
                    + "side effects, it is recommended that you disable all IceWarp\r\n"
                    + "services during this conversion.\r\n\r\n"
                    + "2. The \"Administrator passwords cannot be read or exported\"\r\n"
                    + "option in IceWarp's Password Policy configuration must be disabled\r\n"
                    + "in order to convert Administrator or Domain Administrator accounts. \r\n\r\n"
                    + "Have you read and do you understand these points?\r\n"
                    + "(If you answer 'no' the application will exit.)", "IMPORTANT INFORMATION",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                if (result == DialogResult.No)
                    Application.Exit();
            }
            // Application.Exit returns to this method rather than stopping it, so the flag is
            // still set and the caller carries on until the message loop closes.
            warningGiven = true;
        }

        public override bool DoValidate()
        {
            // File.Exists returns false for an empty or malformed path instead of throwing, so any
            // bad entry ends up in this error.
            if (File.Exists(this.txtToolPath.Text) == false)
            {
                MessageBox.Show(this, "Unable to locate tool.exe at the specified path.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);

                return false;
            }

            ToolInterface.ToolPath = txtToolPath.Text;

            // Get tool's dir
            FileInfo toolInfo = new FileInfo(ToolInterface.ToolPath);
            // DirectoryName is the folder that holds the tool; for example C:\Server\tool.exe
            // passes C:\Server.
            ToolInterface.InitMerak(toolInfo.DirectoryName);

            ToolInterface.GetServerVariable("c_version");

            // These values come from the tool interface that was initialized above and are stored
            // on the converter.
            Converter.Merak.MailPath = ToolInterface.GetServerVariable("C_System_Storage_Dir_MailPath");
            Converter.Merak.ConfigPath = ToolInterface.GetServerVariable("C_ConfigPath");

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
            this.txtToolPath = new TextBox();
            this.BrowseButton = new Button();
            this.openFileDialog1 = new OpenFileDialog();
            this.label2 = new Label();
            base.SuspendLayout();
            this.label1.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            this.label1.Location = new Point(3, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(549, 36);
            this.label1.TabIndex = 0;
            this.label1.Text = "The conversion utility needs to gather information from IceWarp. Please select the location of tool.exe in the IceWarp directory.";
            this.txtToolPath.Location = new Point(8, 50);
            this.txtToolPath.Name = "txtToolPath";
            this.txtToolPath.Size = new Size(335, 20);
            this.txtToolPath.TabIndex = 1;
            this.txtToolPath.Text = "c:\\Program Files\\IceWarp\\tool.exe";
            this.BrowseButton.Location = new Point(349, 48);
            this.BrowseButton.Name = "BrowseButton";
            this.BrowseButton.Size = new Size(75, 23);
            this.BrowseButton.TabIndex = 2;
            this.BrowseButton.Text = "Browse";
            this.BrowseButton.UseVisualStyleBackColor = true;
            this.BrowseButton.Click += new EventHandler(BrowseButton_Click);
            this.openFileDialog1.FileName = "openFileDialog1";
            this.label2.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            this.label2.Location = new Point(5, 113);
            this.label2.Name = "label2";
            this.label2.Size = new Size(549, 36);
            this.label2.TabIndex = 3;
            this.label2.Text = "It is recommended that you stop IceWarp before continuing to the next step.";
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.BrowseButton);
            base.Controls.Add(this.txtToolPath);
            base.Controls.Add(this.label1);
            base.Name = "wizImport";
            base.Size = new Size(568, 149);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
