using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using Braletor.Revit.Utility;
using IxbeZo.RevitDev.RevitDataExport.Common;
using IxbeZo.RevitDev.RevitDataExport.ExportBean;
using IxbeZo.RevitDev.RevitDataExport.Utils;

namespace IxbeZo.RevitDev.RevitDataExport.Engine
{
    /// <summary>
    /// One parser per kind of element: it finds its elements and gives one property list per element.
    /// </summary>
    public abstract class BaseParser
    {
        /// <summary>
        /// 搜索的类别
        /// </summary>
        public abstract List<BuiltInCategory> FilterCategories { get; }

        /// <summary>
        /// 名称的正则表达式，名称匹配其中一个即可
        /// </summary>
        public abstract List<string> FilterRegexes { get; }

        public abstract string GetParserName();

        public abstract List<Tuple<string, string>> PropertyParse(Element elem);

        /// <summary>
        /// The elements of FilterCategories whose name matches one of FilterRegexes; ElementUtil's
        /// document must be set.
        /// </summary>
        public List<Element> GetElements(Document doc)
        {
            var categories = FilterCategories.Select(c => Category.GetCategory(doc, c)).ToList();
            return ElementUtil.GetElements(categories: categories)
                .Where(e => FilterRegexes.Any(r => Regex.IsMatch(ParameterOperator.GetElementName(e), r))).ToList();
        }

        /// <summary>
        /// 名称, ID, 系统类型, 包围框 (its two corners in millimetres, as JSON) and 楼层.
        /// </summary>
        public List<Tuple<string, string>> CommonPropertyParse(Element elem)
        {
            XYZ ToMM(XYZ p) => new XYZ(p.X.FeetToMM(), p.Y.FeetToMM(), p.Z.FeetToMM());
            var box = elem.get_BoundingBox(null);
            var level = elem.Document.GetElement(elem.LevelId);
            return new List<Tuple<string, string>>
            {
                new Tuple<string, string>("名称", ParameterOperator.GetElementName(elem)),
                new Tuple<string, string>("ID", elem.Id.IntegerValue.ToString()),
                new Tuple<string, string>("系统类型", ParameterOperator.GetElementPipingSystemType(elem)?.Name ?? string.Empty),
                new Tuple<string, string>("包围框", JsonHelper.ToJson(new PointBean<XYZ, XYZ>(ToMM(box.Min), ToMM(box.Max)))),
                new Tuple<string, string>("楼层", level?.Name ?? string.Empty)
            };
        }
    }
}
