namespace ScopDraw
{
    partial class Scop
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
            this.components = new System.ComponentModel.Container();
            this.pictureBoxScop = new System.Windows.Forms.PictureBox();
            this.timerSystemClock = new System.Windows.Forms.Timer(this.components);
            this.labelMeasureY1 = new System.Windows.Forms.Label();
            this.labelMeasureY2 = new System.Windows.Forms.Label();
            this.labelMeasureX1 = new System.Windows.Forms.Label();
            this.labelMeasureX2 = new System.Windows.Forms.Label();
            this.pictureBoxLeft = new System.Windows.Forms.PictureBox();
            this.pictureBoxRight = new System.Windows.Forms.PictureBox();
            this.pictureBoxBottom = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxScop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBottom)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxScop
            // 
            this.pictureBoxScop.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.pictureBoxScop.Location = new System.Drawing.Point(100, 20);
            this.pictureBoxScop.Name = "pictureBoxScop";
            this.pictureBoxScop.Size = new System.Drawing.Size(1026, 501);
            this.pictureBoxScop.TabIndex = 0;
            this.pictureBoxScop.TabStop = false;
            this.pictureBoxScop.Click += new System.EventHandler(this.pictureBoxScop_Click);
            this.pictureBoxScop.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
            this.pictureBoxScop.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
            this.pictureBoxScop.MouseLeave += new System.EventHandler(this.pictureBox1_MouseLeave_1);
            this.pictureBoxScop.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove_1);
            this.pictureBoxScop.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseUp);
            // 
            // timerSystemClock
            // 
            this.timerSystemClock.Enabled = true;
            this.timerSystemClock.Interval = 10;
            this.timerSystemClock.Tick += new System.EventHandler(this.timerSystemClock_Tick);
            // 
            // labelMeasureY1
            // 
            this.labelMeasureY1.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.labelMeasureY1.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelMeasureY1.ForeColor = System.Drawing.Color.White;
            this.labelMeasureY1.Location = new System.Drawing.Point(96, 551);
            this.labelMeasureY1.Name = "labelMeasureY1";
            this.labelMeasureY1.Size = new System.Drawing.Size(32, 17);
            this.labelMeasureY1.TabIndex = 1;
            this.labelMeasureY1.Text = "t1";
            this.labelMeasureY1.Visible = false;
            this.labelMeasureY1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.labelMeasureY1_MouseDown);
            this.labelMeasureY1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.labelMeasureY1_MouseUp);
            // 
            // labelMeasureY2
            // 
            this.labelMeasureY2.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelMeasureY2.ForeColor = System.Drawing.Color.White;
            this.labelMeasureY2.Location = new System.Drawing.Point(1096, 551);
            this.labelMeasureY2.Name = "labelMeasureY2";
            this.labelMeasureY2.Size = new System.Drawing.Size(32, 17);
            this.labelMeasureY2.TabIndex = 2;
            this.labelMeasureY2.Text = "t2";
            this.labelMeasureY2.Visible = false;
            this.labelMeasureY2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.labelMeasureY2_MouseDown);
            this.labelMeasureY2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.labelMeasureY2_MouseUp);
            // 
            // labelMeasureX1
            // 
            this.labelMeasureX1.AutoSize = true;
            this.labelMeasureX1.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelMeasureX1.ForeColor = System.Drawing.Color.White;
            this.labelMeasureX1.Location = new System.Drawing.Point(1122, 132);
            this.labelMeasureX1.Name = "labelMeasureX1";
            this.labelMeasureX1.Size = new System.Drawing.Size(20, 19);
            this.labelMeasureX1.TabIndex = 3;
            this.labelMeasureX1.Text = "1";
            this.labelMeasureX1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.labelMeasureX1_MouseDown);
            this.labelMeasureX1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.labelMeasureX1_MouseUp);
            // 
            // labelMeasureX2
            // 
            this.labelMeasureX2.AutoSize = true;
            this.labelMeasureX2.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelMeasureX2.ForeColor = System.Drawing.Color.White;
            this.labelMeasureX2.Location = new System.Drawing.Point(1122, 369);
            this.labelMeasureX2.Name = "labelMeasureX2";
            this.labelMeasureX2.Size = new System.Drawing.Size(20, 19);
            this.labelMeasureX2.TabIndex = 4;
            this.labelMeasureX2.Text = "2";
            this.labelMeasureX2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.labelMeasureX2_MouseDown);
            this.labelMeasureX2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.labelMeasureX2_MouseUp);
            // 
            // pictureBoxLeft
            // 
            this.pictureBoxLeft.BackColor = System.Drawing.Color.Black;
            this.pictureBoxLeft.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxLeft.Name = "pictureBoxLeft";
            this.pictureBoxLeft.Size = new System.Drawing.Size(100, 535);
            this.pictureBoxLeft.TabIndex = 5;
            this.pictureBoxLeft.TabStop = false;
            this.pictureBoxLeft.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxLeft_Paint);
            // 
            // pictureBoxRight
            // 
            this.pictureBoxRight.BackColor = System.Drawing.Color.Black;
            this.pictureBoxRight.Location = new System.Drawing.Point(1126, 0);
            this.pictureBoxRight.Name = "pictureBoxRight";
            this.pictureBoxRight.Size = new System.Drawing.Size(87, 535);
            this.pictureBoxRight.TabIndex = 5;
            this.pictureBoxRight.TabStop = false;
            this.pictureBoxRight.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxRight_Paint);
            // 
            // pictureBoxBottom
            // 
            this.pictureBoxBottom.Location = new System.Drawing.Point(0, 535);
            this.pictureBoxBottom.Name = "pictureBoxBottom";
            this.pictureBoxBottom.Size = new System.Drawing.Size(1213, 40);
            this.pictureBoxBottom.TabIndex = 5;
            this.pictureBoxBottom.TabStop = false;
            this.pictureBoxBottom.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxBottom_Paint);
            // 
            // Scop
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.Controls.Add(this.labelMeasureY2);
            this.Controls.Add(this.labelMeasureY1);
            this.Controls.Add(this.pictureBoxBottom);
            this.Controls.Add(this.pictureBoxLeft);
            this.Controls.Add(this.labelMeasureX2);
            this.Controls.Add(this.labelMeasureX1);
            this.Controls.Add(this.pictureBoxScop);
            this.Controls.Add(this.pictureBoxRight);
            this.MaximumSize = new System.Drawing.Size(1212, 570);
            this.MinimumSize = new System.Drawing.Size(1212, 570);
            this.Name = "Scop";
            this.Size = new System.Drawing.Size(1212, 570);
            this.Load += new System.EventHandler(this.UserControl1_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Scop_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxScop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBottom)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox pictureBoxScop;
        private System.Windows.Forms.Timer timerSystemClock;
        private System.Windows.Forms.Label labelMeasureY1;
        private System.Windows.Forms.Label labelMeasureY2;
        private System.Windows.Forms.Label labelMeasureX1;
        private System.Windows.Forms.Label labelMeasureX2;
        private System.Windows.Forms.PictureBox pictureBoxLeft;
        private System.Windows.Forms.PictureBox pictureBoxRight;
        private System.Windows.Forms.PictureBox pictureBoxBottom;
    }
}
