using System.Text;

namespace HEXReader
{
    // An image of one chip's memory. A part set to null is left out of a dump, a save or a write.
    public class VirtualPIC
    {
        public enum ChipType { PIC18F4550 }

        public byte[] ProgramMemory;
        public byte[] IDlocs;
        public byte[] ConfigWords;
        public byte[] EEPROM;

        public VirtualPIC(ChipType chip)
        {
            // PIC18F4550: 32 KB of flash, 8 ID bytes, 14 configuration bytes, 256 EEPROM bytes.
            ProgramMemory = Blank(0x8000);
            IDlocs = Blank(8);
            ConfigWords = Blank(14);
            EEPROM = Blank(256);
        }

        private static byte[] Blank(int size)
        {
            byte[] data = new byte[size];
            for (int i = 0; i < size; i++) data[i] = 0xFF;
            return data;
        }

        // A copy whose parts can be set to null without touching this image.
        public VirtualPIC Clone()
        {
            return (VirtualPIC)MemberwiseClone();
        }

        // Each part with the address that HEX files give its first byte.
        internal (string Name, uint Address, byte[] Data)[] Parts()
        {
            return new[]
            {
                ("Program Memory", 0x000000u, ProgramMemory),
                ("ID Locations", 0x200000u, IDlocs),
                ("Configuration", 0x300000u, ConfigWords),
                ("EEPROM", 0xF00000u, EEPROM),
            };
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var part in Parts())
            {
                if (part.Data == null) continue;
                sb.Append(part.Name).Append(":\r\n");
                for (int i = 0; i < part.Data.Length; i += 16)
                {
                    sb.Append((part.Address + i).ToString("X6")).Append(':');
                    for (int j = i; j < i + 16 && j < part.Data.Length; j++)
                        sb.Append(' ').Append(part.Data[j].ToString("X2"));
                    sb.Append("\r\n");
                }
            }
            return sb.ToString();
        }
    }
}
