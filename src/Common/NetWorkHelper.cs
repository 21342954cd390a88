/*
 * Turns the tabbed grids of an export form into a RevitNetWork and validates the result.
 * GetModelList reads each tab by its caption and hands the tab's grid to a type parser. Each
 * parser first builds a shared LinkModel or NodeModel from the row through GetBaseLinkModel or
 * GetBaseNodeModel. It copies that model's public properties onto the specific view model by
 * reflection, then fills the type-specific columns matched by header text. Check runs on the
 * assembled network afterwards and collects one FailModel per broken rule. Parse exceptions from
 * malformed numeric cells are not caught here and reach the caller.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using IxbeZo.RevitDev.RevitDataExport.Utils;
using Hydro.Core.Model;
using Hydro.Inp;
using Hydro.Revit;
using Hydro.Revit.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace IxbeZo.RevitDev.RevitDataExport.Common
{
    public static class NetWorkHelper
    {
        #region 方法

        /// <summary>
        /// Returns a CheckModel that starts passing and is switched to failing by any of three
        /// rules: a pipe missing an end node, a nozzle not named as any pipe end, or no water
        /// source. Every failure is collected instead of stopping at the first, so one call reports
        /// all problems.
        /// </summary>
        public static CheckModel Check(RevitNetWork model)
        {
            CheckModel result = new CheckModel() { Result = true };
            // Holds every pipe end ID from both Node2 and Node1, keeping duplicates. It serves
            // only as the membership list for the nozzle rule.
            List<string> nodes = new List<string>();
            nodes.AddRange(model.Pipes.Select(c => c.Node2).ToList());
            nodes.AddRange(model.Pipes.Select(c => c.Node1).ToList());
            // junctionIds is built but not read by any rule below.
            List<string> junctionIds = model.Junctions.Select(c => c.ID).ToList();

            // Null and empty node strings both count as missing. Grid parsing turns null cells
            // into empty strings through Convert.ToString, so blank connection cells end up in
            // this rule.
            var unconnectedPipes = model.Pipes.Where(c => string.IsNullOrEmpty(c.Node1) || string.IsNullOrEmpty(c.Node2));
            if (unconnectedPipes.Any())
            {
                result.Result = false;
                unconnectedPipes.ToList().ForEach(c =>
                {
                    result.FailList.Add(new FailModel() { ID = c.ID, Name = c.Name, Type = Hydro.Core.ObjectEnum.FailType.连接件类型错误, ModelName = "管道", FailReason = "缺少Node1或Node2连接属性" });
                }

                );
            }

            // A nozzle passes only if its ID equals some pipe's Node1 or Node2. For a pipe with
            // ends "N5" and "J2", nozzle "N5" passes and "N6" fails, because junction and valve
            // ends are not consulted here.
            var unconnectedNozzles = model.Nozzles.Where(c => !nodes.Contains(c.ID));
            if (unconnectedNozzles.Any())
            {
                result.Result = false;
                unconnectedNozzles.ToList().ForEach(c =>
                result.FailList.Add(new FailModel() { ID = c.ID, Name = c.Name, Type = Hydro.Core.ObjectEnum.FailType.喷淋连接件错误, ModelName = "喷淋", FailReason = "喷头只能连接管道" })
                );
            }

            // Either a tank or a reservoir counts as the water source.
            var hasTank = model.Tanks.Any();
            var hasReservoir = model.Reservos.Any();
            // The missing-source failure belongs to no element, so it is added once with ID "0"
            // and the tank name.
            if (!hasTank && !hasReservoir)
            {
                result.Result = false;
                result.FailList.Add(new FailModel() { ID = "0", Name = "水箱", ModelName = "水箱", Type = Hydro.Core.ObjectEnum.FailType.缺少水池, FailReason = "缺少水箱或水池对象" });
            }
            return result;
        }

        /// <summary>
        /// Dispatches each tab page by its exact caption text and ignores pages with any other
        /// caption. The order of tabs sets the order in which the lists are added to the network.
        /// </summary>
        public static RevitNetWork GetModelList(TabControl pageContainer)
        {
            RevitNetWork result = new RevitNetWork();

            foreach (TabPage page in pageContainer.TabPages)
            {
                string pageName = page.Text;
                // Only the first child control is read, so the grid must be the page's first
                // control. Any other control type makes the as cast yield null, and every parser
                // returns an empty list for a null grid.
                DataGridView dgv = page.Controls[0] as DataGridView;
                switch (pageName)
                {
                    case "管道":
                        var pipes = GetPipeModel(dgv);
                        result.AddPipes(pipes);
                        break;

                    case "阀门":
                        var valves = GetValveModel(dgv);

                        result.AddValves(valves);
                        break;

                    case "喷淋":
                        var nozzles = GetNozzleModel(dgv);

                        result.AddNozzles(nozzles);
                        break;

                    case "消火栓":
                        var hydrantBoxs = GetHydrantBoxModel(dgv);
                        result.AddHydrantBoxs(hydrantBoxs);
                        break;

                    case "水泵":
                        var wps = GetWaterPumpModel(dgv);
                        result.AddPumps(wps);
                        break;

                    case "水箱":
                        var wts = GetWaterTankModel(dgv);

                        result.AddTanks(wts);
                        break;

                    // Elbows, tees, crosses and other fittings all go through GetOtherModel and
                    // land in the same junction list.
                    case "弯头":
                    case "三通":
                    case "四通":
                    case "其他":
                        var others = GetOtherModel(dgv);
                        result.AddJunctions(others);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Builds one PipeViewModel per grid row, from the base link fields plus the system type,
        /// bounding box text and floor.
        /// </summary>
        private static List<PipeViewModel> GetPipeModel(DataGridView dgv)
        {
            List<PipeViewModel> result = new List<PipeViewModel>();
            if (dgv != null)
            {
                for (int i = 0; i < dgv.Rows.Count; i++)
                {
                    LinkModel baseLink = GetBaseLinkModel(dgv, i);
                    PipeViewModel pipe = new PipeViewModel();
                    // This copies every public LinkModel property through reflection, which works
                    // only because the target is a LinkModel as well. It carries name, ID, ends,
                    // diameter, length and roughness from GetBaseLinkModel.
                    foreach (var property in typeof(LinkModel).GetProperties())
                    {
                        property.SetValue(pipe, property.GetValue(baseLink));
                    }

                    pipe.Node1 = baseLink.Node1;
                    pipe.Node2 = baseLink.Node2;

                    // Type-specific headers here need an exact match, unlike the substring
                    // matching in GetBaseLinkModel. A column absent from the grid leaves that
                    // property at its default.
                    for (int j = 0; j < dgv.Columns.Count; j++)
                    {
                        DataGridViewColumn dataGridViewColumn = dgv.Columns[j];

                        DataGridViewCell dataGridViewCell = dgv.Rows[i].Cells[j];
                        switch (dataGridViewColumn.HeaderText)
                        {
                            case "系统类型":
                                pipe.SystemType = Convert.ToString(dataGridViewCell.Value);
                                break;

                            case "包围框":
                                // The bounding box cell is stored as its raw text. Pipes never use
                                // it for coordinates, unlike the node types, which get X, Y and
                                // Elev from it.
                                pipe.PositionJson = Convert.ToString(dataGridViewCell.Value);
                                break;

                            case "楼层":
                                pipe.Floor = Convert.ToString(dataGridViewCell.Value);
                                break;
                        }
                    }
                    result.Add(pipe);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds nozzles from NodeModel fields plus the K factor, explicit end nodes and the
        /// shared descriptive columns.
        /// </summary>
        private static List<NozzleViewModel> GetNozzleModel(DataGridView dgv)
        {
            List<NozzleViewModel> nozzles = new List<NozzleViewModel>();
            if (dgv != null)
            {
                for (int i = 0; i < dgv.Rows.Count; i++)
                {
                    NodeModel baseNode = GetBaseNodeModel(dgv, i);

                    // Rows whose name lacks 喷 are skipped, so the nozzle list can be shorter than
                    // the grid. A null name cell becomes "" through Convert.ToString and is
                    // skipped as well.
                    if (!baseNode.Name.Contains("喷"))
                    {
                        continue;
                    }
                    NozzleViewModel nozzle = new NozzleViewModel();
                    foreach (var property in typeof(NodeModel).GetProperties())
                    {
                        property.SetValue(nozzle, property.GetValue(baseNode));
                    }

                    for (int j = 0; j < dgv.Columns.Count; j++)
                    {
                        DataGridViewColumn dataGridViewColumn = dgv.Columns[j];

                        DataGridViewCell dataGridViewCell = dgv.Rows[i].Cells[j];
                        switch (dataGridViewColumn.HeaderText)
                        {
                            case "系统类型":
                                nozzle.SystemType = Convert.ToString(dataGridViewCell.Value);
                                break;

                            case "包围框":
                                nozzle.PositionJson = Convert.ToString(dataGridViewCell.Value);

                                break;

                            case "K系数":
                                // float.Parse uses the current culture's number format. A null
                                // cell gives 0, but blank or non-numeric text throws and aborts
                                // the whole GetModelList call.
                                nozzle.FlowCoefficient = dataGridViewCell.Value != null ? float.Parse(dataGridViewCell.Value.ToString()) : 0;
                                break;

                            case "连接点1":
                                // End nodes fall back to an empty string when the cell is null,
                                // which matches how the link parsers treat empty cells.
                                nozzle.Node1 = dataGridViewCell.Value != null ? dataGridViewCell.Value.ToString() : "";
                                break;

                            case "连接点2":
                                nozzle.Node2 = dataGridViewCell.Value != null ? dataGridViewCell.Value.ToString() : "";
                                break;

                            case "楼层":
                                nozzle.Floor = Convert.ToString(dataGridViewCell.Value);
                                break;
                        }
                    }
                    nozzles.Add(nozzle);
                }
            }
            return nozzles;
        }

        /// <summary>
        /// Pumps are read as links, so they keep the base link's ends, diameter, length and
        /// roughness, plus the three shared descriptive columns.
        /// </summary>
        private static List<WaterPumpViewModel> GetWaterPumpModel(DataGridView dgv)
        {
            List<WaterPumpViewModel> result = new List<WaterPumpViewModel>();
            if (dgv != null)
            {
                for (int i = 0; i < dgv.Rows.Count; i++)
                {
                    LinkModel baseLink = GetBaseLinkModel(dgv, i);
                    WaterPumpViewModel pump = new WaterPumpViewModel();
                    foreach (var property in typeof(LinkModel).GetProperties())
                    {
                        property.SetValue(pump, property.GetValue(baseLink));
                    }

                    for (int j = 0; j < dgv.Columns.Count; j++)
                    {
                        DataGridViewColumn dataGridViewColumn = dgv.Columns[j];

                        DataGridViewCell dataGridViewCell = dgv.Rows[i].Cells[j];
                        switch (dataGridViewColumn.HeaderText)
                        {
                            case "系统类型":
                                pump.SystemType = Convert.ToString(dataGridViewCell.Value);
                                break;

                            case "包围框":
                                pump.PositionJson = Convert.ToString(dataGridViewCell.Value);
                                break;

                            case "楼层":
                                pump.Floor = Convert.ToString(dataGridViewCell.Value);
                                break;
                        }
                    }
                    result.Add(pump);
                }
            }
            return result;
        }

        /// <summary>
        /// Hydrant boxes are nodes with only the shared descriptive columns. Their X, Y and Elev
        /// come from the bounding box centre set in GetBaseNodeModel.
        /// </summary>
        private static List<HydrantBoxViewModel> GetHydrantBoxModel(DataGridView dgv)
        {
            List<HydrantBoxViewModel> result = new List<HydrantBoxViewModel>();
            if (dgv != null)
            {
                for (int i = 0; i < dgv.Rows.Count; i++)
                {
                    NodeModel baseNode = GetBaseNodeModel(dgv, i);
                    HydrantBoxViewModel node = new HydrantBoxViewModel();
                    foreach (var property in typeof(NodeModel).GetProperties())
                    {
                        property.SetValue(node, property.GetValue(baseNode));
                    }

                    for (int j = 0; j < dgv.Columns.Count; j++)
                    {
                        DataGridViewColumn dataGridViewColumn = dgv.Columns[j];

                        DataGridViewCell dataGridViewCell = dgv.Rows[i].Cells[j];
                        switch (dataGridViewColumn.HeaderText)
                        {
                            case "系统类型":
                                node.SystemType = Convert.ToString(dataGridViewCell.Value);
                                break;

                            case "包围框":
                                node.PositionJson = Convert.ToString(dataGridViewCell.Value);

                                break;

                            case "楼层":
                                node.Floor = Convert.ToString(dataGridViewCell.Value);
                                break;
                        }
                    }
                    result.Add(node);
                }
            }
            return result;
        }

        /// <summary>
        /// Tanks add initial, minimum and maximum water levels to the base node fields. Any null
        /// level cell gives 0.
        /// </summary>
        private static List<WaterTankViewModel> GetWaterTankModel(DataGridView dgv)
        {
            List<WaterTankViewModel> result = new List<WaterTankViewModel>();
            if (dgv != null)
            {
                for (int i = 0; i < dgv.Rows.Count; i++)
                {
                    NodeModel baseNode = GetBaseNodeModel(dgv, i);
                    WaterTankViewModel node = new WaterTankViewModel();
                    foreach (var property in typeof(NodeModel).GetProperties())
                    {
                        property.SetValue(node, property.GetValue(baseNode));
                    }

                    for (int j = 0; j < dgv.Columns.Count; j++)
                    {
                        DataGridViewColumn dataGridViewColumn = dgv.Columns[j];

                        DataGridViewCell dataGridViewCell = dgv.Rows[i].Cells[j];
                        switch (dataGridViewColumn.HeaderText)
                        {
                            case "系统类型":
                                node.SystemType = Convert.ToString(dataGridViewCell.Value);
                                break;

                            case "包围框":
                                node.PositionJson = Convert.ToString(dataGridViewCell.Value);
                                break;

                            case "水位":
                                // The three level columns parse like the K factor: a null cell
                                // gives 0, and blank or non-numeric text throws.
                                node.InitLevel = dataGridViewCell.Value != null ? float.Parse(dataGridViewCell.Value.ToString()) : 0;
                                break;

                            case "最低水位":
                                node.MinLevel = dataGridViewCell.Value != null ? float.Parse(dataGridViewCell.Value.ToString()) : 0;
                                break;

                            case "最高水位":
                                node.MaxLevel = dataGridViewCell.Value != null ? float.Parse(dataGridViewCell.Value.ToString()) : 0;
                                break;

                            case "楼层":
                                node.Floor = Convert.ToString(dataGridViewCell.Value);
                                break;
                        }
                    }
                    // Elev is forced to 0 after all columns are read, which overrides the height
                    // GetBaseNodeModel took from the bounding box. A tank's elevation therefore
                    // never depends on the grid.
                    node.Elev = 0;
                    result.Add(node);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a junction per row for every fitting tab. Up to four connection columns are
        /// folded into Node1 and Node2.
        /// </summary>
        private static List<JunctionViewModel> GetOtherModel(DataGridView dgv)
        {
            List<JunctionViewModel> result = new List<JunctionViewModel>();
            if (dgv != null)
            {
                for (int i = 0; i < dgv.Rows.Count; i++)
                {
                    NodeModel baseNode = GetBaseNodeModel(dgv, i);
                    JunctionViewModel node = new JunctionViewModel();
                    foreach (var property in typeof(NodeModel).GetProperties())
                    {
                        property.SetValue(node, property.GetValue(baseNode));
                    }

                    for (int j = 0; j < dgv.Columns.Count; j++)
                    {
                        DataGridViewColumn dataGridViewColumn = dgv.Columns[j];

                        DataGridViewCell dataGridViewCell = dgv.Rows[i].Cells[j];
                        switch (dataGridViewColumn.HeaderText)
                        {
                            case "系统类型":
                                node.SystemType = Convert.ToString(dataGridViewCell.Value);
                                break;

                            case "包围框":
                                node.PositionJson = Convert.ToString(dataGridViewCell.Value);
                                break;

                            case "楼层":
                                node.Floor = Convert.ToString(dataGridViewCell.Value);
                                break;

                            case "连接点1":
                                node.Node1 = Convert.ToString(dataGridViewCell.Value);
                                break;

                            case "连接点2":
                                node.Node2 = Convert.ToString(dataGridViewCell.Value);
                                break;

                            // The third and fourth ends are appended to Node1 with a comma. Ends
                            // P1, P2 and P3 give Node1 "P1,P3" and Node2 "P2"; with a fourth end
                            // P4, Node1 becomes "P1,P3,P4". This relies on 连接点1 coming before 连接点3
                            // in column order, because the 连接点1 case overwrites Node1. An empty
                            // third cell still appends a comma, giving "P1,".
                            case "连接点3":
                                node.Node1 = node.Node1 + "," + Convert.ToString(dataGridViewCell.Value);
                                break;

                            case "连接点4":
                                node.Node1 = node.Node1 + "," + Convert.ToString(dataGridViewCell.Value);
                                break;
                        }
                    }
                    result.Add(node);
                }
            }
            return result;
        }

        /// <summary>
        /// Valves are read as links. Diameter comes from the base link and can be set again by an
        /// exact 直径 column.
        /// </summary>
        private static List<ValveViewModel> GetValveModel(DataGridView dgv)
        {
            List<ValveViewModel> result = new List<ValveViewModel>();
            if (dgv != null)
            {
                for (int i = 0; i < dgv.Rows.Count; i++)
                {
                    LinkModel baseLink = GetBaseLinkModel(dgv, i);
                    ValveViewModel valve = new ValveViewModel();
                    foreach (var property in typeof(LinkModel).GetProperties())
                    {
                        property.SetValue(valve, property.GetValue(baseLink));
                    }

                    for (int j = 0; j < dgv.Columns.Count; j++)
                    {
                        DataGridViewColumn dataGridViewColumn = dgv.Columns[j];

                        DataGridViewCell dataGridViewCell = dgv.Rows[i].Cells[j];
                        switch (dataGridViewColumn.HeaderText)
                        {
                            case "系统类型":
                                valve.SystemType = Convert.ToString(dataGridViewCell.Value);
                                break;

                            case "包围框":
                                valve.PositionJson = Convert.ToString(dataGridViewCell.Value);
                                break;

                            case "楼层":
                                valve.Floor = Convert.ToString(dataGridViewCell.Value);
                                break;

                            // This exact-header parse repeats the value GetBaseLinkModel already
                            // set for any header containing 直径. A null cell throws a
                            // NullReferenceException here.
                            case "直径":
                                valve.Diameter = float.Parse(dataGridViewCell.Value.ToString());
                                break;
                        }
                    }
                    result.Add(valve);
                }
            }
            return result;
        }

        /// <summary>
        /// Reads only name, ID and the bounding box from one row. Every node-type parser starts
        /// from this model.
        /// </summary>
        private static NodeModel GetBaseNodeModel(DataGridView dgv, int rowIndex)
        {
            NodeModel node = new NodeModel();
            for (int j = 0; j < dgv.Columns.Count; j++)
            {
                DataGridViewColumn dataGridViewColumn = dgv.Columns[j];
                DataGridViewCell dataGridViewCell = dgv.Rows[rowIndex].Cells[j];
                switch (dataGridViewColumn.HeaderText)
                {
                    case "名称":
                        node.Name = Convert.ToString(dataGridViewCell.Value);
                        break;

                    case "ID":
                        node.ID = Convert.ToString(dataGridViewCell.Value);
                        break;

                    // The bounding box JSON is read into PositionModel and its centre is used.
                    // Centre z is divided by 1000 for Elev while x and y are copied unscaled, so a
                    // centre z of 3500 gives Elev 3.5.
                    case "包围框":
                        string json = Convert.ToString(dataGridViewCell.Value);
                        var pj = JsonHelper.ToObject<PositionModel>(json);
                        node.Elev = (float)pj.getCenter.z / 1000f;
                        node.X = pj.getCenter.x;
                        node.Y = pj.getCenter.y;
                        break;
                }
            }
            return node;
        }

        /// <summary>
        /// Name and ID need an exact header match, while the remaining fields match by substring,
        /// so a header such as "直径(mm)" still fills Diameter.
        /// </summary>
        private static LinkModel GetBaseLinkModel(DataGridView dgv, int rowIndex)
        {
            LinkModel link = new LinkModel();
            for (int j = 0; j < dgv.Columns.Count; j++)
            {
                DataGridViewColumn dataGridViewColumn = dgv.Columns[j];
                DataGridViewCell dataGridViewCell = dgv.Rows[rowIndex].Cells[j];
                switch (dataGridViewColumn.HeaderText)
                {
                    case "名称":
                        link.Name = Convert.ToString(dataGridViewCell.Value);
                        break;

                    case "ID":
                        link.ID = Convert.ToString(dataGridViewCell.Value);
                        break;
                }

                if (dataGridViewColumn.HeaderText.Contains("连接点1")) link.Node1 = Convert.ToString(dataGridViewCell.Value);
                if (dataGridViewColumn.HeaderText.Contains("连接点2")) link.Node2 = Convert.ToString(dataGridViewCell.Value);
                // Diameter and length need a numeric cell: a null cell throws a
                // NullReferenceException and non-numeric text throws a FormatException. Roughness
                // is more lenient, because null or empty text becomes "0".
                if (dataGridViewColumn.HeaderText.Contains("直径")) link.Diameter = float.Parse(dataGridViewCell.Value.ToString());
                if (dataGridViewColumn.HeaderText.Contains("长度")) link.Length = float.Parse(dataGridViewCell.Value.ToString());
                if (dataGridViewColumn.HeaderText.Contains("比摩阻")) link.Roughness = float.Parse(Convert.ToString(dataGridViewCell.Value) == "" ? "0" : Convert.ToString(dataGridViewCell.Value));
            }
            return link;
        }

        #endregion 方法
    }
}
