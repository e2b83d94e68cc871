/*
 * Lets a user pick a log folder, a Modbus mapping CSV file and a data definition CDD file, holding
 * each choice as a string. A caller sets the three properties, shows the form, and reads the
 * properties back afterwards. OnFormLoad copies the stored strings into read-only text boxes, so
 * after that the boxes change only through the browse buttons. Each button's handler opens its
 * dialog and, on OK, writes the chosen path to both its text box and its backing field; cancelling
 * leaves both unchanged.
 */
namespace PrideRo
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class FormOptions : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.GroupBox groupBox1;

        private System.Windows.Forms.TextBox textBoxLogFile;
        private System.Windows.Forms.TextBox textBoxModbusMappingFile;
        private System.Windows.Forms.TextBox textBoxURDataDefinitionFile;

        private System.Windows.Forms.Label labelModbusMappingFile;
        private System.Windows.Forms.Button BrowserBttn1;
        private System.Windows.Forms.Button BrowserBttn2;

        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialogLog;
        private System.Windows.Forms.OpenFileDialog openFileDialogModbus;
        private System.Windows.Forms.OpenFileDialog openFileDialogURDataDefinition;

        /// <summary>
        /// Backing fields for the three public properties; they, not the read-only text boxes,
        /// carry the values out of the form.
        /// </summary>
        private string sLogFilePathName;
        private string sModbusMappingFile;
        private string sURDataDefinitionFile;

        private System.Windows.Forms.Label labelURDataDefinitionFile;
        private System.Windows.Forms.Button BrowserBttn3;

        public FormOptions()
        {
            InitializeComponent();
            // The dialogs are built here, after InitializeComponent, and kept for the form's
            // lifetime, so every click reuses the same instance.
            folderBrowserDialogLog = new FolderBrowserDialog();
            openFileDialogModbus = new OpenFileDialog();
            openFileDialogURDataDefinition = new OpenFileDialog();
            // Empty rather than null, so a caller that sets nothing gets blank text boxes and
            // empty property values.
            sLogFilePathName = "";
            sModbusMappingFile = "";
            sURDataDefinitionFile = "";
        }

        private void OnBrowserBttn1(object sender, EventArgs e)
        {
            DialogResult result = folderBrowserDialogLog.ShowDialog();
            if (result == DialogResult.OK)
            {
                // ResetText then AppendText replaces the box's whole text with the selected
                // folder.
                this.textBoxLogFile.ResetText();
                this.textBoxLogFile.AppendText(this.folderBrowserDialogLog.SelectedPath);
                this.sLogFilePathName = folderBrowserDialogLog.SelectedPath;
            }
        }

        private void OnBrowserBttn2(object sender, EventArgs e)
        {
            // The filter is reassigned on every click, and only *.csv files are listed.
            this.openFileDialogModbus.Filter = "CSV files (*.csv)|*.csv";
            DialogResult result = openFileDialogModbus.ShowDialog();
            if (result == DialogResult.OK)
            {
                this.textBoxModbusMappingFile.ResetText();
                this.textBoxModbusMappingFile.AppendText(openFileDialogModbus.FileName);
                // Copied from the text box, which at this point holds exactly the dialog's
                // FileName.
                this.sModbusMappingFile = this.textBoxModbusMappingFile.Text;
            }
        }

        private void OnBrowserBttn3(object sender, EventArgs e)
        {
            this.openFileDialogURDataDefinition.Filter = "CDD files (*.cdd)|*.cdd";
            DialogResult result = openFileDialogURDataDefinition.ShowDialog();
            if (result == DialogResult.OK)
            {
                this.textBoxURDataDefinitionFile.ResetText();
                this.textBoxURDataDefinitionFile.AppendText(openFileDialogURDataDefinition.FileName);
                this.sURDataDefinitionFile = this.textBoxURDataDefinitionFile.Text;
            }
        }

        /// <summary>
        /// Setters only store the value; the text boxes pick it up in OnFormLoad, so a value set
        /// after the form has loaded is not displayed.
        /// </summary>
        public string logfilepathname
        {
            get { return sLogFilePathName; }
            set { sLogFilePathName = value; }
        }

        public string modbusmappingfile
        {
            get { return sModbusMappingFile; }
            set { sModbusMappingFile = value; }
        }

        public string urdatadefinitionfile
        {
            get { return sURDataDefinitionFile; }
            set { sURDataDefinitionFile = value; }
        }

        private void OnFormLoad(object sender, EventArgs e)
        {
            // Clearing first means each box ends up holding only its stored path.
            textBoxLogFile.ResetText();
            textBoxModbusMappingFile.ResetText();
            textBoxURDataDefinitionFile.ResetText();

            textBoxLogFile.AppendText(logfilepathname);
            textBoxModbusMappingFile.AppendText(modbusmappingfile);
            textBoxURDataDefinitionFile.AppendText(urdatadefinitionfile); 
        }

        /// <summary>
        /// Managed components are released only when disposing is true, then the base form cleans
        /// up.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        /// <summary>
        /// Builds the group box, labels, read-only text boxes and three browse buttons, and wires
        /// each button's Click and the form's Load to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.BrowserBttn3 = new System.Windows.Forms.Button();
            this.textBoxURDataDefinitionFile = new System.Windows.Forms.TextBox();
            this.labelURDataDefinitionFile = new System.Windows.Forms.Label();
            this.BrowserBttn2 = new System.Windows.Forms.Button();
            this.BrowserBttn1 = new System.Windows.Forms.Button();
            this.textBoxModbusMappingFile = new System.Windows.Forms.TextBox();
            this.labelModbusMappingFile = new System.Windows.Forms.Label();
            this.textBoxLogFile = new System.Windows.Forms.TextBox();
            System.Windows.Forms.Label labelLogFile = new System.Windows.Forms.Label();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormOptions));
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelLogFile
            // 
            labelLogFile.AutoSize = true;
            labelLogFile.Location = new System.Drawing.Point(16, 16);
            labelLogFile.Name = "labelLogFile";
            labelLogFile.Size = new System.Drawing.Size(72, 13);
            labelLogFile.TabIndex = 0;
            labelLogFile.Text = "Log File Path:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.BrowserBttn3);
            this.groupBox1.Controls.Add(this.textBoxURDataDefinitionFile);
            this.groupBox1.Controls.Add(this.labelURDataDefinitionFile);
            this.groupBox1.Controls.Add(this.BrowserBttn2);
            this.groupBox1.Controls.Add(this.BrowserBttn1);
            this.groupBox1.Controls.Add(this.textBoxModbusMappingFile);
            this.groupBox1.Controls.Add(this.labelModbusMappingFile);
            this.groupBox1.Controls.Add(this.textBoxLogFile);
            this.groupBox1.Controls.Add(labelLogFile);
            this.groupBox1.Location = new System.Drawing.Point(13, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(447, 192);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // BrowserBttn3
            // 
            this.BrowserBttn3.Location = new System.Drawing.Point(399, 149);
            this.BrowserBttn3.Name = "BrowserBttn3";
            this.BrowserBttn3.Size = new System.Drawing.Size(37, 23);
            this.BrowserBttn3.TabIndex = 8;
            this.BrowserBttn3.Text = "...";
            this.BrowserBttn3.UseVisualStyleBackColor = true;
            this.BrowserBttn3.Click += new System.EventHandler(this.OnBrowserBttn3);
            // 
            // textBoxURDataDefinitionFile
            // 
            this.textBoxURDataDefinitionFile.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxURDataDefinitionFile.Location = new System.Drawing.Point(25, 153);
            this.textBoxURDataDefinitionFile.Name = "textBoxURDataDefinitionFile";
            this.textBoxURDataDefinitionFile.ReadOnly = true;
            this.textBoxURDataDefinitionFile.Size = new System.Drawing.Size(367, 20);
            this.textBoxURDataDefinitionFile.TabIndex = 7;
            // 
            // labelURDataDefinitionFile
            // 
            this.labelURDataDefinitionFile.AutoSize = true;
            this.labelURDataDefinitionFile.Location = new System.Drawing.Point(22, 131);
            this.labelURDataDefinitionFile.Name = "labelURDataDefinitionFile";
            this.labelURDataDefinitionFile.Size = new System.Drawing.Size(118, 13);
            this.labelURDataDefinitionFile.TabIndex = 6;
            this.labelURDataDefinitionFile.Text = "UR Data Definition File:";
            // 
            // BrowserBttn2
            // 
            this.BrowserBttn2.Location = new System.Drawing.Point(398, 91);
            this.BrowserBttn2.Name = "BrowserBttn2";
            this.BrowserBttn2.Size = new System.Drawing.Size(38, 23);
            this.BrowserBttn2.TabIndex = 5;
            this.BrowserBttn2.Text = "...";
            this.BrowserBttn2.UseVisualStyleBackColor = true;
            this.BrowserBttn2.Click += new System.EventHandler(this.OnBrowserBttn2);
            // 
            // BrowserBttn1
            // 
            this.BrowserBttn1.Location = new System.Drawing.Point(398, 35);
            this.BrowserBttn1.Name = "BrowserBttn1";
            this.BrowserBttn1.Size = new System.Drawing.Size(38, 23);
            this.BrowserBttn1.TabIndex = 4;
            this.BrowserBttn1.Text = "...";
            this.BrowserBttn1.UseVisualStyleBackColor = true;
            this.BrowserBttn1.Click += new System.EventHandler(this.OnBrowserBttn1);
            // 
            // textBoxModbusMappingFile
            // 
            this.textBoxModbusMappingFile.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxModbusMappingFile.Location = new System.Drawing.Point(22, 95);
            this.textBoxModbusMappingFile.Name = "textBoxModbusMappingFile";
            this.textBoxModbusMappingFile.ReadOnly = true;
            this.textBoxModbusMappingFile.Size = new System.Drawing.Size(370, 20);
            this.textBoxModbusMappingFile.TabIndex = 3;
            // 
            // labelModbusMappingFile
            // 
            this.labelModbusMappingFile.AutoSize = true;
            this.labelModbusMappingFile.Location = new System.Drawing.Point(19, 73);
            this.labelModbusMappingFile.Name = "labelModbusMappingFile";
            this.labelModbusMappingFile.Size = new System.Drawing.Size(130, 13);
            this.labelModbusMappingFile.TabIndex = 2;
            this.labelModbusMappingFile.Text = "UR Modbus Mapping File:";
            // 
            // textBoxLogFile
            // 
            this.textBoxLogFile.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxLogFile.Location = new System.Drawing.Point(19, 37);
            this.textBoxLogFile.Name = "textBoxLogFile";
            this.textBoxLogFile.ReadOnly = true;
            this.textBoxLogFile.Size = new System.Drawing.Size(373, 20);
            this.textBoxLogFile.TabIndex = 1;
            // 
            // FormOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(472, 208);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormOptions";
            this.Text = "Options";
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
