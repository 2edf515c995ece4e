/*
 * Loads one language file into a shared list of trimmed lines and returns lines by 1-based
 * position, loading on first lookup, so Description (8) yields the file's eighth line.
 */
using System;
using System.Collections.Generic;
using System.IO;


namespace CloudReporter.Language
{
    class LangHandler
    {
        /// <summary>
        /// Indexes LangFiles, so valid values are 0 to 4; once strings are loaded, changing it has
        /// no effect until ReadCurrentLanguage runs again.
        /// </summary>
        public static int CurLanguagdeID { get; set; }
        public static List<string> StringLang = new List<string>();

        private static readonly string[] LangFiles = { "English.LGP", "German.LGP", "French.LGP", "English.LGP", "English.LGP" };  //each file per language

        public static void ReadCurrentLanguage()
        {
            var path = Directory.GetCurrentDirectory() + "\\Language\\" + LangFiles[CurLanguagdeID];
            
            // Clearing first stops a reload from appending one language after another.
            StringLang.Clear();
            foreach (var line in File.ReadLines(path))
            {
                StringLang.Add(line.Trim());
            }
        }

        public static string GetFieldString(int Pos)
        {
            if (StringLang.Count == 0)
            {
                ReadCurrentLanguage();
            }
            // Position 1 maps to index 0; positions beyond the line count throw.
            return StringLang[Pos - 1];
        }

        public static List<string> GetListFieldString(int start, int end)
        {
            List<string> strList = new List<string>();
            
            // Both ends are inclusive 1-based line numbers, so Sunday (72) to Saturday (78) gives
            // seven entries. GetFieldString loads the language file if it is not loaded yet.
            for(int i = start; i <= end; i++)
            {
                strList.Add(GetFieldString(i));
            }
            return strList;
        }

        /// <summary>
        /// Each constant is a 1-based line number in the language file.
        /// </summary>
        public const int MainPos = 1;
        public const int AllShops = 7;
        public const int Description = 8;
        public const int Quantity = 9;
        public const int Amount = 10;
        public const int FuncCode = 11;
        public const int PluNo = 12;
        public const int NoFound = 13;
        public const int ConfigPos = 14;
        public const int ReportPos = 26;
        public const int TablePos = 61;
        public const int AllTills = 62;
        public const int Sunday = 72;
        public const int Saturday = 78;
    }
}
