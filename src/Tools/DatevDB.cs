/*
 * Keeps transfer results for each timestamp in memory and mirrors them to
 * Config\TransProtocol.json under the current working directory. Entries are keyed by the FILETIME
 * value of a DateTime, so a lookup needs an exact match down to the 100-nanosecond tick.
 * GetCurrentProtocol loads the file on first use and creates and saves any missing entry.
 * GetExistProtocol re-reads the file and only looks. UpdateCurrentProtocol copies new results into
 * the stored entry and rewrites the whole list.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text.Json;
using System.Windows.Forms;

namespace CloudReporter.Tools
{
    internal class DatevDB
    {
        /// <summary>
        /// Shared by every method; ReadProtocolFile replaces it with the file contents, and
        /// WriteProtocolFile reorders it in place by CurTime.
        /// </summary>
        private List<transprotocol> transresult = new List<transprotocol>();
        public class transprotocol
        {
            /// <summary>
            /// ToFileTime converts Local or Unspecified values to UTC first, so the same clock time
            /// with a different Kind can give a different key.
            /// </summary>
            public long CurTime { get; set; }
            public int Result { get; set; }
            public string Timestamp { get; set; }
            public string DSFinFileName { get; set; }
            public long DSFinTime { get; set; }
            public int DSFinResult { get; set; }
            public int DSFinError { get; set; }
            public string TarFileName { get; set; }
            public long TarTime { get; set; }
            public int TarResult { get; set; }
            public int TarError { get; set; }
            public string FinFileName { get; set; }

            /// <summary>
            /// Sets the state for data not yet received: every result becomes ECR_DATA_MISSING
            /// (-2), and every error code and time becomes 0.
            /// </summary>
            public void Init(DateTime datetime)
            {
                CurTime = datetime.ToFileTime();
                Result = DatevErrMsg.ECR_DATA_MISSING;
                Timestamp = "--.--.----  --:--";

                DSFinFileName = string.Empty;
                DSFinTime = 0;
                DSFinResult = DatevErrMsg.ECR_DATA_MISSING;
                DSFinError = 0;
                TarFileName = string.Empty;
                TarTime = 0;
                TarResult = DatevErrMsg.ECR_DATA_MISSING;
                TarError = 0;

                FinFileName = " ";
            }
        }

        /// <summary>
        /// Returns the list's own instance, so the caller's changes reach the in-memory list even
        /// before UpdateCurrentProtocol runs.
        /// </summary>
        public transprotocol GetCurrentProtocol(DateTime datetime)
        {
            transprotocol result = new transprotocol();

            // The file is read only while the list is empty; after that, later changes to the file
            // are not seen here.
            if(transresult.Count <= 0)
            {
                if(!ReadProtocolFile())
                {
                    result.Init(datetime);
                    transresult.Add(result);
                    WriteProtocolFile();
                }
            }

            long timestamp = datetime.ToFileTime();
            result = transresult.Find(x => x.CurTime == timestamp);

            // No entry has this exact FileTime. A value one tick later, for example, differs by 1
            // and gets its own entry, which is saved at once.
            if(result == null)
            {
                result = new transprotocol();
                result.Init(datetime);
                transresult.Add(result);
                WriteProtocolFile();
            }

            return result;
        }

        /// <summary>
        /// Re-reads the file on every call and never adds or saves an entry. A missing entry comes
        /// back as a fresh Init object that is not in the list.
        /// </summary>
        public transprotocol GetExistProtocol(DateTime datetime)
        {
            transprotocol result = new transprotocol();

            // The return value is ignored; when the file is absent, whatever is already in memory
            // is searched.
            ReadProtocolFile();

            if (transresult.Count <= 0)
            {
                result.Init(datetime);
                return result;
            }

            long timestamp = datetime.ToFileTime();
            result = transresult.Find(x => x.CurTime == timestamp);

            if (result == null)
            {
                result = new transprotocol();
                result.Init(datetime);
            }

            return result;
        }

        /// <summary>
        /// Copies only the Tar and DSFin result, time and file name; the stored entry keeps its
        /// Result, Timestamp, FinFileName and both error fields. The file is rewritten even when no
        /// entry matches.
        /// </summary>
        public void UpdateCurrentProtocol(transprotocol curtprotocol)
        {
            transprotocol result = transresult.Find(x => x.CurTime == curtprotocol.CurTime);
            if(result != null)
            {
                result.TarResult = curtprotocol.TarResult;
                result.TarTime = curtprotocol.TarTime;
                result.TarFileName = curtprotocol.TarFileName;

                result.DSFinResult = curtprotocol.DSFinResult;
                result.DSFinTime = curtprotocol.DSFinTime;
                result.DSFinFileName = curtprotocol.DSFinFileName;
            }

            WriteProtocolFile();
        }

        private void WriteProtocolFile()
        {
            string path = Directory.GetCurrentDirectory() + @"\Config";

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            string filepath = path + @"\TransProtocol.json";
            // The old file is removed before the new one is written, so if the write fails, no
            // file remains.
            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            transresult.Sort((x, y) => (x.CurTime > y.CurTime) ? 1 : (x.CurTime == y.CurTime) ? 0 : -1);

            using (StreamWriter outputFile = new StreamWriter(filepath))
            {
                string jsonString = JsonSerializer.Serialize(transresult);

                outputFile.Write(jsonString);
            }
        }

        private bool ReadProtocolFile()
        {
            string path = Directory.GetCurrentDirectory() + @"\Config";

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            string filepath = path + @"\TransProtocol.json";
            
            if (File.Exists(filepath))
            {
                // Malformed JSON makes Deserialize throw a JsonException, which is not caught
                // here.
                using (StreamReader tr = new StreamReader(filepath))
                {
                    string filecontent = tr.ReadToEnd();

                    transresult = JsonSerializer.Deserialize<List<transprotocol>>(filecontent);
                }

                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
