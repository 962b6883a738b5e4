/*
 * Sets up and starts one table-generation run. The constructor locates manage.txt in the current
 * directory, and run loads the file's lines into the m array and then into fields. It replaces
 * every setting except the output path with its own arguments and hands them to RandomNumber.
 * Failures in reading or in producing output are written to error.txt, and a failed output ends
 * the process.
 */
using System;
using System.IO;
using Telvalin.Tabulate;
using Telvalin.Tabulate.Valrador.Random;

namespace Telvalin.Tabulate
{
    public class Beldadex
    {
        #region fields
        private const int ERROR_CODE  = 1;

        private const int FROM = 400;
        private const int INTERVAL_FROM = 1;
        private const int INTERVAL_TO = 37;
        private const int KILOBYTES = 32;
        private const int LARGE_NUMBER = 2147483647;
        private const int MANAGE_TEXT_LINE_COUNT = 9;
        private const int MERSENNE_TWISTER = 1;
        private const int SEED = 123456;

        private const string ERROR_TEXT      = "error.txt";
        private const string MANAGE_TEXT     = "manage.txt";
        private const string BELDADEX_CSV       = "beldadex.csv";
        private const string BELDADEX_TEXT      = "beldadex.txt";
        private const string SEPARATOR       = "\\";

        private int from = FROM;
        private int interval_0 = INTERVAL_FROM;
        private int interval_1 = INTERVAL_TO;
        private int kilo = KILOBYTES;
        private int lineCount = LARGE_NUMBER;
        private int prng = MERSENNE_TWISTER;
        private int seed = SEED;

        private bool csv;
        private bool grouping;
        private bool produce_beldadex_text;

        private string error = "No error";
        private string FULL_PATH_NAME;
        private string pathName;

        /// <summary>
        /// Slot 0 gets the manage file path. Slots 1 to 9 match the file's nine lines in order: csv
        /// flag, output directory, kilo, interval start, interval end, grouping flag, from, seed
        /// and line count. Each default is the text that line would hold.
        /// </summary>
        private string[] m = {"",
                              "0",
                              @"C:\",
                              "32",
                              "1",
                              "37",
                              "0",
                              "400",
                              "123456",
                              "2147483647"};
        #endregion

        public Beldadex(){
            string currentDirectory = Directory.GetCurrentDirectory();
            // d[1] is the text through the first separator, such as "C:\" for "C:\work\bin". In a
            // drive root that text already ends in a separator, so none is added.
            string[] d = driveDirectoryBase(currentDirectory);
            string root = d[1];
            if (currentDirectory == root)
            {
                FULL_PATH_NAME = root + MANAGE_TEXT;
            }
            else
            {
                FULL_PATH_NAME = currentDirectory + @"\" + MANAGE_TEXT;
            }
        }

        #region readManageText
        /// <summary>
        /// The file is opened for reading inside the try, so a missing, locked or read-only file
        /// goes to these handlers too. A file shorter than nine lines leaves the remaining defaults
        /// in place; stringArrayToValues can still throw on a line that is not a number.
        /// </summary>
        private bool readManageText()
        {
            m[0] = FULL_PATH_NAME;
            try
            {
                var fs = new FileStream(FULL_PATH_NAME, FileMode.Open, FileAccess.Read);
                var sr = new StreamReader(fs, System.Text.Encoding.GetEncoding(65001));
                for (int i = 1; i <= MANAGE_TEXT_LINE_COUNT; i++)
                {
                    // At end of file the current slot is set to null before the loop stops. That
                    // null becomes a non-"0" flag, an empty directory or, through Convert.ToInt32,
                    // the number 0.
                    m[i] = sr.ReadLine();
                    if (m[i] == null)
                    {
                        break;
                    }
                }
                sr.Close();
                // Parsing runs inside the try, so a non-numeric line reaches the general Exception
                // handler.
                stringArrayToValues();
                return true;
            }
            catch (FileNotFoundException e3)
            {
                // FileNotFoundException derives from IOException, so this handler must come before
                // the IOException one to be reached.
                error = "FileNotFoundException e3" + e3.Message + " / " + FULL_PATH_NAME;
                createErrorText(error);
                return false;
            }
            catch (IOException e4)
            {
                error = "System.IO.IOException e4" + e4.Message + " / " + FULL_PATH_NAME;
                createErrorText(error);
                return false;
            }
            catch (Exception e5)
            {
                error = "Exception e5" + e5.Message + " / " + FULL_PATH_NAME;
                createErrorText(error);
                return false;
            }
        }
        #endregion

