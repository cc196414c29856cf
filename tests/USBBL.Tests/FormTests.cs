/*
 * Exercises FormUSBBL by calling its private handlers and reading its private controls through
 * reflection, with the device side simulated. Open feeds HEX text through OpenHEX and returns the
 * text dump. Work runs a background handler synchronously and hands back its Result, and Plug
 * picks the simulated device's mode. Each test gets a fresh form and temporary file, which Dispose
 * removes.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using HEXReader;
using usb_api;
using Xunit;

// The device tests share the one simulated PIC in stubs/libmpusbapi.so.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace USBBL.Tests
{
    // Runs the window's own handlers, as its buttons and timer do, on a form made under Xvfb.
    public class FormTests : IDisposable
    {
        /// <summary>
        /// Holds data in each of the four parts; the first test's asserts show where each byte
        /// lands.
        /// </summary>
        private const string Image = ":0408000001020304EA\n:020000040020DA\n:02000000AABB99\n:020000040030CA\n" +
            ":0100000055AA\n:0200000400F00A\n:0100000042BD\n:00000001FF\n";
        private readonly FormUSBBL form = new FormUSBBL();
        private readonly string file = Path.GetTempFileName();

        public void Dispose()
        {
            form.Dispose();
            File.Delete(file);
        }

        /// <summary>
        /// Event handlers take (sender, args), so callers pass null for the sender.
        /// </summary>
        private object Call(string method, params object[] args)
        {
            return typeof(FormUSBBL).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
        }

        private T Get<T>(string field)
        {
            return (T)typeof(FormUSBBL).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private string Open(string text)
        {
            File.WriteAllText(file, text);
            Call("OpenHEX", file);
            return Get<TextBox>("textBoxMain").Text;
        }

        /// <summary>
        /// The handler runs on the test thread, not on a worker, so the result is ready when Call
        /// returns.
        /// </summary>
        private object Work(string handler, object argument = null)
        {
            DoWorkEventArgs e = new DoWorkEventArgs(argument);
            Call(handler, null, e);
            return e.Result;
        }

        private static void Plug(string mode)
        {
            // The mode lives only in the environment, so each test sets it before touching the
            // device.
            Environment.SetEnvironmentVariable("PIC_STUB_MODE", mode);
        }

        [Fact]
        public void OpenHEXPlacesEachRecordInItsPart()
        {
            string dump = Open(Image);
            Assert.Equal("HEX Open Succeeded", Get<Label>("labelStatus").Text);
            Assert.Contains("000800: 01 02 03 04 FF", dump);
            Assert.Contains("200000: AA BB FF", dump);
            Assert.Contains("300000: 55 FF", dump);
            Assert.Contains("F00000: 42 FF", dump);
        }

        [Fact]
        public void OpenHEXWithBadChecksumKeepsGoodRecords()
        {
            // The second record's checksum is wrong, so only that record is dropped and the status
            // reports errors.
            string dump = Open(":0408000001020304EA\n:0100000055AB\n:00000001FF\n");
            Assert.Equal("Errors opening HEX", Get<Label>("labelStatus").Text);
            Assert.Contains("000800: 01 02 03 04 FF", dump);
        }

        [Fact]
        public void SavedHEXLeavesOutUntickedParts()
        {
            Open(Image);
            VirtualPIC pic = Get<VirtualPIC>("vpic");
            // vpic is the form's own image; dropping EEPROM keeps it out of the saved file, so
            // reopening shows it blank.
            pic.EEPROM = null;
            new HexInterpreter(file).WriteHEX(pic);
            string dump = Open(File.ReadAllText(file));
            Assert.Equal("HEX Open Succeeded", Get<Label>("labelStatus").Text);
            Assert.Contains("000800: 01 02 03 04 FF", dump);
            Assert.Contains("300000: 55 FF", dump);
            Assert.Contains("F00000: FF FF", dump);
        }

        [Fact]
        public void TimerShowsDeviceMode()
        {
            // Each case gives the stub mode, the expected label text, and whether Write is
            // enabled, which holds only in boot mode.
            foreach (var mode in new[] { ("boot", "PIC detected in BOOT mode", true), ("user", "PIC detected in USER mode", false),
                ("none", "No PIC detected", false) })
            {
                Plug(mode.Item1);
                Call("timer1_Tick", null, EventArgs.Empty);
                Assert.Equal(mode.Item2, Get<Label>("labelConnectionStatus").Text);
                Assert.Equal(mode.Item3, Get<Button>("buttonWrite").Enabled);
            }
        }

        [Fact]
        public void WriteThenReadGivesTheImageBack()
        {
            Plug("boot");
            Work("bw_Erase");
            VirtualPIC pic = new VirtualPIC(VirtualPIC.ChipType.PIC18F4550);
            // Each part gets i*7 plus its length, so the parts differ; in the 256-byte EEPROM,
            // byte 1 is 7.
            foreach (byte[] part in new[] { pic.ProgramMemory, pic.IDlocs, pic.ConfigWords, pic.EEPROM })
                for (int i = 0; i < part.Length; i++) part[i] = (byte)(i * 7 + part.Length);
            // Write never sends below USER_START, so those bytes are set to 0xFF to match what the
            // read brings back.
            for (int i = 0; i < 0x800; i++) pic.ProgramMemory[i] = 0xFF;
            Assert.Equal("Write Complete", Work("bw_Write", pic));
            VirtualPIC read = (VirtualPIC)Work("bw_Read");
            Assert.Equal(pic.ProgramMemory, read.ProgramMemory);
            Assert.Equal(pic.IDlocs, read.IDlocs);
            Assert.Equal(pic.ConfigWords, read.ConfigWords);
            Assert.Equal(pic.EEPROM, read.EEPROM);

            // Writing with EEPROM unticked leaves it in the form's image.
            Open(Image);
            Call("buttonWrite_Click", null, EventArgs.Empty);
            // buttonWrite_Click works in the background, so messages are pumped for up to 500 × 10
            // ms, five seconds, until the status leaves Writing....
            for (int i = 0; i < 500 && Get<Label>("labelStatus").Text == "Writing..."; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.Equal("Write Complete", Get<Label>("labelStatus").Text);
            Assert.NotNull(Get<VirtualPIC>("vpic").EEPROM);
        }

        [Fact]
        public void EraseBlanksProgramMemoryFromUserStart()
        {
            Plug("boot");
            VirtualPIC pic = new VirtualPIC(VirtualPIC.ChipType.PIC18F4550);
            // All-zero program memory makes the erase visible; the first 0x800 bytes are not
            // checked because Write and Erase skip them.
            pic.ProgramMemory = new byte[0x8000];
            Assert.Equal("Write Complete", Work("bw_Write", pic));
            Assert.Equal("Erased", Work("bw_Erase"));
            VirtualPIC read = (VirtualPIC)Work("bw_Read");
            Assert.All(read.ProgramMemory.Skip(0x800), b => Assert.Equal(0xFF, b));
        }

        [Fact]
        public void ExecuteLeavesDeviceInUserMode()
        {
            Plug("boot");
            Call("buttonExecute_Click", null, EventArgs.Empty);
            // The timer tick re-reads the device mode after the reset packet.
            Call("timer1_Tick", null, EventArgs.Empty);
            Assert.Equal("PIC detected in USER mode", Get<Label>("labelConnectionStatus").Text);
        }

        [Fact]
        public void ReadWithNoDeviceFails()
        {
            Plug("none");
            VirtualPIC pic = new VirtualPIC(VirtualPIC.ChipType.PIC18F4550);
            // With no device the first exchange fails and Read returns that code, which is never
            // 1.
            Assert.NotEqual(1u, new Bootloader_Interface().Read(ref pic));
        }
    }
}
