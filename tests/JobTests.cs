/*
 * Drives the add-in the way a user does: a test runs the Export command, which must leave a
 * Form_SystemSelect open, ticks one system in its checked list, clicks buttons by their text, then
 * reads the tab grids or the output text box. Windows are found through Application.OpenForms,
 * which the whole process shares. For that reason parallel runs are turned off, and Dispose closes
 * every open form after each test so that Open can expect exactly one window. The last test covers
 * the Log singleton writing to a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using IxbeZo.RevitDev.RevitDataExport;
using IxbeZo.RevitDev.RevitDataExport.Common;
using IxbeZo.RevitDev.RevitDataExport.Forms;
using IxbeZo.RevitDev.RevitDataExport.Utils;
using RevitHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RevitDataExport.Tests
{
    /// <summary>The jobs as a user does them: the command, 导出, 检查 and the log.</summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance per test, so each test gets a freshly built model;
        /// tests needing an unusual layout build their own Document instead.
        /// </summary>
        private readonly Document model = Host.BuildModel();

        public void Dispose()
        {
            // ToList copies the collection first because disposing a form takes it out of
            // Application.OpenForms, which would otherwise change during the loop.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.Dispose();
        }

        /// <summary>
        /// First throws when no non-type element has the name, so a misspelled name fails the test
        /// instead of yielding a default id. RuleTests reuses this helper.
        /// </summary>
        internal static int Id(Document doc, string name) =>
            new FilteredElementCollector(doc).WhereElementIsNotElementType().ToElements().First(e => e.Name == name).Id.IntegerValue;

        /// <summary>
        /// Depth-first walk: each child comes before its own descendants, so Find returns the first
        /// match in that order.
        /// </summary>
        private static IEnumerable<Control> All(Control root) => root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        private static T Find<T>(Control root, Func<T, bool> match) => All(root).OfType<T>().First(match);

        private static Form_SystemSelect Open(Document doc)
        {
            string message = string.Empty;
            // The command gets an empty message and element set. It must report success and leave
            // exactly one Form_SystemSelect open; otherwise Single throws.
            Assert.Equal(Result.Succeeded, new Export().Execute(Host.CommandData(doc), ref message, new ElementSet()));
            return Application.OpenForms.OfType<Form_SystemSelect>().Single();
        }

        private static string Run(Form_SystemSelect form, int system, params string[] buttons)
        {
            // The match-anything predicates take the first control of each type, so the form is
            // expected to hold one checked list and one text box. The system argument is an index:
            // 0 ticks the first listed system type.
            Find<CheckedListBox>(form, c => true).SetItemChecked(system, true);
            // Buttons are clicked in the order given, so "导出" before "检查" lets the check run on
            // the exported tables.
            foreach (string text in buttons)
                Find<Button>(form, b => b.Text == text).PerformClick();
            return Find<TextBox>(form, t => true).Text;
        }

        private static DataGridView Grid(Form form, string tab) =>
            (DataGridView)Find<TabControl>(form, t => true).TabPages.Cast<TabPage>().Single(p => p.Text == tab).Controls[0];

        [Fact]
        public void Execute_OpensTheWindowWithTheModelsSystemTypes()
        {
            var form = Open(model);

            Assert.True(form.Visible);
            Assert.Equal(new[] { "湿式消火栓系统", "生活给水系统" }, Find<CheckedListBox>(form, c => true).Items.Cast<Element>().Select(t => t.Name));
        }

        [Fact]
        public void Export_FillsOneTabPerParserWithTheCheckedSystemsElements()
        {
            var form = Open(model);
            Run(form, 0, "导出");

            // All twelve tabs appear in this order even when a kind has no elements, as the empty
            // 水表 grid below shows.
            Assert.Equal(new[] { "管道", "三通", "四通", "弯头", "喷淋", "水箱", "消火栓", "水库", "水表", "闷头", "连接", "热换气" },
                Find<TabControl>(form, t => true).TabPages.Cast<TabPage>().Select(p => p.Text));
            var pipes = Grid(form, "管道");
            Assert.Equal(4, pipes.Rows.Count);
            Assert.All(pipes.Rows.Cast<DataGridViewRow>(), r => Assert.Equal("湿式消火栓系统", r.Cells["系统类型"].Value));
            var first = pipes.Rows[0].Cells;
            // The connection-point cells hold the integer ids of the neighbouring elements, as
            // strings.
            Assert.Equal(Id(model, "消防水箱").ToString(), first["连接点1"].Value);
            Assert.Equal(Id(model, "三通 - 标准").ToString(), first["连接点2"].Value);
            // Cells are compared as strings, so the number formatting is part of what is tested.
            Assert.Equal("150", first["直径"].Value);
            Assert.Equal("6.096", first["长度"].Value);
            Assert.Equal("喷头 - 下垂型", Grid(form, "喷淋").Rows[0].Cells["名称"].Value);
            Assert.Equal(0, Grid(form, "水表").Rows.Count);
        }

        [Fact]
        public void Export_GivesAPipeWithoutALengthParameterItsRow()
        {
            var doc = new Document();
            var level = doc.Add(new Level { Name = "1F" });
            var fire = Host.AddSystem(doc, "湿式消火栓系统");
            var tank = Host.Place(fire, level, "消防水箱", BuiltInCategory.OST_MechanicalEquipment, new XYZ(0, 0, 10));
            // The pipe gets only a curve and a diameter. The assertion below shows that export
            // still writes its row, with "0" as the length.
            var pipe = doc.Add(new Pipe { Name = "标准", Category = new Category(BuiltInCategory.OST_PipeCurves), LevelId = level.Id, Location = new LocationCurve(Line.CreateBound(new XYZ(0, 0, 10), new XYZ(10, 0, 10))), Diameter = 0.5 });
            Host.Join(fire, tank, pipe, new XYZ(0, 0, 10));
            var form = Open(doc);
            Run(form, 0, "导出");

            Assert.Equal("0", Grid(form, "管道").Rows[0].Cells["长度"].Value);
        }

        [Fact]
        public void Check_PassesAWholeModel()
        {
            Assert.Equal("检查通过", Run(Open(model), 0, "导出", "检查"));
        }

        [Fact]
        public void Check_PassesATankWithoutLevelsBesideOneWithThem()
        {
            var doc = new Document();
            var level = doc.Add(new Level { Name = "1F" });
            var fire = Host.AddSystem(doc, "湿式消火栓系统");
            var full = Host.Place(fire, level, "消防水箱", BuiltInCategory.OST_MechanicalEquipment, new XYZ(0, 0, 10));
            // Only one of the two tanks has a 水位 parameter, and the check must still pass.
            full.AddParameter(new Parameter("水位", 3.5));
            var empty = Host.Place(fire, level, "消防水箱", BuiltInCategory.OST_MechanicalEquipment, new XYZ(20, 0, 10));
            Host.AddPipe(fire, level, full, empty, 100);

            Assert.Equal("检查通过", Run(Open(doc), 0, "导出", "检查"));
        }

        [Fact]
        public void Check_ShowsASprinklerOnAFittingAndTheMissingTank()
        {
            var doc = new Document();
            var level = doc.Add(new Level { Name = "1F" });
            var fire = Host.AddSystem(doc, "湿式消火栓系统");
            var tee = Host.Place(fire, level, "三通", BuiltInCategory.OST_PipeFitting, new XYZ(0, 0, 10));
            var head = Host.Place(fire, level, "喷头", BuiltInCategory.OST_Sprinklers, new XYZ(0, 5, 10));
            Host.Join(fire, tee, head, new XYZ(0, 5, 10));

            // The sprinkler sits on a tee and there is no tank. Each failure is one line joined by
            // Environment.NewLine, and the missing tank is reported with id 0.
            Assert.Equal($"喷淋 {head.Id.IntegerValue} 喷头：喷头只能连接管道{Environment.NewLine}水箱 0 水箱：缺少水箱或水池对象",
                Run(Open(doc), 0, "导出", "检查"));
        }

        [Fact]
        public void Log_WritesErrorAndInfoLines()
        {
            string path = Path.GetTempFileName();
            Singleton<Log>.Instance.SetLogPath(path);
            Singleton<Log>.Instance.WriteError("出错");
            Singleton<Log>.Instance.WriteInfo("信息");

            // The file is read before it is deleted. Each entry must be exactly one line:
            // two-digit date and time fields with milliseconds, the level, a colon, then the
            // message.
            var lines = File.ReadAllLines(path);
            File.Delete(path);
            Assert.Equal(2, lines.Length);
            Assert.Matches(@"^\d\d-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3} Error:出错$", lines[0]);
            Assert.Matches(@"^\d\d-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3} Info:信息$", lines[1]);
        }
    }
}
