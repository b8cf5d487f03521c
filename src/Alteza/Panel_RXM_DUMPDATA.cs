/*
 * Panel that shows debug-dump packets and can save their records as CSV. Each packet starts with a
 * descriptor of field sizes. PacketReceived reads it into TypeDataTable, and SetComboBoxes builds
 * or refreshes one type drop-down per field. The choice in each drop-down, through
 * comboBoxType_SelectedIndexChanged, sets how WriteCSVFile formats that field. To CSV overwrites
 * the chosen file with the last records, while Append To CSV, once on, writes each later packet as
 * it arrives.
 */
using System;
using System.Windows.Forms;
namespace Alteza
{
	public class Panel_RXM_DUMPDATA : Panel_Binary_Message
	{
		private System.Windows.Forms.Label labelType;
		private System.Windows.Forms.Label labelFile;
		private System.Windows.Forms.TextBox textBoxFilePath;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.Button buttonToCSV;
		private System.Windows.Forms.CheckBox checkBoxToCSV;

		private FUR_CMD_NAME mypackettype;
		private byte[] receivedData;

		private string AppendDesFile;
		/// <summary>
		/// Type names for each size group. Their order across the four sets gives the type numbers
		/// 0 to 9 that WriteCSVFile switches on (S8 is 0, U64 is 9), so adding or moving a name
		/// shifts every later number.
		/// </summary>
		private static string[] OneByteSet = {"S8","U8"};
		private static string[] TwoByteSet = {"S16","U16"};
		private static string[] FourByteSet = {"S32","U32","Float"};
		private static string[] EightByteSet = {"Double","S64","U64"};

		/// <summary>
		/// First type number of each group: 0, 2, 4 and 7, each the running total of the earlier
		/// set lengths. Static initializers run in text order, so these must stay below the sets.
		/// </summary>
		private static int OneByteFieldTypeOffset = 0;
		private static int TwoByteFieldTypeOffset = OneByteSet.Length;
		private static int FourByteFieldTypeOffset = TwoByteFieldTypeOffset + TwoByteSet.Length;
		private static int EightByteFieldTypeOffset = FourByteFieldTypeOffset + FourByteSet.Length;
		/// <summary>
		/// One builder reused by every WriteCSVFile call, which empties it first.
		/// </summary>
		private System.Text.StringBuilder sb;
		/// <summary>
		/// When true, the next append overwrites the file instead of adding to it. It is set when
		/// Append To CSV is cleared and reset after the first append. It starts false, so the first
		/// session after construction adds to an existing file.
		/// </summary>
		private bool firstWrite;

		/// <summary>
		/// Grows to the widest descriptor seen and never shrinks; entries past fieldCount are
		/// hidden and kept for reuse.
		/// </summary>
		private TypeData[] TypeDataTable;
		/// <summary>
		/// Both are zero unless the last packet had a valid descriptor; fieldLength is the byte
		/// size of one record.
		/// </summary>
		private uint fieldCount;
		private uint fieldLength;

		/// <summary>
		/// Size group of a field: 1, 2, 4 or 8 bytes, in the order of the type sets.
		/// </summary>
		private enum EnumTypeFieldGroup
		{
			OneByteType = 0,
			TwoByteType = 1,
			FourByteType = 2,
			EightByteType = 3
		}

		/// <summary>
		/// One entry per field position. fieldGroup is the size group from the descriptor, and
		/// fieldGroupValid false means the drop-down must be refilled for that group. fieldType is
		/// the type number, 0 to 9, chosen in the drop-down.
		/// </summary>
		private class TypeData
		{
			public byte fieldGroup;
			public bool fieldGroupValid;
			public byte fieldType;
			public System.Windows.Forms.ComboBox comboBoxFieldType;
			public System.Windows.Forms.Label labelFieldCount;
		}

