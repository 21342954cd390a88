/*
 * Turns sprinkler-category and related family instances into name/value string pairs, declaring
 * four categories and the "喷淋|喷头" pattern. PropertyParse returns nothing for a non-FamilyInstance.
 * Otherwise it returns the CommonPropertyParse pairs, five connection-point slots, and a final K系数
 * entry.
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
    public class PenLinParser : BaseParser
    {
        public override List<BuiltInCategory> FilterCategories
        {
            get
            {
                return new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_Sprinklers,
                    BuiltInCategory.OST_PipeFitting,
                    BuiltInCategory.OST_PipeAccessory,
                    {BuiltInCategory.OST_GenericModel}
                };
            }
        }

        /// <summary>
        /// This is one regex with an alternation, so either term matches; it is not two list
        /// entries.
        /// </summary>
        public override List<string> FilterRegexes => new List<string> { "喷淋|喷头" };

        public override string GetParserName()
        {
            return "喷淋";
        }

        public override List<Tuple<string, string>> PropertyParse(Element elem)
        {
            List<Tuple<string, string>> properties = new List<Tuple<string, string>>();

            if (!(elem is FamilyInstance fi))
                return properties;

            var conns = MEPHelper.GetConnecters(fi);
            properties.AddRange(CommonPropertyParse(elem));
            // Slots without a connector get an empty string, so K系数 always comes right after
            // exactly five slot entries.
            for (int i = 1; i <= 5; i++)//喷淋只会有5个连接件，因此循环5次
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
            double? kFactor = Braletor.Revit.Utility.ParameterOperator.GetParameterValueAsDouble(elem, "K 系数_x");
            // When "K 系数_x" yields no value, the fixed text "161.4" is written as is, with one
            // decimal. A value that is read is formatted with "f2", so 80 becomes "80.00", and the
            // decimal separator follows the current culture.
            string kFactorText = "161.4";
            if (kFactor.HasValue)
            {
                kFactorText = kFactor.Value.ToString("f2");
            }
            properties.Add(new Tuple<string, string>("K系数", kFactorText));
            return properties;
        }
    }
}
