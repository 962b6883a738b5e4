/*
 * Splits an option string into a prefix and the run of digits at its end, and can split that
 * prefix again to read a second number. The constructor fills f and s. Calling trimmed_sequence
 * afterwards fills ft and st and sets trimmed, which switches parameter() to ft and lets
 * subnumber() read st. For "-k32", f is "-k" and number() is 32.
 */
using System;

namespace Telvalin.Tabulate
{
    public class Numbered
    {
        private const int NOT_FOUND = -1;
        private const int TRIMMING  =  1;
        private const string N_0TO9 = "0123456789";
        private int a_length;
        private int non_number_length;
        private int span;
        private int trimmed_sequence_length;
        private bool trimmed;
        private string f;
        private string ft;
        private string pt;
        private string s;
        private string st;

        private int leadingNumbers(string full)
        {
            int f_length = full.Length;
            string character;
            int cp;
            int p;
            for (cp = 0; cp < f_length; cp++)
            {
                character = full.Substring(cp, 1);
                p = N_0TO9.IndexOf(character);
                if (p < 0)
                {
                    break;
                }
            }
            return cp;
        }

        /// <summary>
        /// Counts digits backwards from the end of full and stops at the first non-digit, so
        /// "-i1-37" gives 2, a string with no final digit gives 0 and an all-digit string gives its
        /// full length.
        /// </summary>
        private int trailingNumbers(string full)
        {
            int f_length = full.Length;
            string character;
            int cp;
            int cp_;
            int p;
            for (cp = 0; cp < f_length; cp++)
            {
                cp_ = f_length - 1 - cp;
                character = full.Substring(cp_, 1);
                p = N_0TO9.IndexOf(character);
                if (p < 0)
                {
                    break;
                }
            }
            return cp;
        }

        /// <summary>
        /// Drops the last TRIMMING (one) character of f, whatever it is, then reads the digits that
        /// end what is left. For "-i1-37", f "-i1-" becomes "-i1", so st is "1" and ft is "-i".
        /// Returns false and leaves parameter() on f when no digit ends the shortened prefix.
        /// </summary>
        public bool trimmed_sequence()
        {
            trimmed_sequence_length = f.Length - TRIMMING;
            pt = f.Substring(0, trimmed_sequence_length);
            trimmed = true;
            int span_w = trailingNumbers(pt);
            if (span_w == 0)
            {
                trimmed = false;
                return trimmed;
            }
            span = span_w;
            non_number_length = trimmed_sequence_length - span;
            st = pt.Substring(non_number_length);
            ft = pt.Substring(0, non_number_length);
            return true;
        }

        public Numbered(string a)
        {
            trimmed = false;
            a_length = a.Length;
            this.span = trailingNumbers(a);
            non_number_length = a_length - span;
            s = a.Substring(non_number_length);
            f = a.Substring(0, non_number_length);
        }

        public string parameter()
        {
            if (trimmed)
            {
                return ft;
            }
            return f;
        }

        /// <summary>
        /// s needs at least one trailing digit for Convert.ToInt32 to parse it.
        /// </summary>
        public int number()
        {
            return Convert.ToInt32(s);
        }

        public int subnumber()
        {
            // Stays NOT_FOUND (-1) unless trimmed_sequence has succeeded and set trimmed.
            int n = NOT_FOUND;
            if (trimmed)
            {
                n = Convert.ToInt32(st);
            }
            return n;
        }
    }
}
