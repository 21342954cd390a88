/*
 * Collects elements from a document held in a static field, so SetDocument must run before
 * GetElements. GetElements narrows a single FilteredElementCollector in steps. It applies an OR of
 * category filters, then an OR of class filters, then a filter for either element types or
 * instances. The separate filter groups combine as AND.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeZo.RevitDev.RevitDataExport.Utils
{
    /// <summary>
    /// 实体工具类
    /// </summary>
    public class ElementUtil : Singleton<ElementUtil>
    {
        /// <summary>
        /// Static and shared by every caller; each SetDocument call replaces the document for all
        /// later queries.
        /// </summary>
        private static Document _doc;

        /// <summary>
        /// 设置全局文档
        /// </summary>
        /// <param name="value"></param>
        public static void SetDocument(Document value)
        {
            _doc = value;
        }

        /// <summary>
        /// 根据type过滤得到元素集合
        /// </summary>
        /// <param name="types"></param>
        ///  <param name="isModel"></param>
        /// <param name="categories"></param>
        ///<param name="isType"></param>
        public static List<Element> GetElements(List<Type> types = null, bool isModel = true, List<Category> categories = null, bool isType = false)
        {
            // A null _doc makes the collector constructor throw, so GetElements cannot run before
            // SetDocument.
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(_doc);

            // Non-model categories are skipped when isModel is true; if every category is skipped,
            // no element can pass.
            if (categories != null)
            {
                List<ElementFilter> categoryFilterList = new List<ElementFilter>();

                foreach (Category item in categories)
                {
                    // 分析过滤
                    if (isModel && item.CategoryType != CategoryType.Model)
                        continue;

                    // The category id is cast straight to BuiltInCategory, so the filter matches
                    // through that integer id.
                    ElementCategoryFilter elementCategoryFilter = new ElementCategoryFilter((BuiltInCategory)item.Id.IntegerValue);

                    categoryFilterList.Add(elementCategoryFilter);
                }

                if (!categoryFilterList.Any())
                    return new List<Element>();

                var catesFilter = new LogicalOrFilter(categoryFilterList);

                filteredElementCollector = filteredElementCollector.WherePasses(catesFilter);
            }

            if (types != null)
            {
                List<ElementFilter> typeFilterList = new List<ElementFilter>();

                foreach (var item in types)
                {
                    ElementClassFilter elementClassFilter = new ElementClassFilter(item);

                    typeFilterList.Add(elementClassFilter);
                }

                var catesFilter = new LogicalOrFilter(typeFilterList);

                filteredElementCollector = filteredElementCollector.WherePasses(catesFilter);
            }

            // Example: types [typeof(Wall)] with isType false returns placed wall instances, while
            // isType true returns wall types.
            if (isType)
            {
                filteredElementCollector = filteredElementCollector.WhereElementIsElementType();
            }
            else
            {
                filteredElementCollector = filteredElementCollector.WhereElementIsNotElementType();
            }

            // ToElements runs the collector and materializes the matching elements into the
            // returned list.
            var elements = filteredElementCollector.ToElements()?.ToList();

            var eleIds = filteredElementCollector.ToElementIds()?.ToList();

            return elements;
        }
    }
}
