namespace QuadSequencer.Forms
{
    partial class Fake430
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
            this.cbInterlock = new System.Windows.Forms.CheckBox();
            this.cbArmed = new System.Windows.Forms.CheckBox();
            this.bnTrigger = new System.Windows.Forms.Button();
            this.lblSettings = new System.Windows.Forms.Label();
            this.lblLoad = new System.Windows.Forms.Label();
            this.lblOut1 = new System.Windows.Forms.Label();
            this.nudLoad1 = new System.Windows.Forms.NumericUpDown();
            this.lblRead1 = new System.Windows.Forms.Label();
            this.lblOut2 = new System.Windows.Forms.Label();
            this.nudLoad2 = new System.Windows.Forms.NumericUpDown();
            this.lblRead2 = new System.Windows.Forms.Label();
            this.lblOut3 = new System.Windows.Forms.Label();
            this.nudLoad3 = new System.Windows.Forms.NumericUpDown();
            this.lblRead3 = new System.Windows.Forms.Label();
            this.lblOut4 = new System.Windows.Forms.Label();
            this.nudLoad4 = new System.Windows.Forms.NumericUpDown();
            this.lblRead4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nudLoad1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLoad2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLoad3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLoad4)).BeginInit();
            this.SuspendLayout();
            // 
            // cbInterlock
            // 
            this.cbInterlock.AutoSize = true;
            this.cbInterlock.Location = new System.Drawing.Point(12, 12);
            this.cbInterlock.Name = "cbInterlock";
            this.cbInterlock.Size = new System.Drawing.Size(100, 17);
            this.cbInterlock.TabIndex = 0;
            this.cbInterlock.Text = "&Interlock closed";
            this.cbInterlock.UseVisualStyleBackColor = true;
            this.cbInterlock.CheckedChanged += new System.EventHandler(this.cbInterlock_CheckedChanged);
            // 
            // cbArmed
            // 
            this.cbArmed.AutoSize = true;
            this.cbArmed.Enabled = false;
            this.cbArmed.Location = new System.Drawing.Point(130, 12);
            this.cbArmed.Name = "cbArmed";
            this.cbArmed.Size = new System.Drawing.Size(56, 17);
            this.cbArmed.TabIndex = 1;
            this.cbArmed.Text = "&Armed";
            this.cbArmed.UseVisualStyleBackColor = true;
            // 
            // bnTrigger
            // 
            this.bnTrigger.Location = new System.Drawing.Point(210, 8);
            this.bnTrigger.Name = "bnTrigger";
            this.bnTrigger.Size = new System.Drawing.Size(75, 23);
            this.bnTrigger.TabIndex = 2;
            this.bnTrigger.Text = "&Trigger";
            this.bnTrigger.UseVisualStyleBackColor = true;
            this.bnTrigger.Click += new System.EventHandler(this.bnTrigger_Click);
            // 
            // lblSettings
            // 
            this.lblSettings.AutoSize = true;
            this.lblSettings.Location = new System.Drawing.Point(12, 40);
            this.lblSettings.Name = "lblSettings";
            this.lblSettings.Size = new System.Drawing.Size(206, 13);
            this.lblSettings.TabIndex = 3;
            this.lblSettings.Text = "Front panel lights: Off, TTL pull-up: Off";
            // 
            // lblLoad
            // 
            this.lblLoad.AutoSize = true;
            this.lblLoad.Location = new System.Drawing.Point(210, 66);
            this.lblLoad.Name = "lblLoad";
            this.lblLoad.Size = new System.Drawing.Size(56, 13);
            this.lblLoad.TabIndex = 4;
            this.lblLoad.Text = "Load (MΩ)";
            // 
            // lblOut1
            // 
            this.lblOut1.AutoSize = true;
            this.lblOut1.Location = new System.Drawing.Point(12, 88);
            this.lblOut1.Name = "lblOut1";
            this.lblOut1.Size = new System.Drawing.Size(100, 13);
            this.lblOut1.TabIndex = 5;
            this.lblOut1.Text = "1: Float";
            // 
            // nudLoad1
            // 
            this.nudLoad1.DecimalPlaces = 1;
            this.nudLoad1.Location = new System.Drawing.Point(210, 86);
            this.nudLoad1.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudLoad1.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nudLoad1.Name = "nudLoad1";
            this.nudLoad1.Size = new System.Drawing.Size(70, 20);
            this.nudLoad1.TabIndex = 6;
            this.nudLoad1.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.nudLoad1.ValueChanged += new System.EventHandler(this.nudLoad_ValueChanged);
            // 
            // lblRead1
            // 
            this.lblRead1.AutoSize = true;
            this.lblRead1.Location = new System.Drawing.Point(290, 88);
            this.lblRead1.Name = "lblRead1";
            this.lblRead1.Size = new System.Drawing.Size(70, 13);
            this.lblRead1.TabIndex = 7;
            this.lblRead1.Text = "0 V, 0.0 µA";
            // 
            // lblOut2
            // 
            this.lblOut2.AutoSize = true;
            this.lblOut2.Location = new System.Drawing.Point(12, 114);
            this.lblOut2.Name = "lblOut2";
            this.lblOut2.Size = new System.Drawing.Size(100, 13);
            this.lblOut2.TabIndex = 8;
            this.lblOut2.Text = "2: Float";
            // 
            // nudLoad2
            // 
            this.nudLoad2.DecimalPlaces = 1;
            this.nudLoad2.Location = new System.Drawing.Point(210, 112);
            this.nudLoad2.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudLoad2.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nudLoad2.Name = "nudLoad2";
            this.nudLoad2.Size = new System.Drawing.Size(70, 20);
            this.nudLoad2.TabIndex = 9;
            this.nudLoad2.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.nudLoad2.ValueChanged += new System.EventHandler(this.nudLoad_ValueChanged);
            // 
            // lblRead2
            // 
            this.lblRead2.AutoSize = true;
            this.lblRead2.Location = new System.Drawing.Point(290, 114);
            this.lblRead2.Name = "lblRead2";
            this.lblRead2.Size = new System.Drawing.Size(70, 13);
            this.lblRead2.TabIndex = 10;
            this.lblRead2.Text = "0 V, 0.0 µA";
            // 
            // lblOut3
            // 
            this.lblOut3.AutoSize = true;
            this.lblOut3.Location = new System.Drawing.Point(12, 140);
            this.lblOut3.Name = "lblOut3";
            this.lblOut3.Size = new System.Drawing.Size(100, 13);
            this.lblOut3.TabIndex = 11;
            this.lblOut3.Text = "3: Float";
            // 
            // nudLoad3
            // 
            this.nudLoad3.DecimalPlaces = 1;
            this.nudLoad3.Location = new System.Drawing.Point(210, 138);
            this.nudLoad3.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudLoad3.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nudLoad3.Name = "nudLoad3";
            this.nudLoad3.Size = new System.Drawing.Size(70, 20);
            this.nudLoad3.TabIndex = 12;
            this.nudLoad3.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.nudLoad3.ValueChanged += new System.EventHandler(this.nudLoad_ValueChanged);
            // 
            // lblRead3
            // 
            this.lblRead3.AutoSize = true;
            this.lblRead3.Location = new System.Drawing.Point(290, 140);
            this.lblRead3.Name = "lblRead3";
            this.lblRead3.Size = new System.Drawing.Size(70, 13);
            this.lblRead3.TabIndex = 13;
            this.lblRead3.Text = "0 V, 0.0 µA";
            // 
            // lblOut4
            // 
            this.lblOut4.AutoSize = true;
            this.lblOut4.Location = new System.Drawing.Point(12, 166);
            this.lblOut4.Name = "lblOut4";
            this.lblOut4.Size = new System.Drawing.Size(100, 13);
            this.lblOut4.TabIndex = 14;
            this.lblOut4.Text = "4: Float";
            // 
            // nudLoad4
            // 
            this.nudLoad4.DecimalPlaces = 1;
            this.nudLoad4.Location = new System.Drawing.Point(210, 164);
            this.nudLoad4.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudLoad4.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nudLoad4.Name = "nudLoad4";
            this.nudLoad4.Size = new System.Drawing.Size(70, 20);
            this.nudLoad4.TabIndex = 15;
            this.nudLoad4.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.nudLoad4.ValueChanged += new System.EventHandler(this.nudLoad_ValueChanged);
            // 
            // lblRead4
            // 
            this.lblRead4.AutoSize = true;
            this.lblRead4.Location = new System.Drawing.Point(290, 166);
            this.lblRead4.Name = "lblRead4";
            this.lblRead4.Size = new System.Drawing.Size(70, 13);
            this.lblRead4.TabIndex = 16;
            this.lblRead4.Text = "0 V, 0.0 µA";
            // 
            // Fake430
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(410, 196);
            this.Controls.Add(this.lblRead4);
            this.Controls.Add(this.nudLoad4);
            this.Controls.Add(this.lblOut4);
            this.Controls.Add(this.lblRead3);
            this.Controls.Add(this.nudLoad3);
            this.Controls.Add(this.lblOut3);
            this.Controls.Add(this.lblRead2);
            this.Controls.Add(this.nudLoad2);
            this.Controls.Add(this.lblOut2);
            this.Controls.Add(this.lblRead1);
            this.Controls.Add(this.nudLoad1);
            this.Controls.Add(this.lblOut1);
            this.Controls.Add(this.lblLoad);
            this.Controls.Add(this.lblSettings);
            this.Controls.Add(this.bnTrigger);
            this.Controls.Add(this.cbArmed);
            this.Controls.Add(this.cbInterlock);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Fake430";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Simulated ER430";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Fake430_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.nudLoad1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLoad2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLoad3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLoad4)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox cbInterlock;
        private System.Windows.Forms.CheckBox cbArmed;
        private System.Windows.Forms.Button bnTrigger;
        private System.Windows.Forms.Label lblSettings;
        private System.Windows.Forms.Label lblLoad;
        private System.Windows.Forms.Label lblOut1;
        private System.Windows.Forms.NumericUpDown nudLoad1;
        private System.Windows.Forms.Label lblRead1;
        private System.Windows.Forms.Label lblOut2;
        private System.Windows.Forms.NumericUpDown nudLoad2;
        private System.Windows.Forms.Label lblRead2;
        private System.Windows.Forms.Label lblOut3;
        private System.Windows.Forms.NumericUpDown nudLoad3;
        private System.Windows.Forms.Label lblRead3;
        private System.Windows.Forms.Label lblOut4;
        private System.Windows.Forms.NumericUpDown nudLoad4;
        private System.Windows.Forms.Label lblRead4;
    }
}
