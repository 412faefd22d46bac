using System.Windows.Forms;

namespace ConnectionProfileManager.ImportProfiles
{
    public partial class ImportWizard
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportWizard));
            this.pnlBottomButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblMainInstruction
            // 
            resources.ApplyResources(this.lblMainInstruction, "lblMainInstruction");
            // 
            // panelBottomButtons
            // 
            resources.ApplyResources(this.pnlBottomButtons, "panelBottomButtons");
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // panelBase
            // 
            this.pnlBase.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.pnlBase, "panelBase");
            // 
            // btnBack
            // 
            resources.ApplyResources(this.btnBack, "btnBack");
            // 
            // btnNext
            // 
            resources.ApplyResources(this.btnNext, "btnNext");
            // 
            // btnFinish
            // 
            resources.ApplyResources(this.btnFinish, "btnFinish");
            // 
            // ImportWizard
            // 
            this.AcceptButton = this.btnNext;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ImportWizard";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ImportWizardFormClosingEventHandler);
            this.pnlBottomButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
