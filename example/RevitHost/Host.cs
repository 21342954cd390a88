// Does the host's part, as Revit would: builds a small piping model with the Revit API stand-in
// of stubs/, calls the Export command with it as the active document and runs the window's
// message loop until the window is closed.
using System;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using IxbeZo.RevitDev.RevitDataExport;

namespace RevitHost
{
    public static class Host
    {
        [STAThread]
        public static void Main()
        {
            string message = string.Empty;
            new Export().Execute(CommandData(BuildModel()), ref message, new ElementSet());
            Application.Run(Application.OpenForms[0]);
        }

        public static ExternalCommandData CommandData(Document doc) =>
            new ExternalCommandData { Application = new UIApplication { ActiveUIDocument = new UIDocument(doc) } };

        /// <summary>
        /// A fire system (tank, tee, elbow, sprinkler head, hydrant and the pipes between them) and a
        /// domestic water system (a meter between two pipes), on one level. Coordinates are in feet.
        /// </summary>
        public static Document BuildModel()
        {
            var doc = new Document();
            var level = doc.Add(new Level { Name = "1F" });
            var fire = AddSystem(doc, "湿式消火栓系统");
            var water = AddSystem(doc, "生活给水系统");

            var tank = Place(fire, level, "消防水箱", BuiltInCategory.OST_MechanicalEquipment, new XYZ(0, 0, 10));
            tank.AddParameter(new Parameter("水位", 3.5));
            tank.AddParameter(new Parameter("最低水位", 0.5));
            tank.AddParameter(new Parameter("最高水位", 4.0));
            var tee = Place(fire, level, "三通 - 标准", BuiltInCategory.OST_PipeFitting, new XYZ(20, 0, 10));
            var elbow = Place(fire, level, "弯头 - 标准", BuiltInCategory.OST_PipeFitting, new XYZ(40, 0, 10));
            var head = Place(fire, level, "喷头 - 下垂型", BuiltInCategory.OST_Sprinklers, new XYZ(40, 15, 10));
            head.AddParameter(new Parameter("K 系数_x", 80.0));
            var hydrant = Place(fire, level, "室内消火栓箱", BuiltInCategory.OST_MechanicalEquipment, new XYZ(20, -10, 10));
            AddPipe(fire, level, tank, tee, 150, 10.0, 1.2, 0.8, 0.04);
            AddPipe(fire, level, tee, elbow, 100, 1.3, 0.9, 0.5, 0.03);
            AddPipe(fire, level, elbow, head, 25, 1.3, 2.6, 1.6, 0.35);
            AddPipe(fire, level, tee, hydrant, 65, 5.0, 1.5, 0.4, 0.09);

            var meter = Place(water, level, "水表", BuiltInCategory.OST_PipeAccessory, new XYZ(0, 30, 3));
            var inlet = Place(water, level, "闷头", BuiltInCategory.OST_PipeFitting, new XYZ(-10, 30, 3));
            var outlet = Place(water, level, "闷头", BuiltInCategory.OST_PipeFitting, new XYZ(10, 30, 3));
            AddPipe(water, level, inlet, meter, 50, 2.0, 1.0, 0.3, 0.05);
            AddPipe(water, level, meter, outlet, 50, 2.0, 1.0, 0.3, 0.05);
            return doc;
        }

        /// <summary>A piping system type and a system of that type.</summary>
        public static MEPSystem AddSystem(Document doc, string name)
        {
            var type = doc.Add(new PipingSystemType { Name = name });
            return doc.Add(new MEPSystem { Name = name + " 1", TypeId = type.Id });
        }

        /// <summary>A family instance at a point, whose 系统类型 is the system's type.</summary>
        public static FamilyInstance Place(MEPSystem system, Level level, string name, BuiltInCategory category, XYZ point)
        {
            var instance = system.Document.Add(new FamilyInstance { Name = name, Category = new Category(category), LevelId = level.Id, Location = new LocationPoint(point) });
            instance.AddParameter(new Parameter("系统类型", system.GetTypeId()));
            return instance;
        }

        /// <summary>
        /// A pipe from one instance to another, joined to both, with its diameter in millimetres and
        /// its 流量, 流速, 压力损失 and 比摩阻.
        /// </summary>
        public static Pipe AddPipe(MEPSystem system, Level level, FamilyInstance from, FamilyInstance to, double diameter, params double[] hydraulics)
        {
            XYZ start = ((LocationPoint)from.Location).Point, end = ((LocationPoint)to.Location).Point;
            var pipe = system.Document.Add(new Pipe
            {
                Name = "标准",
                Category = new Category(BuiltInCategory.OST_PipeCurves),
                LevelId = level.Id,
                Location = new LocationCurve(Line.CreateBound(start, end)),
                Diameter = diameter / 304.8
            });
            double length = Math.Sqrt(Math.Pow(end.X - start.X, 2) + Math.Pow(end.Y - start.Y, 2) + Math.Pow(end.Z - start.Z, 2));
            pipe.AddParameter(new Parameter("长度", length, UnitTypeId.Millimeters));
            var names = new[] { "流量", "流速", "压力损失", "比摩阻" };
            for (int i = 0; i < hydraulics.Length; i++)
                pipe.AddParameter(new Parameter(names[i], hydraulics[i]));
            Join(system, from, pipe, start);
            Join(system, pipe, to, end);
            return pipe;
        }

        /// <summary>Joins a new connector of each element at the point, both in the system.</summary>
        public static void Join(MEPSystem system, Element a, Element b, XYZ point)
        {
            Connector first = Connectors(a).Add(point), second = Connectors(b).Add(point);
            first.MEPSystem = second.MEPSystem = system;
            first.ConnectTo(second);
        }

        private static ConnectorManager Connectors(Element element) =>
            element is MEPCurve curve ? curve.ConnectorManager : ((FamilyInstance)element).MEPModel.ConnectorManager;
    }
}
