/*
 * Drives a PIC18 USB bootloader by turning reads, erases and writes of a VirtualPIC image into
 * command packets with a 5-byte header, sent through SendReceive. ReadBlocks and WriteBlocks split
 * each memory part into chunks and stop at the first exchange that fails, handing back its code.
 * Read fills all four parts in place, so each part must be non-null. Write sends program memory
 * from USER_START up, then each other part that isn't null. Erase clears program memory from
 * USER_START in groups of rows, and Execute asks the device to reset.
 */
using System;
using HEXReader;

namespace usb_api
{
    // The commands of the PIC's USB bootloader. Each returns 1 on success, else the code of the
    // exchange that failed.
    public class Bootloader_Interface : usb_interface
    {
        private const byte READ_FLASH = 0x01;
        private const byte WRITE_FLASH = 0x02;
        private const byte ERASE_FLASH = 0x03;
        private const byte READ_EEDATA = 0x04;
        private const byte WRITE_EEDATA = 0x05;
        private const byte READ_CONFIG = 0x06;
        private const byte WRITE_CONFIG = 0x07;
        private const byte RESET = 0xFF;

        private const int HEADER = 5;
        /// <summary>
        /// 59 data bytes plus the 5-byte header make a 64-byte answer, the size of SendReceive's
        /// receive buffer.
        /// </summary>
        private const int READ_BLOCK = 59;
        private const int WRITE_BLOCK = 16;
        /// <summary>
        /// One erase command clears up to ERASE_ROWS rows of ERASE_ROW bytes, 1024 bytes in all.
        /// </summary>
        private const int ERASE_ROW = 64;
        private const int ERASE_ROWS = 16;
        // The bootloader's own code, which Erase and Write leave alone.
        private const uint USER_START = 0x0800;

        /// <summary>
        /// The header is the command, the byte count, then the 24-bit address low byte first, so
        /// 0x200000 goes out as 00 00 20.
        /// </summary>
        private static byte[] Packet(byte command, int length, uint address, int dataLength)
        {
            byte[] packet = new byte[HEADER + dataLength];
            packet[0] = command;
            packet[1] = (byte)length;
            packet[2] = (byte)address;
            packet[3] = (byte)(address >> 8);
            packet[4] = (byte)(address >> 16);
            return packet;
        }

        private uint ReadBlocks(byte command, uint address, byte[] data)
        {
            for (int i = 0; i < data.Length; i += READ_BLOCK)
            {
                // The last chunk may be short: 256 EEPROM bytes go as 59, 59, 59, 59 and 20.
                int count = Math.Min(READ_BLOCK, data.Length - i);
                byte[] answer = new byte[HEADER + count];
                uint result = SendReceive(Packet(command, count, address + (uint)i, 0), answer);
                if (result != 1) return result;
                Array.Copy(answer, HEADER, data, i, count);
            }
            return 1;
        }

        private uint WriteBlocks(byte command, uint address, byte[] data, int start)
        {
            // The device address is the base plus the array index, so beginning at start also
            // skips those first bytes on the device; each one-byte answer is checked only for
            // arrival and length.
            for (int i = start; i < data.Length; i += WRITE_BLOCK)
            {
                int count = Math.Min(WRITE_BLOCK, data.Length - i);
                byte[] packet = Packet(command, count, address + (uint)i, count);
                Array.Copy(data, i, packet, HEADER, count);
                uint result = SendReceive(packet, new byte[1]);
                if (result != 1) return result;
            }
            return 1;
        }

        public uint Read(ref VirtualPIC pic)
        {
            uint result = ReadBlocks(READ_FLASH, 0x000000, pic.ProgramMemory);
            if (result == 1) result = ReadBlocks(READ_FLASH, 0x200000, pic.IDlocs);
            if (result == 1) result = ReadBlocks(READ_CONFIG, 0x300000, pic.ConfigWords);
            if (result == 1) result = ReadBlocks(READ_EEDATA, 0x000000, pic.EEPROM);
            return result;
        }

        public uint Erase(VirtualPIC pic)
        {
            for (uint address = USER_START; address < pic.ProgramMemory.Length; address += ERASE_ROW * ERASE_ROWS)
            {
                // From 0x0800 to this chip's 0x8000 that makes 30 commands of 16 rows; a shorter
                // tail gets fewer rows.
                int rows = (int)Math.Min(ERASE_ROWS, (pic.ProgramMemory.Length - address) / ERASE_ROW);
                uint result = SendReceive(Packet(ERASE_FLASH, rows, address, 0), new byte[1]);
                if (result != 1) return result;
            }
            return 1;
        }

        public uint Write(ref VirtualPIC pic)
        {
            uint result = WriteBlocks(WRITE_FLASH, 0x000000, pic.ProgramMemory, (int)USER_START);
            if (result == 1 && pic.EEPROM != null) result = WriteBlocks(WRITE_EEDATA, 0x000000, pic.EEPROM, 0);
            if (result == 1 && pic.IDlocs != null) result = WriteBlocks(WRITE_FLASH, 0x200000, pic.IDlocs, 0);
            if (result == 1 && pic.ConfigWords != null) result = WriteBlocks(WRITE_CONFIG, 0x300000, pic.ConfigWords, 0);
            return result;
        }

        public void Execute()
        {
            // With a null answer SendReceive only writes, and Execute discards its code.
            SendReceive(Packet(RESET, 0, 0, 0), null);
        }
    }
}
