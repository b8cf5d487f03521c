/*
 * Sends a firmware image to the receiver on a background thread and reports to the dialog only
 * through Post, which queues calls on the UI thread. sendFile makes a fresh Ymodem state in
 * sendModem and starts readSendModem beside it, then runs the request, the optional baud switch,
 * the block send and the wait for the result in that order; the first failure stops the chain and
 * leaves an error text. The port's baud rate is restored and the modem marked finished on every
 * path, and after the second thread is joined UpdateProgress draws the final counts. sendModem is
 * shared by the send thread, the polling thread and UpdateProgress.
 */
namespace Alteza
{
    using System;
    using System.IO;
    using System.Threading;

    public partial class FirmUpdate
    {
        /// <summary>
        /// Zero keeps the port's current baud rate and picks the USB timeout text; any other value
        /// is set on the port once the request succeeds.
        /// </summary>
        private int DownloadBaud;

        /// <summary>
        /// The send thread: asks the receiver for the update with the erase flags, the RF
        /// frequency and the download baud rate, sends the file from Md5StartPosition over YMODEM
        /// and waits for the receiver's verdict on the image. The dialog follows through the
        /// delegates; the modem state is polled by readSendModem.
        /// </summary>
        private unsafe void sendFile()
        {
            // A retry replaces the previous run's modem state, so that state is deleted before the
            // new one is stored.
            if (this.sendModem != null)
            {
                Module1.delete(this.sendModem);
            }
            Ymodem* modem = Ymodem.Create();
            this.sendModem = modem;
            this.ReadTrd = new Thread(new ThreadStart(this.readSendModem));
            this.ReadTrd.IsBackground = true;
            this.ReadTrd.Start();
            this.Post(this.SetButtonSendDelegate, null, false);
            this.Post(this.UpdateLabelTextDelegate, this.StrEstablishConnection);
            string error = null;
            // Saved before any change, so the finally block can put the port back at this rate
            // after a download at DownloadBaud.
            int portBaud = this.SendPort.BaudRate;
            try
            {
                this.SendFile.Position = this.Md5StartPosition;
                // The image is the file's tail after Md5StartPosition; a 10000-byte file with
                // Md5StartPosition 256 gives 9744 bytes.
                byte[] image = new byte[this.SendFile.Length - this.Md5StartPosition];
                this.SendFile.Read(image, 0, image.Length);
                modem->Size = image.Length;
                byte[][] blocks = Ymodem.Blocks(Path.GetFileName(this.filePath), image);
                modem->Total = blocks.Length;
                string timeout = (this.DownloadBaud == 0) ? this.StrUSBTimeoutError : this.StrTimeoutError;
                if (!this.SendPort.IsOpen || !this.SendPort.CanWrite)
                {
                    error = this.StrCannotOpenPortError;
                }
                else
                {
                    // Bytes already waiting on the port are dropped, so they are not read as the
                    // receiver's answer to the request.
                    this.SendPort.DiscardInBuffer();
                    if (!modem->Request(this.SendPort, this.RFfreq, this.EraseMetaFlag, this.DownloadBaud))
                    {
                        error = modem->FaultText(timeout, this.StrReceiverError, this.StrCannotOpenPortError);
                    }
                    else
                    {
                        if (this.DownloadBaud != 0)
                        {
                            this.SendPort.BaudRate = this.DownloadBaud;
                        }
                        this.Post(this.UpdateLabelTextDelegate, this.StrConnected);
                        this.Post(this.SetLabelDelegate, this.StrTransferWarning);
                        this.Post(this.UpdateLabelTextDelegate, this.StrSendingFile);
                        if (!modem->Send(this.SendPort, blocks, null))
                        {
                            error = modem->FaultText(timeout, this.StrReceiverError, this.StrCannotOpenPortError);
                            // After a failed send the receiver is told to stop, so it does not
                            // keep waiting for more blocks.
                            modem->Cancel(this.SendPort);
                        }
                        else
                        {
                            this.Post(this.UpdateLabelTextDelegate, this.StrTransmittionEnded);
                            if (!modem->WaitResult(this.SendPort))
                            {
                                error = modem->FaultText(timeout, this.StrUpdateError, this.StrCannotOpenPortError);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            finally
            {
                // Its own try keeps a failing restore from hiding the transfer's result.
                try
                {
                    if (this.SendPort.IsOpen)
                    {
                        this.SendPort.BaudRate = portBaud;
                    }
                }
                catch (Exception)
                {
                }
                this.UpdateSuccess = error == null;
                // Set in finally, so it is set on every path, exceptions included, before the Join
                // below.
                modem->Finished = 1;
            }
            this.ReadTrd.Join();
            // Runs after the Join, so it shows the modem's final counts.
            this.Post(this.UpdateProgressDelegate);
            if (error == null)
            {
                this.Post(this.UpdateLabelTextDelegate, this.StrUpdateComplete);
                this.Post(this.SetLabelDelegate, this.StrUpdateComplete);
                this.Post(this.SetButtonSendDelegate, this.StrReset, true);
                if (this.m_AutoMode)
                {
                    this.Post(this.CloseDialogDelegate);
                }
            }
            else
            {
                this.Post(this.UpdateLabelTextDelegate, error);
                this.Post(this.SetLabelDelegate, this.StrUpdateError);
                this.Post(this.SetButtonSendDelegate, this.StrRetry, true);
            }
        }

        /// <summary>Shows the modem's state: file size, packets sent of all, retries, last error.</summary>
        private unsafe void UpdateProgress()
        {
            Ymodem* modem = this.sendModem;
            if (modem == null)
            {
                return;
            }
            this.textBoxFileSize.Text = modem->Size.ToString() + this.StrBytes;
            this.textBoxPacket.Text = modem->Packet.ToString() + " / " + modem->Total.ToString();
            // Scales packets sent to the bar's range; 50 of 200 packets with Maximum 100 gives 25.
            // A Total of 0 gives 0 and avoids dividing by zero.
            this.progressBar.Value = (modem->Total == 0) ? 0 : ((modem->Packet * this.progressBar.Maximum) / modem->Total);
            this.textBoxRetries.Text = modem->Retries.ToString();
            this.textBoxError.Text = modem->ErrorText;
        }

        /// <summary>Hands a call to the UI thread without waiting; nothing once the window is gone.</summary>
        private void Post(Delegate method, params object[] args)
        {
            // BeginInvoke throws once the window's handle is gone, and that is ignored, so the
            // send thread can finish after the dialog closes.
            try
            {
                base.BeginInvoke(method, args);
            }
            catch (Exception)
            {
            }
        }
    }
}
