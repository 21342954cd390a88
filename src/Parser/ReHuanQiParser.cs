/*
 * Turns family instances into name/value string pairs under the label "热换气". Only two categories
 * are declared here, mechanical equipment and generic models, together with the "热交换|热换" pattern.
 * PropertyParse returns an empty list for a non-FamilyInstance. Otherwise it returns the
 * CommonPropertyParse pairs followed by five connection-point slots filled from
 * MEPHelper.GetConnecters.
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
    public class ReHuanQiParser : BaseParser
    {
        public override List<BuiltInCategory> FilterCategories
        {
            get
            {
                return new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_MechanicalEquipment,

                    BuiltInCategory.OST_GenericModel
                };
            }
        }

        /// <summary>
        /// The alternation matches either term, and neither term equals the label returned by
        /// GetParserName.
        /// </summary>
        public override List<string> FilterRegexes => new List<string> { "热交换|热换" };

        public override string GetParserName()
        {
            return "热换气";
        }

        public override List<Tuple<string, string>> PropertyParse(Element elem)
        {
            List<Tuple<string, string>> properties = new List<Tuple<string, string>>();

            if (!(elem is FamilyInstance fi))
                return properties;

            var conns = MEPHelper.GetConnecters(fi);
            properties.AddRange(CommonPropertyParse(elem));
            // Missing connectors leave empty-string slots, so each exported instance carries the
            // keys 连接点1 to 连接点5.
            for (int i = 1; i <= 5; i++)//热换气只会有5个连接件，因此循环5次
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