        #region driveDirectoryBase
        /// <summary>
        /// Splits a path into the whole path, the prefix through the first separator, the
        /// directories up to the last separator, and the final segment. The first "\" or "/" seen
        /// sets the separator. "C:\work\bin" gives "C:\work\bin", "C:\", "work\", "bin". With no
        /// separator all four come back empty.
        /// </summary>
        private string[] driveDirectoryBase(string s)
        {
            string[] fourStrings = { "", "", "", "" };
            int pathLength = s.Length;

            string separator = "\\";
            string[] driveDirectoryBase = {
                "",
                "",
                "",
                ""};
            driveDirectoryBase[0] = s;
            string character;

            int cp;
            for (cp = 0; cp < pathLength; cp++)
            {
                character = s.Substring(cp, 1);
                if (character == "\\")
                {
                    separator = "\\";
                    break;
                }
                if (character == "/")
                {
                    separator = "/";
                    break;
                }
            }
            if (cp == pathLength)
            {
                return fourStrings;
            }
            driveDirectoryBase[1] = s.Substring(0, cp + 1);
            int lastStart;
            cp = lastStart = cp + 1;
            int middleStart = lastStart;
            for (; cp < pathLength; cp++)
            {
                character = s.Substring(cp, 1);
                if (character == separator)
                {
                    // cp jumps to the character after the separator and the loop then advances it,
                    // so that character is not tested.
                    cp = lastStart = cp + 1;
                }
            }
            driveDirectoryBase[2] = s.Substring(middleStart, lastStart - middleStart);
            driveDirectoryBase[3] = s.Substring(lastStart);
            return driveDirectoryBase;
        }
        #endregion

        private void createErrorText(string messages)
        {
            // FileMode.Create replaces any earlier error.txt, so only the latest message is kept.
            var fs = new FileStream(ERROR_TEXT, FileMode.Create);
            byte[] messages_bytes = System.Text.Encoding.UTF8.GetBytes(messages);
            fs.Write(messages_bytes, 0, messages_bytes.Length);
            fs.Close();
        }

        #region stringArrayToValues
        private void stringArrayToValues()
        {
            // m[2] is joined to the name as is, so it needs a trailing separator. For example,
            // "D:\out\" with flag "1" gives "D:\out\beldadex.csv".
            if (m[1] == "0")
            {
                csv = false;
                pathName = m[2] + BELDADEX_TEXT;
            }
            else
            {
                csv = true;
                pathName = m[2] + BELDADEX_CSV;
            }
            kilo = Convert.ToInt32(m[3]);
            interval_0 = Convert.ToInt32(m[4]);
            interval_1 = Convert.ToInt32(m[5]);
            grouping = m[6] != "0";
            from = Convert.ToInt32(m[7]);
            seed = Convert.ToInt32(m[8]);
            lineCount = Convert.ToInt32(m[9]);
        }
        #endregion

        public void run(int f, int i0, int i1, int k, int p, int s, bool c, bool g, bool ra)
        {
            // Reading supplies pathName, the only setting from the file that run keeps, because
            // the lines below replace each other loaded field. The file's first line still picks
            // the .txt or .csv name, while c alone sets csv.
            readManageText();
            from = f;
            interval_0 = i0;
            interval_1 = i1;
            kilo = k;
            prng = p;
            seed = s;
            csv = c;
            grouping = g;
            produce_beldadex_text = ra;
            var r = new RandomNumber(seed, from, interval_0, interval_1, kilo, csv, grouping);
            if (r.createBeldadexText(pathName, prng, produce_beldadex_text))
            {
                return;
            }
            // Records the failed call with its arguments, then ends the process with ERROR_CODE.
            error = "r.createBeldadexText(" + pathName + ", " + prng.ToString("D") + ", " + (produce_beldadex_text ? "true" : "false") + ")";
            createErrorText(error);
            Environment.Exit(ERROR_CODE);
        }
    }
}
