using System;
using System.Drawing;
using System.Windows.Forms;
using EvviBex.Properties;
using EvviBex.Classes.Custom_Controls.Pages;
using EvviBex.Classes.Custom_Controls;

namespace EvviBex.Classes.Forms
{
	partial class MainForm : Form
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.StartPageTitle_Label = new System.Windows.Forms.Label();
			this.Start_Panel = new System.Windows.Forms.Panel();
			this.StartBanner_PictureBox = new System.Windows.Forms.PictureBox();
			this.Info_Label = new System.Windows.Forms.Label();
			this.WhereAreTheImages_Label = new System.Windows.Forms.Label();
			this.GetFromCDorDVD_Button = new System.Windows.Forms.Button();
			this.GetFromSystem_Button = new System.Windows.Forms.Button();
			this.Scan_Panel = new System.Windows.Forms.Panel();
			this.ScanBottomHalf = new System.Windows.Forms.Panel();
			this.menuStrip = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.attributionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.checkForUpdatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openLogsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.Base = new System.Windows.Forms.Panel();
			this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.proxySettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.PatientDisplay = new EvviBex.Classes.Custom_Controls.PatientDisplay();
			this.SelectDestination = new EvviBex.Classes.Custom_Controls.Pages.SelectDestination();
			this.LogIn = new EvviBex.Classes.Custom_Controls.Pages.LogIn();
			this.EnterPatientData = new EvviBex.Classes.Custom_Controls.Pages.EnterPatientData();
			this.AnonymizationProgress = new EvviBex.Classes.Custom_Controls.Pages.AnonymizationProgress();
			this.Start_Panel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.StartBanner_PictureBox)).BeginInit();
			this.Scan_Panel.SuspendLayout();
			this.ScanBottomHalf.SuspendLayout();
			this.menuStrip.SuspendLayout();
			this.Base.SuspendLayout();
			this.SuspendLayout();
			// 
			// StartPageTitle_Label
			// 
			this.StartPageTitle_Label.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.StartPageTitle_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.StartPageTitle_Label.Location = new System.Drawing.Point(2470, 1061);
			this.StartPageTitle_Label.Name = "StartPageTitle_Label";
			this.StartPageTitle_Label.Size = new System.Drawing.Size(830, 38);
			this.StartPageTitle_Label.TabIndex = 0;
			this.StartPageTitle_Label.Text = "Let\'s Get Started";
			this.StartPageTitle_Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// Start_Panel
			// 
			this.Start_Panel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.Start_Panel.Controls.Add(this.StartBanner_PictureBox);
			this.Start_Panel.Controls.Add(this.StartPageTitle_Label);
			this.Start_Panel.Controls.Add(this.Info_Label);
			this.Start_Panel.Controls.Add(this.WhereAreTheImages_Label);
			this.Start_Panel.Controls.Add(this.GetFromCDorDVD_Button);
			this.Start_Panel.Controls.Add(this.GetFromSystem_Button);
			this.Start_Panel.Location = new System.Drawing.Point(0, 0);
			this.Start_Panel.Margin = new System.Windows.Forms.Padding(0);
			this.Start_Panel.Name = "Start_Panel";
			this.Start_Panel.Size = new System.Drawing.Size(5766, 2175);
			this.Start_Panel.TabIndex = 1;
			// 
			// StartBanner_PictureBox
			// 
			this.StartBanner_PictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.StartBanner_PictureBox.BackColor = System.Drawing.Color.White;
			this.StartBanner_PictureBox.Image = global::EvviBex.Properties.Resources.Evrolia_Logo_Final_Blue_Gradient_wbg_sm;
			this.StartBanner_PictureBox.Location = new System.Drawing.Point(0, 0);
			this.StartBanner_PictureBox.Margin = new System.Windows.Forms.Padding(0);
			this.StartBanner_PictureBox.Name = "StartBanner_PictureBox";
			this.StartBanner_PictureBox.Size = new System.Drawing.Size(5766, 214);
			this.StartBanner_PictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.StartBanner_PictureBox.TabIndex = 7;
			this.StartBanner_PictureBox.TabStop = false;
			// 
			// Info_Label
			// 
			this.Info_Label.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.Info_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Info_Label.Location = new System.Drawing.Point(2471, 1099);
			this.Info_Label.Name = "Info_Label";
			this.Info_Label.Size = new System.Drawing.Size(828, 60);
			this.Info_Label.TabIndex = 1;
			this.Info_Label.Text = "Insert a CD or DVD with medical (DICOM  format) images, \r\nor click one of the butt" +
    "ons below.";
			this.Info_Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// WhereAreTheImages_Label
			// 
			this.WhereAreTheImages_Label.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.WhereAreTheImages_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.WhereAreTheImages_Label.Location = new System.Drawing.Point(2470, 1189);
			this.WhereAreTheImages_Label.Name = "WhereAreTheImages_Label";
			this.WhereAreTheImages_Label.Size = new System.Drawing.Size(830, 30);
			this.WhereAreTheImages_Label.TabIndex = 5;
			this.WhereAreTheImages_Label.Text = "Where are the medical images located?";
			this.WhereAreTheImages_Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// GetFromCDorDVD_Button
			// 
			this.GetFromCDorDVD_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.GetFromCDorDVD_Button.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.GetFromCDorDVD_Button.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.GetFromCDorDVD_Button.Location = new System.Drawing.Point(2680, 1227);
			this.GetFromCDorDVD_Button.Name = "GetFromCDorDVD_Button";
			this.GetFromCDorDVD_Button.Size = new System.Drawing.Size(393, 48);
			this.GetFromCDorDVD_Button.TabIndex = 2;
			this.GetFromCDorDVD_Button.Text = "On a CD or DVD";
			this.GetFromCDorDVD_Button.UseVisualStyleBackColor = true;
			this.GetFromCDorDVD_Button.Click += new System.EventHandler(this.GetFromCDorDVD_Button_Click);
			// 
			// GetFromSystem_Button
			// 
			this.GetFromSystem_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.GetFromSystem_Button.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.GetFromSystem_Button.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.GetFromSystem_Button.Location = new System.Drawing.Point(2680, 1283);
			this.GetFromSystem_Button.Name = "GetFromSystem_Button";
			this.GetFromSystem_Button.Size = new System.Drawing.Size(393, 50);
			this.GetFromSystem_Button.TabIndex = 3;
			this.GetFromSystem_Button.Text = " On My Computer or Network";
			this.GetFromSystem_Button.UseVisualStyleBackColor = true;
			this.GetFromSystem_Button.Click += new System.EventHandler(this.GetFromSystem_Button_Click);
			// 
			// Scan_Panel
			// 
			this.Scan_Panel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.Scan_Panel.Controls.Add(this.PatientDisplay);
			this.Scan_Panel.Controls.Add(this.ScanBottomHalf);
			this.Scan_Panel.Location = new System.Drawing.Point(0, 0);
			this.Scan_Panel.Margin = new System.Windows.Forms.Padding(0);
			this.Scan_Panel.Name = "Scan_Panel";
			this.Scan_Panel.Size = new System.Drawing.Size(5766, 2175);
			this.Scan_Panel.TabIndex = 4;
			// 
			// ScanBottomHalf
			// 
			this.ScanBottomHalf.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ScanBottomHalf.Controls.Add(this.SelectDestination);
			this.ScanBottomHalf.Controls.Add(this.LogIn);
			this.ScanBottomHalf.Controls.Add(this.EnterPatientData);
			this.ScanBottomHalf.Controls.Add(this.AnonymizationProgress);
			this.ScanBottomHalf.Location = new System.Drawing.Point(0, 1843);
			this.ScanBottomHalf.Name = "ScanBottomHalf";
			this.ScanBottomHalf.Size = new System.Drawing.Size(5766, 332);
			this.ScanBottomHalf.TabIndex = 8;
			// 
			// menuStrip
			// 
			this.menuStrip.BackColor = System.Drawing.Color.White;
			this.menuStrip.GripMargin = new System.Windows.Forms.Padding(2);
			this.menuStrip.ImageScalingSize = new System.Drawing.Size(48, 48);
			this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.helpToolStripMenuItem});
			this.menuStrip.Location = new System.Drawing.Point(0, 0);
			this.menuStrip.Name = "menuStrip";
			this.menuStrip.Padding = new System.Windows.Forms.Padding(9, 4, 0, 4);
			this.menuStrip.Size = new System.Drawing.Size(5766, 56);
			this.menuStrip.TabIndex = 6;
			this.menuStrip.Text = "menuStrip1";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.closeToolStripMenuItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(54, 48);
			this.fileToolStripMenuItem.Text = "File";
			// 
			// closeToolStripMenuItem
			// 
			this.closeToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
			this.closeToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt)));
			this.closeToolStripMenuItem.Size = new System.Drawing.Size(206, 34);
			this.closeToolStripMenuItem.Text = "Exit";
			this.closeToolStripMenuItem.Click += new System.EventHandler(this.CloseToolStripMenuItem_Click);
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem,
            this.attributionsToolStripMenuItem,
            this.toolStripSeparator,
            this.checkForUpdatesToolStripMenuItem,
            this.openLogsToolStripMenuItem});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Size = new System.Drawing.Size(65, 48);
			this.helpToolStripMenuItem.Text = "Help";
			// 
			// aboutToolStripMenuItem
			// 
			this.aboutToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			this.aboutToolStripMenuItem.Size = new System.Drawing.Size(263, 34);
			this.aboutToolStripMenuItem.Text = "About";
			this.aboutToolStripMenuItem.Click += new System.EventHandler(this.AboutToolStripMenuItem_Click);
			// 
			// attributionsToolStripMenuItem
			// 
			this.attributionsToolStripMenuItem.Name = "attributionsToolStripMenuItem";
			this.attributionsToolStripMenuItem.Size = new System.Drawing.Size(263, 34);
			this.attributionsToolStripMenuItem.Text = "Attributions";
			this.attributionsToolStripMenuItem.Click += new System.EventHandler(this.AttributionsToolStripMenuItem_Click);
			// 
			// toolStripSeparator
			// 
			this.toolStripSeparator.Name = "toolStripSeparator";
			this.toolStripSeparator.Size = new System.Drawing.Size(260, 6);
			// 
			// checkForUpdatesToolStripMenuItem
			// 
			this.checkForUpdatesToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.checkForUpdatesToolStripMenuItem.Name = "checkForUpdatesToolStripMenuItem";
			this.checkForUpdatesToolStripMenuItem.Size = new System.Drawing.Size(263, 34);
			this.checkForUpdatesToolStripMenuItem.Text = "Check For Updates";
			this.checkForUpdatesToolStripMenuItem.Click += new System.EventHandler(this.CheckForUpdatesToolStripMenuItem_Click);
			// 
			// openLogsToolStripMenuItem
			// 
			this.openLogsToolStripMenuItem.Name = "openLogsToolStripMenuItem";
			this.openLogsToolStripMenuItem.Size = new System.Drawing.Size(263, 34);
			this.openLogsToolStripMenuItem.Text = "Open Log Folder";
			this.openLogsToolStripMenuItem.Click += new System.EventHandler(this.OpenLogsToolStripMenuItem_Click);
			// 
			// Base
			// 
			this.Base.Controls.Add(this.Scan_Panel);
			this.Base.Controls.Add(this.Start_Panel);
			this.Base.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Base.Location = new System.Drawing.Point(0, 84);
			this.Base.Margin = new System.Windows.Forms.Padding(4);
			this.Base.Name = "Base";
			this.Base.Size = new System.Drawing.Size(5766, 2175);
			this.Base.TabIndex = 7;
			// 
			// editToolStripMenuItem
			// 
			this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.proxySettingsToolStripMenuItem});
			this.editToolStripMenuItem.Name = "editToolStripMenuItem";
			this.editToolStripMenuItem.Size = new System.Drawing.Size(58, 48);
			this.editToolStripMenuItem.Text = "Edit";
			// 
			// proxySettingsToolStripMenuItem
			// 
			this.proxySettingsToolStripMenuItem.Name = "proxySettingsToolStripMenuItem";
			this.proxySettingsToolStripMenuItem.Size = new System.Drawing.Size(270, 34);
			this.proxySettingsToolStripMenuItem.Text = "Proxy Settings";
			this.proxySettingsToolStripMenuItem.Click += new System.EventHandler(this.proxySettingsToolStripMenuItem_Click);
			// 
			// PatientDisplay
			// 
			this.PatientDisplay.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.PatientDisplay.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.PatientDisplay.Location = new System.Drawing.Point(0, 0);
			this.PatientDisplay.Margin = new System.Windows.Forms.Padding(14);
			this.PatientDisplay.Name = "PatientDisplay";
			this.PatientDisplay.Size = new System.Drawing.Size(5766, 1837);
			this.PatientDisplay.TabIndex = 9;
			// 
			// SelectDestination
			// 
			this.SelectDestination.Dock = System.Windows.Forms.DockStyle.Fill;
			this.SelectDestination.Location = new System.Drawing.Point(0, 0);
			this.SelectDestination.Margin = new System.Windows.Forms.Padding(14);
			this.SelectDestination.MinimumSize = new System.Drawing.Size(819, 300);
			this.SelectDestination.Name = "SelectDestination";
			this.SelectDestination.Size = new System.Drawing.Size(5766, 332);
			this.SelectDestination.TabIndex = 14;
			// 
			// LogIn
			// 
			this.LogIn.Dock = System.Windows.Forms.DockStyle.Fill;
			this.LogIn.Location = new System.Drawing.Point(0, 0);
			this.LogIn.Margin = new System.Windows.Forms.Padding(14);
			this.LogIn.Name = "LogIn";
			this.LogIn.Size = new System.Drawing.Size(5766, 332);
			this.LogIn.TabIndex = 16;
			// 
			// EnterPatientData
			// 
			this.EnterPatientData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.EnterPatientData.Location = new System.Drawing.Point(0, 0);
			this.EnterPatientData.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
			this.EnterPatientData.Name = "EnterPatientData";
			this.EnterPatientData.Size = new System.Drawing.Size(5766, 332);
			this.EnterPatientData.TabIndex = 18;
			// 
			// AnonymizationProgress
			// 
			this.AnonymizationProgress.Dock = System.Windows.Forms.DockStyle.Fill;
			this.AnonymizationProgress.Location = new System.Drawing.Point(0, 0);
			this.AnonymizationProgress.Margin = new System.Windows.Forms.Padding(14);
			this.AnonymizationProgress.Name = "AnonymizationProgress";
			this.AnonymizationProgress.Size = new System.Drawing.Size(5766, 332);
			this.AnonymizationProgress.TabIndex = 17;
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(3844, 1506);
			this.Controls.Add(this.Base);
			this.Controls.Add(this.menuStrip);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip;
			this.MaximizeBox = false;
			this.MinimumSize = new System.Drawing.Size(650, 750);
			this.Name = "MainForm";
			this.ShowIcon = false;
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.Shown += new System.EventHandler(this.MainForm_Shown);
			this.Start_Panel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.StartBanner_PictureBox)).EndInit();
			this.Scan_Panel.ResumeLayout(false);
			this.ScanBottomHalf.ResumeLayout(false);
			this.menuStrip.ResumeLayout(false);
			this.menuStrip.PerformLayout();
			this.Base.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label StartPageTitle_Label;
		private System.Windows.Forms.Panel Start_Panel;
		private System.Windows.Forms.Label Info_Label;
		private System.Windows.Forms.Button GetFromCDorDVD_Button;
		private System.Windows.Forms.Button GetFromSystem_Button;
		private System.Windows.Forms.Panel Scan_Panel;
		private System.Windows.Forms.Label WhereAreTheImages_Label;
		private Panel ScanBottomHalf;
		private PatientDisplay PatientDisplay;
		private MenuStrip menuStrip;
		private ToolStripMenuItem helpToolStripMenuItem;
		private ToolStripMenuItem aboutToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator;
		private ToolStripMenuItem checkForUpdatesToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
		private ToolStripMenuItem attributionsToolStripMenuItem;
		private SelectDestination SelectDestination;
		private LogIn LogIn;
		private AnonymizationProgress AnonymizationProgress;
		private System.Windows.Forms.PictureBox StartBanner_PictureBox;
		private System.Windows.Forms.Panel Base;
		private EnterPatientData EnterPatientData;
		private ToolStripMenuItem openLogsToolStripMenuItem;
		private ToolStripMenuItem editToolStripMenuItem;
		private ToolStripMenuItem proxySettingsToolStripMenuItem;
	}
}
