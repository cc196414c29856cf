/*
 * Moves a VirtualPIC image to and from an Intel HEX file. ReadHEX checks each line with
 * ParseRecord and tracks the upper address half from type-04 records, and Store drops each data
 * byte into whichever part covers its address. WriteHEX walks the same parts and emits records
 * through AppendRecord. Both sides use the part addresses from VirtualPIC.Parts, so a file written
 * here reads back into the same places.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace HEXReader
{
    // Reads and writes Intel HEX files to and from a VirtualPIC.
    public class HexInterpreter
    {
        private string filename;

        public bool IsValid { get; private set; }

        public HexInterpreter(string filename)
        {
            this.filename = filename;
        }

        // Every good record lands in the image; any error leaves IsValid false.
        public void ReadHEX(VirtualPIC pic)
        {
            // An unreadable file leaves IsValid false and the image untouched.
            IsValid = false;
            string[] lines;
            try
            {
                lines = File.ReadAllLines(filename);
            }
            catch (Exception)
            {
                return;
            }
            IsValid = true;
            uint upper = 0;
            foreach (string line in lines)
            {
                // Any bad line, a blank one included, clears IsValid, but the rest of the file is
                // still read.
                byte[] rec = ParseRecord(line.Trim());
                if (rec == null)
                {
                    IsValid = false;
                    continue;
                }
                // rec holds count, address high, address low, type, data and checksum; the 16-bit
                // offset is added to the upper half set by the last type-04 record.
                uint address = upper + (uint)((rec[1] << 8) | rec[2]);
                if (rec[3] == 0x00)
                {
                    for (int i = 0; i < rec[0]; i++)
                        if (!Store(pic, address + (uint)i, rec[4 + i])) IsValid = false;
                }
                else if (rec[3] == 0x04 && rec[0] == 2) upper = (uint)((rec[4] << 24) | (rec[5] << 16));
                else if (rec[3] == 0x01) break;
            }
        }

        // The bytes of one record, or null when the line is not a record or its checksum is wrong.
        private static byte[] ParseRecord(string line)
        {
            // The shortest record is ':' plus five byte pairs, 11 characters, and every record has
            // odd length.
            if (line.Length < 11 || line[0] != ':' || line.Length % 2 == 0) return null;
            byte[] rec = new byte[(line.Length - 1) / 2];
            byte sum = 0;
            for (int i = 0; i < rec.Length; i++)
            {
                if (!byte.TryParse(line.Substring(1 + 2 * i, 2), NumberStyles.AllowHexSpecifier, null, out rec[i])) return null;
                sum += rec[i];
            }
            // Worked case: ':020010001234A8' gives 7 bytes, which is 2 + 5, and
            // 02+00+10+00+12+34+A8 sums to 0x100, which wraps to 0.
            if (rec.Length != rec[0] + 5 || sum != 0) return null;
            return rec;
        }

        private static bool Store(VirtualPIC pic, uint address, byte value)
        {
            foreach (var part in pic.Parts())
            {
                // address >= part.Address is tested first so the unsigned subtraction cannot wrap.
                if (part.Data != null && address >= part.Address && address - part.Address < part.Data.Length)
                {
                    part.Data[address - part.Address] = value;
                    return true;
                }
            }
            return false;
        }

        public void WriteHEX(VirtualPIC pic)
        {
            StringBuilder sb = new StringBuilder();
            // This starts at a value no address >> 16 can equal, so the first part always gets a
            // type-04 record.
            uint upper = uint.MaxValue;
            foreach (var part in pic.Parts())
            {
                if (part.Data == null) continue;
                for (int i = 0; i < part.Data.Length; i += 16)
                {
                    uint address = part.Address + (uint)i;
                    if (address >> 16 != upper)
                    {
                        upper = address >> 16;
                        AppendRecord(sb, 0x04, 0, new byte[] { (byte)(upper >> 8), (byte)upper });
                    }
                    byte[] data = new byte[Math.Min(16, part.Data.Length - i)];
                    Array.Copy(part.Data, i, data, 0, data.Length);
                    AppendRecord(sb, 0x00, address & 0xFFFF, data);
                }
            }
            AppendRecord(sb, 0x01, 0, new byte[0]);
            File.WriteAllText(filename, sb.ToString());
        }

        private static void AppendRecord(StringBuilder sb, byte type, uint address, byte[] data)
        {
            byte[] rec = new byte[data.Length + 4];
            rec[0] = (byte)data.Length;
            rec[1] = (byte)(address >> 8);
            rec[2] = (byte)address;
            rec[3] = type;
            data.CopyTo(rec, 4);
            byte sum = 0;
            sb.Append(':');
            foreach (byte b in rec)
            {
                sb.Append(b.ToString("X2"));
                sum += b;
            }
            // The checksum is the two's complement of the byte sum: a sum of 0x58 gives 0xA8.
            sb.Append(((byte)-sum).ToString("X2")).AppendLine();
        }
    }
}
