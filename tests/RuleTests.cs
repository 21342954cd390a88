/*
 * Tests the helper rules one at a time, mostly on small hand-built documents. ParameterOperator
 * reads values from an instance or its type, and MEPHelper lists an element's connections.
 * ElementUtil filters elements by class and category, NetWorkHelper.Check judges a network, and
 * the parsers turn elements into name-value pairs. ElementUtil has to be given a document through
 * SetDocument before it is queried.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Braletor.Revit.Utility;
using Hydro.Revit;
using Hydro.Revit.Model;
using IxbeZo.RevitDev.RevitDataExport.Common;
using IxbeZo.RevitDev.RevitDataExport.Parser;
using IxbeZo.RevitDev.RevitDataExport.Utils;
using RevitHost;
using Xunit;

namespace RevitDataExport.Tests
{
    /// <summary>The rules that the jobs rest on.</summary>
    public class RuleTests
    {
        /// <summary>
        /// A new empty document per test, because xUnit creates a new instance for each one.
        /// </summary>
        private readonly Document doc = new Document();

        [Fact]
        public void Parameters_AreTakenFromTheInstanceThenItsType()
        {
            var symbol = doc.Add(new FamilySymbol());
            symbol.AddParameter(new Parameter("流量", 2.0));
            symbol.AddParameter(new Parameter("压力", 7.0));
            var instance = doc.Add(new FamilyInstance { TypeId = symbol.Id });
            instance.AddParameter(new Parameter("流量", 1.0));

            // The instance's own 流量 of 1.0 wins over the type's 2.0. 压力 exists only on the type,
            // so it falls back to 7.0. A name found on neither gives null rather than 0.
            Assert.Equal(1.0, ParameterOperator.GetParameterValueAsDouble(instance, "流量"));
            Assert.Equal(7.0, ParameterOperator.GetParameterValueAsDouble(instance, "压力"));
            Assert.Null(ParameterOperator.GetParameterValueAsDouble(instance, "温度"));
        }

        [Fact]
        public void Parameters_OfOneName_GiveTheFirstWithAValue()
        {
            var instance = doc.Add(new FamilyInstance());
            instance.AddParameter(new Parameter("备注", ""));
            instance.AddParameter(new Parameter("备注", "第二个"));
            instance.AddParameter(new Parameter("备注", "第三个"));

            // The empty first value is skipped, so the second match is returned, not the third.
            Assert.Equal("第二个", ParameterOperator.GetParameterValueAsString(instance, "备注"));
        }

        [Fact]
        public void Parameters_ReadYesNoWordsAsIntegers()
        {
            var instance = doc.Add(new FamilyInstance());
            foreach (var pair in new[] { ("是", "有"), ("否", "没有"), ("数", "12"), ("字", "十二") })
                instance.AddParameter(new Parameter(pair.Item1, pair.Item2));

            // 有 reads as 1, 没有 as 0, numeric text parses to its number, and any other text gives
            // null.
            Assert.Equal(new int?[] { 1, 0, 12, null }, new[] { "是", "否", "数", "字" }.Select(n => ParameterOperator.GetParameterValueAsInt(instance, n)));
        }

        [Fact]
        public void PipingSystemType_OfAPipeIsItsSystemsAndOfAFittingIsNamedByItsParameter()
        {
            var water = doc.Add(new PipingSystemType { Name = "生活给水系统" });
            var system = doc.Add(new MEPSystem { TypeId = water.Id });
            var pipe = doc.Add(new Pipe());
            var fitting = doc.Add(new FamilyInstance());
            fitting.AddParameter(new Parameter("系统类型", "生活给水系统"));

            // Before the join the pipe has no system and yields null. Afterwards its type comes
            // through its system's TypeId, while the fitting's type is looked up by the name in
            // its 系统类型 parameter. Assert.Same requires the very same object in both cases.
            Assert.Null(ParameterOperator.GetElementPipingSystemType(pipe));
            Host.Join(system, pipe, fitting, new XYZ(0, 0, 0));
            Assert.Same(water, ParameterOperator.GetElementPipingSystemType(pipe));
            Assert.Same(water, ParameterOperator.GetElementPipingSystemType(fitting));
        }

        [Fact]
        public void Connecters_SkipUnjoinedAndSystemlessConnectorsAndLeaveOutTheElementAndItsSystem()
        {
            var origin = new XYZ(0, 0, 0);
            var system = doc.Add(new MEPSystem());
            var pipe = doc.Add(new Pipe());
            var other = doc.Add(new FamilyInstance());
            var connectors = pipe.ConnectorManager;
            connectors.Add(origin);
            connectors.Add(origin).ConnectTo(other.MEPModel.ConnectorManager.Add(origin));
            var joined = connectors.Add(origin);
            joined.MEPSystem = system;
            joined.ConnectTo(system.ConnectorManager.Add(origin));
            joined.ConnectTo(connectors.Add(origin));
            joined.ConnectTo(other.MEPModel.ConnectorManager.Add(origin));

            // Connector 0 is unjoined and connector 1 has no system, so only connector 2 counts.
            // Of its three links, the one to the system and the one to the pipe's own connector 3
            // are dropped, leaving a single entry pointing at other.
            var info = MEPHelper.GetConnecters(pipe).Single();
            Assert.Equal(2, info.Index);
            Assert.Equal(other.Id.IntegerValue, info.ElementId);
        }

        [Fact]
        public void Elements_OrTheCategoriesAndTheClassesAndAndThemWithEachOther()
        {
            var pipe = doc.Add(new Pipe { Category = new Category(BuiltInCategory.OST_PipeCurves) });
            var fitting = doc.Add(new FamilyInstance { Category = new Category(BuiltInCategory.OST_PipeFitting) });
            doc.Add(new FamilyInstance { Category = new Category(BuiltInCategory.OST_PipeAccessory) });
            var type = doc.Add(new PipingSystemType());
            ElementUtil.SetDocument(doc);
            var categories = new List<Category> { new Category(BuiltInCategory.OST_PipeCurves), new Category(BuiltInCategory.OST_PipeFitting) };

            // Categories are OR-ed together, so the pipe and the fitting match and the accessory
            // does not. Results keep document order, because Assert.Equal compares the sequences
            // in order.
            Assert.Equal(new Element[] { pipe, fitting }, ElementUtil.GetElements(categories: categories));
            // Classes are also OR-ed, and the result is AND-ed with the categories. Only the
            // fitting is a FamilyInstance in those categories, and Level adds nothing.
            Assert.Equal(new Element[] { fitting }, ElementUtil.GetElements(new List<Type> { typeof(FamilyInstance), typeof(Level) }, categories: categories));
            // Type elements are excluded unless isType is true, as the next line shows.
            Assert.Empty(ElementUtil.GetElements(new List<Type> { typeof(PipingSystemType) }));
            Assert.Equal(new Element[] { type }, ElementUtil.GetElements(new List<Type> { typeof(PipingSystemType) }, isType: true));
        }

        [Fact]
        public void Check_FailsAPipeWithoutANodeASprinklerOffThePipesAndNoTank()
        {
            var network = new RevitNetWork();
            network.AddPipes(new List<PipeViewModel> { new PipeViewModel { ID = "1", Node1 = "2" }, new PipeViewModel { ID = "3", Node1 = "2", Node2 = "4" } });
            network.AddNozzles(new List<NozzleViewModel> { new NozzleViewModel { ID = "4" }, new NozzleViewModel { ID = "5" } });

            var result = NetWorkHelper.Check(network);
            Assert.False(result.Result);
            // Pipe 1 has only Node1, so it gets a connection-type error. Nozzle 4 is pipe 3's
            // Node2, but nozzle 5 is on no pipe. The missing tank is reported last with ID 0,
            // after the pipe and nozzle failures.
            Assert.Equal(new[] { "1 连接件类型错误", "5 喷淋连接件错误", "0 缺少水池" }, result.FailList.Select(f => $"{f.ID} {f.Type}"));
        }

        [Fact]
        public void Parsers_GiveTheCommonPropertiesAndPadFiveConnectionPoints()
        {
            var model = Host.BuildModel();
            var tee = (FamilyInstance)model.GetElement(new ElementId(JobTests.Id(model, "三通 - 标准")));
            var properties = new SanTongParser().PropertyParse(tee).ToDictionary(p => p.Item1, p => p.Item2);

            // The tee fills three of the five connection-point slots with pipe ids and pads the
            // rest with empty strings.
            Assert.Equal(new[] { "名称", "ID", "系统类型", "包围框", "楼层", "连接点1", "连接点2", "连接点3", "连接点4", "连接点5" }, properties.Keys);
            Assert.Equal(new[] { "三通 - 标准", "湿式消火栓系统", "1F", "", "" }, new[] { "名称", "系统类型", "楼层", "连接点4", "连接点5" }.Select(k => properties[k]));
            Assert.All(new[] { "连接点1", "连接点2", "连接点3" }, k => Assert.IsType<Pipe>(model.GetElement(new ElementId(int.Parse(properties[k])))));
            // 包围框 holds a PositionModel as JSON, and its centre is compared after rounding each
            // coordinate.
            var center = JsonHelper.ToObject<PositionModel>(properties["包围框"]).getCenter;
            Assert.Equal(new[] { 6096, 0, 3048 }, new[] { center.x, center.y, center.z }.Select(v => (int)Math.Round(v)));
        }

        [Fact]
        public void Parsers_DefaultTheKFactorAndGiveTankLevelsOnlyWhereSet()
        {
            var system = Host.AddSystem(doc, "湿式消火栓系统");
            var level = doc.Add(new Level());
            var head = Host.Place(system, level, "喷头", BuiltInCategory.OST_Sprinklers, new XYZ(0, 0, 0));
            var tank = Host.Place(system, level, "水箱", BuiltInCategory.OST_MechanicalEquipment, new XYZ(0, 0, 0));
            tank.AddParameter(new Parameter("水位", 3.456));

            // A sprinkler without a K parameter ends its list with a default value.
            Assert.Equal("161.4", new PenLinParser().PropertyParse(head).Last().Item2);
            head.AddParameter(new Parameter("K 系数_x", 80.456));
            // A parameter named "K 系数_x" is reported under the key K系数, and 80.456 is rounded to
            // two decimals, giving "80.46". The tank's 水位 of 3.456 likewise becomes "3.46".
            Assert.Equal(new Tuple<string, string>("K系数", "80.46"), new PenLinParser().PropertyParse(head).Last());
            Assert.Equal(new Tuple<string, string>("水位", "3.46"), new ShuiXiangParser().PropertyParse(tank).Last());
        }
    }
}
