namespace AlleTec
{
    partial class Form1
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
            this.labelCOM = new System.Windows.Forms.Label();
            this.textBoxCOM = new System.Windows.Forms.TextBox();
            this.labelBrzina = new System.Windows.Forms.Label();
            this.textBoxBrzina = new System.Windows.Forms.TextBox();
            this.labelIn = new System.Windows.Forms.Label();
            this.textBoxIn = new System.Windows.Forms.TextBox();
            this.labelOut = new System.Windows.Forms.Label();
            this.textBoxOut = new System.Windows.Forms.TextBox();
            this.buttonSacuvaj = new System.Windows.Forms.Button();
            this.buttonStart = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.labelStampac = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelCOM
            // 
            this.labelCOM.AutoSize = true;
            this.labelCOM.Location = new System.Drawing.Point(12, 15);
            this.labelCOM.Name = "labelCOM";
            this.labelCOM.Size = new System.Drawing.Size(34, 13);
            this.labelCOM.TabIndex = 0;
            this.labelCOM.Text = "Port:";
            // 
            // textBoxCOM
            // 
            this.textBoxCOM.Location = new System.Drawing.Point(110, 12);
            this.textBoxCOM.Name = "textBoxCOM";
            this.textBoxCOM.Size = new System.Drawing.Size(260, 20);
            this.textBoxCOM.TabIndex = 1;
            // 
            // labelBrzina
            // 
            this.labelBrzina.AutoSize = true;
            this.labelBrzina.Location = new System.Drawing.Point(12, 41);
            this.labelBrzina.Name = "labelBrzina";
            this.labelBrzina.Size = new System.Drawing.Size(40, 13);
            this.labelBrzina.TabIndex = 2;
            this.labelBrzina.Text = "Brzina:";
            // 
            // textBoxBrzina
            // 
            this.textBoxBrzina.Location = new System.Drawing.Point(110, 38);
            this.textBoxBrzina.Name = "textBoxBrzina";
            this.textBoxBrzina.Size = new System.Drawing.Size(260, 20);
            this.textBoxBrzina.TabIndex = 3;
            // 
            // labelIn
            // 
            this.labelIn.AutoSize = true;
            this.labelIn.Location = new System.Drawing.Point(12, 67);
            this.labelIn.Name = "labelIn";
            this.labelIn.Size = new System.Drawing.Size(78, 13);
            this.labelIn.TabIndex = 4;
            this.labelIn.Text = "Ulazni folder:";
            // 
            // textBoxIn
            // 
            this.textBoxIn.Location = new System.Drawing.Point(110, 64);
            this.textBoxIn.Name = "textBoxIn";
            this.textBoxIn.Size = new System.Drawing.Size(260, 20);
            this.textBoxIn.TabIndex = 5;
            // 
            // labelOut
            // 
            this.labelOut.AutoSize = true;
            this.labelOut.Location = new System.Drawing.Point(12, 93);
            this.labelOut.Name = "labelOut";
            this.labelOut.Size = new System.Drawing.Size(80, 13);
            this.labelOut.TabIndex = 6;
            this.labelOut.Text = "Izlazni folder:";
            // 
            // textBoxOut
            // 
            this.textBoxOut.Location = new System.Drawing.Point(110, 90);
            this.textBoxOut.Name = "textBoxOut";
            this.textBoxOut.Size = new System.Drawing.Size(260, 20);
            this.textBoxOut.TabIndex = 7;
            // 
            // buttonSacuvaj
            // 
            this.buttonSacuvaj.Location = new System.Drawing.Point(110, 116);
            this.buttonSacuvaj.Name = "buttonSacuvaj";
            this.buttonSacuvaj.Size = new System.Drawing.Size(80, 23);
            this.buttonSacuvaj.TabIndex = 8;
            this.buttonSacuvaj.Text = "Sačuvaj";
            this.buttonSacuvaj.UseVisualStyleBackColor = true;
            this.buttonSacuvaj.Click += new System.EventHandler(this.buttonSacuvaj_Click);
            // 
            // buttonStart
            // 
            this.buttonStart.Enabled = false;
            this.buttonStart.Location = new System.Drawing.Point(200, 116);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(80, 23);
            this.buttonStart.TabIndex = 9;
            this.buttonStart.Text = "Start";
            this.buttonStart.UseVisualStyleBackColor = true;
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Enabled = false;
            this.buttonStop.Location = new System.Drawing.Point(290, 116);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new System.Drawing.Size(80, 23);
            this.buttonStop.TabIndex = 10;
            this.buttonStop.Text = "Stop";
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // labelStampac
            // 
            this.labelStampac.Location = new System.Drawing.Point(12, 150);
            this.labelStampac.Name = "labelStampac";
            this.labelStampac.Size = new System.Drawing.Size(358, 100);
            this.labelStampac.TabIndex = 11;
            this.labelStampac.Text = "Povezivanje sa štampačem...";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 261);
            this.Controls.Add(this.labelCOM);
            this.Controls.Add(this.textBoxCOM);
            this.Controls.Add(this.labelBrzina);
            this.Controls.Add(this.textBoxBrzina);
            this.Controls.Add(this.labelIn);
            this.Controls.Add(this.textBoxIn);
            this.Controls.Add(this.labelOut);
            this.Controls.Add(this.textBoxOut);
            this.Controls.Add(this.buttonSacuvaj);
            this.Controls.Add(this.buttonStart);
            this.Controls.Add(this.buttonStop);
            this.Controls.Add(this.labelStampac);
            this.Name = "Form1";
            this.Text = "AlleTec";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelCOM;
        internal System.Windows.Forms.TextBox textBoxCOM;
        private System.Windows.Forms.Label labelBrzina;
        internal System.Windows.Forms.TextBox textBoxBrzina;
        private System.Windows.Forms.Label labelIn;
        internal System.Windows.Forms.TextBox textBoxIn;
        private System.Windows.Forms.Label labelOut;
        internal System.Windows.Forms.TextBox textBoxOut;
        private System.Windows.Forms.Button buttonSacuvaj;
        private System.Windows.Forms.Button buttonStart;
        private System.Windows.Forms.Button buttonStop;
        internal System.Windows.Forms.Label labelStampac;
    }
}
