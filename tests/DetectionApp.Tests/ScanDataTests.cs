/*
 * Checks how ParseData splits tab-separated scan rows into the left and right arrays, both through
 * MainPage and through direct ProcessWaveform calls. Each row has eight columns. Even columns go
 * to the left array and odd columns to the right, and each column takes a block of 200 indexes.
 * Example: column 7 of row 0 lands at right index (7 - 1) / 2 * 200 + 0 = 600, and column 6 of row
 * 199 lands at left index 3 * 200 + 199 = 799.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace DetectionApp.Tests
{
    public class ScanDataTests : ProgramTest
    {
        private static string Rows(int count, string row)
        {
            // Every row ends in a newline, so count rows give count line ends, which is the figure
            // displayText compares with 200.
            return string.Concat(Enumerable.Repeat(row + "\n", count));
        }

        [Fact]
        public void OpenSampleScanShowsTheShippedFile()
        {
            string sample = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "Resources", "200pts.txt"));
            string shown = null;

            Ui.RunProgram(form =>
            {
                MainPage program = (MainPage)form;
                program.openScanMenuItem.PerformClick();
                shown = program.data_text.Text;
            });

            Assert.Equal(sample, ParseData.GetData());
            // The text box text is normalized to plain newlines before it is compared with the
            // file.
            Assert.Equal(sample, shown.Replace("\r\n", "\n"));
            string[] firstRow = sample.Split('\n')[0].Split('\t');
            string[] lastRow = sample.Split('\n')[199].Split('\t');
            Assert.Equal(int.Parse(firstRow[0]), ParseData.GetLeftData()[0]);
            Assert.Equal(int.Parse(firstRow[2]), ParseData.GetLeftData()[200]);
            Assert.Equal(int.Parse(firstRow[7]), ParseData.GetRightData()[600]);
            Assert.Equal(int.Parse(lastRow[6]), ParseData.GetLeftData()[799]);
        }

        [Fact]
        public void BurstOf200LinesReachesTheLeftAndRightData()
        {
            Ui.Run(() => page.displayText(Rows(199, "9\t9\t9\t9\t9\t9\t9\t9")));
            // At 199 rows the text stays under the burst threshold, so the arrays keep what they
            // held.
            Assert.NotEqual(9, ParseData.GetLeftData()[0]);

            Ui.Run(() => page.displayText(Rows(200, "1\t2\t3\t4\t5\t6\t7\t8")));

            Assert.Equal(new[] { 1, 3, 5, 7 }, new[] { 0, 200, 400, 600 }.Select(i => ParseData.GetLeftData()[i]));
            Assert.Equal(new[] { 2, 4, 6, 8 }, new[] { 0, 200, 400, 600 }.Select(i => ParseData.GetRightData()[i]));

            // A file whose last row has no newline after it is parsed to its last row.
            ParseData.ProcessWaveform(Rows(200, "5\t5\t5\t5\t5\t5\t5\t6").TrimEnd('\n'));
            // Index 799 of the right array is the last row's final column, read even though no
            // newline follows it.
            Assert.Equal(6, ParseData.GetRightData()[799]);
        }

        [Fact]
        public void ColumnsGoToTheirChannelsAndABadNumberStopsOnlyItsRow()
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                ParseData.ProcessWaveform("200\t400\tbad\t800\t1000\t1200\t1400\t1600\n" + Rows(1, "200\t400\t600\t800\t1000\t1200\t1400\t1600"));
            }
            finally
            {
                Console.SetOut(console);
            }

            // The expected averages match channel sums divided by 200. Channel 0 gets 200 from
            // both rows, giving 2. Channel 2 gets only the second row's 600, giving 3, because the
            // first row stops at its bad field.
            int[] averageOfChannel = { 2, 5, 3, 7, 4, 6, 4, 8 };
            for (int channel = 0; channel < 8; channel++)
            {
                Assert.Contains("Ch" + channel + " average is: " + averageOfChannel[channel] + "\n", output.ToString());
            }
        }

        [Fact]
        public void RowWithoutEightFieldsLeavesEarlierValues()
        {
            ParseData.ProcessWaveform(Rows(200, "1\t1\t1\t1\t1\t1\t1\t1"));

            ParseData.ProcessWaveform(Rows(199, "2\t2\t2\t2\t2\t2\t2\t2") + "2\t2\n");

            Assert.Equal(2, ParseData.GetLeftData()[798]);
            // Row 198 overwrote index 798. The two-field last row stored nothing, so index 799
            // keeps the 1 from the previous call.
            Assert.Equal(1, ParseData.GetLeftData()[799]);
        }
    }
}
