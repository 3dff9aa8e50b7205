/*
 * Holds the device's event database: a list of records, kept in a file as the records one after
 * another, Z1_DatabaseRecord.RecordSize bytes each (Type, Number, the 14 DataBytes).
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Z1_DatabaseHandler
{
    public class Z1_Database
    {
        /// <summary>
        /// Public and replaced wholesale by Init, so a reference taken before Init keeps the old
        /// records.
        /// </summary>
        public List<Z1_DatabaseRecord> Entries = new List<Z1_DatabaseRecord>();

        public bool Init()
        {
            Entries = new List<Z1_DatabaseRecord>();
            return true;
        }

        public bool AddRecord(Z1_DatabaseRecord tRecord)
        {
            Entries.Add(tRecord);
            return true;
        }

        public bool ReadFromFile(string tFileName)
        {
            try
            {
                byte[] FileBuffer = File.ReadAllBytes(tFileName);

                // Reads whole records only: a trailing piece shorter than RecordSize is ignored,
                // and an empty file adds nothing yet returns true.
                for (int i = 0; i + Z1_DatabaseRecord.RecordSize <= FileBuffer.Length; i += Z1_DatabaseRecord.RecordSize)
                {
                    // Any first byte casts to the enum, even a value the enum does not name.
                    Z1_DatabaseRecord tRec = new Z1_DatabaseRecord((Z1_DatabaseRecordTypes)FileBuffer[i]);
                    tRec.Number = FileBuffer[i + 1];
                    Array.Copy(FileBuffer, i + 2, tRec.DataByte, 0, tRec.DataByte.Length);
                    // Records are appended to Entries rather than replacing them, so reading the
                    // same file twice doubles them.
                    AddRecord(tRec);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing file, is printed and gives false.
                Console.WriteLine(ex.Message);
            }

            return false;
        }

        public bool WriteToFile(string tFileName)
        {
            try
            {
                // FileMode.Create empties an existing file before the records are written.
                FileStream DBFile = new FileStream(tFileName, FileMode.Create);
                BinaryWriter bw = new BinaryWriter(DBFile);

                foreach (Z1_DatabaseRecord tRec in Entries)
                {
                    // Type, Number, then DataByte: the order ReadFromFile expects, with no header
                    // or separators.
                    bw.Write((byte)tRec.Type);
                    bw.Write(tRec.Number);
                    bw.Write(tRec.DataByte);
                }
                bw.Flush();
                bw.Close();
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return false;
        }
    }
}
