/*
 * Parses one fixed-width ASCII archive record into a numeric type and length, and exposes both
 * read-only.
 */
using System;
using System.Text;
using PrivaTix_OS;
using LantaZo;

namespace LantaZo
{
    internal class ShuttlePartitionArchiveSignature
    {
        private int _ArchiveType;
        private long _ArchiveLength;

        public ShuttlePartitionArchiveSignature(byte[] b)
        {
            // Bytes 0–1 hold the type and bytes 2–21 the length as decimal text; text that Parse
            // can't read throws FormatException.
            _ArchiveType = int.Parse(new string(System.Text.Encoding.ASCII.GetChars(b, 0, 2)));
            _ArchiveLength = long.Parse(new string(System.Text.Encoding.ASCII.GetChars(b, 2, 20)));
        }

        public int Type
        {
            get
            {
                return _ArchiveType;
            }
        }

        public long Length
        {
            get
            {
                return _ArchiveLength;
            }
        }
    }
}
