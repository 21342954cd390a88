/*
 * Turns family instances into name/value string pairs, declaring four categories and the "水箱"
 * pattern. PropertyParse returns an empty list for a non-FamilyInstance. Otherwise it appends the
 * CommonPropertyParse pairs and five connection-point slots. It then adds up to three level
 * entries, 水位, 最低水位 and 最高水位, read from parameters of the same names.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Plumbing;
using IxbeZo.RevitDev.RevitDataExport.Common;
using IxbeZo.RevitDev.RevitDataExport.Engine;

namespace IxbeZo.RevitDev.RevitDataExport.Parser
{
    public class ShuiXiangParser : BaseParser
    {
        public override List<BuiltInCategory> FilterCategories
        {
            get
            {
                return new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_PipeAccessory,
                    BuiltInCategory.OST_MechanicalEquipment,
                    BuiltInCategory.OST_PipeFitting,
                    {BuiltInCategory.OST_GenericModel}
                };
            }
        }

        public override List<string> FilterRegexes => new List<string> { "水箱" };

        public override string GetParserName()
        {
            return "水箱";
        }

        public override List<Tuple<string, string>> PropertyParse(Element elem)
        {
            List<Tuple<string, string>> properties = new List<Tuple<string, string>>();

            if (!(elem is FamilyInstance fi))
                return properties;

            var conns = MEPHelper.GetConnecters(fi);
            properties.AddRange(CommonPropertyParse(elem));
            // Five slots are always written, with empty strings for absent connectors, before any
            // level entry.
            for (int i = 1; i <= 5; i++)//水箱只会有5个连接件，因此循环5次
            {
                if (conns.Count >= i)
                {
                    properties.Add(new Tuple<string, string>($"连接点{i}", conns[i - 1]?.ElementId.ToString()));
                }
                else
                {
                    properties.Add(new Tuple<string, string>($"连接点{i}", string.Empty));
                }
            }

            // Each level entry is added only when its parameter yields a value, and there is no
            // default. An element lacking 最低水位 exports only the other two, so the pair count can
            // vary.
            double? level = Braletor.Revit.Utility.ParameterOperator.GetParameterValueAsDouble(elem, "水位");
            if (level.HasValue)
            {
                // The "f2" format rounds to two decimals, so 3.456 becomes "3.46"; the decimal
                // separator follows the current culture.
                properties.Add(new Tuple<string, string>("水位", level.Value.ToString("f2")));
            }
            double? lowestLevel = Braletor.Revit.Utility.ParameterOperator.GetParameterValueAsDouble(elem, "最低水位");
            if (lowestLevel.HasValue)
            {
                properties.Add(new Tuple<string, string>("最低水位", lowestLevel.Value.ToString("f2")));
            }
            double? highestLevel = Braletor.Revit.Utility.ParameterOperator.GetParameterValueAsDouble(elem, "最高水位");
            if (highestLevel.HasValue)
            {
                properties.Add(new Tuple<string, string>("最高水位", highestLevel.Value.ToString("f2")));
            }
            return properties;
        }
    }
}
