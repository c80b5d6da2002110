namespace QuadSequencer.Forms
{
    partial class HardwareSetup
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
            this.cbDigitalTTL = new System.Windows.Forms.CheckBox();
            this.cbFrontPanelLights = new System.Windows.Forms.CheckBox();
            this.cbLinearPlate = new System.Windows.Forms.CheckBox();
            this.cbFloatAndOpenAtEnd = new System.Windows.Forms.CheckBox();
            this.cbDisarmAtEnd = new System.Windows.Forms.CheckBox();
            this.lblRange1 = new System.Windows.Forms.Label();
            this.cbRange1 = new System.Windows.Forms.ComboBox();
            this.lblRange2 = new System.Windows.Forms.Label();
            this.cbRange2 = new System.Windows.Forms.ComboBox();
            this.lblRange3 = new System.Windows.Forms.Label();
            this.cbRange3 = new System.Windows.Forms.ComboBox();
            this.lblRange4 = new System.Windows.Forms.Label();
            this.cbRange4 = new System.Windows.Forms.ComboBox();
            this.bnOK = new System.Windows.Forms.Button();
            this.bnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cbDigitalTTL
            // 
            this.cbDigitalTTL.AutoSize = true;
            this.cbDigitalTTL.Location = new System.Drawing.Point(12, 12);
            this.cbDigitalTTL.Name = "cbDigitalTTL";
            this.cbDigitalTTL.Size = new System.Drawing.Size(206, 17);
            this.cbDigitalTTL.TabIndex = 0;
            this.cbDigitalTTL.Text = "&Digital controls are TTL (pull-up on)";
            this.cbDigitalTTL.UseVisualStyleBackColor = true;
            // 
            // cbFrontPanelLights
            // 
            this.cbFrontPanelLights.AutoSize = true;
            this.cbFrontPanelLights.Location = new System.Drawing.Point(12, 35);
            this.cbFrontPanelLights.Name = "cbFrontPanelLights";
            this.cbFrontPanelLights.Size = new System.Drawing.Size(111, 17);
            this.cbFrontPanelLights.TabIndex = 1;
            this.cbFrontPanelLights.Text = "&Front panel lights";
            this.cbFrontPanelLights.UseVisualStyleBackColor = true;
            // 
            // cbLinearPlate
            // 
            this.cbLinearPlate.AutoSize = true;
            this.cbLinearPlate.Location = new System.Drawing.Point(12, 58);
            this.cbLinearPlate.Name = "cbLinearPlate";
            this.cbLinearPlate.Size = new System.Drawing.Size(82, 17);
            this.cbLinearPlate.TabIndex = 2;
            this.cbLinearPlate.Text = "&Linear plate";
            this.cbLinearPlate.UseVisualStyleBackColor = true;
            // 
            // cbFloatAndOpenAtEnd
            // 
            this.cbFloatAndOpenAtEnd.AutoSize = true;
            this.cbFloatAndOpenAtEnd.Location = new System.Drawing.Point(12, 81);
            this.cbFloatAndOpenAtEnd.Name = "cbFloatAndOpenAtEnd";
            this.cbFloatAndOpenAtEnd.Size = new System.Drawing.Size(199, 17);
            this.cbFloatAndOpenAtEnd.TabIndex = 3;
            this.cbFloatAndOpenAtEnd.Text = "Float and &open outputs at end of run";
            this.cbFloatAndOpenAtEnd.UseVisualStyleBackColor = true;
            // 
            // cbDisarmAtEnd
            // 
            this.cbDisarmAtEnd.AutoSize = true;
            this.cbDisarmAtEnd.Location = new System.Drawing.Point(12, 104);
            this.cbDisarmAtEnd.Name = "cbDisarmAtEnd";
            this.cbDisarmAtEnd.Size = new System.Drawing.Size(124, 17);
            this.cbDisarmAtEnd.TabIndex = 4;
            this.cbDisarmAtEnd.Text = "Disarm at &end of run";
            this.cbDisarmAtEnd.UseVisualStyleBackColor = true;
            // 
            // lblRange1
            // 
            this.lblRange1.AutoSize = true;
            this.lblRange1.Location = new System.Drawing.Point(12, 138);
            this.lblRange1.Name = "lblRange1";
            this.lblRange1.Size = new System.Drawing.Size(125, 13);
            this.lblRange1.TabIndex = 5;
            this.lblRange1.Text = "Output &1 current range:";
            // 
            // cbRange1
            // 
            this.cbRange1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbRange1.FormattingEnabled = true;
            this.cbRange1.Location = new System.Drawing.Point(150, 135);
            this.cbRange1.Name = "cbRange1";
            this.cbRange1.Size = new System.Drawing.Size(100, 21);
            this.cbRange1.TabIndex = 6;
            // 
            // lblRange2
            // 
            this.lblRange2.AutoSize = true;
            this.lblRange2.Location = new System.Drawing.Point(12, 165);
            this.lblRange2.Name = "lblRange2";
            this.lblRange2.Size = new System.Drawing.Size(125, 13);
            this.lblRange2.TabIndex = 7;
            this.lblRange2.Text = "Output &2 current range:";
            // 
            // cbRange2
            // 
            this.cbRange2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbRange2.FormattingEnabled = true;
            this.cbRange2.Location = new System.Drawing.Point(150, 162);
            this.cbRange2.Name = "cbRange2";
            this.cbRange2.Size = new System.Drawing.Size(100, 21);
            this.cbRange2.TabIndex = 8;
            // 
            // lblRange3
            // 
            this.lblRange3.AutoSize = true;
            this.lblRange3.Location = new System.Drawing.Point(12, 192);
            this.lblRange3.Name = "lblRange3";
            this.lblRange3.Size = new System.Drawing.Size(125, 13);
            this.lblRange3.TabIndex = 9;
            this.lblRange3.Text = "Output &3 current range:";
            // 
            // cbRange3
            // 
            this.cbRange3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbRange3.FormattingEnabled = true;
            this.cbRange3.Location = new System.Drawing.Point(150, 189);
            this.cbRange3.Name = "cbRange3";
            this.cbRange3.Size = new System.Drawing.Size(100, 21);
            this.cbRange3.TabIndex = 10;
            // 
            // lblRange4
            // 
            this.lblRange4.AutoSize = true;
            this.lblRange4.Location = new System.Drawing.Point(12, 219);
            this.lblRange4.Name = "lblRange4";
            this.lblRange4.Size = new System.Drawing.Size(125, 13);
            this.lblRange4.TabIndex = 11;
            this.lblRange4.Text = "Output &4 current range:";
            // 
            // cbRange4
            // 
            this.cbRange4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbRange4.FormattingEnabled = true;
            this.cbRange4.Location = new System.Drawing.Point(150, 216);
            this.cbRange4.Name = "cbRange4";
            this.cbRange4.Size = new System.Drawing.Size(100, 21);
            this.cbRange4.TabIndex = 12;
            // 
            // bnOK
            // 
            this.bnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bnOK.Location = new System.Drawing.Point(94, 255);
            this.bnOK.Name = "bnOK";
            this.bnOK.Size = new System.Drawing.Size(75, 23);
            this.bnOK.TabIndex = 13;
            this.bnOK.Text = "OK";
            this.bnOK.UseVisualStyleBackColor = true;
            this.bnOK.Click += new System.EventHandler(this.bnOK_Click);
            // 
            // bnCancel
            // 
            this.bnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bnCancel.Location = new System.Drawing.Point(175, 255);
            this.bnCancel.Name = "bnCancel";
            this.bnCancel.Size = new System.Drawing.Size(75, 23);
            this.bnCancel.TabIndex = 14;
            this.bnCancel.Text = "Cancel";
            this.bnCancel.UseVisualStyleBackColor = true;
            // 
            // HardwareSetup
            // 
            this.AcceptButton = this.bnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bnCancel;
            this.ClientSize = new System.Drawing.Size(262, 290);
            this.Controls.Add(this.bnCancel);
            this.Controls.Add(this.bnOK);
            this.Controls.Add(this.cbRange4);
            this.Controls.Add(this.lblRange4);
            this.Controls.Add(this.cbRange3);
            this.Controls.Add(this.lblRange3);
            this.Controls.Add(this.cbRange2);
            this.Controls.Add(this.lblRange2);
            this.Controls.Add(this.cbRange1);
            this.Controls.Add(this.lblRange1);
            this.Controls.Add(this.cbDisarmAtEnd);
            this.Controls.Add(this.cbFloatAndOpenAtEnd);
            this.Controls.Add(this.cbLinearPlate);
            this.Controls.Add(this.cbFrontPanelLights);
            this.Controls.Add(this.cbDigitalTTL);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HardwareSetup";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Hardware Setup";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox cbDigitalTTL;
        private System.Windows.Forms.CheckBox cbFrontPanelLights;
        private System.Windows.Forms.CheckBox cbLinearPlate;
        private System.Windows.Forms.CheckBox cbFloatAndOpenAtEnd;
        private System.Windows.Forms.CheckBox cbDisarmAtEnd;
        private System.Windows.Forms.Label lblRange1;
        private System.Windows.Forms.ComboBox cbRange1;
        private System.Windows.Forms.Label lblRange2;
        private System.Windows.Forms.ComboBox cbRange2;
        private System.Windows.Forms.Label lblRange3;
        private System.Windows.Forms.ComboBox cbRange3;
        private System.Windows.Forms.Label lblRange4;
        private System.Windows.Forms.ComboBox cbRange4;
        private System.Windows.Forms.Button bnOK;
        private System.Windows.Forms.Button bnCancel;
    }
}
