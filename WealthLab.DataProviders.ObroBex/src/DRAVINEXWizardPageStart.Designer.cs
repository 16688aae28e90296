namespace WealthLab.DataProviders.ObroBex
{
    partial class DRAVINEXWizardPageStart
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpSymbols = new System.Windows.Forms.GroupBox();
            this.lblSymbols = new System.Windows.Forms.Label();
            this.cbxSymbols = new System.Windows.Forms.CheckedListBox();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.grpSymbols.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpSymbols
            // 
            this.grpSymbols.Controls.Add(this.label1);
            this.grpSymbols.Controls.Add(this.linkLabel1);
            this.grpSymbols.Controls.Add(this.lblSymbols);
            this.grpSymbols.Controls.Add(this.cbxSymbols);
            this.grpSymbols.Location = new System.Drawing.Point(7, 7);
            this.grpSymbols.Name = "grpSymbols";
            this.grpSymbols.Size = new System.Drawing.Size(519, 357);
            this.grpSymbols.TabIndex = 5;
            this.grpSymbols.TabStop = false;
            this.grpSymbols.Text = " Available ObroBex symbols ";
            // 
            // lblSymbols
            // 
            this.lblSymbols.AutoSize = true;
            this.lblSymbols.Location = new System.Drawing.Point(6, 19);
            this.lblSymbols.Name = "lblSymbols";
            this.lblSymbols.Size = new System.Drawing.Size(156, 13);
            this.lblSymbols.TabIndex = 1;
            this.lblSymbols.Text = "Check symbols in the list below.";
            // 
            // cbxSymbols
            // 
            this.cbxSymbols.BackColor = System.Drawing.SystemColors.Window;
            this.cbxSymbols.CheckOnClick = true;
            this.cbxSymbols.Location = new System.Drawing.Point(6, 40);
            this.cbxSymbols.Name = "cbxSymbols";
            this.cbxSymbols.Size = new System.Drawing.Size(507, 289);
            this.cbxSymbols.TabIndex = 2;
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(101, 332);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(112, 13);
            this.linkLabel1.TabIndex = 4;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "http://www.quoteserver.example";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 332);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "More information at ";
            // 
            // DRAVINEXWizardPageStart
            // 
            this.Controls.Add(this.grpSymbols);
            this.Name = "DRAVINEXWizardPageStart";
            this.Size = new System.Drawing.Size(536, 374);
            this.grpSymbols.ResumeLayout(false);
            this.grpSymbols.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox grpSymbols;
        private System.Windows.Forms.Label lblSymbols;
        private System.Windows.Forms.CheckedListBox cbxSymbols;
        private DRAVINEX.DRAVINEXComClass DRAVINEXCom;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Label label1;
    }
}
