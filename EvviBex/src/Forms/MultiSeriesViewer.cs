/*
 * Builds four SeriesViewer panes in a 2x2 grid and a thumbnail for every series of every patient.
 * Tool, right-button and Sync choices fan out to all panes, while Undo, Reset, Show Tags and
 * Export act only on the selected pane. Panes report back through callbacks: OnViewerSelected
 * feeds SelectViewer, and a pane that has loaded calls InitiateSynchronization, which links
 * scrolling between its study and the studies in the other panes. Button states are recomputed
 * after selection, synchronisation, Undo and mouse-up in any pane. Closing the form disposes the
 * panes and releases every series' frames and study links.
 */
using RENTAREX;
using EvviBex.Classes.Custom_Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static EvviBex.Classes.Custom_Controls.DicomPictureBox.Clicking;

namespace EvviBex.Classes.Forms
{
    /// <summary>
    /// Image viewer: a strip of series thumbnails, a fixed grid of SeriesViewer panes and the mouse
    /// tools. One ViewerSettings instance is shared by every pane.
    /// </summary>
    public class MultiSeriesViewer : Form
    {
        /// <summary>
        /// Handed by reference to every pane's constructor, so the check box and the erase menu
        /// change one object that all four panes share.
        /// </summary>
        public class ViewerSettings
        {
            public bool sync;
            public Erase.Style EraseStyle = Erase.Style.SingleFrame;
        }

        private readonly ViewerSettings settings = new ViewerSettings();
        private readonly List<Patient> patients;
        private readonly SeriesViewer[] viewers = new SeriesViewer[4];
        /// <summary>
        /// Filled by CreateTool, so its keys are exactly the five tool buttons;
        /// Tool_LeftButtonClick uses them to uncheck the other tools and to look up the clicked
        /// tool's mode.
        /// </summary>
        private readonly Dictionary<MenuButton, Mode> toolModes = new Dictionary<MenuButton, Mode>();
        private SeriesViewer selectedViewer;
        /// <summary>
        /// A ShowSeries request made before the window handle exists; OnShown replays it once and
        /// clears it, and a second early call replaces the first.
        /// </summary>
        private Dictionary<int, Series> pendingSeries;

        private FlowLayoutPanel Tools_Panel;
        private ScrollFlowLayoutPanel Thumbnails_Panel;
        private TableLayoutPanel Viewers_Panel;
        private MenuButton Move_MenuButton;
        private MenuButton Zoom_MenuButton;
        private MenuButton Window_MenuButton;
        private MenuButton Scroll_MenuButton;
        private MenuButton Blotch_MenuButton;
        private ContextMenuStrip EraseStyle_Menu;
        private ToolStripMenuItem SingleFrame_MenuItem;
        private ToolStripMenuItem MultiFrame_MenuItem;
        private Label RightButton_Label;
        private ComboBox RightButton_ComboBox;
        private CheckBox Sync_CheckBox;
        private Button Undo_Button;
        private Button Reset_Button;
        private Button ShowTags_Button;
        private Button Export_Button;

        public MultiSeriesViewer(List<Patient> patients)
        {
            this.patients = patients;
            // Must run first: the loops below add to Viewers_Panel and Thumbnails_Panel, which it
            // creates.
            InitializeComponent();

            for (int i = 0; i < viewers.Length; i++)
            {
                SeriesViewer viewer = new SeriesViewer(settings) { Dock = DockStyle.Fill };
                viewer.OnViewerSelected = SelectViewer;
                viewer.InitiateSynchronization = pane => { Synchronize(pane); UpdateButtons(); };
                viewer.DicomPictureBox.MouseUp += (sender, e) => UpdateButtons();
                viewers[i] = viewer;
                // Column i % 2 and row i / 2 place index 0 top-left, 1 top-right, 2 bottom-left
                // and 3 bottom-right; ShowSeries keys use the same indexes.
                Viewers_Panel.Controls.Add(viewer, i % 2, i / 2);
            }

            foreach (Patient patient in patients)
                foreach (Study study in patient.Studies.Values)
                    foreach (Series series in study.Series.Values)
                    {
                        ThumbnailBox thumbnail = new ThumbnailBox(series);
                        thumbnail.OnStartDrag = icon => new DraggablePictureBox().Show(icon);
                        // Loads into whichever pane is selected at the time of the double-click;
                        // the constructor selects pane 0, so a pane is always selected.
                        thumbnail.ThumbnailDoubleClicked = selected => selectedViewer.LoadSeries(selected);
                        Thumbnails_Panel.Add(thumbnail);
                    }

            Move_MenuButton.Checked = true;
            SetLeftClickMode(Mode.Move);
            // Changing SelectedItem raises SelectedIndexChanged, which gives every pane Zoom as
            // its right-button mode.
            RightButton_ComboBox.SelectedItem = Mode.Zoom;
            SelectViewer(viewers[0]);
        }

