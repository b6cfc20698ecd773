using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace DalnoZo.Radical.HitAndRun.CarRenamer
{
	partial class MainWindow
    {
        //Form overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try {
                if (disposing && components != null) {
                    components.Dispose();
                }
            } finally {
                base.Dispose(disposing);
            }
        }
		
		#region Windows Form Designer generated code
		
		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;
		
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWindow));
			this.TextBox2 = new System.Windows.Forms.TextBox();
			this.Label2 = new System.Windows.Forms.Label();
			this.Button1 = new System.Windows.Forms.Button();
			this.NumericUpDown1 = new System.Windows.Forms.NumericUpDown();
			this.Label1 = new System.Windows.Forms.Label();
			this.CheckBox1 = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.NumericUpDown1)).BeginInit();
			this.SuspendLayout();
			//
			//TextBox2
			//
			this.TextBox2.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.TextBox2.Enabled = false;
			this.TextBox2.Location = new System.Drawing.Point(56, 12);
			this.TextBox2.MaxLength = 8;
			this.TextBox2.Name = "TextBox2";
			this.TextBox2.Size = new System.Drawing.Size(424, 20);
			this.TextBox2.TabIndex = 3;
			//
			//Label2
			//
			this.Label2.AutoSize = true;
			this.Label2.Enabled = false;
			this.Label2.Location = new System.Drawing.Point(12, 15);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(38, 13);
			this.Label2.TabIndex = 4;
			this.Label2.Text = "Name:";
			//
			//Button1
			//
			this.Button1.Enabled = false;
			this.Button1.Location = new System.Drawing.Point(56, 87);
			this.Button1.Name = "Button1";
			this.Button1.Size = new System.Drawing.Size(75, 23);
			this.Button1.TabIndex = 5;
			this.Button1.Text = "Save";
			this.Button1.UseVisualStyleBackColor = true;
			//
			//NumericUpDown1
			//
			this.NumericUpDown1.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.NumericUpDown1.Enabled = false;
			this.NumericUpDown1.Location = new System.Drawing.Point(56, 61);
			this.NumericUpDown1.Maximum = new decimal(new int[] {
			255,
			0,
			0,
			0});
			this.NumericUpDown1.Name = "NumericUpDown1";
			this.NumericUpDown1.Size = new System.Drawing.Size(424, 20);
			this.NumericUpDown1.TabIndex = 6;
			//
			//Label1
			//
			this.Label1.AutoSize = true;
			this.Label1.Enabled = false;
			this.Label1.Location = new System.Drawing.Point(14, 63);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(36, 13);
			this.Label1.TabIndex = 7;
			this.Label1.Text = "Index:";
			//
			//CheckBox1
			//
			this.CheckBox1.AutoSize = true;
			this.CheckBox1.Enabled = false;
			this.CheckBox1.Location = new System.Drawing.Point(56, 38);
			this.CheckBox1.Name = "CheckBox1";
			this.CheckBox1.Size = new System.Drawing.Size(95, 17);
			this.CheckBox1.TabIndex = 8;
			this.CheckBox1.Text = "Use File Name";
			this.CheckBox1.UseVisualStyleBackColor = true;
			//
			//MainWindow
			//
			this.AllowDrop = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(492, 122);
			this.Controls.Add(this.CheckBox1);
			this.Controls.Add(this.Label1);
			this.Controls.Add(this.NumericUpDown1);
			this.Controls.Add(this.Button1);
			this.Controls.Add(this.Label2);
			this.Controls.Add(this.TextBox2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "MainWindow";
			this.Text = "Meldara' Simpsons Hit & Run Car Renamer";
			((System.ComponentModel.ISupportInitialize)(this.NumericUpDown1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		internal virtual TextBox TextBox2 {
			get { return _TextBox2; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler TextBox2_TextChangedEventHandler = this.TextBox2_TextChanged;
				if (_TextBox2 != null) {
					_TextBox2.TextChanged -= TextBox2_TextChangedEventHandler;
				}
				_TextBox2 = value;
				if (_TextBox2 != null) {
					_TextBox2.TextChanged += TextBox2_TextChangedEventHandler;
				}
			}
		}
		private TextBox _TextBox2;
		internal virtual Label Label2 {
			get { return _Label2; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_Label2 = value;
			}
		}
		private Label _Label2;
		internal virtual Button Button1 {
			get { return _Button1; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler Button1_ClickEventHandler = this.Button1_Click;
				if (_Button1 != null) {
					_Button1.Click -= Button1_ClickEventHandler;
				}
				_Button1 = value;
				if (_Button1 != null) {
					_Button1.Click += Button1_ClickEventHandler;
				}
			}
		}
		private Button _Button1;
		internal virtual NumericUpDown NumericUpDown1 {
			get { return _NumericUpDown1; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_NumericUpDown1 = value;
			}
		}
		private NumericUpDown _NumericUpDown1;
		internal virtual Label Label1 {
			get { return _Label1; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_Label1 = value;
			}
		}
		private Label _Label1;
		internal virtual CheckBox CheckBox1 {
			get { return _CheckBox1; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler CheckBox1_CheckedChangedEventHandler = this.CheckBox1_CheckedChanged;
				if (_CheckBox1 != null) {
					_CheckBox1.CheckedChanged -= CheckBox1_CheckedChangedEventHandler;
				}
				_CheckBox1 = value;
				if (_CheckBox1 != null) {
					_CheckBox1.CheckedChanged += CheckBox1_CheckedChangedEventHandler;
				}
			}
		}
		private CheckBox _CheckBox1;
		#endregion
	}
}
