using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using jp.valvotor.Windows.Forms;

namespace Caprow
{
	partial class CaptureForm
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox pbDragClient;
		private System.Windows.Forms.PictureBox pbClose;

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.pbDragClient = new System.Windows.Forms.PictureBox();
			this.pbClose = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pbDragClient)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbClose)).BeginInit();
			this.SuspendLayout();
			//
			// panel1
			//
			this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(40, 40);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(520, 320);
			this.panel1.TabIndex = 4;
			//
			// pbDragClient
			//
			this.pbDragClient.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pbDragClient.InitialImage = null;
			this.pbDragClient.Location = new System.Drawing.Point(484 - 7, 6);
			this.pbDragClient.Name = "pbDragClient";
			this.pbDragClient.Size = new System.Drawing.Size(33, 32);
			this.pbDragClient.TabIndex = 5;
			this.pbDragClient.TabStop = false;
			this.pbDragClient.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbDragClient_MouseDown);
			//
			// pbClose
			//
			this.pbClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pbClose.InitialImage = null;
			this.pbClose.Location = new System.Drawing.Point(516, 6);
			this.pbClose.Name = "pbClose";
			this.pbClose.Size = new System.Drawing.Size(33, 32);
			this.pbClose.TabIndex = 6;
			this.pbClose.TabStop = false;
			this.pbClose.Click += new System.EventHandler(this.pbClose_Click);
			this.pbClose.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbClose_MouseDown);
			this.pbClose.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbClose_MouseUp);
			//
			// CaptureForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(150)))), ((int)(((byte)(255)))));
			this.ClientSize = new System.Drawing.Size(600, 400);
			this.ControlBox = false;
			this.Controls.Add(this.pbClose);
			this.Controls.Add(this.pbDragClient);
			this.Controls.Add(this.panel1);
			this.DataBindings.Add(new System.Windows.Forms.Binding("Location", global::Caprow.Properties.Settings.Default, "DisplayPosition_Capture", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Location = global::Caprow.Properties.Settings.Default.DisplayPosition_Capture;
			this.Name = "CaptureForm";
			this.Opacity = 0.5;
			this.Padding = new System.Windows.Forms.Padding(40);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this.TransparencyKey = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
			this.Load += new System.EventHandler(this.CaptureForm_Load);
			this.ResizeBegin += new EventHandler(CaptureForm_ResizeBegin);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.CaptureForm_Paint);
			this.FormClosed += new FormClosedEventHandler(CaptureForm_FormClosed);
			this.Move += new EventHandler(CaptureForm_Move);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CaptureForm_FormClosing);
			this.ResizeEnd += new EventHandler(CaptureForm_ResizeEnd);
			((System.ComponentModel.ISupportInitialize)(this.pbDragClient)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbClose)).EndInit();
			this.ResumeLayout(false);
		}

		public delegate void RectUpdateHandler(Rectangle rect);
		public event RectUpdateHandler OnRectUpdate;
	}
}
