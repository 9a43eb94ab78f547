/*
 * Locates a signature block on a raw device and reads its ASCII fields. The constructor opens the
 * device stream and takes a starting sector number from four bytes at absolute offset 454. It
 * turns that number into a byte offset and checks for the "MMDA0001" marker there, closing the
 * stream and throwing ArgumentException if the marker is absent. Later reads and writes are
 * relative to that offset, fields are read lazily and cached, and Close releases the stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using PrivaTix_OS;
using LantaZo;

namespace LantaZo
{
    /// <summary>
    /// Layout relative to SignatureOffset: bytes 0–7 marker, 4–7 version, 8–43 UUID, 44–45 archive
    /// count as two digits, then 22-byte archive records from 46.
    /// </summary>
    internal class ShuttlePartitionSignature
    {
        private string DevicePath;
        private DeviceStream DeviceStream;
        private long? _SignatureOffset = null;
        private long? _DataOffset = null;

        private string _Version;
        private string _UUID;
        private int? _ArchiveCount = null;
        private List<ShuttlePartitionArchiveSignature> _Archives;

        public ShuttlePartitionSignature(string DevicePath)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "The DevicePath is '" + DevicePath + "'");
            this.DevicePath = DevicePath;
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Opening DeviceStream for '" + DevicePath + "'");
            this.DeviceStream = new DeviceStream(DevicePath);

            //grab LBA from fat sector
            //this is a hack because sometimes the first 512 bytes used to store this partition type may be missing
            //or corrupted and we want to still be able to make a successful synchronization
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Calculating SignatureOffset from LBA in first sector of '" + DevicePath + "'");
            byte[] bytes = this.ReadData_Raw(454L, 4);
            int startingLba = 0;

            // The four bytes are read as little-endian; on a big-endian host they are reversed
            // first, so bytes 00 08 00 00 give 2048 on either kind of host.
            if (!BitConverter.IsLittleEndian)
            {
                startingLba = BitConverter.ToInt32(new byte[] { bytes[3], bytes[2], bytes[1], bytes[0] }, 0);
            }
            else
            {
                startingLba = BitConverter.ToInt32(bytes, 0);
            }

            // Cast to long before multiplying so large sector numbers don't overflow int. With
            // 512-byte sectors, 2048 gives 1048576 and a DataOffset of 1049088, while 8388608
            // gives 4294967296, which is beyond int's range.
            _SignatureOffset = (long)startingLba * this.DeviceStream.SectorSize;
            _DataOffset = SignatureOffset + this.DeviceStream.SectorSize;

            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "The SignatureOffset is '" + _SignatureOffset + "'");
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "The DataOffset is '" + _DataOffset + "'");

            // ReadData adds SignatureOffset, so this reads the eight bytes at the computed
            // location, not at the start of the device.
            if (new string(System.Text.Encoding.ASCII.GetChars(ReadData(0L, 8))) != "MMDA0001")
            {
                // Closed here because a throwing constructor hands the caller no object to close.
                this.Close();
                throw new ArgumentException("Could not locate PrivaTix ShuttleDrive Signature on device '" + DevicePath + "'");
            }
        }

        public void Close()
        {
            this.DeviceStream.Close();
        }

        public long SignatureOffset
        {
            get
            {
                return _SignatureOffset.Value;
            }
        }

        public long DataOffset
        {
            get
            {
                return _DataOffset.Value;
            }
        }

        private byte[] ReadData_Raw(long offset, int length)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "DevicePath is '" + this.DevicePath + "', offset is '" + offset + "', length is '" + length + "'");
            byte[] b = new byte[length];

            this.DeviceStream.Seek(offset, SeekOrigin.Begin);

            int read = 0;
            int count;
            // Loops because Read may return fewer bytes than asked for. Past the end of the device
            // the rest stays zero, so such a device fails the signature check.
            while (read < length && (count = this.DeviceStream.Read(b, read, length - read)) > 0)
            {
                read += count;
            }

            return b;
        }

        private byte[] ReadData(long offset, int length)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "DevicePath is '" + this.DevicePath + "', offset is '" + offset + "', length is '" + length + "'");
            return this.ReadData_Raw(offset + SignatureOffset, length);
        }

        private void WriteData(long offset, byte[] data)
        {
            this.DeviceStream.Seek(offset + SignatureOffset, SeekOrigin.Begin);
            this.DeviceStream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Decodes the bytes as ASCII, so any byte above 127 comes back as '?'.
        /// </summary>
        private string this[long offset, int length]
        {
            get
            {
                return new string(System.Text.Encoding.ASCII.GetChars(ReadData(offset,length)));
            }
        }

        public string Version
        {
            get
            {
                if (this._Version == null)
                {
                    // Bytes 4–7 are the last half of the marker checked in the constructor, so on
                    // a device that passed that check this reads "0001".
                    _Version = this[4L, 4];
                }
                return _Version;
            }
        }

        public string UUID
        {
            get
            {
                if (this._UUID == null)
                {
                    _UUID = this[8L, 36];
                }
                return _UUID;
            }
        }

        public int ArchiveCount
        {
            get
            {
                if (!this._ArchiveCount.HasValue)
                {
                    _ArchiveCount = int.Parse(this[44L, 2]);
                }
                return _ArchiveCount.Value;
            }
            set
            {
                _ArchiveCount = value;
                // Caches the value first, then writes it padded to at least two digits, so 5
                // becomes "05".
                WriteData(44L, Encoding.ASCII.GetBytes(value.ToString().PadLeft(2,'0')));
            }
        }

        public List<ShuttlePartitionArchiveSignature> Archives
        {
            get
            {
                if (this._Archives == null)
                {
                    // Built once from the count; a later change to ArchiveCount doesn't rebuild
                    // it.
                    _Archives = new List<ShuttlePartitionArchiveSignature>();

                    for (int i = 0; i < this.ArchiveCount; i++)
                    {
                        // Record i starts at 46 + 22·i, so i = 2 starts at 90. Its first two
                        // characters double as the archive type, and "00" marks an empty slot,
                        // which is skipped.
                        string archiveEnabled = this[46 + 22*i, 2];
                        if (archiveEnabled != "00")
                        {
                            // List positions need not match slot numbers: with slots 0 and 2
                            // enabled and slot 1 empty, the list has two items.
                            _Archives.Add(new ShuttlePartitionArchiveSignature(this.ReadData(46 + 22 * i, 22)));
                        }

                    }
                }
                return _Archives;
            }
        }
    }
}
