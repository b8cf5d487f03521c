/*
 * A modal dialog that opens a chosen file, checks its header, shows the details it decodes, and
 * hands the transfer to a worker thread that runs sendFile over the FIFOStream given to the
 * constructor. The constructor runs Init, which loads localized strings and builds the delegates
 * that worker code passes to BeginInvoke so that UI changes run on the form's thread. Shown parses
 * the header and stores the body's start position and RF frequency. The Send button, or Shown
 * itself in auto mode, then builds the erase flags and starts the worker. Closing is refused while
 * the native Ymodem block's byte at offset 14 is zero; FormClosed and Dispose (through tf) both
 * release that block and clear the pointer.
 */
namespace Alteza
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    public partial class FirmUpdate : Form
    {
        /// <summary>
        /// Backs AutoMode. Init sets it to true, so by default no message boxes appear and Shown
        /// starts the transfer itself; a caller wanting the interactive flow must set AutoMode to
        /// false after construction and before the form is shown.
        /// </summary>
        private bool m_AutoMode;
        /// <summary>
        /// Read only in FormClosed, where true forces DialogResult to OK; Init resets it to false.
        /// </summary>
        private bool UpdateSuccess;
        /// <summary>
        /// Taken from the header's board-type byte in Shown, and stored only when the file is
        /// accepted.
        /// </summary>
        private byte RFfreq;
        private CloseDialog CloseDialogDelegate;
        /// <summary>
        /// Native block shared by the UI thread and the sending thread; the byte at offset 14 is
        /// polled by readSendModem, FormClosing and FormClosed, where zero keeps the dialog open.
        /// </summary>
        private unsafe Ymodem* sendModem;
        private FileStream SendFile;
        /// <summary>
        /// Stream position just past the header, saved by Shown once the file is accepted.
        /// </summary>
        private int Md5StartPosition;
        private Thread sendFileTrd;
        private Thread ReadTrd;
        /// <summary>
        /// Assigned by the constructor and only read here; this form never closes it.
        /// </summary>
        private FIFOStream SendPort;
        /// <summary>
        /// Built in Init so that non-UI threads can marshal progress, status text, button and label
        /// updates, and the final close, through BeginInvoke.
        /// </summary>
        private UpdateUI UpdateProgressDelegate;
        private UpdateUIText UpdateLabelTextDelegate;
        private SetButtonSend SetButtonSendDelegate;
        private SetLabel SetLabelDelegate;
        private string filePath;
        private IContainer components;
        private TextBox textBoxFilePath;
        private ProgressBar progressBar;
        private Button buttonSend;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel;
        private TextBox textBoxFileInfo;
        private Label labelFilePath;
        private Label labelPacket;
        private TextBox textBoxPacket;
        private Label labelFileSize;
        private TextBox textBoxFileSize;
        private Label labelRetries;
        private TextBox textBoxRetries;
        private Label labelLastError;
        private TextBox textBoxError;
        private Label labelProgress;
        private Label labelFileInfo;
        private Label labelWarn;
        private Label labelBPS1;
        private TextBox textBoxBaud;
        private Label label1;
        private string StrSend;
        private string StrRetry;
        private string StrReset;
        private string StrExit;
        private string StrInvalidMagicNum;
        private string StrError;
        private string StrHeaderSize;
        private string StrBytes;
        private string StrBoardType;
        private string StrLastModifiedDate;
        private string StrVersion;
        private string StrCannotOpenFile;
        private string StrEstablishConnection;
        private string StrTransferWarning;
        private string StrConnected;
        private string StrSendingFile;
        private string StrUpdateComplete;
        private string StrUpdateError;
        private string StrReceiverError;
        private string StrTimeoutError;
        private string StrUSBTimeoutError;
        private string StrCannotOpenPortError;
        private string StrTransmittionEnded;
        private CheckBox checkEraseMetaPort;
        private CheckBox checkEraseMetaMsgRate;
        private CheckBox checkEraseMetaNAV;
        /// <summary>
        /// Bit set rebuilt on each Send or Retry click: 1 for the port checkbox, 2 for the
        /// message-rate checkbox, 4 for the NAV checkbox.
        /// </summary>
        private uint EraseMetaFlag;

        /// <summary>
        /// If InitializeComponent or Init throws, the finally block calls the base Form disposal
        /// directly (skipping tf) and the exception still propagates to the caller.
        /// </summary>
        public FirmUpdate(string fullFilePath, FIFOStream AssignedPort, int baudrate)
        {
            bool success = false;
            try
            {
                this.InitializeComponent();
                this.SendPort = AssignedPort;
                this.Init(fullFilePath, baudrate);
                success = true;
            }
            finally
            {
                if (!success)
                {
                    base.Dispose(true);
                }
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // tf runs before the base disposal, and the finally block makes sure the base
                    // disposal happens even if tf throws.
                    this.tf();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        /// <summary>
        /// Cleanup for Dispose(true): closes the file, blocks until the sending thread ends, then
        /// releases the modem block and the designer components.
        /// </summary>
        unsafe void tf()
        {
            if (this.SendFile != null)
            {
                this.SendFile.Close();
            }
            if (this.sendFileTrd != null)
            {
                Thread thread;
                // Polls every 100 ms on the calling thread, so disposal blocks until sendFile
                // returns; the null check lets the wait end early if the field is cleared.
                while (this.sendFileTrd.IsAlive)
                {
                    Thread.Sleep(100);
                    thread = this.sendFileTrd;
                    if (thread == null)
                    {
                        break;
                    }
                }
            }
            // Clearing the pointer after Module1.delete keeps FormClosed and tf from passing the
            // same block twice, since both check for null first.
            if (this.sendModem != null)
            {
                Module1.delete(this.sendModem);
                this.sendModem = null;
            }
            if (this.components != null)
            {
                this.components.Dispose();
            }
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FirmUpdate));
            this.textBoxFilePath = new TextBox();
            this.progressBar = new ProgressBar();
            this.buttonSend = new Button();
            this.statusStrip1 = new StatusStrip();
            this.toolStripStatusLabel = new ToolStripStatusLabel();
            this.textBoxFileInfo = new TextBox();
            this.labelFilePath = new Label();
            this.labelPacket = new Label();
            this.textBoxPacket = new TextBox();
            this.labelFileSize = new Label();
            this.textBoxFileSize = new TextBox();
            this.labelRetries = new Label();
            this.textBoxRetries = new TextBox();
            this.labelLastError = new Label();
            this.textBoxError = new TextBox();
            this.labelProgress = new Label();
            this.labelFileInfo = new Label();
            this.labelWarn = new Label();
            this.labelBPS1 = new Label();
            this.textBoxBaud = new TextBox();
            this.label1 = new Label();
            this.checkEraseMetaPort = new CheckBox();
            this.checkEraseMetaMsgRate = new CheckBox();
            this.checkEraseMetaNAV = new CheckBox();
            this.statusStrip1.SuspendLayout();
            base.SuspendLayout();
            resources.ApplyResources(this.textBoxFilePath, "textBoxFilePath");
            this.textBoxFilePath.Name = "textBoxFilePath";
            this.textBoxFilePath.ReadOnly = true;
            this.progressBar.ForeColor = SystemColors.Desktop;
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            this.progressBar.Style = ProgressBarStyle.Continuous;
            resources.ApplyResources(this.buttonSend, "buttonSend");
            this.buttonSend.Name = "buttonSend";
            this.buttonSend.UseVisualStyleBackColor = true;
            this.buttonSend.Click += new System.EventHandler(this.buttonSend_Click);
            this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.toolStripStatusLabel });
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.SizingGrip = false;
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            resources.ApplyResources(this.toolStripStatusLabel, "toolStripStatusLabel");
            resources.ApplyResources(this.textBoxFileInfo, "textBoxFileInfo");
            this.textBoxFileInfo.Name = "textBoxFileInfo";
            resources.ApplyResources(this.labelFilePath, "labelFilePath");
            this.labelFilePath.Name = "labelFilePath";
            resources.ApplyResources(this.labelPacket, "labelPacket");
            this.labelPacket.Name = "labelPacket";
            resources.ApplyResources(this.textBoxPacket, "textBoxPacket");
            this.textBoxPacket.Name = "textBoxPacket";
            this.textBoxPacket.ReadOnly = true;
            resources.ApplyResources(this.labelFileSize, "labelFileSize");
            this.labelFileSize.Name = "labelFileSize";
            resources.ApplyResources(this.textBoxFileSize, "textBoxFileSize");
            this.textBoxFileSize.Name = "textBoxFileSize";
            this.textBoxFileSize.ReadOnly = true;
            resources.ApplyResources(this.labelRetries, "labelRetries");
            this.labelRetries.Name = "labelRetries";
            resources.ApplyResources(this.textBoxRetries, "textBoxRetries");
            this.textBoxRetries.Name = "textBoxRetries";
            this.textBoxRetries.ReadOnly = true;
            resources.ApplyResources(this.labelLastError, "labelLastError");
            this.labelLastError.Name = "labelLastError";
            resources.ApplyResources(this.textBoxError, "textBoxError");
            this.textBoxError.Name = "textBoxError";
            this.textBoxError.ReadOnly = true;
            resources.ApplyResources(this.labelProgress, "labelProgress");
            this.labelProgress.Name = "labelProgress";
            resources.ApplyResources(this.labelFileInfo, "labelFileInfo");
            this.labelFileInfo.Name = "labelFileInfo";
            resources.ApplyResources(this.labelWarn, "labelWarn");
            this.labelWarn.ForeColor = Color.Red;
            this.labelWarn.MaximumSize = new Size(0x152, 0);
            this.labelWarn.Name = "labelWarn";
            resources.ApplyResources(this.labelBPS1, "labelBPS1");
            this.labelBPS1.Name = "labelBPS1";
            resources.ApplyResources(this.textBoxBaud, "textBoxBaud");
            this.textBoxBaud.Name = "textBoxBaud";
            this.textBoxBaud.ReadOnly = true;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            resources.ApplyResources(this.checkEraseMetaPort, "checkEraseMetaPort");
            this.checkEraseMetaPort.Checked = true;
            this.checkEraseMetaPort.CheckState = CheckState.Checked;
            this.checkEraseMetaPort.Name = "checkEraseMetaPort";
            this.checkEraseMetaPort.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.checkEraseMetaMsgRate, "checkEraseMetaMsgRate");
            this.checkEraseMetaMsgRate.Checked = true;
            this.checkEraseMetaMsgRate.CheckState = CheckState.Checked;
            this.checkEraseMetaMsgRate.Name = "checkEraseMetaMsgRate";
            this.checkEraseMetaMsgRate.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.checkEraseMetaNAV, "checkEraseMetaNAV");
            this.checkEraseMetaNAV.Checked = true;
            this.checkEraseMetaNAV.CheckState = CheckState.Checked;
            this.checkEraseMetaNAV.Name = "checkEraseMetaNAV";
            this.checkEraseMetaNAV.UseVisualStyleBackColor = true;
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.checkEraseMetaNAV);
            base.Controls.Add(this.checkEraseMetaMsgRate);
            base.Controls.Add(this.checkEraseMetaPort);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.textBoxBaud);
            base.Controls.Add(this.labelBPS1);
            base.Controls.Add(this.labelWarn);
            base.Controls.Add(this.labelFileInfo);
            base.Controls.Add(this.labelProgress);
            base.Controls.Add(this.textBoxError);
            base.Controls.Add(this.labelLastError);
            base.Controls.Add(this.textBoxRetries);
            base.Controls.Add(this.labelRetries);
            base.Controls.Add(this.textBoxFileSize);
            base.Controls.Add(this.labelFileSize);
            base.Controls.Add(this.textBoxPacket);
            base.Controls.Add(this.labelPacket);
            base.Controls.Add(this.labelFilePath);
            base.Controls.Add(this.textBoxFileInfo);
            base.Controls.Add(this.statusStrip1);
            base.Controls.Add(this.buttonSend);
            base.Controls.Add(this.progressBar);
            base.Controls.Add(this.textBoxFilePath);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FirmUpdate";
            base.ShowInTaskbar = false;
            base.FormClosing += new FormClosingEventHandler(this.FirmUpdate_FormClosing);
            base.FormClosed += new FormClosedEventHandler(this.FirmUpdate_FormClosed);
            base.Load += new System.EventHandler(this.FirmUpdate_Load);
            base.Shown += new System.EventHandler(this.FirmUpdate_Shown);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void UpdateToolScriptLabel(string Text)
        {
            this.toolStripStatusLabel.Text = Text;
        }

        /// <summary>
        /// A non-null Text also brings back the ControlBox that a Send click hid; passing null
        /// changes only the Enabled state.
        /// </summary>
        private void SetButton(string Text, [MarshalAs(UnmanagedType.U1)] bool Enable)
        {
            if (Text != null)
            {
                this.buttonSend.Text = Text;
                base.ControlBox = true;
            }
            this.buttonSend.Enabled = Enable;
        }

        /// <summary>
        /// A null Text leaves the warning label unchanged.
        /// </summary>
        private void SetLabelText(string Text)
        {
            if (Text != null)
            {
                this.labelWarn.Text = Text;
            }
        }

        /// <summary>
        /// Target of CloseDialogDelegate, giving the OK result; FormClosing still cancels it while
        /// the modem byte at offset 14 is zero.
        /// </summary>
        private void CloseDia()
        {
            base.DialogResult = DialogResult.OK;
            base.Close();
        }

        /// <summary>
        /// Spins on the sending side: while the modem byte at offset 14 stays zero, every 100 ms it
        /// queues UpdateProgress on the UI thread without waiting for it, and it returns at once if
        /// the byte is already nonzero.
        /// </summary>
        private unsafe void readSendModem()
        {
            if (*(((byte*) this.sendModem) + 14) == 0)
            {
                do
                {
                    Thread.Sleep(100);
                    base.BeginInvoke(this.UpdateProgressDelegate);
                }
                while (*(((byte*) this.sendModem) + 14) == 0);
            }
        }

        public bool AutoMode
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_AutoMode;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_AutoMode = value;
            }
        }

        private void Init(string fullFilePath, int baudrate)
        {
            // Strings are looked up under the runtime type's resources; buttonSend_Click relies on
            // them, because it picks its action by comparing the button text with them.
            ComponentResourceManager resources = new ComponentResourceManager(base.GetType());
            this.StrSend = resources.GetString("StrSend");
            this.StrRetry = resources.GetString("StrRetry");
            this.StrReset = resources.GetString("StrReset");
            this.StrExit = resources.GetString("StrExit");
            this.StrInvalidMagicNum = resources.GetString("StrInvalidMagicNum");
            this.StrError = resources.GetString("StrError");
            this.StrHeaderSize = resources.GetString("StrHeaderSize");
            this.StrBytes = resources.GetString("StrBytes");
            this.StrBoardType = resources.GetString("StrBoardType");
            this.StrLastModifiedDate = resources.GetString("StrLastModifiedDate");
            this.StrVersion = resources.GetString("StrVersion");
            this.StrCannotOpenFile = resources.GetString("StrCannotOpenFile");
            this.StrEstablishConnection = resources.GetString("StrEstablishConnection");
            this.StrTransferWarning = resources.GetString("StrTransferWarning");
            this.StrConnected = resources.GetString("StrConnected");
            this.StrSendingFile = resources.GetString("StrSendingFile");
            this.StrUpdateComplete = resources.GetString("StrUpdateComplete");
            this.StrUpdateError = resources.GetString("StrUpdateError");
            this.StrReceiverError = resources.GetString("StrReceiverError");
            this.StrTimeoutError = resources.GetString("StrTimeoutError");
            this.StrUSBTimeoutError = resources.GetString("StrUSBTimeoutError");
            this.StrCannotOpenPortError = resources.GetString("StrCannotOpenPortError");
            this.StrTransmittionEnded = resources.GetString("StrTransmittionEnded");
            this.buttonSend.Text = this.StrSend;
            this.filePath = fullFilePath;
            this.textBoxFilePath.Text = fullFilePath;
            this.textBoxBaud.Text = baudrate.ToString();
            this.DownloadBaud = baudrate;
            this.buttonSend.Enabled = true;
            this.m_AutoMode = true;
            this.UpdateSuccess = false;
            this.RFfreq = 0;
            // A baud rate of 0 hides the baud display and the port-erase checkbox; the checkbox's
            // Checked state is not changed here.
            if (baudrate == 0)
            {
                this.textBoxBaud.Visible = false;
                this.labelBPS1.Visible = false;
                this.checkEraseMetaPort.Visible = false;
            }
            this.UpdateProgressDelegate = new UpdateUI(this.UpdateProgress);
            this.UpdateLabelTextDelegate = new UpdateUIText(this.UpdateToolScriptLabel);
            this.SetButtonSendDelegate = new SetButtonSend(this.SetButton);
            this.SetLabelDelegate = new SetLabel(this.SetLabelText);
            this.CloseDialogDelegate = new CloseDialog(this.CloseDia);
        }

        private void buttonSend_Click(object sender, System.EventArgs e)
        {
            if ((this.buttonSend.Text == this.StrSend) || (this.buttonSend.Text == this.StrRetry))
            {
                // Example: with all three boxes checked (the designer default), the flag becomes 1
                // | 2 | 4 = 7.
                this.EraseMetaFlag = 0;
                if (this.checkEraseMetaPort.Checked)
                {
                    this.EraseMetaFlag |= 1;
                }
                if (this.checkEraseMetaMsgRate.Checked)
                {
                    this.EraseMetaFlag |= 2;
                }
                if (this.checkEraseMetaNAV.Checked)
                {
                    this.EraseMetaFlag |= 4;
                }
                // Hides the close box while the worker runs; SetButton restores it when it gets a
                // new button text.
                base.ControlBox = false;
                Thread thread = new Thread(new ThreadStart(this.sendFile));
                this.sendFileTrd = thread;
                thread.Start();
            }
            else if (this.buttonSend.Text == this.StrReset)
            {
                base.DialogResult = DialogResult.OK;
                base.Close();
            }
            else if (this.buttonSend.Text == this.StrExit)
            {
                base.DialogResult = DialogResult.Abort;
                base.Close();
            }
        }

        private void FirmUpdate_Shown(object sender, System.EventArgs e)
        {
            byte[] buffer = null;
            StringBuilder sb;
            int headerSize;
            byte rfFrequency;
            bool stepOn = true;
            try
            {
                string productString;
                // The stream stays open after Shown returns because the transfer goes on reading
                // from it; tf or FormClosed closes it.
                this.SendFile = new FileStream(this.filePath, FileMode.Open, FileAccess.Read);
                buffer = new byte[4];
                this.SendFile.Read(buffer, 0, 4);
                // The first two bytes must be 10 and 0x11, or the dialog closes with Abort and the
                // transfer never starts.
                if ((buffer[0] != 10) || (buffer[1] != 0x11))
                {
                    if (!this.m_AutoMode)
                    {
                        MessageBox.Show(this.StrInvalidMagicNum, this.StrError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    base.DialogResult = DialogResult.Abort;
                    base.Close();
                    stepOn = false;
                }
                else
                {
                    sb = new StringBuilder();
                    // Big-endian 16-bit length from bytes 2 and 3: bytes 0x00 and 0x14 give 0 *
                    // 256 + 20 = 20 header bytes.
                    headerSize = (buffer[2] * 0x100) + buffer[3];
                    sb.AppendLine(this.StrHeaderSize + headerSize.ToString() + this.StrBytes);
                    // The four prefix bytes are dropped and the buffer is refilled from the
                    // current position, so header byte 0 is the byte that follows the length
                    // field.
                    Array.Resize<byte>(ref buffer, headerSize);
                    this.SendFile.Read(buffer, 0, headerSize);
                    rfFrequency = 0;
                    sb.Append(this.StrBoardType);
                    byte num5 = (headerSize > 0) ? buffer[0] : byte.MaxValue;
                    // Only board type 3 lets the dialog continue; types 0, 1 and 2 still set a
                    // frequency and a label but fall through to the incompatible-version close,
                    // as does an empty header, which has no type byte.
                    if (num5 == 3)
                    {
                        sb.AppendLine("Master");
                        rfFrequency = 0x10;
                    }
                    else
                    {
                        if (num5 == 0)
                        {
                            sb.AppendLine("Master");
                            rfFrequency = 0x10;
                        }
                        else if (num5 == 1)
                        {
                            sb.AppendLine("Master");
                            rfFrequency = 0x1b;
                        }
                        else if (num5 == 2)
                        {
                            sb.AppendLine("Master");
                            rfFrequency = 0x10;
                        }
                        else
                        {
                            sb.AppendLine("");
                        }
                        if (!this.m_AutoMode)
                        {
                            MessageBox.Show("Incompatitable Version", this.StrError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                        base.Close();
                        stepOn = false;
                    }
                    // The details below are built even when the version check above has already
                    // closed the dialog, so the info box is still filled.
                    if (headerSize >= 8)
                    {
                        byte day = buffer[2];
                        byte month = buffer[1];
                        sb.Append(this.StrLastModifiedDate + month.ToString() + @"/" + day.ToString() + @"/");
                        // Big-endian year from bytes 3 and 4: bytes 0x01 and 0x02 give 1 * 256 + 2
                        // = 258.
                        int year = (buffer[3] * 0x100) + buffer[4];
                        sb.Append(year.ToString() + @"   ");
                        // Each of hour, minute and second is zero-padded to two digits, so 5
                        // prints as "05".
                        if (buffer[5] < 10)
                        {
                            sb.Append("0");
                        }
                        byte num8 = buffer[5];
                        sb.Append(num8.ToString() + ":");
                        if (buffer[6] < 10)
                        {
                            sb.Append("0");
                        }
                        byte num7 = buffer[6];
                        sb.Append(num7.ToString() + ":");
                        if (buffer[7] < 10)
                        {
                            sb.Append("0");
                        }
                        byte num6 = buffer[7];
                        sb.Append(num6.ToString());
                        if (headerSize > 8)
                        {
                            // Any bytes after the first eight are read as UTF-8 and cut to 13
                            // characters for display.
                            productString = Encoding.UTF8.GetString(buffer, 8, headerSize - 8);
                            if (productString.Length > 13)
                            {
                                productString = productString.Substring(0, 13);
                            }
                            sb.Append(Environment.NewLine + this.StrVersion + productString);
                        }
                    }
                    this.textBoxFileInfo.Text = sb.ToString();
                    // The file position after the header marks where the image body starts, and is
                    // saved for the transfer that follows; a refused file is already closed.
                    if (stepOn)
                    {
                        this.Md5StartPosition = (int) this.SendFile.Position;
                        this.RFfreq = rfFrequency;
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                // Covers a file that is missing, locked or unreadable; the dialog closes without
                // an explicit DialogResult, unlike the Abort set for a bad magic number.
                if (!this.m_AutoMode)
                {
                    MessageBox.Show(this.StrCannotOpenFile + this.filePath, this.StrError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                base.Close();
                stepOn = false;
            }
            catch (ArgumentException)
            {
                // ArgumentException also catches ArgumentNullException, so a null, empty or
                // malformed path lands here.
                if (!this.m_AutoMode)
                {
                    MessageBox.Show(this.StrCannotOpenFile + this.filePath, this.StrError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                base.Close();
                stepOn = false;
            }
            // Auto mode starts the transfer by calling the click handler directly; the button text
            // is still StrSend from Init, so the send branch runs, and the null EventArgs are
            // never read.
            if (this.m_AutoMode && stepOn)
            {
                this.buttonSend_Click(this, null);
            }
        }

        private unsafe void FirmUpdate_FormClosed(object sender, FormClosedEventArgs e)
        {
            Thread.Sleep(500);
            if (this.UpdateSuccess)
            {
                base.DialogResult = DialogResult.OK;
            }
            // A thread is aborted only if its state is exactly Running; one blocked in Sleep or a
            // wait reports WaitSleepJoin and is left to finish on its own.
            if ((this.ReadTrd != null) && (this.ReadTrd.ThreadState == ThreadState.Running))
            {
                this.ReadTrd.Abort();
            }
            if ((this.sendFileTrd != null) && (this.sendFileTrd.ThreadState == ThreadState.Running))
            {
                this.sendFileTrd.Abort();
            }
            if (this.sendModem != null)
            {
                FIFOStream com = this.SendPort;
                // Module1.ph gets the block and the port only while the port is open and the byte
                // at offset 14 is still zero.
                if (com.IsOpen && (*(((byte*) this.sendModem) + 14) == 0))
                {
                    Module1.ph(this.sendModem, com);
                }
            }
            if (this.SendFile != null)
            {
                this.SendFile.Close();
            }
            if (this.sendModem != null)
            {
                Module1.delete(this.sendModem);
                this.sendModem = null;
            }
        }

        private unsafe void FirmUpdate_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Vetoes every close request, whether from code or from the user, while a modem block
            // exists and its byte at offset 14 is zero; once the byte turns nonzero, or before any
            // block is created, closing goes through.
            if ((this.sendModem != null) && (*(((byte*) this.sendModem) + 14) == 0))
            {
                e.Cancel = true;
            }
        }

        private void FirmUpdate_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Signatures matching CloseDia, SetButton, SetLabelText, UpdateProgress and
        /// UpdateToolScriptLabel, so these can be queued with BeginInvoke from other threads.
        /// </summary>
        private delegate void CloseDialog();

        private delegate void SetButtonSend(string Text, [MarshalAs(UnmanagedType.U1)] bool Enable);

        private delegate void SetLabel(string Text);

        private delegate void UpdateUI();

        private delegate void UpdateUIText(string Text);
    }
}
