namespace torteNia.UI.Forms
{
    partial class SettingsForm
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
            this.kryptonPanel1 = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.layoutLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.layoutPanel = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.verticalRadioButton = new System.Windows.Forms.RadioButton();
            this.horizontalRadioButton = new System.Windows.Forms.RadioButton();
            this.listLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.listPanel = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.gridRadioButton = new System.Windows.Forms.RadioButton();
            this.htmlRadioButton = new System.Windows.Forms.RadioButton();
            this.findInLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.findInComboBox = new System.Windows.Forms.ComboBox();
            this.newWindowCheckBox = new System.Windows.Forms.CheckBox();
            this.okButton = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.cancelButton = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.kryptonPanel1.SuspendLayout();
            this.layoutPanel.SuspendLayout();
            this.listPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // kryptonPanel1
            // 
            this.kryptonPanel1.Controls.Add(this.layoutLabel);
            this.kryptonPanel1.Controls.Add(this.layoutPanel);
            this.kryptonPanel1.Controls.Add(this.listLabel);
            this.kryptonPanel1.Controls.Add(this.listPanel);
            this.kryptonPanel1.Controls.Add(this.findInLabel);
            this.kryptonPanel1.Controls.Add(this.findInComboBox);
            this.kryptonPanel1.Controls.Add(this.newWindowCheckBox);
            this.kryptonPanel1.Controls.Add(this.okButton);
            this.kryptonPanel1.Controls.Add(this.cancelButton);
            this.kryptonPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kryptonPanel1.Location = new System.Drawing.Point(0, 0);
            this.kryptonPanel1.Name = "kryptonPanel1";
            this.kryptonPanel1.Size = new System.Drawing.Size(400, 300);
            this.kryptonPanel1.TabIndex = 0;
            // 
            // layoutLabel
            // 
            this.layoutLabel.Location = new System.Drawing.Point(12, 12);
            this.layoutLabel.Name = "layoutLabel";
            this.layoutLabel.Size = new System.Drawing.Size(66, 13);
            this.layoutLabel.TabIndex = 0;
            this.layoutLabel.Text = "Układ okna:";
            // 
            // layoutPanel
            // 
            this.layoutPanel.Controls.Add(this.verticalRadioButton);
            this.layoutPanel.Controls.Add(this.horizontalRadioButton);
            this.layoutPanel.Location = new System.Drawing.Point(12, 30);
            this.layoutPanel.Name = "layoutPanel";
            this.layoutPanel.Size = new System.Drawing.Size(376, 48);
            this.layoutPanel.TabIndex = 1;
            // 
            // verticalRadioButton
            // 
            this.verticalRadioButton.Location = new System.Drawing.Point(8, 3);
            this.verticalRadioButton.Name = "verticalRadioButton";
            this.verticalRadioButton.Size = new System.Drawing.Size(360, 20);
            this.verticalRadioButton.TabIndex = 0;
            this.verticalRadioButton.TabStop = true;
            this.verticalRadioButton.Text = "pionowy (opis preparatu obok listy preparatów)";
            this.verticalRadioButton.UseVisualStyleBackColor = true;
            // 
            // horizontalRadioButton
            // 
            this.horizontalRadioButton.Location = new System.Drawing.Point(8, 25);
            this.horizontalRadioButton.Name = "horizontalRadioButton";
            this.horizontalRadioButton.Size = new System.Drawing.Size(360, 20);
            this.horizontalRadioButton.TabIndex = 1;
            this.horizontalRadioButton.TabStop = true;
            this.horizontalRadioButton.Text = "poziomy (opis preparatu pod listą preparatów)";
            this.horizontalRadioButton.UseVisualStyleBackColor = true;
            // 
            // listLabel
            // 
            this.listLabel.Location = new System.Drawing.Point(12, 88);
            this.listLabel.Name = "listLabel";
            this.listLabel.Size = new System.Drawing.Size(92, 13);
            this.listLabel.TabIndex = 2;
            this.listLabel.Text = "Lista preparatów:";
            // 
            // listPanel
            // 
            this.listPanel.Controls.Add(this.gridRadioButton);
            this.listPanel.Controls.Add(this.htmlRadioButton);
            this.listPanel.Location = new System.Drawing.Point(12, 106);
            this.listPanel.Name = "listPanel";
            this.listPanel.Size = new System.Drawing.Size(376, 48);
            this.listPanel.TabIndex = 3;
            // 
            // gridRadioButton
            // 
            this.gridRadioButton.Location = new System.Drawing.Point(8, 3);
            this.gridRadioButton.Name = "gridRadioButton";
            this.gridRadioButton.Size = new System.Drawing.Size(360, 20);
            this.gridRadioButton.TabIndex = 0;
            this.gridRadioButton.TabStop = true;
            this.gridRadioButton.Text = "tabela";
            this.gridRadioButton.UseVisualStyleBackColor = true;
            // 
            // htmlRadioButton
            // 
            this.htmlRadioButton.Location = new System.Drawing.Point(8, 25);
            this.htmlRadioButton.Name = "htmlRadioButton";
            this.htmlRadioButton.Size = new System.Drawing.Size(360, 20);
            this.htmlRadioButton.TabIndex = 1;
            this.htmlRadioButton.TabStop = true;
            this.htmlRadioButton.Text = "lista HTML";
            this.htmlRadioButton.UseVisualStyleBackColor = true;
            // 
            // findInLabel
            // 
            this.findInLabel.Location = new System.Drawing.Point(12, 164);
            this.findInLabel.Name = "findInLabel";
            this.findInLabel.Size = new System.Drawing.Size(175, 13);
            this.findInLabel.TabIndex = 4;
            this.findInLabel.Text = "Zakładka wyszukiwania przeszukuje:";
            // 
            // findInComboBox
            // 
            this.findInComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.findInComboBox.FormattingEnabled = true;
            this.findInComboBox.Location = new System.Drawing.Point(20, 184);
            this.findInComboBox.Name = "findInComboBox";
            this.findInComboBox.Size = new System.Drawing.Size(360, 21);
            this.findInComboBox.TabIndex = 5;
            // 
            // newWindowCheckBox
            // 
            this.newWindowCheckBox.Location = new System.Drawing.Point(12, 220);
            this.newWindowCheckBox.Name = "newWindowCheckBox";
            this.newWindowCheckBox.Size = new System.Drawing.Size(376, 20);
            this.newWindowCheckBox.TabIndex = 6;
            this.newWindowCheckBox.Text = "Pokazuj opisy substancji w nowym oknie";
            this.newWindowCheckBox.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(212, 260);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(85, 28);
            this.okButton.TabIndex = 7;
            this.okButton.Text = "OK";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(303, 260);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(85, 28);
            this.cancelButton.TabIndex = 8;
            this.cancelButton.Text = "Anuluj";
            // 
            // SettingsForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(400, 300);
            this.Controls.Add(this.kryptonPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Ustawienia";
            this.kryptonPanel1.ResumeLayout(false);
            this.kryptonPanel1.PerformLayout();
            this.layoutPanel.ResumeLayout(false);
            this.listPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private ComponentFactory.Krypton.Toolkit.KryptonPanel kryptonPanel1;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel layoutLabel;
        private ComponentFactory.Krypton.Toolkit.KryptonPanel layoutPanel;
        private System.Windows.Forms.RadioButton verticalRadioButton;
        private System.Windows.Forms.RadioButton horizontalRadioButton;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel listLabel;
        private ComponentFactory.Krypton.Toolkit.KryptonPanel listPanel;
        private System.Windows.Forms.RadioButton gridRadioButton;
        private System.Windows.Forms.RadioButton htmlRadioButton;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel findInLabel;
        private System.Windows.Forms.ComboBox findInComboBox;
        private System.Windows.Forms.CheckBox newWindowCheckBox;
        private ComponentFactory.Krypton.Toolkit.KryptonButton okButton;
        private ComponentFactory.Krypton.Toolkit.KryptonButton cancelButton;
    }
}
