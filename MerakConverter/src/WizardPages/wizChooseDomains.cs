/*
 * Lists the domains that can be converted and lets the user pick any number of them. DoInit fills
 * the list once, keeping only domains whose lowercased name maps to "0" in the exported type
 * table. The buttons and the selection handler keep the "n/m domains selected" label current.
 * DoValidate requires at least one selection and publishes it to ToolInterface.DomainsToConvert,
 * which the summary page later counts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

namespace MerakConverter.WizardPages
{
    public class wizChooseDomains : wizBase
    {
        private IContainer components;
        private ListBox DomainsListBox;
        private Button SelectAllButton;
        private Button DeselectAllButton;
        private Label TotalText;

        public wizChooseDomains()
        {
            this.InitializeComponent();
        }

        private void DomainsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With MultiSimple each click toggles one item, and SetSelected in the select and
            // deselect loops also raises this event, so the count follows every change.
            TotalText.Text = String.Format("{0}/{1} domains selected", DomainsListBox.SelectedItems.Count, DomainsListBox.Items.Count);
        }

        private void SelectAllButton_Click(object sender, EventArgs e)
        {
            // select all
            for (int i = 0; i < DomainsListBox.Items.Count; i++)
                DomainsListBox.SetSelected(i, true);
        }

        private void DeselectAllButton_Click(object sender, EventArgs e)
        {
            // deselect all
            for (int i = 0; i < DomainsListBox.Items.Count; i++)
                DomainsListBox.SetSelected(i, false);
        }

        public override void DoInit()
        {
            // only do this if not done already
            if (DomainsListBox.Items.Count == 0)
            {
                // A domain is listed only if its lowercased name is a key whose value is "0".
                // Names missing from the dictionary are skipped, and the lowercased form is what
                // gets shown and exported.
                Dictionary<string, string> domainTypes = ToolInterface.ExportDomainTypes();
                foreach (string domain in ToolInterface.GetDomainNames())
                {
                    if (domainTypes.ContainsKey(domain.ToLower()) && domainTypes[domain.ToLower()] == "0")
                        DomainsListBox.Items.Add(domain.ToLower());
                }
            }

            // Refreshed on every visit, because the list keeps its items and selection when the
            // page is shown again.
            TotalText.Text = String.Format("{0}/{1} domains selected", DomainsListBox.SelectedItems.Count, DomainsListBox.Items.Count);
        }

        public override bool DoValidate()
        {
            // Blocks Next with an error dialog; DomainsToConvert keeps whatever value it had
            // before.
            if (DomainsListBox.SelectedItems.Count == 0)
            {
                MessageBox.Show(this, "You must select at least one domain before continuing.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);

                return false;
            }

            ToolInterface.DomainsToConvert = GetSelectedDomainNames();

            return true;
        }

        /// <summary>
        /// Items come out in display order, which is alphabetical because the list has Sorted set.
        /// </summary>
        public string[] GetSelectedDomainNames()
        {
            ArrayList newDomains = new ArrayList();

            foreach (string domain in DomainsListBox.SelectedItems)
                newDomains.Add(domain);

            return (string[])newDomains.ToArray(typeof(string));
        }

        private void wizChooseDomains_Load(object sender, EventArgs e)
        {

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
            this.DomainsListBox = new ListBox();
            this.SelectAllButton = new Button();
            this.DeselectAllButton = new Button();
            this.TotalText = new Label();
            base.SuspendLayout();
            this.DomainsListBox.Anchor = ((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            this.DomainsListBox.FormattingEnabled = true;
            this.DomainsListBox.IntegralHeight = false;
            this.DomainsListBox.Location = new System.Drawing.Point(11, 10);
            this.DomainsListBox.Name = "DomainsListBox";
            this.DomainsListBox.SelectionMode = SelectionMode.MultiSimple;
            this.DomainsListBox.Size = new System.Drawing.Size(690, 285);
            this.DomainsListBox.Sorted = true;
            this.DomainsListBox.TabIndex = 0;
            this.DomainsListBox.SelectedIndexChanged += new EventHandler(DomainsListBox_SelectedIndexChanged);
            this.SelectAllButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.SelectAllButton.Location = new System.Drawing.Point(625, 301);
            this.SelectAllButton.Name = "SelectAllButton";
            this.SelectAllButton.Size = new System.Drawing.Size(75, 23);
            this.SelectAllButton.TabIndex = 1;
            this.SelectAllButton.Text = "Select All";
            this.SelectAllButton.UseVisualStyleBackColor = true;
            this.SelectAllButton.Click += new EventHandler(SelectAllButton_Click);
            this.DeselectAllButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.DeselectAllButton.Location = new System.Drawing.Point(544, 301);
            this.DeselectAllButton.Name = "DeselectAllButton";
            this.DeselectAllButton.Size = new System.Drawing.Size(75, 23);
            this.DeselectAllButton.TabIndex = 2;
            this.DeselectAllButton.Text = "Deselect All";
            this.DeselectAllButton.UseVisualStyleBackColor = true;
            this.DeselectAllButton.Click += new EventHandler(DeselectAllButton_Click);
            this.TotalText.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.TotalText.Location = new System.Drawing.Point(8, 306);
            this.TotalText.Name = "TotalText";
            this.TotalText.Size = new Size(171, 13);
            this.TotalText.TabIndex = 3;
            this.TotalText.Text = "0/0 domains selected";
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.Controls.Add(this.TotalText);
            base.Controls.Add(this.DeselectAllButton);
            base.Controls.Add(this.SelectAllButton);
            base.Controls.Add(this.DomainsListBox);
            base.Name = "wizChooseDomains";
            base.Size = new Size(715, 334);
            base.Load += new EventHandler(wizChooseDomains_Load);
            base.ResumeLayout(false);
        }
    }
}
