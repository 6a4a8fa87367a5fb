/*
 * Shows the tags of a DICOM file in a read-only grid. The constructor only keeps the file. When
 * the window is first shown, the file is parsed from its path. Parse errors are logged and
 * reported in a message box, and then whatever elements were read are listed. Each element becomes
 * one row through AddDataElement and AddRow, and the elements inside sequence items follow their
 * sequence with a deeper indent prefix.
 */
using RENTAREX;
using RENTAREX.DataElements;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvviBex.Classes.Forms
{
    public partial class DataSetViewer: Form
    {
        /// <summary>
        /// Only FilePath is used from this file, and the file is parsed again from that path each
        /// time Shown fires.
        /// </summary>
        private readonly DICOM_File _file;
        private System.ComponentModel.IContainer components;
        private DataGridView dataGridView;
        private DataGridViewTextBoxColumn tagGroupElement;
        private DataGridViewTextBoxColumn tagName;
        private DataGridViewTextBoxColumn tagVR;
        private DataGridViewTextBoxColumn tagLength;
        private DataGridViewTextBoxColumn tagValue;

        public DataSetViewer(DICOM_File file)
        {
            InitializeComponent();
            _file = file;
        }

        /// <summary>
        /// Reading on Shown lets the window appear before the file is parsed and the rows are
        /// added.
        /// </summary>
        private void DataSetViewer_Shown(object sender, EventArgs e)
        {
            DataSet set = null;
            byte[] preamble = null;
            // A DicomException can leave set partly filled, and those tags are still listed below.
            try { DICOM_File.Parse(_file.FilePath, out set, out preamble); }
            catch(RENTAREX.DicomException ex)
            {
                Logging.Log(ex, false);
                string msg = "A DICOM Exception was encountered while reading the file. Only the tags that were successfully read will be displayed.\n" + ex.Message;
                if (ex.Data.Count > 0) msg += "\n";
                // Each Data entry is added as "key: value" on its own line, after one blank line.
                foreach (System.Collections.DictionaryEntry kvp in ex.Data) msg += string.Format("\n{0}: {1}", kvp.Key, kvp.Value);
                MessageBox.Show(msg, "DICOM Exception");
            }
            catch(Exception ex)
            {
                Logging.Log(ex, false);
                MessageBox.Show(ex.Message, "Error");
            }
            // If parsing failed before any tag was read, set stays null and the grid stays empty.
            if (set != null)
                foreach(var element in set.Values) AddDataElement(element, 0);
        }

        /// <summary>
        /// One row per element; the items of a sequence follow it one level deeper. Pixel data and
        /// other binary values show no text.
        /// </summary>
        private void AddDataElement(DataElement element, int indentation)
        {
            // The tag is looked up as a uint in the tag table, and a tag missing from the table
            // gets an empty Name cell.
            string name = RENTAREX.Tag.Tags.TryGetValue((uint)element.Tag, out RENTAREX.Tag.Info info) ? info.Description : "";
            // The bytes of the VR number, in the machine's byte order, are decoded as ASCII
            // characters, and a VR of zero leaves the cell empty.
            string vr = element.VR == 0 ? "" : System.Text.Encoding.ASCII.GetString(BitConverter.GetBytes(element.VR));
            string value = "";
            switch ((VR)element.VR)
            {
                case VR.OB: case VR.OW: case VR.OF: case VR.OD: case VR.UN: case VR.SQ:
                    break;
                default:
                    if (element is ValueDataElement valueElement)
                        value = valueElement.GetString();
                    break;
            }
            // Group and element are each printed as four uppercase hex digits, so group 0x10 with
            // element 0x20 gives "(0010,0020)". The value length is printed as a decimal number.
            AddRow(string.Format("({0:X4},{1:X4})", element.TagGroup, element.TagElement), name, vr, element.ValueLength.ToString(), value, indentation);

            // Each item of the sequence is walked in turn, and its elements recurse one level
            // deeper. A sequence whose Sequences is null adds only its own row.
            if (element is SequenceDataElement sequence && sequence.Sequences != null)
                foreach (var item in sequence.Sequences)
                    foreach (var child in item.Values)
                        AddDataElement(child, indentation + 1);
        }

        private void AddRow(string tagName, string tagDescription, string VR, string valueLength, string tagValue, int indentation)
        {
            string indent = "";
            // The prefix alternates per level. Depth 0 gives none, 1 gives "   ", 2 gives "   -> "
            // and 3 gives "   ->    ".
            for (int i = 0; i < indentation; i++) indent += i % 2 == 0 ? "   " : "-> ";
            // Only the first column gets the indent, and the argument order must match the column
            // order set in InitializeComponent.
            dataGridView.Rows.Add(indent + tagName, tagDescription, VR, valueLength, tagValue);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This sets up the column order that AddRow fills, makes the grid read-only with whole-row
        /// selection, and wires the Shown handler that loads the data.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridView = new DataGridView();
            this.tagGroupElement = new DataGridViewTextBoxColumn();
            this.tagName = new DataGridViewTextBoxColumn();
            this.tagVR = new DataGridViewTextBoxColumn();
            this.tagLength = new DataGridViewTextBoxColumn();
            this.tagValue = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)this.dataGridView).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView
            // 
            this.dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Columns.AddRange(new DataGridViewColumn[] {
                this.tagGroupElement,
                this.tagName,
                this.tagVR,
                this.tagLength,
                this.tagValue});
            this.dataGridView.Dock = DockStyle.Fill;
            this.dataGridView.Location = new Point(0, 0);
            this.dataGridView.Margin = new Padding(0);
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.Size = new Size(401, 450);
            this.dataGridView.TabIndex = 7;
            // 
            // tagGroupElement
            // 
            this.tagGroupElement.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.tagGroupElement.HeaderText = "Group-Element";
            this.tagGroupElement.Name = "tagGroupElement";
            this.tagGroupElement.ReadOnly = true;
            this.tagGroupElement.Width = 102;
            // 
            // tagName
            // 
            this.tagName.HeaderText = "Name";
            this.tagName.Name = "tagName";
            this.tagName.ReadOnly = true;
            // 
            // tagVR
            // 
            this.tagVR.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.tagVR.HeaderText = "VR";
            this.tagVR.Name = "tagVR";
            this.tagVR.ReadOnly = true;
            this.tagVR.Width = 47;
            // 
            // tagLength
            // 
            this.tagLength.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.tagLength.HeaderText = "Value Length";
            this.tagLength.Name = "tagLength";
            this.tagLength.ReadOnly = true;
            this.tagLength.Width = 95;
            // 
            // tagValue
            // 
            this.tagValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.tagValue.HeaderText = "Value";
            this.tagValue.Name = "tagValue";
            this.tagValue.ReadOnly = true;
            this.tagValue.Width = 59;
            // 
            // DataSetViewer
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(401, 450);
            this.Controls.Add(this.dataGridView);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(400, 200);
            this.Name = "DataSetViewer";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "DataSetViewer";
            this.Shown += new EventHandler(this.DataSetViewer_Shown);
            ((System.ComponentModel.ISupportInitialize)this.dataGridView).EndInit();
            this.ResumeLayout(false);
        }
    }
}
