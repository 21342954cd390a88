/*
 * Declares mechanical equipment, fire alarm device and generic model categories with the
 * "消火栓|消防柜|单栓" pattern, and turns family instances into name/value string pairs labelled "消火栓".
 * PropertyParse gives an empty list for a non-FamilyInstance. Otherwise it gives the
 * CommonPropertyParse pairs and five connection-point slots.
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
    public class XiaoHuoShuanParser : BaseParser
    {
        public override List<BuiltInCategory> FilterCategories
        {
            get
            {
                return new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_MechanicalEquipment,
                    BuiltInCategory.OST_FireAlarmDevices,
                    BuiltInCategory.OST_GenericModel
                };
            }
        }

        /// <summary>
        /// This is one regex with three alternatives, held in a single list entry.
        /// </summary>
        public override List<string> FilterRegexes => new List<string> { "消火栓|消防柜|单栓" };

        public override string GetParserName()
        {
            return "消火栓";
        }

        public override List<Tuple<string, string>> PropertyParse(Element elem)
        {
            List<Tuple<string, string>> properties = new List<Tuple<string, string>>();

            if (!(elem is FamilyInstance fi))
                return properties;

            var conns = MEPHelper.GetConnecters(fi);
            properties.AddRange(CommonPropertyParse(elem));
            // An instance with two connectors gets ElementId strings in 连接点1 and 2 and empty
            // strings in 3 to 5.
            for (int i = 1; i <= 5; i++)//消火栓只会有5个连接件，因此循环5次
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

            return properties;
        }
    }
}
