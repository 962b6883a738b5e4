using System;
using System.IO;
using Telvalin.Tabulate.Valrador.Random;

namespace Telvalin.Tabulate
{
    /// <summary>
    /// Collects items in memory and writes them to the file only once, in ending().
    /// </summary>
    public class FileOutputNewLine : Feedable
    {
        private string pathName;
        private System.Text.StringBuilder os;
        /// <summary>
        /// In CSV mode, pads a partial row with empty fields up to FIELD_COUNT. A row that has just
        /// been closed (itemCount 0) gets no padding, only the new line that text mode ends with.
        /// FileMode.Create replaces any existing file.
        /// </summary>
        public override bool ending(bool csv)
        {
            if (csv && itemCount > 0)
            {
                do
                {
                    os.Append(separator);
                    itemCount++;
                } while (itemCount < FIELD_COUNT);
                os.Append(Environment.NewLine);
            }
            else
            {
                os.Append(Environment.NewLine);
            }
            var fs = new FileStream(pathName, FileMode.Create);
            var output = os.ToString();
            byte[] output_bytes = System.Text.Encoding.UTF8.GetBytes(output);
            fs.Write(output_bytes, 0, output_bytes.Length);
            fs.Close();
            return true;
        }
        /// <summary>
        /// Returns the running size counted in fixed FIELD_SIZE and NEW_LINE_SIZE steps, not
        /// measured from the text, so the caller's size limit depends on those constants.
        /// </summary>
        public override int writing(string item)
        {
            os.Append(item);
            os.Append(separator);
            // size - previous size
            size += FIELD_SIZE;
            itemCount++;
            if (itemCount >= FIELD_COUNT)
            {
                os.Append(Environment.NewLine);
                // size - previous size
                size += NEW_LINE_SIZE;
                itemCount = 0;
            }
            return size;
        }
        public FileOutputNewLine(string p)
        {
            pathName = p;
            os = new System.Text.StringBuilder();
        }
    }
}