        /// <summary>
        /// Loads each series into the pane of its index. The panes load on their own threads, so
        /// before the window is shown the series wait for it.
        /// </summary>
        public void ShowSeries(Dictionary<int, Series> series)
        {
            if (!IsHandleCreated)
            {
                pendingSeries = series;
                return;
            }
            // Keys outside 0 to 3 throw IndexOutOfRangeException.
            foreach (var kvp in series)
                viewers[kvp.Key].LoadSeries(kvp.Value);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (pendingSeries != null)
            {
                ShowSeries(pendingSeries);
                pendingSeries = null;
            }
        }

        private void SelectViewer(SeriesViewer viewer)
        {
            selectedViewer = viewer;
            foreach (SeriesViewer pane in viewers)
                pane.Selected = pane == viewer;
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            // With no pane selected or no series in it, all four buttons are off; Undo also needs
            // CanUndo.
            bool loaded = selectedViewer?.Series != null;
            Undo_Button.Enabled = loaded && selectedViewer.CanUndo;
            Reset_Button.Enabled = loaded;
            ShowTags_Button.Enabled = loaded;
            Export_Button.Enabled = loaded;
        }

        /// <summary>
        /// Links the study of a pane that has just loaded with the studies shown in the other panes:
        /// scrolling one moves the other to the closest slice, keeping the offset the two had now.
        /// </summary>
        private void Synchronize(SeriesViewer viewer)
        {
            Series mine = viewer.Series;
            foreach (SeriesViewer other in viewers)
            {
                Series theirs = other.Series;
                if (other == viewer || theirs == null || theirs.Frames == null || theirs.Frames.Count == 0 || theirs.Study == mine.Study)
                    continue;

                // The offset is measured once, now, and captured by both handlers. A scroll to
                // location L in this study moves the other series to its frame nearest L + offset,
                // and a scroll in the other study moves this series to the frame nearest L -
                // offset; e.g. with offset 5, scrolling this study to 20 sends the other to its
                // frame nearest 25.
                double offset = viewer.DicomPictureBox.GetOffset(other.DicomPictureBox);
                mine.Study.OnScrollLinked += (location, scrolledStudies) =>
                {
                    // The handler stays attached after the pane shows another series; this check
                    // makes it do nothing then, or once the frames are gone.
                    if (other.Series == theirs && theirs.Frames != null)
                        theirs.DoScroll(theirs.ClosestFrame(location + offset), false, scrolledStudies);
                };
                theirs.Study.OnScrollLinked += (location, scrolledStudies) =>
                {
                    if (viewer.Series == mine && mine.Frames != null)
                        mine.DoScroll(mine.ClosestFrame(location - offset), false, scrolledStudies);
                };
            }
        }

        private void SetLeftClickMode(Mode mode)
        {
            foreach (SeriesViewer viewer in viewers)
                viewer.SetLeftClickMode(mode);
        }

        private void Tool_LeftButtonClick(object sender, EventArgs e)
        {
            // At most one tool stays checked; if the clicked tool is unchecked after the click,
            // left click is turned off in every pane.
            MenuButton tool = (MenuButton)sender;
            foreach (MenuButton other in toolModes.Keys)
                if (other != tool)
                    other.Checked = false;
            SetLeftClickMode(tool.Checked ? toolModes[tool] : Mode.Disabled);
        }

