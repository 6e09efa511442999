namespace CrestProgram {
    partial class FormConfig {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TextBox Version;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox KalmanPath;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox PathColorDistance;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox PathCreateBackground;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckedListBox PathBackground;
        private System.Windows.Forms.Button buttonBPAdd;
        private System.Windows.Forms.Button buttonBPModify;
        private System.Windows.Forms.Button buttonBPDelete;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialogBPOpen;
        private System.Windows.Forms.CheckBox LoadBackground;
        private System.Windows.Forms.CheckedListBox PathOfflineFileName;
        private System.Windows.Forms.Button buttonOFNDelete;
        private System.Windows.Forms.Button buttonOFNModify;
        private System.Windows.Forms.Button buttonOFNAdd;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.button1 = new System.Windows.Forms.Button();
            this.Version = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.KalmanPath = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.PathColorDistance = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.PathCreateBackground = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.PathBackground = new System.Windows.Forms.CheckedListBox();
            this.buttonBPAdd = new System.Windows.Forms.Button();
            this.buttonBPModify = new System.Windows.Forms.Button();
            this.buttonBPDelete = new System.Windows.Forms.Button();
            this.folderBrowserDialogBPOpen = new System.Windows.Forms.FolderBrowserDialog();
            this.LoadBackground = new System.Windows.Forms.CheckBox();
            this.PathOfflineFileName = new System.Windows.Forms.CheckedListBox();
            this.buttonOFNDelete = new System.Windows.Forms.Button();
            this.buttonOFNModify = new System.Windows.Forms.Button();
            this.buttonOFNAdd = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(11, 518);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "Load";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // Version
            // 
            this.Version.Enabled = false;
            this.Version.Location = new System.Drawing.Point(11, 26);
            this.Version.Name = "Version";
            this.Version.Size = new System.Drawing.Size(89, 19);
            this.Version.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(116, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "Configuration Version";
            // 
            // KalmanPath
            // 
            this.KalmanPath.Location = new System.Drawing.Point(11, 77);
            this.KalmanPath.Name = "KalmanPath";
            this.KalmanPath.Size = new System.Drawing.Size(357, 19);
            this.KalmanPath.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 62);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(69, 12);
            this.label2.TabIndex = 4;
            this.label2.Text = "Kalman Path";
            // 
            // PathColorDistance
            // 
            this.PathColorDistance.Location = new System.Drawing.Point(11, 139);
            this.PathColorDistance.Name = "PathColorDistance";
            this.PathColorDistance.Size = new System.Drawing.Size(357, 19);
            this.PathColorDistance.TabIndex = 5;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 114);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(108, 12);
            this.label3.TabIndex = 6;
            this.label3.Text = "Color Distance Path";
            // 
            // PathCreateBackground
            // 
            this.PathCreateBackground.Location = new System.Drawing.Point(11, 200);
            this.PathCreateBackground.Name = "PathCreateBackground";
            this.PathCreateBackground.Size = new System.Drawing.Size(357, 19);
            this.PathCreateBackground.TabIndex = 7;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 172);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(130, 12);
            this.label4.TabIndex = 8;
            this.label4.Text = "Create Background Path";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 231);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(92, 12);
            this.label5.TabIndex = 10;
            this.label5.Text = "Background Path";
            // 
            // PathBackground
            // 
            this.PathBackground.FormattingEnabled = true;
            this.PathBackground.Location = new System.Drawing.Point(11, 254);
            this.PathBackground.Name = "PathBackground";
            this.PathBackground.Size = new System.Drawing.Size(357, 88);
            this.PathBackground.TabIndex = 11;
            // 
            // buttonBPAdd
            // 
            this.buttonBPAdd.Location = new System.Drawing.Point(374, 254);
            this.buttonBPAdd.Name = "buttonBPAdd";
            this.buttonBPAdd.Size = new System.Drawing.Size(75, 23);
            this.buttonBPAdd.TabIndex = 12;
            this.buttonBPAdd.Text = "Add";
            this.buttonBPAdd.UseVisualStyleBackColor = true;
            this.buttonBPAdd.Click += new System.EventHandler(this.buttonBPAdd_Click);
            // 
            // buttonBPModify
            // 
            this.buttonBPModify.Location = new System.Drawing.Point(374, 283);
            this.buttonBPModify.Name = "buttonBPModify";
            this.buttonBPModify.Size = new System.Drawing.Size(75, 23);
            this.buttonBPModify.TabIndex = 13;
            this.buttonBPModify.Text = "Modify";
            this.buttonBPModify.UseVisualStyleBackColor = true;
            this.buttonBPModify.Click += new System.EventHandler(this.buttonBPModify_Click);
            // 
            // buttonBPDelete
            // 
            this.buttonBPDelete.Location = new System.Drawing.Point(374, 312);
            this.buttonBPDelete.Name = "buttonBPDelete";
            this.buttonBPDelete.Size = new System.Drawing.Size(75, 23);
            this.buttonBPDelete.TabIndex = 14;
            this.buttonBPDelete.Text = "Delete";
            this.buttonBPDelete.UseVisualStyleBackColor = true;
            this.buttonBPDelete.Click += new System.EventHandler(this.buttonBPDelete_Click);
            // 
            // LoadBackground
            // 
            this.LoadBackground.AutoSize = true;
            this.LoadBackground.Location = new System.Drawing.Point(11, 363);
            this.LoadBackground.Name = "LoadBackground";
            this.LoadBackground.Size = new System.Drawing.Size(112, 16);
            this.LoadBackground.TabIndex = 15;
            this.LoadBackground.Text = "Load Background";
            this.LoadBackground.UseVisualStyleBackColor = true;
            // 
            // PathOfflineFileName
            // 
            this.PathOfflineFileName.FormattingEnabled = true;
            this.PathOfflineFileName.Location = new System.Drawing.Point(11, 406);
            this.PathOfflineFileName.Name = "PathOfflineFileName";
            this.PathOfflineFileName.Size = new System.Drawing.Size(357, 88);
            this.PathOfflineFileName.TabIndex = 16;
            // 
            // buttonOFNDelete
            // 
            this.buttonOFNDelete.Location = new System.Drawing.Point(374, 464);
            this.buttonOFNDelete.Name = "buttonOFNDelete";
            this.buttonOFNDelete.Size = new System.Drawing.Size(75, 23);
            this.buttonOFNDelete.TabIndex = 19;
            this.buttonOFNDelete.Text = "Delete";
            this.buttonOFNDelete.UseVisualStyleBackColor = true;
            this.buttonOFNDelete.Click += new System.EventHandler(this.buttonOFNDelete_Click);
            // 
            // buttonOFNModify
            // 
            this.buttonOFNModify.Location = new System.Drawing.Point(374, 435);
            this.buttonOFNModify.Name = "buttonOFNModify";
            this.buttonOFNModify.Size = new System.Drawing.Size(75, 23);
            this.buttonOFNModify.TabIndex = 18;
            this.buttonOFNModify.Text = "Modify";
            this.buttonOFNModify.UseVisualStyleBackColor = true;
            this.buttonOFNModify.Click += new System.EventHandler(this.buttonOFNModify_Click);
            // 
            // buttonOFNAdd
            // 
            this.buttonOFNAdd.Location = new System.Drawing.Point(374, 406);
            this.buttonOFNAdd.Name = "buttonOFNAdd";
            this.buttonOFNAdd.Size = new System.Drawing.Size(75, 23);
            this.buttonOFNAdd.TabIndex = 17;
            this.buttonOFNAdd.Text = "Add";
            this.buttonOFNAdd.UseVisualStyleBackColor = true;
            this.buttonOFNAdd.Click += new System.EventHandler(this.buttonOFNAdd_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(92, 518);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 20;
            this.button2.Text = "Save";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 391);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(85, 12);
            this.label6.TabIndex = 21;
            this.label6.Text = "Offline file path";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // FormConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(460, 547);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.buttonOFNDelete);
            this.Controls.Add(this.buttonOFNModify);
            this.Controls.Add(this.buttonOFNAdd);
            this.Controls.Add(this.PathOfflineFileName);
            this.Controls.Add(this.LoadBackground);
            this.Controls.Add(this.buttonBPDelete);
            this.Controls.Add(this.buttonBPModify);
            this.Controls.Add(this.buttonBPAdd);
            this.Controls.Add(this.PathBackground);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.PathCreateBackground);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.PathColorDistance);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.KalmanPath);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.Version);
            this.Controls.Add(this.button1);
            this.Name = "FormConfig";
            this.Text = "FormConfig";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
