/*
 * A tool window that keeps serial port handles by name, lets the user pick one and drive its DTR
 * and RTS lines, and polls the line states every 30 ms on the timer. AddPort and RemovePort keep
 * MyPorts and the combo box in step. A change of selection sets curPort, which both the buttons
 * and UpdatePortStatus read. Line changes go through ComPort.SetTestCom. Ring pin events restart
 * PortRITime, so the status shows the time since the last ring.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO.Ports;
using System.Windows.Forms;

namespace Alteza
{
    public partial class TestSerialPort : Form
    {
        /// <summary>
        /// AddPort first drops any entry with the same name, so this holds one entry per name.
        /// </summary>
        private ArrayList MyPorts;
        /// <summary>
        /// Null when the selected name matches no entry.
        /// </summary>
        private myPort curPort;
        /// <summary>
        /// Not running until the first ring, so the RI label reads "None" until then.
        /// </summary>
        private Stopwatch PortRITime;
        private RemoveComboBoxItems RemoveComboBoxItemsDelegate;

        private delegate void RemoveComboBoxItems(string name);

        public TestSerialPort()
        {
            InitializeComponent();
            MyPorts = new ArrayList();
            PortRITime = new Stopwatch();
            // Started at construction, so the labels refresh before any port is added, showing "No
            // port" and "-".
            timerUpdateStatus.Start();
            RemoveComboBoxItemsDelegate = new RemoveComboBoxItems(RemoveComboboxItem);
        }

        public unsafe void AddPort(void* hCom, string name)
        {
            // A null handle adds nothing to the list or the combo box.
            if (hCom == null)
                return;

            myPort port = new myPort();
            port.hCom = hCom;
            port.PortName = name;

            // Walks backwards so that RemoveAt does not shift entries that are still to be
            // checked.
            for (int i = MyPorts.Count - 1; i >= 0; i--)
            {
                myPort existing = (myPort)MyPorts[i];
                if (existing != null && existing.PortName == port.PortName)
                    MyPorts.RemoveAt(i);
            }

            MyPorts.Add(port);
            // When no SerialPort is returned, both line states stay false and no ring tracking is
            // hooked up.
            SerialPort serial = ComPort.FromHandle(hCom);
            if (serial != null)
            {
                // Starts from the lines the port has, so a first Flip flips them
                port.DtrEnable = serial.DtrEnable;
                port.RtsEnable = serial.RtsEnable;
                serial.PinChanged += comport_PinChanged;
            }
            // An earlier item of the same name goes too, so each port is listed once.
            comboBoxCOM.Items.Remove(port.PortName);
            comboBoxCOM.Items.Add(port.PortName);
            comboBoxCOM.SelectedIndex = comboBoxCOM.Items.Count - 1;
            // Called directly so that curPort points at the new entry even when the selected index
            // did not change and no event fires.
            comboBoxCOM_SelectedIndexChanged(null, null);
        }

        public void RemoveComboboxItem(string name)
        {
            comboBoxCOM.Items.Remove(name);
        }

        public unsafe void RemovePort(string name)
        {
            if (name == null)
                return;
            // MyPorts is also read on the UI thread, so a call from another thread runs there.
            if (InvokeRequired)
            {
                Invoke(new RemoveComboBoxItems(RemovePort), new object[] { name });
                return;
            }

            // Matches are collected first and removed after the loop, because changing an
            // ArrayList while foreach walks it throws.
            ArrayList removed = new ArrayList();
            foreach (myPort port in MyPorts)
            {
                if (port != null && port.PortName == name)
                {
                    removed.Add(port);
                    SerialPort serial = ComPort.FromHandle(port.hCom);
                    if (serial != null)
                        serial.PinChanged -= comport_PinChanged;
                    // Clearing the handle makes the buttons return early for anyone still holding
                    // this entry as curPort.
                    port.hCom = null;
                }
            }

            foreach (myPort port in removed)
            {
                MyPorts.Remove(port);
                // Runs once for each removed entry. The code is already on the UI thread here, so
                // Invoke runs the delegate directly.
                Invoke(RemoveComboBoxItemsDelegate, new object[] { name });
            }
        }

        private void comboBoxCOM_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With nothing selected, curPort keeps its previous value.
            if (comboBoxCOM.SelectedItem == null)
                return;

            // Reset first, so curPort ends up null when no entry matches.
            curPort = null;
            string selectedName = comboBoxCOM.SelectedItem.ToString();
            foreach (myPort port in MyPorts)
            {
                if (port != null && port.PortName == selectedName)
                {
                    curPort = port;
                    break;
                }
            }
        }

        private void comport_PinChanged(object sender, SerialPinChangedEventArgs e)
        {
            // Other pin changes are ignored.
            if (e.EventType == SerialPinChange.Ring)
            {
                PortRITime.Reset();
                PortRITime.Start();
            }
        }

        private unsafe void buttonDTRRTS_Click(object sender, EventArgs e)
        {
            myPort port = curPort;
            // Nothing happens when no port is selected or after RemovePort has cleared the handle.
            if (port == null || port.hCom == null)
                return;

            string buttonName = ((Control)sender).Name;
            // The action comes from the button's Name. For example, "buttonRTSLow" contains RTS,
            // not Flip, and ends with "Low", so RtsEnable becomes true.
            bool isDTR = buttonName.Contains("DTR");
            bool isRTS = buttonName.Contains("RTS");

            if (buttonName.Contains("Flip"))
            {
                if (isDTR)
                    port.DtrEnable = !port.DtrEnable;
                else if (isRTS)
                    port.RtsEnable = !port.RtsEnable;
            }
            else
            {
                // A "High" line is driven with the signal disabled, a "Low" line with it enabled
                bool enable = buttonName.EndsWith("Low");
                if (isDTR)
                    port.DtrEnable = enable;
                else if (isRTS)
                    port.RtsEnable = enable;
            }

            using (ComPort comPort = new ComPort())
            {
                // Both stored states are sent on each click, so changing DTR resends RTS as last
                // set. The status is refreshed at once instead of waiting for the next tick.
                comPort.SetTestCom(port.hCom, port.DtrEnable, port.RtsEnable);
                UpdatePortStatus();
            }
        }

        private void timerUpdateStatus_Tick(object sender, EventArgs e)
        {
            UpdatePortStatus();
        }

        // Line labels follow the buttons: an enabled (asserted) line reads "Low", as DTR Low sets it.
        private static string LineText(bool enabled)
        {
            return enabled ? "Low" : "High";
        }

        private unsafe void UpdatePortStatus()
        {
            SerialPort serial = curPort == null ? null : ComPort.FromHandle(curPort.hCom);
            bool open = serial != null && serial.IsOpen;
            labelStatusVal.Text = serial == null ? "No port" : open ? "Open" : "Closed";
            labelDTRVal.Text = open ? LineText(serial.DtrEnable) : "-";
            labelRTSVal.Text = open ? LineText(serial.RtsEnable) : "-";
            labelCTSVal.Text = open ? LineText(serial.CtsHolding) : "-";
            labelDSRVal.Text = open ? LineText(serial.DsrHolding) : "-";
            labelDCDVal.Text = open ? LineText(serial.CDHolding) : "-";
            // The time since the last ring that the port reported
            labelRIVal.Text = PortRITime.IsRunning ? PortRITime.ElapsedMilliseconds + " ms" : "None";
        }
    }

    /// <summary>
    /// The form's record of one port: its name, raw handle, and the DTR and RTS states set by the
    /// buttons, first read in AddPort.
    /// </summary>
    public class myPort
    {
        public string PortName;
        public unsafe void* hCom;
        public bool DtrEnable;
        public bool RtsEnable;
    }
}
