// Stand-in for Revit's database API (Autodesk.Revit.DB and its Plumbing, Mechanical and
// Architecture namespaces): a document that holds the elements its caller adds, with their
// categories, names, types, levels, locations, parameters and joined connectors, and collectors
// and filters that really filter them. Lengths are held in feet, Revit's internal unit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory
    {
        OST_PipeCurves, OST_PipeFitting, OST_PipeAccessory, OST_MechanicalEquipment,
        OST_GenericModel, OST_Sprinklers, OST_FireAlarmDevices, OST_DuctCurves
    }

    public enum BuiltInParameter
    {
        INVALID, RBS_SYSTEM_NAME_PARAM, ALL_MODEL_TYPE_NAME, RBS_SYSTEM_TYPE_PARAM, RBS_DUCT_SYSTEM_TYPE_PARAM
    }

    public enum CategoryType { Model }

    public enum StorageType { None, Integer, Double, String, ElementId }

    public class ElementSet { }

    public class ElementId
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);

        public ElementId(int id) { IntegerValue = id; }

        public int IntegerValue { get; }

        public static bool operator ==(ElementId a, ElementId b) => a?.IntegerValue == b?.IntegerValue;

        public static bool operator !=(ElementId a, ElementId b) => !(a == b);

        public override bool Equals(object obj) => obj is ElementId other && other == this;

        public override int GetHashCode() => IntegerValue;
    }

    public class Category
    {
        public Category(BuiltInCategory category) { Id = new ElementId((int)category); }

        public ElementId Id { get; }

        /// <summary>
        /// This is always Model, unlike Revit, where a category can also be an annotation, internal
        /// or analytical one.
        /// </summary>
        public CategoryType CategoryType => CategoryType.Model;

        public static Category GetCategory(Document document, BuiltInCategory categoryId) => new Category(categoryId);
    }

    public class Document
    {
        private readonly Dictionary<int, Element> elements = new Dictionary<int, Element>();

        internal IEnumerable<Element> Elements => elements.Values;

        /// <summary>Gives the element the next id and holds it.</summary>
        public T Add<T>(T element) where T : Element
        {
            element.Id = new ElementId(elements.Count + 1);
            element.Document = this;
            elements.Add(element.Id.IntegerValue, element);
            return element;
        }

        public Element GetElement(ElementId id) => id != null && elements.TryGetValue(id.IntegerValue, out var element) ? element : null;
    }

    public class Element
    {
        private readonly List<Parameter> parameters = new List<Parameter>();

        public ElementId Id { get; internal set; }

        public string UniqueId { get; } = Guid.NewGuid().ToString();

        public Document Document { get; internal set; }

        public virtual string Name { get; set; }

        public Category Category { get; set; }

        public Location Location { get; set; }

        public ElementId LevelId { get; set; } = ElementId.InvalidElementId;

        public ElementId TypeId { get; set; } = ElementId.InvalidElementId;

        public ElementId GetTypeId() => TypeId;

        public void AddParameter(Parameter parameter)
        {
            parameter.Element = this;
            parameters.Add(parameter);
        }

        public Parameter get_Parameter(BuiltInParameter parameterId) =>
            parameterId == BuiltInParameter.INVALID ? null : parameters.FirstOrDefault(p => p.BuiltInParameter == parameterId);

        public IList<Parameter> GetParameters(string name) => parameters.Where(p => p.Name == name).ToList();

        public Parameter LookupParameter(string name) => GetParameters(name).FirstOrDefault();

        /// <summary>The box around the element's location; null for an element without one.</summary>
        public BoundingBoxXYZ get_BoundingBox(View view)
        {
            // The box spans only the location's point or the curve's end points, so a point-placed
            // element gets a zero-size box, unlike Revit, which bounds the element's geometry.
            var points = Location is LocationCurve lc ? new[] { lc.Curve.GetEndPoint(0), lc.Curve.GetEndPoint(1) }
                : Location is LocationPoint lp ? new[] { lp.Point } : null;
            if (points == null)
                return null;
            return new BoundingBoxXYZ
            {
                Min = new XYZ(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)),
                Max = new XYZ(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z))
            };
        }
    }

    public class ElementType : Element { }

    public class FamilySymbol : ElementType { }

    public class Level : Element { }

    /// <summary>Named by get_BoundingBox only.</summary>
    public class View : Element { }

    public class FamilyInstance : Element
    {
        public FamilyInstance() { MEPModel = new MEPModel(this); }

        public FamilySymbol Symbol => Document?.GetElement(TypeId) as FamilySymbol;

        public MEPModel MEPModel { get; }
    }

    public class MEPModel
    {
        internal MEPModel(Element owner) { ConnectorManager = new ConnectorManager(owner); }

        public ConnectorManager ConnectorManager { get; }
    }

    public class MEPCurve : Element
    {
        public MEPCurve() { ConnectorManager = new ConnectorManager(this); }

        public ConnectorManager ConnectorManager { get; }

        /// <summary>Diameter in feet.</summary>
        public double Diameter { get; set; }

        /// <summary>The system of the first of the curve's connectors that is in one.</summary>
        public MEPSystem MEPSystem => ConnectorManager.Connectors.Cast<Connector>().Select(c => c.MEPSystem).FirstOrDefault(s => s != null);
    }

    /// <summary>A piping system; its type id is its PipingSystemType.</summary>
    public class MEPSystem : Element
    {
        public MEPSystem() { ConnectorManager = new ConnectorManager(this); }

        public ConnectorManager ConnectorManager { get; }
    }

    public class ConnectorManager
    {
        private readonly Element owner;

        internal ConnectorManager(Element owner) { this.owner = owner; }

        public ConnectorSet Connectors { get; } = new ConnectorSet();

        /// <summary>Adds a connector of the owner at the origin.</summary>
        public Connector Add(XYZ origin)
        {
            var connector = new Connector(owner, origin);
            Connectors.Insert(connector);
            return connector;
        }
    }

    public class ConnectorSet : IEnumerable
    {
        private readonly List<Connector> connectors = new List<Connector>();

        public bool IsEmpty => connectors.Count == 0;

        public void Insert(Connector connector) => connectors.Add(connector);

        public IEnumerator GetEnumerator() => connectors.GetEnumerator();
    }

    public class Connector
    {
        internal Connector(Element owner, XYZ origin)
        {
            Owner = owner;
            Origin = origin;
        }

        public Element Owner { get; }

        public XYZ Origin { get; }

        public MEPSystem MEPSystem { get; set; }

        /// <summary>The connectors this one is joined to.</summary>
        public ConnectorSet AllRefs { get; } = new ConnectorSet();

        public bool IsConnected => !AllRefs.IsEmpty;

        public void ConnectTo(Connector other)
        {
            AllRefs.Insert(other);
            other.AllRefs.Insert(this);
        }
    }

    public class Parameter
    {
        private readonly object value;
        private readonly ForgeTypeId unitTypeId;

        /// <summary>The value's type gives the storage type; a double that is a length is in feet.</summary>
        public Parameter(string name, object value, ForgeTypeId unitTypeId = null, BuiltInParameter builtInParameter = BuiltInParameter.INVALID)
        {
            Name = name;
            this.value = value;
            this.unitTypeId = unitTypeId ?? UnitTypeId.General;
            BuiltInParameter = builtInParameter;
        }

        public string Name { get; }

        public BuiltInParameter BuiltInParameter { get; }

        public Element Element { get; internal set; }

        public StorageType StorageType => value is int ? StorageType.Integer : value is double ? StorageType.Double
            : value is string ? StorageType.String : value is ElementId ? StorageType.ElementId : StorageType.None;

        public bool HasValue => value != null;

        public int AsInteger() => value is int i ? i : 0;

        public double AsDouble() => value is double d ? d : 0;

        public string AsString() => value as string;

        public ElementId AsElementId() => value as ElementId ?? ElementId.InvalidElementId;

        public ForgeTypeId GetUnitTypeId() => unitTypeId;

        /// <summary>The value as shown: a double in its display unit, an id as its element's name.</summary>
        public string AsValueString()
        {
            switch (StorageType)
            {
                case StorageType.Double:
                    // Rounds to three places, unlike Revit, which formats the value by the
                    // document's unit settings.
                    return Math.Round(UnitUtils.ConvertFromInternalUnits(AsDouble(), unitTypeId), 3).ToString();
                case StorageType.ElementId:
                    return Element?.Document?.GetElement(AsElementId())?.Name;
                default:
                    return value?.ToString();
            }
        }
    }

    public class ForgeTypeId
    {
        public ForgeTypeId(string typeId) { TypeId = typeId; }

        public string TypeId { get; }

        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a?.TypeId == b?.TypeId;

        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);

        public override bool Equals(object obj) => obj is ForgeTypeId other && other == this;

        public override int GetHashCode() => TypeId.GetHashCode();
    }

    public static class UnitTypeId
    {
        public static ForgeTypeId Millimeters { get; } = new ForgeTypeId("millimeters");

        public static ForgeTypeId General { get; } = new ForgeTypeId("general");
    }

    /// <summary>
    /// Only millimetres are converted and any other unit comes back unchanged, unlike Revit, which
    /// converts every unit it supports.
    /// </summary>
    public static class UnitUtils
    {
        /// <summary>Converts from feet; a general value has no unit and stays as it is.</summary>
        public static double ConvertFromInternalUnits(double value, ForgeTypeId unitTypeId) =>
            unitTypeId == UnitTypeId.Millimeters ? value * 304.8 : value;
    }

    public class XYZ
    {
        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }
    }

    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; }

        public XYZ Max { get; set; }
    }

    public class Location { }

    public class LocationPoint : Location
    {
        public LocationPoint(XYZ point) { Point = point; }

        public XYZ Point { get; }
    }

    public class LocationCurve : Location
    {
        public LocationCurve(Curve curve) { Curve = curve; }

        public Curve Curve { get; }
    }

    public class Curve
    {
        private readonly XYZ[] ends;

        protected Curve(XYZ start, XYZ end) { ends = new[] { start, end }; }

        public XYZ GetEndPoint(int index) => ends[index];
    }

    public class Line : Curve
    {
        private Line(XYZ start, XYZ end) : base(start, end) { }

        /// <summary>
        /// Accepts any two points, even equal ones, unlike Revit, which throws for a line that is
        /// too short.
        /// </summary>
        public static Line CreateBound(XYZ start, XYZ end) => new Line(start, end);
    }

    public abstract class ElementFilter
    {
        public abstract bool PassesFilter(Element element);
    }

    public class ElementCategoryFilter : ElementFilter
    {
        private readonly BuiltInCategory category;

        public ElementCategoryFilter(BuiltInCategory category) { this.category = category; }

        public override bool PassesFilter(Element element) => element.Category?.Id.IntegerValue == (int)category;
    }

    public class ElementClassFilter : ElementFilter
    {
        private readonly Type type;

        public ElementClassFilter(Type type) { this.type = type; }

        public override bool PassesFilter(Element element) => type.IsInstanceOfType(element);
    }

    public class LogicalOrFilter : ElementFilter
    {
        private readonly IList<ElementFilter> filters;

        public LogicalOrFilter(IList<ElementFilter> filters) { this.filters = filters; }

        public override bool PassesFilter(Element element) => filters.Any(f => f.PassesFilter(element));
    }

    public class FilteredElementCollector
    {
        private IEnumerable<Element> elements;

        public FilteredElementCollector(Document document) { elements = document.Elements; }

        public FilteredElementCollector WherePasses(ElementFilter filter)
        {
            elements = elements.Where(filter.PassesFilter);
            return this;
        }

        public FilteredElementCollector OfClass(Type type) => WherePasses(new ElementClassFilter(type));

        public FilteredElementCollector WhereElementIsElementType()
        {
            elements = elements.Where(e => e is ElementType);
            return this;
        }

        public FilteredElementCollector WhereElementIsNotElementType()
        {
            elements = elements.Where(e => !(e is ElementType));
            return this;
        }

        /// <summary>
        /// Gives elements even when no filter was applied, unlike Revit, which throws when a
        /// collector without a filter is read.
        /// </summary>
        public IList<Element> ToElements() => elements.ToList();

        public ICollection<ElementId> ToElementIds() => elements.Select(e => e.Id).ToList();
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class Pipe : MEPCurve { }

    public class PipingSystemType : ElementType { }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class Duct : MEPCurve { }
}

namespace Autodesk.Revit.DB.Architecture
{
    /// <summary>Named by a using line only.</summary>
    public class Room { }
}
