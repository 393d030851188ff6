namespace SkinBuilder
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.prev = new System.Windows.Forms.PictureBox();
            this.btnBG = new System.Windows.Forms.Button();
            this.size = new System.Windows.Forms.TrackBar();
            this.btUp = new System.Windows.Forms.Button();
            this.btDown = new System.Windows.Forms.Button();
            this.btRight = new System.Windows.Forms.Button();
            this.btLeft = new System.Windows.Forms.Button();
            this.unit = new System.Windows.Forms.ComboBox();
            this.lbscale = new System.Windows.Forms.Label();
            this.lbMove = new System.Windows.Forms.Label();
            this.opBattery = new System.Windows.Forms.CheckBox();
            this.bg = new System.Windows.Forms.CheckBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.opclassic = new System.Windows.Forms.RadioButton();
            this.opsplit = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // prev
            // 
            resources.ApplyResources(this.prev, "prev");
            this.prev.Name = "prev";
            // 
            // btnBG
            // 
            resources.ApplyResources(this.btnBG, "btnBG");
            this.btnBG.Name = "btnBG";
            this.btnBG.Click += new System.EventHandler(this.bgbtn_Click);
            // 
            // size
            // 
            resources.ApplyResources(this.size, "size");
            this.size.LargeChange = 10;
            this.size.Maximum = 100;
            this.size.Minimum = 10;
            this.size.Name = "size";
            this.size.SmallChange = 10;
            this.size.TickFrequency = 10;
            this.size.Value = 100;
            this.size.ValueChanged += new System.EventHandler(this.size_ValueChanged);
            // 
            // btUp
            // 
            resources.ApplyResources(this.btUp, "btUp");
            this.btUp.Name = "btUp";
            this.btUp.Click += new System.EventHandler(this.btUp_Click);
            // 
            // btDown
            // 
            resources.ApplyResources(this.btDown, "btDown");
            this.btDown.Name = "btDown";
            this.btDown.Click += new System.EventHandler(this.btDown_Click);
            // 
            // btRight
            // 
            resources.ApplyResources(this.btRight, "btRight");
            this.btRight.Name = "btRight";
            this.btRight.Click += new System.EventHandler(this.btRight_Click);
            // 
            // btLeft
            // 
            resources.ApplyResources(this.btLeft, "btLeft");
            this.btLeft.Name = "btLeft";
            this.btLeft.Click += new System.EventHandler(this.btLeft_Click);
            // 
            // unit
            // 
            resources.ApplyResources(this.unit, "unit");
            this.unit.Items.Add(resources.GetString("unit.Items"));
            this.unit.Items.Add(resources.GetString("unit.Items1"));
            this.unit.Items.Add(resources.GetString("unit.Items2"));
            this.unit.Items.Add(resources.GetString("unit.Items3"));
            this.unit.Items.Add(resources.GetString("unit.Items4"));
            this.unit.Name = "unit";
            // 
            // lbscale
            // 
            resources.ApplyResources(this.lbscale, "lbscale");
            this.lbscale.Name = "lbscale";
            // 
            // lbMove
            // 
            resources.ApplyResources(this.lbMove, "lbMove");
            this.lbMove.Name = "lbMove";
            // 
            // opBattery
            // 
            this.opBattery.Checked = true;
            this.opBattery.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.opBattery, "opBattery");
            this.opBattery.Name = "opBattery";
            this.opBattery.CheckStateChanged += new System.EventHandler(this.batt_CheckStateChanged);
            // 
            // bg
            // 
            resources.ApplyResources(this.bg, "bg");
            this.bg.Name = "bg";
            this.bg.Click += new System.EventHandler(this.bg_Click);
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.Click += new System.EventHandler(this.btnsave_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // opclassic
            // 
            this.opclassic.Checked = true;
            resources.ApplyResources(this.opclassic, "opclassic");
            this.opclassic.Name = "opclassic";
            this.opclassic.CheckedChanged += new System.EventHandler(this.opclassic_CheckedChanged);
            // 
            // opsplit
            // 
            resources.ApplyResources(this.opsplit, "opsplit");
            this.opsplit.Name = "opsplit";
            this.opsplit.TabStop = false;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.btDown);
            this.Controls.Add(this.size);
            this.Controls.Add(this.opsplit);
            this.Controls.Add(this.opclassic);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnBG);
            this.Controls.Add(this.bg);
            this.Controls.Add(this.opBattery);
            this.Controls.Add(this.lbMove);
            this.Controls.Add(this.lbscale);
            this.Controls.Add(this.unit);
            this.Controls.Add(this.btLeft);
            this.Controls.Add(this.btRight);
            this.Controls.Add(this.btUp);
            this.Controls.Add(this.prev);
            this.MinimizeBox = false;
            this.Name = "Form1";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox prev;
        private System.Windows.Forms.Button btnBG;
        private System.Windows.Forms.TrackBar size;
        private System.Windows.Forms.Button btUp;
        private System.Windows.Forms.Button btDown;
        private System.Windows.Forms.Button btRight;
        private System.Windows.Forms.Button btLeft;
        private System.Windows.Forms.ComboBox unit;
        private System.Windows.Forms.Label lbscale;
        private System.Windows.Forms.Label lbMove;
        private System.Windows.Forms.CheckBox opBattery;
        private System.Windows.Forms.CheckBox bg;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.RadioButton opclassic;
        private System.Windows.Forms.RadioButton opsplit;
    }
}
