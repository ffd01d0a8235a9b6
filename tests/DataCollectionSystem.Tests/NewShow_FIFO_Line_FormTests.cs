using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZedGraph;

namespace DataCollectionSystem.Tests
{
    // Each test opens the window in a working folder of its own holding
    // FIFO_Data/G/S/FIFO2024-05-01-120000.cap (25,000 doubles, value i at index i),
    // FIFO2024-05-01-235959.cap (5,000 doubles of -3.25, shorter than its one-second span) and notes.txt.
    public class NewShow_FIFO_Line_FormTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly string oldDirectory = Environment.CurrentDirectory;
        private readonly NewShow_FIFO_Line_Form form;

        public NewShow_FIFO_Line_FormTests()
        {
            string group = Path.Combine(folder, "FIFO_Data", "G", "S");
            Directory.CreateDirectory(group);
            File.WriteAllBytes(Path.Combine(group, "FIFO2024-05-01-120000.cap"),
                Enumerable.Range(0, 25000).SelectMany(i => BitConverter.GetBytes((double)i)).ToArray());
            File.WriteAllBytes(Path.Combine(group, "FIFO2024-05-01-235959.cap"),
                Enumerable.Repeat(-3.25, 5000).SelectMany(BitConverter.GetBytes).ToArray());
            File.WriteAllText(Path.Combine(group, "notes.txt"), "notes");
            Environment.CurrentDirectory = folder;
            form = new NewShow_FIFO_Line_Form();
            form.Show();
        }

        public void Dispose()
        {
            form.Close();
            Environment.CurrentDirectory = oldDirectory;
            Directory.Delete(folder, true);
        }

        private T Find<T>(string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        private void SelectRecording(string name = "FIFO2024-05-01-120000")
        {
            TreeView tree = Find<TreeView>("treeView1");
            tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == name);
        }

        private string[] CsvFiles()
        {
            return Directory.GetFiles(folder, "*.csv");
        }

        // Waits, pumping the window's messages, until the condition holds and then stays so for half a second.
        private static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(120);
            int steady = 0;
            while (steady < 5 && DateTime.Now < end)
            {
                Thread.Sleep(100);
                Application.DoEvents();
                steady = condition() ? steady + 1 : 0;
            }
        }

        [Fact]
        public void ListsTheCapFilesAndSelectingOneFillsTheTimes()
        {
            TreeView tree = Find<TreeView>("treeView1");
            TreeNode group = Assert.Single(tree.Nodes.Cast<TreeNode>());
            TreeNode subgroup = Assert.Single(group.Nodes.Cast<TreeNode>());
            Assert.Equal("G", group.Text);
            Assert.Equal("S", subgroup.Text);
            Assert.Equal(new[] { "FIFO2024-05-01-120000", "FIFO2024-05-01-235959" },
                subgroup.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));

            SelectRecording();
            Assert.Equal(new DateTime(2024, 5, 1), Find<DateTimePicker>("dateTimePicker1").Value.Date);
            Assert.Equal(new DateTime(2024, 5, 1), Find<DateTimePicker>("dateTimePicker2").Value.Date);
            Assert.Equal(new[] { 12m, 0m, 0m, 12m, 0m, 1m },
                new[] { "numericUpDown1", "numericUpDown2", "numericUpDown3", "numericUpDown6", "numericUpDown5", "numericUpDown4" }
                    .Select(name => Find<NumericUpDown>(name).Value));

            SelectRecording("FIFO2024-05-01-235959");
            Assert.Equal(new DateTime(2024, 5, 2), Find<DateTimePicker>("dateTimePicker2").Value.Date);
            Assert.Equal(new[] { 0m, 0m, 0m }, new[] { "numericUpDown6", "numericUpDown5", "numericUpDown4" }
                .Select(name => Find<NumericUpDown>(name).Value));
        }

        [Fact]
        public void ViewWaveformPlotsTheChosenSecondFromXZeroEachTime()
        {
            ZedGraphControl chart = Find<ZedGraphControl>("zedGraphControl1");
            IPointList points = chart.GraphPane.CurveList[0].Points;
            SelectRecording();
            for (int run = 0; run < 2; run++)
            {
                Find<Button>("button1").PerformClick();
                WaitFor(() => points.Count == 20000);
                Assert.Equal(20000, points.Count);
                Assert.Equal(0, points[0].X);
                Assert.Equal(19999, points[19999].X);
                Assert.Equal(19999, points[19999].Y);
                Assert.Equal(1010, chart.GraphPane.YAxis.Scale.Max);
            }
        }

        [Fact]
        public void ExportWritesTheChosenSecondToCsv()
        {
            SelectRecording();
            Find<Button>("button3").PerformClick();
            WaitFor(() => CsvFiles().Length == 1 && File.ReadAllLines(CsvFiles()[0]).Length == 20000);
            string file = Assert.Single(CsvFiles());
            Assert.Equal(Enumerable.Range(0, 20000).Select(i => i.ToString()), File.ReadAllLines(file));
        }

        [Fact]
        public void ExportOfARecordingShorterThanItsSpanStillLetsViewWaveformPlot()
        {
            SelectRecording("FIFO2024-05-01-235959");
            Find<Button>("button3").PerformClick();
            WaitFor(() => CsvFiles().Length == 1 && File.ReadAllLines(CsvFiles()[0]).Length == 5000);
            Assert.Equal(Enumerable.Repeat("-3.25", 5000), File.ReadAllLines(Assert.Single(CsvFiles())));

            IPointList points = Find<ZedGraphControl>("zedGraphControl1").GraphPane.CurveList[0].Points;
            SelectRecording();
            Find<Button>("button1").PerformClick();
            WaitFor(() => points.Count == 20000);
            Assert.Equal(20000, points.Count);
        }

        [Fact]
        public void AnEmptySpanExportsAndPlotsNothing()
        {
            SelectRecording();
            Find<NumericUpDown>("numericUpDown4").Value = 0;
            Find<Button>("button3").PerformClick();
            WaitFor(() => CsvFiles().Length == 1);
            Assert.Empty(File.ReadAllLines(Assert.Single(CsvFiles())));

            IPointList points = Find<ZedGraphControl>("zedGraphControl1").GraphPane.CurveList[0].Points;
            Find<Button>("button1").PerformClick();
            WaitFor(() => points.Count == 0);
            Assert.Equal(0, points.Count);
        }

        [Fact]
        public void ChartMenuIsInChinese()
        {
            ZedGraphControl chart = Find<ZedGraphControl>("zedGraphControl1");
            chart.ContextMenuStrip.Show(chart, new Point(100, 100));
            ToolStripItemCollection items = chart.ContextMenuStrip.Items;
            Assert.Equal("复制", items["copy"].Text);
            Assert.Equal("另存图表...", items["save_as"].Text);
            Assert.Equal("还原缩放", items["unzoom"].Text);
            chart.ContextMenuStrip.Close();
        }
    }
}
