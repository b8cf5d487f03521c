#pragma warning disable 1591

using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Alteza
{
	public class FirmwareUpdate : System.Windows.Forms.Form
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Disposes resources used by the form.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				try { DisposeComponents();} finally { base.Dispose(true);}
			} else 
			{
				base.Dispose(false);
			}
		}

		private void DisposeComponents()
		{
			if (components != null) {
				components.Dispose();
			}
		}

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FirmwareUpdate));
            this.labelWarn = new System.Windows.Forms.Label();
            this.labelFileInfo = new System.Windows.Forms.Label();
            this.labelProgress = new System.Windows.Forms.Label();
            this.textBoxError = new System.Windows.Forms.TextBox();
            this.labelLastError = new System.Windows.Forms.Label();
            this.textBoxRetries = new System.Windows.Forms.TextBox();
            this.labelRetries = new System.Windows.Forms.Label();
            this.textBoxFileSize = new System.Windows.Forms.TextBox();
            this.labelFileSize = new System.Windows.Forms.Label();
            this.textBoxPacket = new System.Windows.Forms.TextBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.buttonSend = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.labelPacket = new System.Windows.Forms.Label();
            this.labelFilePath = new System.Windows.Forms.Label();
            this.textBoxFileInfo = new System.Windows.Forms.TextBox();
            this.textBoxFilePath = new System.Windows.Forms.TextBox();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelWarn
            // 
            resources.ApplyResources(this.labelWarn, "labelWarn");
            this.labelWarn.ForeColor = System.Drawing.Color.Red;
            this.labelWarn.MaximumSize = new System.Drawing.Size(338, 0);
            this.labelWarn.Name = "labelWarn";
            // 
            // labelFileInfo
            // 
            resources.ApplyResources(this.labelFileInfo, "labelFileInfo");
            this.labelFileInfo.Name = "labelFileInfo";
            // 
            // labelProgress
            // 
            resources.ApplyResources(this.labelProgress, "labelProgress");
            this.labelProgress.Name = "labelProgress";
            // 
            // textBoxError
            // 
            resources.ApplyResources(this.textBoxError, "textBoxError");
            this.textBoxError.Name = "textBoxError";
            this.textBoxError.ReadOnly = true;
            // 
            // labelLastError
            // 
            resources.ApplyResources(this.labelLastError, "labelLastError");
            this.labelLastError.Name = "labelLastError";
            // 
            // textBoxRetries
            // 
            resources.ApplyResources(this.textBoxRetries, "textBoxRetries");
            this.textBoxRetries.Name = "textBoxRetries";
            this.textBoxRetries.ReadOnly = true;
            // 
            // labelRetries
            // 
            resources.ApplyResources(this.labelRetries, "labelRetries");
            this.labelRetries.Name = "labelRetries";
            // 
            // textBoxFileSize
            // 
            resources.ApplyResources(this.textBoxFileSize, "textBoxFileSize");
            this.textBoxFileSize.Name = "textBoxFileSize";
            this.textBoxFileSize.ReadOnly = true;
            // 
            // labelFileSize
            // 
            resources.ApplyResources(this.labelFileSize, "labelFileSize");
            this.labelFileSize.Name = "labelFileSize";
            // 
            // textBoxPacket
            // 
            resources.ApplyResources(this.textBoxPacket, "textBoxPacket");
            this.textBoxPacket.Name = "textBoxPacket";
            this.textBoxPacket.ReadOnly = true;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel});
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.SizingGrip = false;
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            resources.ApplyResources(this.toolStripStatusLabel, "toolStripStatusLabel");
            // 
            // buttonSend
            // 
            resources.ApplyResources(this.buttonSend, "buttonSend");
            this.buttonSend.Name = "buttonSend";
            this.buttonSend.UseVisualStyleBackColor = true;
            this.buttonSend.Click += new System.EventHandler(this.buttonSend_Click);
            // 
            // progressBar
            // 
            this.progressBar.ForeColor = System.Drawing.SystemColors.Desktop;
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // labelPacket
            // 
            resources.ApplyResources(this.labelPacket, "labelPacket");
            this.labelPacket.Name = "labelPacket";
            // 
            // labelFilePath
            // 
            resources.ApplyResources(this.labelFilePath, "labelFilePath");
            this.labelFilePath.Name = "labelFilePath";
            // 
            // textBoxFileInfo
            // 
            resources.ApplyResources(this.textBoxFileInfo, "textBoxFileInfo");
            this.textBoxFileInfo.Name = "textBoxFileInfo";
            // 
            // textBoxFilePath
            // 
            resources.ApplyResources(this.textBoxFilePath, "textBoxFilePath");
            this.textBoxFilePath.Name = "textBoxFilePath";
            this.textBoxFilePath.ReadOnly = true;
            // 
            // FirmwareUpdate
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelWarn);
            this.Controls.Add(this.labelFileInfo);
            this.Controls.Add(this.labelProgress);
            this.Controls.Add(this.textBoxError);
            this.Controls.Add(this.labelLastError);
            this.Controls.Add(this.textBoxRetries);
            this.Controls.Add(this.labelRetries);
            this.Controls.Add(this.textBoxFileSize);
            this.Controls.Add(this.labelFileSize);
            this.Controls.Add(this.textBoxPacket);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.buttonSend);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.labelPacket);
            this.Controls.Add(this.labelFilePath);
            this.Controls.Add(this.textBoxFileInfo);
            this.Controls.Add(this.textBoxFilePath);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FirmwareUpdate";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FirmwareUpdate_FormClosing);
            this.Shown += new System.EventHandler(this.FirmwareUpdate_Shown);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        #region Fields
        private FIFOStream SendPort;
        private System.IO.Ports.SerialPort SerialPort;
        private string m_filePath;
        private byte[][] FirmwarePackets;
        private System.Windows.Forms.Label labelWarn;
        private System.Windows.Forms.Label labelFileInfo;
        private System.Windows.Forms.Label labelProgress;
        private System.Windows.Forms.TextBox textBoxError;
        private System.Windows.Forms.Label labelLastError;
        private System.Windows.Forms.TextBox textBoxRetries;
        private System.Windows.Forms.Label labelRetries;
        private System.Windows.Forms.TextBox textBoxFileSize;
        private System.Windows.Forms.Label labelFileSize;
        private System.Windows.Forms.TextBox textBoxPacket;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.Button buttonSend;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label labelPacket;
        private System.Windows.Forms.Label labelFilePath;
        private System.Windows.Forms.TextBox textBoxFileInfo;
        private System.Windows.Forms.TextBox textBoxFilePath;
        private System.Threading.Thread transmitTrd;
        private bool UpdateSuccess;
        // Texts Updated from another thread Themself
        delegate void SetText(string Text);

        SetText SetLastErrorTextDelegate;
        SetText SetWarningTextDelegate;
        SetText SetStatusTextDelegate;
        // counter delegates
        delegate void SetCount(int CurrentCnt);
        SetCount SetProgressDelegate;
        SetCount SetRetiresDelegate;

        // String table from resource
        private string StrSend;
        private string StrRetry;
        private string StrReset;
        private string StrExit;

        // Error strings
        private string StrInvalidMagicNum;
        private string StrError;
        private string StrHeaderSize;
        private string StrBytes;
        private string StrBoardType;
        private string StrLastModifiedDate;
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
        private string StrInvalidHeader;
        private string StrInvalidFirmwareType;
        private string StrVersion;

        private static int PatchFirmwareMaxPacketLen = 1024;

        // firmware types, header byte 0
        private enum Requests
        {
            eRequestBoardMaster = 0,
            eRequestBoard27MHz = 1,
            eRequestBoard16MHz = 2,
            eRequestRemap = 3
        }

        // parameters for import
        private class ImportDetails
        {
            public int HeaderSize;
            public string FirmwareType;
            public string FirmwareDate;
            public string FirmwareVersion;

        }
        /// <summary>
        /// Auto start mode. Designed for remote firmware update operation
        /// </summary>
        bool m_AutoMode;
        public bool AutoMode { get { return m_AutoMode; } set { m_AutoMode = value; } }

        #endregion

        #region Constructors
        /// <summary>
        /// initialises the 'Send Data' forms (COM Port)
        /// </summary>
        /// <param name="fullFilePath">file name with full path to be transmitted</param>
        /// <param name="AssignedPort"> associated serial port obj</param>
        public FirmwareUpdate(string fullFilePath, System.IO.Ports.SerialPort AssignedPort)
        {
            // Required for Windows Form Designer support

            bool complete = false;
            try
            {
                //
                // Required for Windows Form Designer support
                //
                this.InitializeComponent();
                Init(fullFilePath);

                SerialPort = AssignedPort;
                complete = true;
            }
            finally
            {
                if (!complete)
                    this.Dispose();
            }

        }

        /// <summary>
        /// initialises the 'Send Data' forms (FIFO)
        /// </summary>
        /// <param name="fullFilePath">file name with full path to be transmitted</param>
        /// <param name="AssignedPort"> associated serial port obj</param>
        public FirmwareUpdate(string fullFilePath, FIFOStream AssignedPort)
        {
            // Required for Windows Form Designer support
            bool complete = false;
            try
            {
                //
                // Required for Windows Form Designer support
                //
                this.InitializeComponent();
                Init(fullFilePath);

                SendPort = AssignedPort;
                complete = true;
            }
            finally
            {
                if (!complete)
                    this.Dispose();
            }

        }



        #endregion

        #region Form Initialisation functions
        #region initialise the form

        public void Init(string fullFilePath)
        {
            //
            // Get String table
            ComponentResourceManager resources = new ComponentResourceManager(this.GetType());
            StrSend = resources.GetString("StrSend");
            StrRetry = resources.GetString("StrRetry");
            StrReset = resources.GetString("StrReset");
            StrExit = resources.GetString("StrExit");


            StrError = resources.GetString("StrError");
            StrInvalidMagicNum = resources.GetString("StrInvalidMagicNum");
            StrHeaderSize = resources.GetString("StrHeaderSize");
            StrBytes = resources.GetString("StrBytes");
            StrBoardType = resources.GetString("StrBoardType");
            StrLastModifiedDate = resources.GetString("StrLastModifiedDate");
            StrCannotOpenFile = resources.GetString("StrCannotOpenFile");
            StrEstablishConnection = resources.GetString("StrEstablishConnection");
            StrTransferWarning = resources.GetString("StrTransferWarning");
            StrConnected = resources.GetString("StrConnected");
            StrSendingFile = resources.GetString("StrSendingFile");
            StrUpdateComplete = resources.GetString("StrUpdateComplete");
            StrUpdateError = resources.GetString("StrUpdateError");
            StrReceiverError = resources.GetString("StrReceiverError");
            StrTimeoutError = resources.GetString("StrTimeoutError");
            StrUSBTimeoutError = resources.GetString("StrUSBTimeoutError");
            StrCannotOpenPortError = resources.GetString("StrCannotOpenPortError");
            StrTransmittionEnded = resources.GetString("StrTransmittionEnded");
            StrInvalidHeader = resources.GetString("StrInvalidHeader");
            StrInvalidFirmwareType = resources.GetString("StrInvalidFirmwareType");
            StrVersion = resources.GetString("StrVersion");


            buttonSend.Text = this.StrSend;
            m_filePath = fullFilePath;
            textBoxFilePath.Text = fullFilePath;
            buttonSend.Enabled = true;
            m_AutoMode = false;
            UpdateSuccess = false;

            // Updating Texts From other thread methods 
            SetLastErrorTextDelegate = new SetText(SetLastErrorText);
            SetWarningTextDelegate = new SetText(SetWarningText);
            SetStatusTextDelegate = new SetText(SetStatusText);

            // Init functions for Counters
            SetProgressDelegate = new SetCount(SetSendProgress);
            SetRetiresDelegate = new SetCount(SetRetryCount);

        }
        #endregion
        // Updating Controls from other Threads functions 
        private void SetSendProgress(int CurrentCnt)
        {
            textBoxPacket.Text = CurrentCnt.ToString();
            progressBar.Value = CurrentCnt;
        }
        private void SetRetryCount(int RetryCnt)
        {
            textBoxRetries.Text = RetryCnt.ToString();

        }
        private void SetLastErrorText(string Text)
        {
            this.textBoxError.Text = Text;
        }
        private void SetWarningText(string Text)
        {
            this.labelWarn.Text = Text;
        }
        private void SetStatusText(string Text)
        {
            this.toolStripStatusLabel.Text = Text;
        }
        #endregion

        #region File proccess functions
        private int ReadAllBytesFromStream(Stream stream, byte[] buffer)
        {
            int bytesRead;
            int nTotalBytesRead = 0;
            int CurBuffSize = 0;
            //Number of bytes read before returning
            bytesRead = stream.Read(buffer, 0, 100);
            while (bytesRead != 0)
            {
                nTotalBytesRead = bytesRead + nTotalBytesRead;

                CurBuffSize = bytesRead + CurBuffSize;

                bytesRead = stream.Read(buffer, nTotalBytesRead, 100);


            };
            return CurBuffSize;
        }


        internal static int CalCrc(byte[] ptr, int offset, int count)
        {

            int checksum = 0;
            int counter = 0;
            if (0 < count)
            {
                do
                {

                    checksum = checksum ^ (ptr[counter + offset] << 8);
                    if ((checksum & 32768) != 0)
                    {
                        checksum = checksum << 1 ^ 4129;
                    }
                    else
                    {

                        checksum = checksum * 2;
                    }

                    if ((checksum & 32768) != 0)
                    {
                        checksum = checksum << 1 ^ 4129;
                    }
                    else
                    {

                        checksum = checksum * 2;
                    }

                    if ((checksum & 32768) != 0)
                    {
                        checksum = checksum << 1 ^ 4129;
                    }
                    else
                    {

                        checksum = checksum * 2;
                    }

                    if ((checksum & 32768) != 0)
                    {
                        checksum = checksum << 1 ^ 4129;
                    }
                    else
                    {

                        checksum = checksum * 2;
                    }

                    if ((checksum & 32768) != 0)
                    {
                        checksum = checksum << 1 ^ 4129;
                    }
                    else
                    {

                        checksum = checksum * 2;
                    }

                    if ((checksum & 32768) != 0)
                    {
                        checksum = checksum << 1 ^ 4129;
                    }
                    else
                    {

                        checksum = checksum * 2;
                    }

                    if ((checksum & 32768) != 0)
                    {
                        checksum = checksum << 1 ^ 4129;
                    }
                    else
                    {

                        checksum = checksum * 2;
                    }

                    if ((checksum & 32768) != 0)
                    {
                        checksum = checksum << 1 ^ 4129;
                    }
                    else
                    {

                        checksum = checksum * 2;
                    }
                    counter = counter + 1;
                }
                while (counter < count);
            }

            return checksum & 65535;
        }


        /// <summary>
        /// imports the firmware file to update from
        /// </summary>
        /// <param name="filePath">path of the file</param>
        /// <returns>true = no error</returns>
        private bool ImportFile(string filePath, ref string errorMsg, ImportDetails details)
        {
            FileStream fileStream;

            try
            {
                fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            }
            catch (Exception)
            {
                errorMsg = StrCannotOpenFile + filePath;
                return false;
            }

            bool Success = true;

            try
            {

                #region Try GZip
                Byte[] buffer = null;
                int bufLength;

                buffer = new byte[2];
                fileStream.Read(buffer, 0, 2);
                if (buffer[0] == 10 && buffer[1] == 17)
                {
                    fileStream.Read(buffer, 0, 2);
                    int bufferLen = buffer[0] * 256 + buffer[1];
                    details.HeaderSize = bufferLen;
                    if (bufferLen < 1)
                    {
                        errorMsg = StrInvalidHeader;
                        Success = false;
                    }
                    else
                    {
                        Array.Resize(ref buffer, bufferLen);
                        fileStream.Read(buffer, 0, details.HeaderSize);

                        // read the type of the operation
                        switch (buffer[0])
                        {
                            case (int)Requests.eRequestBoardMaster:
                                details.FirmwareType = "Master";
                                break;
                            case (int)Requests.eRequestBoard16MHz:
                                details.FirmwareType = "16 MHz";
                                break;
                            case (int)Requests.eRequestBoard27MHz:
                                details.FirmwareType = "27 MHz";
                                break;
                            case (int)Requests.eRequestRemap:
                                details.FirmwareType = "Patch";
                                break;
                            default:
                                details.FirmwareType = "Unknown";
                                break;
                        }
                        // only patch firmware is accepted
                        if (buffer[0] != (int)Requests.eRequestRemap)
                        {
                            errorMsg = StrInvalidFirmwareType;
                            Success = false;
                        }
                        else if (details.HeaderSize >= 8)
                        {
                            try
                            {
                                DateTime dT = new DateTime((buffer[3] << 8) | buffer[4], buffer[1], buffer[2], buffer[5], buffer[6], buffer[7]);
                                details.FirmwareDate = dT.ToString("dd-MM-yyyy  HH:mm:ss");
                            }
                            catch (Exception)
                            {
                            }

                            if (details.HeaderSize > 8)
                            {
                                details.FirmwareVersion = Encoding.UTF8.GetString(buffer, 8, buffer.Length - 8);
                            }

                        }
                    }
                }
                else
                {
                    // not supported
                    errorMsg = StrInvalidMagicNum;
                    Success = false;
                }

                if (Success)
                {
                    GZipStream decompressedFileStream = new GZipStream(fileStream, CompressionMode.Decompress);
                    MemoryStream decompressed = new MemoryStream();
                    decompressedFileStream.CopyTo(decompressed);
                    byte[] data = decompressed.ToArray();
                    bufLength = data.Length;
                    byte[] Checksum1 = new byte[16]; // buffer for storing checksum
                    Checksum1 = new MD5CryptoServiceProvider().ComputeHash(data, 16, bufLength - 16);
                    int checksumix;
                    for (checksumix = 0; checksumix < 16; checksumix++)
                    {
                        if (Checksum1[checksumix] != data[checksumix])
                        {
                            // not supported
                            errorMsg = "Incorrect checksum";
                            Success = false;
                            break;
                        }
                    }

                    #endregion
                    // create the packet list
                    int offset = 16;
                    byte[] fileName = Encoding.ASCII.GetBytes("NoFileName");
                    byte[] szfileLen = Encoding.ASCII.GetBytes((bufLength - offset).ToString());
                    int FirmwareLength = bufLength;
                    int numOfPkts = (int)Math.Ceiling((FirmwareLength - offset) / (double)PatchFirmwareMaxPacketLen) + 1;
                    FirmwarePackets = new byte[numOfPkts][];
                    byte[] pkt = new byte[128 + 5];
                    int count;

                    // clear packet buffer
                    for (count = 0; count < (128 + 5); count++)
                    {
                        pkt[count] = 0;
                    }
                    // build the first packet - limitation: 128 bytes
                    pkt[0] = 1;					// SOH - Start of header, according to YMODEM protocol
                    pkt[1] = 0;					// sequence number (1..Max)
                    pkt[2] = (byte)(255 - pkt[1]);	// 1's complement of sequence number

                    Array.Copy(fileName, 0, pkt, 3, fileName.Length);

                    pkt[fileName.Length + 3] = 0;	// '0' means end of file name
                    Array.Copy(szfileLen, 0, pkt, fileName.Length + 3 + 1, szfileLen.Length);

                    int crc = CalCrc(pkt, 3, 128);
                    pkt[128 + 3] = (byte)(crc >> 8);
                    pkt[128 + 3 + 1] = (byte)(crc & 0xff);
                    FirmwarePackets[0] = pkt; // add the first packet to the list
                    // build the rest of the packets - limitation: 1024 bytes
                    for (count = 1; count < numOfPkts; count++)
                    {
                        // clear packet buffer
                        pkt = new byte[1024 + 5];

                        pkt[0] = 2;			    // STX - start of text
                        pkt[1] = (byte)(count % 256);	// sequence number (1..Max)
                        pkt[2] = (byte)(255 - pkt[1]);		// 1's complement of sequence number

                        int Length;
                        if ((offset + 1024) > FirmwareLength)	// is last block?
                        {
                            Length = FirmwareLength - offset;
                        }
                        else					// not last block
                        {
                            Length = PatchFirmwareMaxPacketLen;
                        }
                        Array.Copy(data, offset, pkt, 3, Length);
                        if (Length != PatchFirmwareMaxPacketLen)
                        {
                            for (int j = Length; j < PatchFirmwareMaxPacketLen; j++)
                            {
                                pkt[j + 3] = 0x1a;
                            }
                        }
                        crc = CalCrc(pkt, 3, 1024);
                        pkt[1024 + 3] = (byte)(crc >> 8);
                        pkt[1024 + 3 + 1] = (byte)(crc & 0xff);
                        FirmwarePackets[count] = pkt;
                        offset = Length + offset;
                    }




                    decompressedFileStream.Close();
                }
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                Success = false;
            }
            finally
            {
                fileStream.Close();
            }


            return Success;
        }

        /// <summary>
        /// transmittion function, transmits each file packet
        /// </summary>		
        private unsafe void TransmitFile(object obj)
        {
            FIFOStream port = (SendPort != null) ? SendPort : new FIFOStream(SerialPort);
            Ymodem* modem = Ymodem.Create();
            string error = null;
            try
            {
                Post(SetStatusTextDelegate, StrEstablishConnection);
                if (!port.IsOpen || !port.CanWrite)
                {
                    error = StrCannotOpenPortError;
                }
                else
                {
                    port.DiscardInBuffer();
                    if (!modem->Request(port, 0, 0, 0))
                    {
                        error = modem->FaultText(StrTimeoutError, StrReceiverError, StrCannotOpenPortError);
                    }
                    else
                    {
                        Post(SetStatusTextDelegate, StrConnected);
                        Post(SetWarningTextDelegate, StrTransferWarning);
                        Post(SetStatusTextDelegate, StrSendingFile);
                        if (!modem->Send(port, FirmwarePackets, (packet, retries) => { Post(SetProgressDelegate, packet); Post(SetRetiresDelegate, retries); }))
                        {
                            error = modem->FaultText(StrTimeoutError, StrReceiverError, StrCannotOpenPortError);
                            modem->Cancel(port);
                        }
                        else
                        {
                            Post(SetStatusTextDelegate, StrTransmittionEnded);
                            if (!modem->WaitResult(port))
                            {
                                error = modem->FaultText(StrTimeoutError, StrUpdateError, StrCannotOpenPortError);
                            }
                        }
                    }
                }
                Post(SetRetiresDelegate, modem->Retries);
                Post(SetLastErrorTextDelegate, modem->ErrorText);
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            finally
            {
                Module1.delete(modem);
            }
            UpdateSuccess = error == null;
            Post(new SetText(TransmitEnded), error);
        }

        /// <summary>
        /// After the transfer, on the UI thread: the outcome in the status and warning texts, and
        /// the button becomes Reset, or Retry after an error. In auto mode success closes the dialog.
        /// </summary>
        private void TransmitEnded(string error)
        {
            transmitTrd.Join();
            SetStatusText(UpdateSuccess ? StrUpdateComplete : error);
            SetWarningText(UpdateSuccess ? StrUpdateComplete : StrUpdateError);
            buttonSend.Text = UpdateSuccess ? StrReset : StrRetry;
            buttonSend.Enabled = true;
            this.ControlBox = true;
            if (UpdateSuccess && m_AutoMode)
            {
                this.DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void Post(Delegate method, params object[] args)
        {
            try
            {
                BeginInvoke(method, args);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Button Handling

        void buttonSend_Click(object sender, EventArgs e)
        {
            if (buttonSend.Text == this.StrSend || (buttonSend.Text == this.StrRetry))
            {
                SetSendProgress(0);
                SetRetryCount(0);
                SetLastErrorText(String.Empty);
                SetWarningText(String.Empty);
                SetStatusText(String.Empty);
                this.ControlBox = false; // disable closing of box while sending
                buttonSend.Enabled = false;

                transmitTrd = new Thread(new ParameterizedThreadStart(TransmitFile));
                transmitTrd.Start();

            }
            else if (buttonSend.Text == this.StrReset)
            {
                this.DialogResult = DialogResult.OK;
                Close();
            }
            else if (buttonSend.Text == this.StrExit)
            {
                this.DialogResult = DialogResult.Abort;
                Close();
            }

        }

        void FirmwareUpdate_Shown(object sender, EventArgs e)
        {
            // Import File
            StringBuilder details = new StringBuilder();
            // parsse the header
            string errorMsg = null;
            ImportDetails detailsOut = new ImportDetails();
            bool success = this.ImportFile(m_filePath, ref errorMsg,detailsOut);

            // build the strings
            int headerSize;
            details = new StringBuilder();
            headerSize = detailsOut.HeaderSize;
            if (headerSize > 0)
            {
                details.AppendLine(StrHeaderSize + headerSize.ToString() + StrBytes);
            }
            // types
            if (detailsOut.FirmwareType != null)
            {
                details.Append(StrBoardType);
                details.AppendLine(detailsOut.FirmwareType);
            }
            // date
            if (detailsOut.FirmwareDate != null)
            {
                details.Append(StrLastModifiedDate);
                details.AppendLine(detailsOut.FirmwareDate);
            }
            // version
            if (detailsOut.FirmwareVersion != null)
            {
                details.Append(StrVersion);
                details.Append(detailsOut.FirmwareVersion);
            }
            // convert to sting
            this.textBoxFileInfo.Text = details.ToString();
                
            if (success == false)
            {
                if (errorMsg != null)
                {
                    MessageBox.Show(errorMsg, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                this.DialogResult = DialogResult.Abort;
                Close();
                return;
            }


            // Init ProgressBar
            progressBar.Value = 0;
            progressBar.Maximum = FirmwarePackets.Length;
            int length = FirmwarePackets.Length;
            textBoxFileSize.Text = (length).ToString() + "K";

            if (m_AutoMode)
            {
                this.buttonSend_Click(this, null);
            }

        }

        void FirmwareUpdate_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (transmitTrd != null && transmitTrd.IsAlive)
            {
                // prevent closing while thread is running
                e.Cancel = true;
                return;
            }

        }
        #endregion

    }
}
