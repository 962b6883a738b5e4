/*
 * Checks the program end to end. Each test makes a fresh temporary folder, usually writes
 * manage.txt there with managed, and runs beldadex.dll through dotnet with that folder as working
 * directory. It then compares the exit code, standard output, standard error and any written
 * files. With manage.txt's contents fixed, the expected rows and lengths are fixed too, so a
 * change to a generator, the idling or the formatting shows up as a different row.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Telvalin.Tabulate.Tests
{
    /// <summary>
    /// Runs the built program as a process in a fresh folder, as a user does; Main ends in
    /// Environment.Exit, so it cannot be called in the test process.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// This is the first output line of "-r -k1" with managed's settings: 20 two-digit numbers,
        /// each followed by a space.
        /// </summary>
        private const string FIRST_ROW = "23 34 05 07 13 31 18 13 27 35 10 13 01 12 08 13 07 12 02 20 ";

        #region helpers
        private static string folder()
        {
            // The Guid name keeps tests that run in parallel from sharing a folder.
            string f = Path.Combine(Path.GetTempPath(), "beldadex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(f);
            return f;
        }

        /// <summary>
        /// Writes manage.txt where the program looks for it, "folder\manage.txt", with the given
        /// output directory on line 2.
        /// </summary>
        private static string managed(string outputDirectory = null)
        {
            string f = folder();
            File.WriteAllLines(f + "\\manage.txt", new[] { "0", outputDirectory ?? f + "/", "32", "1", "37", "0", "400", "123456", "2147483647" });
            return f;
        }

        private static (int code, string output, string error) run(string folder, params string[] args)
        {
            var info = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = folder,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // The dll is taken from the test's own output directory, so the program has to be
            // built next to the tests.
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "beldadex.dll"));
            foreach (string a in args)
            {
                info.ArgumentList.Add(a);
            }
            using var p = Process.Start(info);
            string output = p.StandardOutput.ReadToEnd();
            string error = p.StandardError.ReadToEnd();
            p.WaitForExit();
            return (p.ExitCode, output, error);
        }

        private static string firstRow(string folder, params string[] args)
        {
            // This returns the text before the first newline, with its trailing space kept.
            return run(folder, args).output.Split('\n')[0];
        }
        #endregion

        [Fact]
        public void firstRunWritesDefaultManageText()
        {
            string f = folder();
            Assert.Equal(1, run(f).code);
            Assert.Equal(new[] { "0", @"C:\", "32", "1", "37", "0", "400", "123456", "2147483647" }, File.ReadAllLines(f + "\\manage.txt"));
            Assert.Empty(Directory.GetFileSystemEntries(f));
        }

        [Fact]
        public void defaultRunWritesTableToOutputDirectory()
        {
            string f = managed();
            Assert.Equal(0, run(f).code);
            string table = File.ReadAllText(Path.Combine(f, "beldadex.txt"));
            Assert.Equal(32770, table.Length);
            // Every full row holds 20 numbers from 01 to 37, and the last row holds 1 to 19; each
            // row ends in a newline.
            Assert.Matches(@"\A(((0[1-9]|[12]\d|3[0-7]) ){20}\n)*((0[1-9]|[12]\d|3[0-7]) ){1,19}\n\z", table);
        }

        [Fact]
        public void standardOutputFollowsSizeIdlingAndSeed()
        {
            string f = managed();
            var r = run(f, "-r", "-k1");
            Assert.Equal(0, r.code);
            Assert.Equal(1025, r.output.Length);
            Assert.StartsWith(FIRST_ROW + "\n", r.output);
            Assert.False(File.Exists(Path.Combine(f, "beldadex.txt")));
            // Setting -f0 changes the first row, which shows that the idling draws move the
            // sequence.
            Assert.Equal("32 11 02 02 07 05 16 23 11 37 18 08 24 05 32 13 15 26 32 21 ", firstRow(f, "-r", "-k1", "-f0"));
            Assert.Equal("19 25 23 04 11 26 28 35 34 28 37 09 15 03 30 35 17 24 01 02 ", firstRow(f, "-r", "-k1", "-f0", "-s7"));
            // Seed 0 is replaced by Environment.TickCount, so two runs are expected to differ.
            Assert.NotEqual(run(f, "-r", "-k1", "-s0").output, run(f, "-r", "-k1", "-s0").output);
        }

        [Fact]
        public void csvPadsTheLastRow()
        {
            string[] rows = run(managed(), "-r", "-k1", "-c").output.Split('\n');
            // After splitting there are 16 full rows, a 17th row with 16 numbers and four empty
            // fields, and an empty string after the final newline.
            Assert.Equal(18, rows.Length);
            Assert.All(rows[..16], row => Assert.Matches(@"^(\d\d,){20}$", row));
            Assert.Matches(@"^(\d\d,){16},{4}$", rows[16]);
        }

        [Fact]
        public void rangesBoundTheNumbers()
        {
            string f = managed();
            // Each option is paired with its expected lowest and highest value; a 1-kilobyte table
            // is expected to reach both ends. Setting -g uses the fixed grouping range 0 to 63.
            foreach (var (option, low, high) in new[] { ("-6", 1, 43), ("-m", 1, 31), ("-i5-9", 5, 9), ("-g", 0, 63) })
            {
                var numbers = run(f, "-r", "-k1", option).output.Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
                Assert.Equal(low, numbers.Min());
                Assert.Equal(high, numbers.Max());
            }
            Assert.Equal("11 27 50 45 10 42 01 62 51 06 40 50 43 22 44 13 45 22 11 20 ", firstRow(f, "-r", "-k1", "-g"));
            // A malformed -i goes back to 1..37, undoing -6.
            Assert.Equal(FIRST_ROW, firstRow(f, "-r", "-k1", "-6", "-i-37"));
        }

        [Theory]
        [InlineData("-pr", "18 02 19 21 13 11 30 19 22 35 35 24 16 27 15 14 12 25 26 34 ")]
        [InlineData("-ps", "34 06 22 31 12 22 25 18 22 14 28 31 25 19 20 19 14 26 05 29 ")]
        [InlineData("-pw", "09 02 26 20 01 25 25 36 04 16 19 17 16 02 36 29 24 10 05 21 ")]
        [InlineData("-px", "06 33 31 24 26 25 17 30 23 16 16 24 21 07 02 26 12 19 30 18 ")]
        public void generatorOptionsChooseTheGenerator(string option, string row)
        {
            // Each generator option, with managed's settings, yields one fixed first row.
            Assert.Equal(row, firstRow(managed(), "-r", "-k1", option));
        }

        [Fact]
        public void versionOptionsPrintTheGuide()
        {
            string f = managed();
            var plain = run(f, "-V");
            var comments = run(f, "-VC");
            // Both version options exit with 1 and print the guide only to standard error; -VC
            // adds a comment to each line.
            Assert.Equal((1, 1), (plain.code, comments.code));
            Assert.Contains("beldadex -px      \n", plain.error);
            Assert.Contains("beldadex -px      # Xorshift \n", comments.error);
            Assert.Equal("", plain.output + comments.output);
        }

        [Fact]
        public void missingOutputDirectoryWritesErrorText()
        {
            string f = folder();
            string missing = managed(f + "/missing/");
            Assert.Equal(1, run(missing).code);
            Assert.Equal("r.createBeldadexText(" + f + "/missing/beldadex.txt, 1, true)", File.ReadAllText(Path.Combine(missing, "error.txt")));
            // A locked manage.txt is reported in error.txt, and -r, which needs no path, still draws.
            string locked = managed();
            // FileShare.None keeps the child process from opening manage.txt while the stream
            // stays open.
            using (new FileStream(locked + "\\manage.txt", FileMode.Open, FileAccess.Read, FileShare.None))
            {
                var r = run(locked, "-r", "-k1");
                Assert.Equal((0, 1025), (r.code, r.output.Length));
            }
            Assert.StartsWith("System.IO.IOException e4", File.ReadAllText(Path.Combine(locked, "error.txt")));
        }
    }
}
