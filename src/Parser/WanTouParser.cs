/*
 * Declares the pipe fitting category and the "弯头" pattern, and turns an element into name/value
 * string pairs. PropertyParse first looks the element up again in its own document by Id. It
 * returns an empty list when that lookup is not a FamilyInstance, and otherwise appends the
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
    public class WanTouParser : BaseParser
    {
        public override List<BuiltInCategory> FilterCategories => new List<BuiltInCategory> { BuiltInCategory.OST_PipeFitting };
        public override List<string> FilterRegexes => new List<string> { "弯头" };

        public override string GetParserName()
        {
            return "弯头";
        }

        public override List<Tuple<string, string>> PropertyParse(Element elem)
        {
            List<Tuple<string, string>> properties = new List<Tuple<string, string>>();

            var elementInDocument = elem.Document.GetElement(elem.Id);//暂时性的解决方案，因为在生成弯头的时候新建的弯头没有任何连接件
            // A null from GetElement also fails the pattern test, so the empty list is returned.
            if (!(elementInDocument is FamilyInstance fi))
                return properties;

            // Connectors come from the re-fetched instance, while CommonPropertyParse below still
            // receives the original elem.
            var conns = MEPHelper.GetConnecters(fi);
            properties.AddRange(CommonPropertyParse(elem));
            for (int i = 1; i <= 5; i++)//弯头只会有5个连接件，因此循环5次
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
