/*
 * Windows Forms front end that loads a HEX file into an in-memory PIC18F4550 image, then saves it
 * or writes it to the chip, and also reads, erases or starts the chip through a bootloader
 * interface. The handlers share two fields: vpic, the current image, and bli, the bootloader
 * connection, which is created on first use. Read, erase and write run on BackgroundWorker
 * threads, and their completion handlers report the outcome in the status label. A timer counts
 * USB devices on each tick and enables the device buttons only while a boot-mode device is
 * attached.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using usb_api;
using HEXReader;

namespace USBBL
{
    public partial class FormUSBBL : Form
    {
        /// <summary>
        /// Created by whichever of Execute, Read, Erase or Write runs first, then reused; the timer
        /// closes its pipes when no boot-mode device is found but keeps the object.
        /// </summary>
        private Bootloader_Interface bli = null;
        /// <summary>
        /// The current image, replaced by OpenHEX, by a successful read and by bw_Erase; Save and
        /// Write work on clones of it.
        /// </summary>
        private VirtualPIC vpic = null;
        private HexInterpreter hexint = null;

        /// <summary>
        /// Set only by OpenHEX and reused by Reload HEX.
        /// </summary>
        private string LastFileName;

        public FormUSBBL()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {

        }

        private void buttonOpenHEX_Click(object sender, EventArgs e)
        {
            //File chooser
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "HEX files (*.hex)|*.hex|All files (*.*)|*.*";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                OpenHEX(dialog.FileName);
            }
        }
        private void OpenHEX(string filename)
        {
            textBoxMain.Clear();

            //Open the HEX
            LastFileName = filename;
            // Enabled regardless of the device; the next timer tick sets it again from what is
            // attached over USB.
            buttonExecute.Enabled = true;
            hexint = new HexInterpreter(filename);
            vpic = new VirtualPIC(VirtualPIC.ChipType.PIC18F4550);
            // The text box shows the parsed image even when IsValid reports errors.
            hexint.ReadHEX(vpic);
            textBoxMain.AppendText(vpic.ToString());
            if (hexint.IsValid) labelStatus.Text = "HEX Open Succeeded";
            else labelStatus.Text = "Errors opening HEX";

        }

        private void buttonReloadHEX_Click(object sender, EventArgs e)
        {
            OpenHEX(LastFileName);
        }

        private void buttonExecute_Click(object sender, EventArgs e)
        {
            labelStatus.Text = "";
            if (bli == null) bli = new Bootloader_Interface();
            bli.Execute();
        }

        private void buttonSaveHEX_Click(object sender, EventArgs e)
        {
            if (vpic == null) return;

            //File chooser
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "HEX files (*.hex)|*.hex|All files (*.*)|*.*";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                hexint = new HexInterpreter(dialog.FileName);
                // Sections are dropped from the clone rather than from vpic, so the unchecked
                // boxes affect only this file and later saves or writes still see the full image.
                VirtualPIC newvpic = vpic.Clone();

                //Only output the selected programming types
                if (!checkBoxEEPROM.Checked) newvpic.EEPROM = null;
                if (!checkBoxIDLocs.Checked) newvpic.IDlocs = null;
                if (!checkBoxConfig.Checked) newvpic.ConfigWords = null;

                hexint.WriteHEX(newvpic);

                labelStatus.Text = "HEX file saved";
            }
        }

        private void buttonRead_Click(object sender, EventArgs e)
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(bw_Read);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_ReadCompleted);
            // The completion handler runs on the UI thread only after this click handler returns,
            // so the Clear below cannot wipe the text the read appends.
            bw.RunWorkerAsync();
            labelStatus.Text = "Reading...";
            textBoxMain.Clear();
        }

        private void bw_Read(object sender, DoWorkEventArgs e)
        {
            if (bli == null) bli = new Bootloader_Interface();
            VirtualPIC vp = new VirtualPIC(VirtualPIC.ChipType.PIC18F4550);
            // A return code of 1 means success; any other code is shown from the worker thread,
            // and e.Result stays null, which bw_ReadCompleted treats as failure.
            uint result = bli.Read(ref vp);
            if (result != 1) MessageBox.Show("Read Failed, Error Code: " + result.ToString());
            else e.Result = vp;
        }

        private void bw_ReadCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A null result means bw_Read got a failure code.
            if (e.Result != null)
            {
                vpic = (VirtualPIC)e.Result;
                textBoxMain.AppendText(vpic.ToString());
                labelStatus.Text = "Read Complete";
            }
            else labelStatus.Text = "Read Failed";
        }

        private void buttonErase_Click(object sender, EventArgs e)
        {
            {
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(bw_Erase);
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_EraseCompleted);
                bw.RunWorkerAsync();
                labelStatus.Text = "Erasing...";
                textBoxMain.Clear();
            }
        }

        private void bw_Erase(object sender, DoWorkEventArgs e)
        {
            if (bli == null) bli = new Bootloader_Interface();
            // vpic is replaced by a blank model on the worker thread before erasing, so the loaded
            // image is lost whether or not the erase succeeds.
            vpic = new VirtualPIC(VirtualPIC.ChipType.PIC18F4550);
            uint result = bli.Erase(vpic);
            if (result == 1) e.Result = "Erased";
            else
            {
                e.Result = "Erase Failed";
                MessageBox.Show("Erase Failed, Error Code: " + result.ToString());
            }
        }

        private void bw_EraseCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The result is always one of the two strings set by bw_Erase.
            labelStatus.Text = e.Result.ToString();
        }

        private void buttonWrite_Click(object sender, EventArgs e)
        {
            // Write does nothing until a HEX has been opened or the chip has been read.
            if (vpic != null)
            {
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(bw_Write);
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_WriteCompleted);
                VirtualPIC newvpic = vpic.Clone();

                //Only output the selected programming types
                if (!checkBoxEEPROM.Checked) newvpic.EEPROM = null;
                if (!checkBoxIDLocs.Checked) newvpic.IDlocs = null;
                if (!checkBoxConfig.Checked) newvpic.ConfigWords = null;
                // The worker gets the trimmed clone as its argument and never touches vpic.
                bw.RunWorkerAsync(newvpic);
                labelStatus.Text = "Writing...";
            }
        }

        private void bw_Write(object sender, DoWorkEventArgs e)
        {
            if (bli == null) bli = new Bootloader_Interface();
            VirtualPIC vp = (VirtualPIC)e.Argument;
            uint result = bli.Write(ref vp);
            if (result == 1) e.Result = "Write Complete";
            else
            {
                e.Result = "Write Failed";
                MessageBox.Show("Write Error, Code: " + result.ToString());
            }
        }

        private void bw_WriteCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            labelStatus.Text = e.Result.ToString();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Boot-mode devices are counted first, and user-mode devices only if none are found.
            usb_interface ui = new usb_interface();

            uint bootcount = ui.GetDeviceCount(ui.vid_pid_boot);
            if (bootcount != 0)
            {
                labelConnectionStatus.Text = "PIC detected in BOOT mode";
                // Polling slows to 5 s while a device is attached and returns to 1 s when none is.
                timer1.Interval = 5000;
                buttonRead.Enabled = true;
                buttonErase.Enabled = true;
                buttonWrite.Enabled = true;
                buttonExecute.Enabled = true;
                return;
            }

            uint normcount = ui.GetDeviceCount(ui.vid_pid_norm);
            if (normcount != 0)
            {
                // When the device is in user mode, the bootloader pipes are closed; the bli object
                // is kept and reused when boot mode returns.
                if (bli != null) bli.ClosePipes();
                labelConnectionStatus.Text = "PIC detected in USER mode";
                timer1.Interval = 5000;
                buttonRead.Enabled = false;
                buttonErase.Enabled = false;
                buttonWrite.Enabled = false;
                buttonExecute.Enabled = false;
                return;
            }

            if (bli != null) bli.ClosePipes();
            labelConnectionStatus.Text = "No PIC detected";
            timer1.Interval = 1000;
            buttonRead.Enabled = false;
            buttonErase.Enabled = false;
            buttonWrite.Enabled = false;
            buttonExecute.Enabled = false;
            ui = null;
        }
    }
}