		public Panel_RXM_DUMPDATA()
		{
			bool initialized = false;
			try {
				InitializeComponent();
				sb = new System.Text.StringBuilder();
				TypeDataTable = new TypeData[0];
				initialized = true;
			} finally {
				if (!initialized) {
					base.Dispose(true);
				}
			}
		}

		public void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "RXM-DUMPDATA (General debug data)";

			// labelType
			this.labelType = new System.Windows.Forms.Label();
			this.Controls.Add(labelType);
			this.labelType.Name = "labelType";
			this.labelType.Location = new System.Drawing.Point(15, 57);
			this.labelType.AutoSize = true;
			this.labelType.Text = "Type: ";

			// labelFile
			this.labelFile = new System.Windows.Forms.Label();
			this.Controls.Add(labelFile);
			this.labelFile.Name = "labelFile";
			this.labelFile.Location = new System.Drawing.Point(19, 90);
			this.labelFile.AutoSize = true;
			this.labelFile.Text = "File: ";

			// textBoxFilePath
			this.textBoxFilePath = new System.Windows.Forms.TextBox();
			this.Controls.Add(textBoxFilePath);
			this.textBoxFilePath.Name = "textBoxFilePath";
			this.textBoxFilePath.Location = new System.Drawing.Point(50, 87);
			this.textBoxFilePath.Size = new System.Drawing.Size(250, 17);
			this.textBoxFilePath.TabStop = true;
			this.textBoxFilePath.TabIndex = 0;
			this.textBoxFilePath.Text = "";

			// buttonBrowse
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.Controls.Add(buttonBrowse);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Location = new System.Drawing.Point(305, 85);
			this.buttonBrowse.Size = new System.Drawing.Size(30, 25);
			this.buttonBrowse.TabStop = true;
			this.buttonBrowse.TabIndex = 1;
			this.buttonBrowse.Text = "...";

			// buttonToCSV
			this.buttonToCSV = new System.Windows.Forms.Button();
			this.Controls.Add(buttonToCSV);
			this.buttonToCSV.Name = "buttonToCSV";
			this.buttonToCSV.Location = new System.Drawing.Point(45, 123);
			this.buttonToCSV.Size = new System.Drawing.Size(60, 25);
			this.buttonToCSV.TabStop = true;
			this.buttonToCSV.TabIndex = 2;
			this.buttonToCSV.Text = "To CSV";

			// checkBoxToCSV
			this.checkBoxToCSV = new System.Windows.Forms.CheckBox();
			this.Controls.Add(checkBoxToCSV);
			this.checkBoxToCSV.Name = "checkBoxToCSV";
			this.checkBoxToCSV.Location = new System.Drawing.Point(130, 123);
			this.checkBoxToCSV.AutoSize = true;
			this.checkBoxToCSV.TabStop = true;
			this.checkBoxToCSV.TabIndex = 3;
			this.checkBoxToCSV.Text = "Append To CSV";
			this.checkBoxToCSV.Checked = false;
			this.checkBoxToCSV.Appearance = Appearance.Button;

			// Enable Button Event Handling
			this.buttonBrowse.Click += new EventHandler(buttonBrowse_Click);
			this.buttonToCSV.Click  += new EventHandler(buttonToCSV_Click);
			this.checkBoxToCSV.CheckStateChanged += new EventHandler(checkBoxToCSV_CheckStateChanged);
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool b)
		{
			if (b) {
				try{
					return;
				}finally{
					base.Dispose(true);
				}
			}

			base.Dispose(b);
		}

