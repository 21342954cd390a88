/*
 * Lets the user tick piping system types, fills one read-only table per parser with the matching
 * elements, then checks the hydraulic network read back from those tables. The constructor points
 * ElementUtil at the active document before any element is read. Export_Click rebuilds every tab
 * in parser order. Check_Click reads the tabs through NetWorkHelper, so it sees only what the last
 * export left there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Braletor.Revit.Utility;
using IxbeZo.RevitDev.RevitDataExport.Common;
using IxbeZo.RevitDev.RevitDataExport.Engine;
using IxbeZo.RevitDev.RevitDataExport.Parser;
using IxbeZo.RevitDev.RevitDataExport.Utils;

namespace IxbeZo.RevitDev.RevitDataExport.Forms
{
    /// <summary>
    /// 系统选择：勾选管道系统类型后导出每类构件的表格，再由表格检查水力管网
    /// </summary>
    public class Form_SystemSelect : Form
    {
        private readonly Document doc;

        private readonly List<BaseParser> parsers = new List<BaseParser>
        {
            new PipeParser(), new SanTongParser(), new SiTongParser(), new WanTouParser(),
            new PenLinParser(), new ShuiXiangParser(), new XiaoHuoShuanParser(), new ShuiKuParser(),
            new ShuiBiaoParser(), new MenTouParser(), new LianJieParser(), new ReHuanQiParser()
        };

        private readonly CheckedListBox systemList = new CheckedListBox { Name = "systemList", Dock = DockStyle.Fill, CheckOnClick = true, DisplayMember = "Name" };

        private readonly TabControl tabControl = new TabControl { Name = "tabControl", Dock = DockStyle.Fill };

        private readonly TextBox resultText = new TextBox { Name = "resultText", Dock = DockStyle.Bottom, Height = 120, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };

        public Form_SystemSelect(ExternalCommandData commandData)
        {
            doc = commandData.Application.ActiveUIDocument.Document;
            ElementUtil.SetDocument(doc);
            // Holds the type elements themselves, shown by Name, so Export_Click can cast ticked
            // items back to Element.
            systemList.Items.AddRange(ElementUtil.GetElements(new List<Type> { typeof(PipingSystemType) }, isType: true).ToArray());

            var exportButton = new Button { Text = "导出", Dock = DockStyle.Bottom };
            exportButton.Click += Export_Click;
            var checkButton = new Button { Text = "检查", Dock = DockStyle.Bottom };
            checkButton.Click += Check_Click;
            var systemPanel = new Panel { Dock = DockStyle.Left, Width = 200 };
            // Docking runs from the last added control, so the check button sits lowest, the
            // export button sits above it, and the list fills the rest.
            systemPanel.Controls.AddRange(new Control[] { systemList, exportButton, checkButton });

            Text = "系统选择";
            Size = new Size(1000, 600);
            // In the same way the left panel docks first, the result box takes the bottom of what
            // remains, and the tab control fills the rest.
            Controls.AddRange(new Control[] { tabControl, resultText, systemPanel });
        }

        /// <summary>
        /// 每个解析器一页：一列一个属性，一行一个所选系统的构件
        /// </summary>
        private void Export_Click(object sender, EventArgs e)
        {
            var systemTypeIds = systemList.CheckedItems.Cast<Element>().Select(t => t.Id).ToList();
            tabControl.TabPages.Clear();
            foreach (BaseParser parser in parsers)
            {
                // A null system type gives a null id, which matches no ticked type. Rows without
                // properties are dropped.
                var rows = parser.GetElements(doc)
                    .Where(elem => systemTypeIds.Contains(ParameterOperator.GetElementPipingSystemType(elem)?.Id))
                    .Select(parser.PropertyParse).Where(row => row.Any()).ToList();
                var grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true };
                // Columns are the union of property names over all rows, in first-seen order; for
                // example, rows [名称, ID] and [名称, 长度] give the columns 名称, ID and 长度.
                foreach (var property in rows.SelectMany(row => row))
                {
                    if (!grid.Columns.Contains(property.Item1))
                        grid.Columns.Add(property.Item1, property.Item1);
                }
                foreach (var row in rows)
                {
                    int index = grid.Rows.Add();
                    // A property missing from this row leaves its cell empty.
                    row.ForEach(property => grid.Rows[index].Cells[property.Item1].Value = property.Item2);
                }
                var page = new TabPage(parser.GetParserName());
                page.Controls.Add(grid);
                tabControl.TabPages.Add(page);
            }
        }

        private void Check_Click(object sender, EventArgs e)
        {
            var result = NetWorkHelper.Check(NetWorkHelper.GetModelList(tabControl));
            // On failure, each failed model gets one line with its model name, id, element name
            // and reason.
            resultText.Text = result.Result ? "检查通过"
                : string.Join(Environment.NewLine, result.FailList.Select(f => $"{f.ModelName} {f.ID} {f.Name}：{f.FailReason}"));
        }
    }
}
