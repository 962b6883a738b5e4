/*
 * Reads command-line options into generation settings, then acts on whether manage.txt exists in
 * the current directory. If it exists, the settings go to Beldadex.run and the process exits with
 * code 0. If not, a default manage.txt is written and the process exits with code 1 without
 * calling run, so a second run is needed. driveDirectoryBase splits the current directory so the
 * file name can be joined to a root without doubling its separator, and guide prints usage for -V
 * and -VC.
 */
using System;
using System.IO;
using Telvalin.Tabulate.Valrador.Random;

namespace Telvalin.Tabulate
{
    class Program
    {
        #region driveDirectoryBase
        /// <summary>
        /// Splits a path into four strings: [0] the whole path, [1] everything up to and including
        /// the first separator, [2] the directories between that and the last separator, and [3]
        /// the last segment. Whichever of backslash or slash appears first is used as the separator
        /// for the rest of the path. For "C:\work\data", [1] is "C:\", [2] is "work\" and [3] is
        /// "data".
        /// </summary>
        static string[] driveDirectoryBase(string s)
        {
            string[] fourStrings = {"",
                                    "",
                                    "",
                                    ""};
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
            // With no separator at all, the caller gets four empty strings, not even the path in
            // [0].
            if (cp == pathLength)
            {
                return fourStrings;
            }
            // Keeping the separator in the root lets Main append a file name directly when the
            // current directory is the root itself.
            driveDirectoryBase[1] = s.Substring(0, cp + 1);
            int lastStart;
            cp = lastStart = cp + 1;
            int middleStart = lastStart;
            // lastStart moves to just past each later separator, so when the loop ends it marks
            // where the last segment starts.
            for (; cp < pathLength; cp++)
            {
                character = s.Substring(cp, 1);
                if (character == separator)
                {
                    cp = lastStart = cp + 1;
                }
            }
            // The middle part is empty when only the root separator is present, e.g. "C:\work"
            // gives middle "" and last "work".
            driveDirectoryBase[2] = s.Substring(middleStart, lastStart - middleStart);
            driveDirectoryBase[3] = s.Substring(lastStart);
            return driveDirectoryBase;
        }
        #endregion

        #region guide
        /// <summary>
        /// Prints usage to standard error, with a short note after each option when comments is
        /// true. The version is written as a double, so its decimal mark follows the current
        /// culture.
        /// </summary>
        static void guide(bool comments)
        {
            if (comments)
            {
                Console.Error.Write("beldadex CS Version ");
                Console.Error.WriteLine(1.05);
                Console.Error.WriteLine("");
                Console.Error.WriteLine("beldadex          # Produce beldadex.txt ");
                Console.Error.WriteLine("beldadex -6       # Loto-6 ");
                Console.Error.WriteLine("beldadex -7       # Loto-7 ");
                Console.Error.WriteLine("beldadex -c       # CSV ");
                Console.Error.WriteLine("beldadex -f400    # idling ");
                Console.Error.WriteLine("beldadex -g       # interval of 0 to 63 ");
                Console.Error.WriteLine("beldadex -i1-37   # interval of 1 to 37 ");
                Console.Error.WriteLine("beldadex -k32     # 32 kilobytes ");
                Console.Error.WriteLine("beldadex -m       # Miniloto ");
                Console.Error.WriteLine("beldadex -pm      # MT ");
                Console.Error.WriteLine("beldadex -pr      # Ranrot B ");
                Console.Error.WriteLine("beldadex -ps      # SFMT ");
                Console.Error.WriteLine("beldadex -pw      # Well ");
                Console.Error.WriteLine("beldadex -px      # Xorshift ");
                Console.Error.WriteLine("beldadex -r       # standard output ");
                Console.Error.WriteLine("beldadex -r > file_name # Redirect.");
                Console.Error.WriteLine("beldadex -s123456       # seed ");
                Console.Error.WriteLine("beldadex -s0      # Time is used as seed. ");
                Console.Error.WriteLine("beldadex -V       # version ");
                Console.Error.WriteLine("beldadex -VC      # version with comments");
            }
            else
            {
                Console.Error.Write("beldadex CS Version ");
                Console.Error.WriteLine(1.05);
                Console.Error.WriteLine("");
                Console.Error.WriteLine("beldadex          ");
                Console.Error.WriteLine("beldadex -6       ");
                Console.Error.WriteLine("beldadex -7       ");
                Console.Error.WriteLine("beldadex -c       ");
                Console.Error.WriteLine("beldadex -f400    ");
                Console.Error.WriteLine("beldadex -g       ");
                Console.Error.WriteLine("beldadex -i1-37   ");
                Console.Error.WriteLine("beldadex -k32     ");
                Console.Error.WriteLine("beldadex -m       ");
                Console.Error.WriteLine("beldadex -pm      ");
                Console.Error.WriteLine("beldadex -pr      ");
                Console.Error.WriteLine("beldadex -ps      ");
                Console.Error.WriteLine("beldadex -pw      ");
                Console.Error.WriteLine("beldadex -px      ");
                Console.Error.WriteLine("beldadex -r       ");
                Console.Error.WriteLine("beldadex -r > file_name ");
                Console.Error.WriteLine("beldadex -s123456       ");
                Console.Error.WriteLine("beldadex -s0      ");
                Console.Error.WriteLine("beldadex -V       ");
                Console.Error.WriteLine("beldadex -VC      ");
            }
        }
        #endregion

