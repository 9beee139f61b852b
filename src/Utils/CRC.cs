/*
 * Feeds bytes one at a time into SharpZipLib's Crc32. getFinalCRC casts the value to int, so a CRC
 * of 0xFFFFFFFF comes out as -1.
 */
using ICSharpCode.SharpZipLib.Checksum;

namespace torteNia.Utils
{
    /// <summary>
    /// CRC-32 of the vendor's packets.
    /// </summary>
    public class CRC
    {
        private readonly Crc32 crc = new Crc32();

        public void updateCRC(byte b)
        {
            crc.Update(b);
        }

        public int getFinalCRC()
        {
            return (int)crc.Value;
        }
    }
}
