// Stand-in for the Hydro model library, which is not served: the hydraulic network's links and
// nodes, the network that keeps what it is given, and the check result.
using Hydro.Inp;
using Hydro.Revit.Model;
using System.Collections.Generic;

namespace Hydro.Core.ObjectEnum
{
    public enum FailType { 连接件类型错误, 喷淋连接件错误, 缺少水池 }
}

namespace Hydro.Core.Model
{
    public class FailModel
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public ObjectEnum.FailType Type { get; set; }
        public string ModelName { get; set; }
        public string FailReason { get; set; }
    }

    public class CheckModel
    {
        public bool Result { get; set; }
        public List<FailModel> FailList { get; } = new List<FailModel>();
    }
}

namespace Hydro.Inp
{
    /// <summary>A link of the network between the nodes Node1 and Node2.</summary>
    public class LinkModel
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Node1 { get; set; }
        public string Node2 { get; set; }
        public float Diameter { get; set; }
        public float Length { get; set; }
        public float Roughness { get; set; }
    }

    public class NodeModel
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public float Elev { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
    }
}

namespace Hydro.Revit
{
    public class RevitNetWork
    {
        public List<PipeViewModel> Pipes { get; } = new List<PipeViewModel>();
        public List<ValveViewModel> Valves { get; } = new List<ValveViewModel>();
        public List<WaterPumpViewModel> Pumps { get; } = new List<WaterPumpViewModel>();
        public List<NozzleViewModel> Nozzles { get; } = new List<NozzleViewModel>();
        public List<HydrantBoxViewModel> HydrantBoxs { get; } = new List<HydrantBoxViewModel>();
        public List<WaterTankViewModel> Tanks { get; } = new List<WaterTankViewModel>();
        public List<NodeModel> Reservos { get; } = new List<NodeModel>();
        public List<JunctionViewModel> Junctions { get; } = new List<JunctionViewModel>();

        public void AddPipes(List<PipeViewModel> pipes) => Pipes.AddRange(pipes);
        public void AddValves(List<ValveViewModel> valves) => Valves.AddRange(valves);
        public void AddPumps(List<WaterPumpViewModel> pumps) => Pumps.AddRange(pumps);
        public void AddNozzles(List<NozzleViewModel> nozzles) => Nozzles.AddRange(nozzles);
        public void AddHydrantBoxs(List<HydrantBoxViewModel> hydrantBoxs) => HydrantBoxs.AddRange(hydrantBoxs);
        public void AddTanks(List<WaterTankViewModel> tanks) => Tanks.AddRange(tanks);
        public void AddJunctions(List<JunctionViewModel> junctions) => Junctions.AddRange(junctions);
    }
}

namespace Hydro.Revit.Model
{
    public class PipeViewModel : LinkModel
    {
        public string SystemType { get; set; }
        public string PositionJson { get; set; }
        public string Floor { get; set; }
    }

    public class ValveViewModel : LinkModel
    {
        public string SystemType { get; set; }
        public string PositionJson { get; set; }
        public string Floor { get; set; }
    }

    public class WaterPumpViewModel : LinkModel
    {
        public string SystemType { get; set; }
        public string PositionJson { get; set; }
        public string Floor { get; set; }
    }

    public class HydrantBoxViewModel : NodeModel
    {
        public string SystemType { get; set; }
        public string PositionJson { get; set; }
        public string Floor { get; set; }
    }

    public class JunctionViewModel : NodeModel
    {
        public string SystemType { get; set; }
        public string PositionJson { get; set; }
        public string Floor { get; set; }
        public string Node1 { get; set; }
        public string Node2 { get; set; }
    }

    public class NozzleViewModel : NodeModel
    {
        public string SystemType { get; set; }
        public string PositionJson { get; set; }
        public string Floor { get; set; }
        public string Node1 { get; set; }
        public string Node2 { get; set; }
        public float FlowCoefficient { get; set; }
    }

    public class WaterTankViewModel : NodeModel
    {
        public string SystemType { get; set; }
        public string PositionJson { get; set; }
        public string Floor { get; set; }
        public float InitLevel { get; set; }
        public float MinLevel { get; set; }
        public float MaxLevel { get; set; }
    }

    public class PointModel
    {
        public double x { get; set; }
        public double y { get; set; }
        public double z { get; set; }
    }

    /// <summary>A box given by two opposite corners, as the 包围框 JSON holds it.</summary>
    public class PositionModel
    {
        public PointModel Point1 { get; set; }
        public PointModel Point2 { get; set; }

        public PointModel getCenter => new PointModel
        {
            x = (Point1.x + Point2.x) / 2,
            y = (Point1.y + Point2.y) / 2,
            z = (Point1.z + Point2.z) / 2
        };
    }
}