		/// <summary>
		/// The payload starts with its descriptor: the field count n, then n bytes, each the size
		/// group of one field (EnumTypeFieldGroup); the records of those fields follow. A new
		/// descriptor rebuilds the type boxes; the records are kept for To CSV and, while Append To
		/// CSV is on, appended to the file. A payload without a valid descriptor sets no fields.
		/// </summary>
		public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
			mypackettype = packettype;
			labelType.Text = "Type: " + (packettype - FUR_CMD_NAME.RXM_DUMPDATA);
			uint n = payloadLen > 0 ? payload[0] : 0u;
			// Cleared first so that any return below leaves no descriptor, which makes To CSV
			// report the error.
			fieldCount = 0;
			fieldLength = 0;
			// Returns when the count is zero or the n type bytes do not fit; for example, n = 3
			// needs at least 4 bytes.
			if (n == 0 || n + 1 > payloadLen)
				return;
			if (n > TypeDataTable.Length) {
				int old = TypeDataTable.Length;
				Array.Resize(ref TypeDataTable, (int)n);
				for (int i = old; i < n; i++)
					TypeDataTable[i] = new TypeData();
			}
			uint length = 0;
			for (int i = 0; i < n; i++) {
				byte group = payload[1 + i];
				// A group above 3 ends the packet with fieldCount still 0, though table entries
				// before it may already carry the new group.
				if (group > (byte)EnumTypeFieldGroup.EightByteType)
					return;
				// A field keeps its chosen type while its group stays the same, so a run of
				// packets with the same layout does not reset the user's choices.
				if (TypeDataTable[i].fieldGroup != group || TypeDataTable[i].comboBoxFieldType == null) {
					TypeDataTable[i].fieldGroup = group;
					TypeDataTable[i].fieldGroupValid = false;
				}
				// Group g adds 2^g bytes, so groups 2, 0 and 3 make a 13-byte record (4 + 1 + 8).
				length += 1u << group;
			}
			fieldCount = n;
			fieldLength = length;
			SetComboBoxes();
			receivedData = new byte[payloadLen - 1 - n];
			System.Runtime.InteropServices.Marshal.Copy((IntPtr)(payload + 1 + n), receivedData, 0, receivedData.Length);
			if (checkBoxToCSV.Checked) {
				// Overwrites the file on the first packet after Append To CSV is switched back on,
				// and adds to it after that.
				WriteCSVFile(AppendDesFile, receivedData, !firstWrite);
				firstWrite = false;
			}
		}

		/// <summary>
		/// Maps the selection in a field's drop-down to a type number by adding its group's offset.
		/// Index 2 in a 4-byte box (Float) gives 4 + 2 = 6.
		/// </summary>
		public void comboBoxType_SelectedIndexChanged(object sender, EventArgs e)
		{
			int i;
			var len = TypeDataTable.Length;

			for(i = 0; i < len; ++i)
			{
				if(TypeDataTable[i].comboBoxFieldType == sender) {
					switch(TypeDataTable[i].fieldGroup)
					{
						case (int)EnumTypeFieldGroup.OneByteType:
							TypeDataTable[i].fieldType = (byte)(((ComboBox)sender).SelectedIndex + OneByteFieldTypeOffset);
							break;
						case (int)EnumTypeFieldGroup.TwoByteType:
							TypeDataTable[i].fieldType = (byte)(((ComboBox)sender).SelectedIndex + TwoByteFieldTypeOffset);
							break;
						case (int)EnumTypeFieldGroup.FourByteType:
							TypeDataTable[i].fieldType = (byte)(((ComboBox)sender).SelectedIndex + FourByteFieldTypeOffset);
							break;
						case (int)EnumTypeFieldGroup.EightByteType:
							TypeDataTable[i].fieldType = (byte)(((ComboBox)sender).SelectedIndex + EightByteFieldTypeOffset);
							break;
					}
					break;
				}
			}
		}

		/// <summary>
		/// Runs after each valid descriptor. For the first fieldCount entries it creates any
		/// missing label and drop-down, refills the items when the group changed, and shows them;
		/// later entries are hidden.
		/// </summary>
		public void SetComboBoxes()
		{
			System.Windows.Forms.ComboBox comboBoxType;
			uint i = 0;
			TypeData cur;
			System.Windows.Forms.Label tmp;
			while (i < fieldCount) {
				cur = TypeDataTable[i];
				comboBoxType = cur.comboBoxFieldType;

				if (comboBoxType == null) {
					int m, n;
					// Five fields go in each row, 50 pixels apart, with rows 40 pixels apart.
					// Field 7 has d = 1 and column 2, so its label sits at (125, 200) and its box
					// at (125, 215).
					uint d = i / 5;
					n = (int)(i-d*5)*50;
					m = (int)(d)*40;
					tmp = new System.Windows.Forms.Label();
					tmp.AutoSize = true;
					tmp.Location = new System.Drawing.Point(n + 25, m + 160);
					tmp.Name = "label" + i;
					tmp.Text = ( i+1 ).ToString();
					comboBoxType = new System.Windows.Forms.ComboBox();
					comboBoxType.Location = new System.Drawing.Point(n + 25, m + 175);
					comboBoxType.Name = "box" + i;
					comboBoxType.DropDownStyle = ComboBoxStyle.DropDownList;
					comboBoxType.Size = new System.Drawing.Size(45, 17);
					comboBoxType.TabStop = true;
					comboBoxType.SelectedIndexChanged += new EventHandler(comboBoxType_SelectedIndexChanged);
					this.Controls.Add(tmp);
					this.Controls.Add(comboBoxType);
					cur.labelFieldCount = tmp;
					cur.comboBoxFieldType = comboBoxType;
				}

				if (!cur.fieldGroupValid) {
					comboBoxType.Items.Clear();
					switch(cur.fieldGroup)
					{
						case (int)EnumTypeFieldGroup.OneByteType:
							comboBoxType.Items.AddRange(Panel_RXM_DUMPDATA.OneByteSet);

							break;
						case (int)EnumTypeFieldGroup.TwoByteType:
							comboBoxType.Items.AddRange(Panel_RXM_DUMPDATA.TwoByteSet);

							break;
						case (int)EnumTypeFieldGroup.FourByteType:
							comboBoxType.Items.AddRange(Panel_RXM_DUMPDATA.FourByteSet);

							break;
						case (int)EnumTypeFieldGroup.EightByteType:
							comboBoxType.Items.AddRange(Panel_RXM_DUMPDATA.EightByteSet);

							break;
					}
					// Selecting the first item runs comboBoxType_SelectedIndexChanged, which sets
					// fieldType to the group's first type, for example S32 for a 4-byte field. The
					// handler finds this entry only because comboBoxFieldType was stored above.
					if(comboBoxType.Items.Count > 0)
						comboBoxType.SelectedIndex = 0;
					cur.fieldGroupValid = true;
				}

				cur.labelFieldCount.Visible = true;
				cur.comboBoxFieldType.Visible = true;
				++i;
			}

			for (i=fieldCount; i< TypeDataTable.Length; ++i) {
				cur = TypeDataTable[i];
				cur.labelFieldCount.Visible = false;
				cur.comboBoxFieldType.Visible = false;
			}
		}

		// Call on file saving browse button
		public void buttonBrowse_Click(object sender, EventArgs e)
		{
			using (SaveFileDialog saveFileDialog = new SaveFileDialog()) {
				saveFileDialog.AddExtension = true;
				saveFileDialog.DefaultExt = "csv";
				saveFileDialog.Filter = "CSV files"+ "|*.csv";
				if(saveFileDialog.ShowDialog() == DialogResult.OK)
					textBoxFilePath.Text = saveFileDialog.FileName;
			}
		}

		// Call on file saving button
		public void buttonToCSV_Click(object sender, EventArgs e)
		{
			// Nothing happens before the first packet. After a packet without a valid descriptor,
			// the stored records remain but the error is shown instead.
			byte[] b = receivedData;
			if (b != null) {
				if (fieldCount == 0) {
					MessageBox.Show("Could not find valid packet descriptor", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				} else {
					this.WriteCSVFile(this.GetDesFilePath(), b, false);	// always overwrite
				}
			}
		}

		public void checkBoxToCSV_CheckStateChanged(object sender, EventArgs e)
		{
			// Clearing the box makes the next append session start by overwriting the file.
			if (!checkBoxToCSV.Checked) {
				firstWrite=true;
				return;
			}
			string p = GetDesFilePath();
			// The path is captured now, so later edits to the path box do not change where appends
			// go until the box is ticked again.
			AppendDesFile = p;
			// An empty path has already shown an error. Unticking runs this handler again, which
			// sets firstWrite.
			if (string.IsNullOrEmpty(p))
				checkBoxToCSV.Checked = false;
		}

		// Call to honor file path specified; Return empty if file path is not specified
		public string GetDesFilePath()
		{
			string buttonDesFile = textBoxFilePath.Text;
			// No file specified
			if(string.IsNullOrEmpty(buttonDesFile))
				// Error message
				MessageBox.Show("Please specify file path", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			// Returned even when empty; WriteCSVFile ignores an empty path and
			// checkBoxToCSV_CheckStateChanged unticks on it.
			return buttonDesFile;
		}

		/// <summary>
		/// Writes one line per record of fieldLength bytes, and trailing bytes shorter than a
		/// record are dropped. For example, 50 bytes with fieldLength 12 give 4 lines and 2 ignored
		/// bytes. Values use host byte order; Float and Double are written with a '.' decimal point
		/// in every culture, so a ',' never splits a value into two columns.
		/// </summary>
		public void WriteCSVFile(string DesFile, byte[] data, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool append)
		{
			// Without a path or a valid descriptor nothing is written. A fieldCount above 0 also
			// keeps fieldLength at least 1 for the division below.
			if(string.IsNullOrEmpty(DesFile) || fieldCount == 0)
				return;
			System.Text.StringBuilder sb = this.sb;
			sb.Remove(0, sb.Length);
			int offset = 0;
			

			int count = (int)((uint)data.Length/this.fieldLength);

			while ((--count) >= 0) {
				for (var i=0; i<fieldCount; ++i) {
					if (i>0)
						sb.Append(",");
					// fieldType comes from the field's own group set, so each case advances offset
					// by the group's size and records stay aligned.
					switch (TypeDataTable[i].fieldType)
					{
						case 0:
							sb.Append(((sbyte)data[offset++]).ToString());
							break;
						case 1:
							sb.Append(data[offset++].ToString());
							break;
						case 2:
							sb.Append(BitConverter.ToInt16(data, offset).ToString());
							offset += 2;
							break;
						case 3:
							sb.Append(BitConverter.ToUInt16(data, offset).ToString());
							offset += 2;
							break;
						case 4:
							sb.Append(BitConverter.ToInt32(data, offset).ToString());
							offset += 4;
							break;
						case 5:
							sb.Append(BitConverter.ToUInt32(data, offset).ToString());
							offset += 4;
							break;
						case 6:
							sb.Append(BitConverter.ToSingle(data, offset).ToString(System.Globalization.CultureInfo.InvariantCulture));
							offset += 4;
							break;
						case 7:
							sb.Append(BitConverter.ToDouble(data, offset).ToString(System.Globalization.CultureInfo.InvariantCulture));
							offset += 8;
							break;
						case 8:
							sb.Append(BitConverter.ToInt64(data, offset).ToString());
							offset += 8;
							break;
						case 9:
							sb.Append(BitConverter.ToUInt64(data, offset).ToString());
							offset += 8;
							break;
					}
				}
				sb.Append(System.Environment.NewLine);
			}
			// Write errors are shown in a message box instead of being thrown to the caller.
			try {
				if (!append)
					System.IO.File.WriteAllText(DesFile, sb.ToString());
				else
					System.IO.File.AppendAllText(DesFile, sb.ToString());
			} catch(Exception ex) {
				System.Windows.Forms.MessageBox.Show( ex.ToString() );
			}
		}
	}
}