        static void Main(string[] args)
        {
            #region declaring
            bool csv = false; // -c
            bool grouping = false; // -g
            bool produce_beldadex_text = true; // -r
            int from = 400;        // -f
            int interval_0 = 1;    // -i
            int interval_1 = 37;   // -i
            int kilo = 32;         // -k
            int prng = 1;          // -p
            int seed = 123456;     //-s
            int argument_count = args.Length;
            // Exact flags are handled in the switch and skip the prefix checks below through
            // continue. Any other argument is tested against -f, -i, -k and -s in turn, and one
            // that matches none of them is ignored.
            for (int option = 0; option < argument_count; option++)
            {
                string p = args[option];
                switch (p)
                {
                    case "-c":
                        csv = true;
                        continue;
                    case "-g":
                        grouping = true;
                        continue;
                    // -6, -7 and -m change only the upper bound, and the lower bound keeps
                    // whatever -i or the default set.
                    case "-6":
                        interval_1 = 43;
                        continue;
                    case "-7":
                        interval_1 = 37;
                        continue;
                    case "-m":
                        interval_1 = 31;
                        continue;
                    case "-pm":
                        prng = 1;
                        continue;
                    case "-pr":
                        prng = 3;
                        continue;
                    case "-ps":
                        prng = 4;
                        continue;
                    case "-pw":
                        prng = 5;
                        continue;
                    case "-px":
                        prng = 6;
                        continue;
                    case "-r":
                        produce_beldadex_text = false;
                        continue;
                    // Usage is printed and the process ends with exit code 1 before any file is
                    // touched.
                    case "-V":
                        {
                            guide(false);
                            System.Environment.Exit(1);
                        }
                        continue;
                    case "-VC":
                        {
                            guide(true);
                            System.Environment.Exit(1);
                        }
                        continue;
                }
                // IndexOf finds "-f" anywhere in the argument, but the value is kept only when the
                // whole non-digit prefix is exactly "-f". "-f500" sets from to 500, while "x-f500"
                // restores 400 and falls through to the later checks.
                int j = p.IndexOf("-f");
                if (j >= 0)
                {
                    Numbered p_f = new Numbered(p);
                    from = p_f.number();
                    if ("-f" == p_f.parameter())
                    {
                        continue;
                    }
                    else
                    {
                        from = 400;
                    }
                }
                // The argument must be "-i", a lower number, one separator character and an upper
                // number. For "-i1-37", 37 comes from the trailing digits and 1 from
                // trimmed_sequence. "-i5" has no second number, so trimmed_sequence fails and both
                // bounds return to 1 and 37.
                j = p.IndexOf("-i");
                if (j >= 0)
                {
                    Numbered p_i = new Numbered(p);
                    interval_1 = p_i.number();
                    if (p_i.trimmed_sequence())
                    {
                        interval_0 = p_i.subnumber();
                        if ("-i" == p_i.parameter()) { continue; }
                    }
                    interval_0 = 1;
                    interval_1 = 37;
                }
                j = p.IndexOf("-k");
                if (j >= 0)
                {
                    Numbered p_k = new Numbered(p);
                    kilo = p_k.number();
                    if ("-k" == p_k.parameter())
                    {
                        continue;
                    }
                    else
                    {
                        kilo = 32;
                    }
                }
                // -s takes any digits, 0 included, and passes the value on unchanged. A prefix
                // other than exactly "-s" restores 123456.
                j = p.IndexOf("-s");
                if (j >= 0)
                {
                    Numbered p_s = new Numbered(p);
                    int number_0 = p_s.number();
                    if ("-s" == p_s.parameter())
                    {
                        seed = number_0;
                    }
                    else
                    {
                        seed = 123456;
                    }
                }
            }
            #endregion

            string currentDirectory = Directory.GetCurrentDirectory();

            #region manage
            // dd[1] is the root with its separator, such as "C:\". Comparing it with the whole
            // current directory tells whether the process is at the root, where appending
            // "\manage.txt" would double the separator.
            string[] dd = driveDirectoryBase(currentDirectory);
            string root = dd[1];
            string manageTextPath;
            if (currentDirectory == root)
            {
                manageTextPath = root + "manage.txt";
            }
            else
            {
                // The joined separator is always a backslash, whichever separator
                // driveDirectoryBase found.
                manageTextPath = currentDirectory + "\\manage.txt";
            }

            if (File.Exists(manageTextPath))
            {
                // Arguments are positional and must stay in the order of run's parameters, with
                // the three flags last.
                Beldadex r = new Beldadex();
                r.run(from, interval_0, interval_1, kilo, prng, seed, csv, grouping, produce_beldadex_text);
                Environment.Exit(0);
                return;
            }

            // e[0] is never written. Entries 1 to 9 become the nine lines of the new manage.txt,
            // and the values 32, 1, 37, 400 and 123456 equal the option defaults set above.
            string[] e = {"",
                          "0",
                          @"C:\",
                          "32",
                          "1",
                          "37",
                          "0",
                          "400",
                          "123456",
                          "2147483647"};

            var sb = new System.Text.StringBuilder();
            // Each value is followed by Environment.NewLine, so the file ends with a line break,
            // and Encoding.UTF8.GetBytes adds no byte order mark.
            for (int i = 1; i <= 9; i++)
            {
                sb.Append(e[i]);
                sb.Append(Environment.NewLine);
            }
            string mt = sb.ToString();
            // The stream is closed before Exit, which runs no finalizers, so the file is complete.
            var g = new FileStream(manageTextPath, FileMode.Create);
            byte[] mt_byte = System.Text.Encoding.UTF8.GetBytes(mt);
            g.Write(mt_byte, 0, mt_byte.Length);
            g.Close();
            // The process ends with code 1 after creating the file, and the next run finds the
            // file and reaches Beldadex.run.
            Environment.Exit(1);
            #endregion
        }
    }
}
