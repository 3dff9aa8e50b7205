/*
 * Describes one device database entry: a record type, a number, and a 14-byte data array that both
 * constructors allocate through Init, so DataByte is never null after construction.
 */
using System;

namespace Z1_DatabaseHandler
{
    public class Z1_DatabaseRecord
    {
        public const byte RecordSize = 16;

        public const byte MAXIDSize = 8;

        public Z1_DatabaseRecordTypes Type;
        public byte Number;
        public byte[] DataByte;

        public Z1_DatabaseRecord()
        {
            this.Init();
        }

        public Z1_DatabaseRecord(Z1_DatabaseRecordTypes tType)
        {
            Type = tType;

            this.Init();
        }

        private void Init()
        {
            DataByte = new byte[14];
        }
    }
}
