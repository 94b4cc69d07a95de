namespace MachineInterface
{
    partial class StartForm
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
            this.labelMachine = new System.Windows.Forms.Label();
            this.listBoxMachine = new System.Windows.Forms.ListBox();
            this.labelLanguage = new System.Windows.Forms.Label();
            this.comboBoxLanguage = new System.Windows.Forms.ComboBox();
            this.checkBoxModuleTest = new System.Windows.Forms.CheckBox();
            this.buttonAddMachine = new System.Windows.Forms.Button();
            this.buttonStart = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelMachine
            // 
            this.labelMachine.AutoSize = true;
            this.labelMachine.Location = new System.Drawing.Point(12, 12);
            this.labelMachine.Name = "labelMachine";
            this.labelMachine.Text = "Machine";
            // 
            // listBoxMachine
            // 
            this.listBoxMachine.Location = new System.Drawing.Point(12, 32);
            this.listBoxMachine.Name = "listBoxMachine";
            this.listBoxMachine.Size = new System.Drawing.Size(200, 160);
            this.listBoxMachine.TabIndex = 0;
            this.listBoxMachine.SelectedIndexChanged += new System.EventHandler(this.listBoxMachine_SelectedIndexChanged);
            // 
            // labelLanguage
            // 
            this.labelLanguage.AutoSize = true;
            this.labelLanguage.Location = new System.Drawing.Point(230, 12);
            this.labelLanguage.Name = "labelLanguage";
            this.labelLanguage.Text = "Language";
            // 
            // comboBoxLanguage
            // 
            this.comboBoxLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLanguage.Location = new System.Drawing.Point(230, 32);
            this.comboBoxLanguage.Name = "comboBoxLanguage";
            this.comboBoxLanguage.Size = new System.Drawing.Size(120, 21);
            this.comboBoxLanguage.TabIndex = 1;
            this.comboBoxLanguage.SelectedIndexChanged += new System.EventHandler(this.comboBoxLanguage_SelectedIndexChanged);
            // 
            // checkBoxModuleTest
            // 
            this.checkBoxModuleTest.AutoSize = true;
            this.checkBoxModuleTest.Location = new System.Drawing.Point(230, 70);
            this.checkBoxModuleTest.Name = "checkBoxModuleTest";
            this.checkBoxModuleTest.TabIndex = 2;
            this.checkBoxModuleTest.Text = "Module test";
            this.checkBoxModuleTest.CheckedChanged += new System.EventHandler(this.checkBoxModuleTest_CheckedChanged);
            // 
            // buttonAddMachine
            // 
            this.buttonAddMachine.Location = new System.Drawing.Point(230, 130);
            this.buttonAddMachine.Name = "buttonAddMachine";
            this.buttonAddMachine.Size = new System.Drawing.Size(120, 27);
            this.buttonAddMachine.TabIndex = 3;
            this.buttonAddMachine.Text = "Add machine";
            this.buttonAddMachine.Click += new System.EventHandler(this.buttonAddMachine_Click);
            // 
            // buttonStart
            // 
            this.buttonStart.Location = new System.Drawing.Point(230, 165);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(120, 27);
            this.buttonStart.TabIndex = 4;
            this.buttonStart.Text = "Start";
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // StartForm
            // 
            this.ClientSize = new System.Drawing.Size(364, 206);
            this.Controls.Add(this.labelMachine);
            this.Controls.Add(this.listBoxMachine);
            this.Controls.Add(this.labelLanguage);
            this.Controls.Add(this.comboBoxLanguage);
            this.Controls.Add(this.checkBoxModuleTest);
            this.Controls.Add(this.buttonAddMachine);
            this.Controls.Add(this.buttonStart);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "StartForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Machine Interface";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labelMachine;
        private System.Windows.Forms.ListBox listBoxMachine;
        private System.Windows.Forms.Label labelLanguage;
        private System.Windows.Forms.ComboBox comboBoxLanguage;
        private System.Windows.Forms.CheckBox checkBoxModuleTest;
        private System.Windows.Forms.Button buttonAddMachine;
        private System.Windows.Forms.Button buttonStart;
    }
}