        private void EraseStyle_MenuItem_Click(object sender, EventArgs e)
        {
            // Any sender but MultiFrame_MenuItem means single-frame. Choosing a style also checks
            // Blotch and runs its click handler, so blotching becomes the left-button tool at
            // once.
            settings.EraseStyle = sender == MultiFrame_MenuItem ? Erase.Style.MultiFrame : Erase.Style.SingleFrame;
            SingleFrame_MenuItem.Checked = settings.EraseStyle == Erase.Style.SingleFrame;
            MultiFrame_MenuItem.Checked = settings.EraseStyle == Erase.Style.MultiFrame;
            Blotch_MenuButton.Checked = true;
            Tool_LeftButtonClick(Blotch_MenuButton, e);
        }

        private void RightButton_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach (SeriesViewer viewer in viewers)
                viewer.SetRightClickMode((Mode)RightButton_ComboBox.SelectedItem);
        }

        private void Sync_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            settings.sync = Sync_CheckBox.Checked;
        }

        private void Undo_Button_Click(object sender, EventArgs e)
        {
            // Runs only while the button is enabled, which needs a selected pane with a series and
            // CanUndo; the buttons are refreshed because undoing may change CanUndo.
            selectedViewer.Undo();
            UpdateButtons();
        }

        private void Reset_Button_Click(object sender, EventArgs e)
        {
            selectedViewer.Reset();
        }

        private void ShowTags_Button_Click(object sender, EventArgs e)
        {
            selectedViewer.ShowTags();
        }

        private void Export_Button_Click(object sender, EventArgs e)
        {
            selectedViewer.DicomPictureBox.Export();
        }

        /// <summary>
        /// SeriesViewer hides Dispose with its own, which closing the form never reaches, so each
        /// pane is disposed here; then the frames of the series are released and the study links
        /// cleared.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            foreach (SeriesViewer viewer in viewers)
                viewer.Dispose();
            // Covers every study of every patient, shown or not, so each series gets
            // TryDisposeFrames.
            foreach (Study study in patients.SelectMany(patient => patient.Studies.Values))
            {
                foreach (Series series in study.Series.Values)
                    series.TryDisposeFrames();
                study.ClearCrossSync();
            }
            base.OnFormClosed(e);
        }

        private MenuButton CreateTool(string text, Mode mode)
        {
            MenuButton tool = new MenuButton { LeftButtonText = text, Margin = new Padding(3), Width = 100 };
            tool.LeftButtonClick += Tool_LeftButtonClick;
            toolModes.Add(tool, mode);
            Tools_Panel.Controls.Add(tool);
            return tool;
        }

        private Button CreateButton(string text, EventHandler click)
        {
            Button button = new Button { Text = text, AutoSize = true, Margin = new Padding(3, 8, 3, 3), UseVisualStyleBackColor = true };
            button.Click += click;
            Tools_Panel.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Tools_Panel is added last, so docking lays it out first across the top, then
        /// Thumbnails_Panel on the left below it, and the Fill grid takes the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.Tools_Panel = new FlowLayoutPanel();
            this.Thumbnails_Panel = new ScrollFlowLayoutPanel();
            this.Viewers_Panel = new TableLayoutPanel();
            this.EraseStyle_Menu = new ContextMenuStrip();
            this.SingleFrame_MenuItem = new ToolStripMenuItem();
            this.MultiFrame_MenuItem = new ToolStripMenuItem();
            this.RightButton_Label = new Label();
            this.RightButton_ComboBox = new ComboBox();
            this.Sync_CheckBox = new CheckBox();
            this.SuspendLayout();
            // 
            // Tools_Panel
            // 
            this.Tools_Panel.Dock = DockStyle.Top;
            this.Tools_Panel.Height = 46;
            this.Tools_Panel.Name = "Tools_Panel";
            this.Move_MenuButton = CreateTool("Move", Mode.Move);
            this.Zoom_MenuButton = CreateTool("Zoom", Mode.Zoom);
            this.Window_MenuButton = CreateTool("Window", Mode.AdjustColor);
            this.Scroll_MenuButton = CreateTool("Scroll", Mode.Scroll);
            this.Blotch_MenuButton = CreateTool("Blotch", Mode.Blotch);
            // 
            // EraseStyle_Menu
            // 
            this.SingleFrame_MenuItem.Text = "Erase on this frame";
            this.SingleFrame_MenuItem.Checked = true;
            this.SingleFrame_MenuItem.Click += EraseStyle_MenuItem_Click;
            this.MultiFrame_MenuItem.Text = "Erase on all frames";
            this.MultiFrame_MenuItem.Click += EraseStyle_MenuItem_Click;
            this.EraseStyle_Menu.Items.AddRange(new ToolStripItem[] { this.SingleFrame_MenuItem, this.MultiFrame_MenuItem });
            this.Blotch_MenuButton.RightButtonMenu = this.EraseStyle_Menu;
            // 
            // RightButton_Label, RightButton_ComboBox
            // 
            this.RightButton_Label.AutoSize = true;
            this.RightButton_Label.Margin = new Padding(12, 14, 0, 0);
            this.RightButton_Label.Text = "Right button:";
            this.Tools_Panel.Controls.Add(this.RightButton_Label);
            this.RightButton_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.RightButton_ComboBox.Margin = new Padding(3, 10, 3, 3);
            this.RightButton_ComboBox.Name = "RightButton_ComboBox";
            this.RightButton_ComboBox.Items.AddRange(new object[] { Mode.Move, Mode.Zoom, Mode.AdjustColor, Mode.Scroll, Mode.Blotch, Mode.Disabled });
            this.RightButton_ComboBox.SelectedIndexChanged += RightButton_ComboBox_SelectedIndexChanged;
            this.Tools_Panel.Controls.Add(this.RightButton_ComboBox);
            // 
            // Sync_CheckBox
            // 
            this.Sync_CheckBox.AutoSize = true;
            this.Sync_CheckBox.Margin = new Padding(12, 12, 3, 3);
            this.Sync_CheckBox.Name = "Sync_CheckBox";
            this.Sync_CheckBox.Text = "Sync";
            this.Sync_CheckBox.CheckedChanged += Sync_CheckBox_CheckedChanged;
            this.Tools_Panel.Controls.Add(this.Sync_CheckBox);
            this.Undo_Button = CreateButton("Undo", Undo_Button_Click);
            this.Reset_Button = CreateButton("Reset", Reset_Button_Click);
            this.ShowTags_Button = CreateButton("Show Tags", ShowTags_Button_Click);
            this.Export_Button = CreateButton("Export", Export_Button_Click);
            // 
            // Thumbnails_Panel
            // 
            this.Thumbnails_Panel.AutoScroll = true;
            this.Thumbnails_Panel.BackColor = Color.Black;
            this.Thumbnails_Panel.Dock = DockStyle.Left;
            this.Thumbnails_Panel.FlowDirection = FlowDirection.TopDown;
            this.Thumbnails_Panel.WrapContents = false;
            this.Thumbnails_Panel.Name = "Thumbnails_Panel";
            this.Thumbnails_Panel.Width = 160;
            // 
            // Viewers_Panel
            // 
            this.Viewers_Panel.BackColor = Color.Black;
            this.Viewers_Panel.ColumnCount = 2;
            this.Viewers_Panel.RowCount = 2;
            this.Viewers_Panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.Viewers_Panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.Viewers_Panel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.Viewers_Panel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.Viewers_Panel.Dock = DockStyle.Fill;
            this.Viewers_Panel.Name = "Viewers_Panel";
            // 
            // MultiSeriesViewer
            // 
            this.ClientSize = new Size(1400, 900);
            this.Controls.Add(this.Viewers_Panel);
            this.Controls.Add(this.Thumbnails_Panel);
            this.Controls.Add(this.Tools_Panel);
            this.Name = "MultiSeriesViewer";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Image Viewer";
            this.ResumeLayout(false);
        }
    }
}
