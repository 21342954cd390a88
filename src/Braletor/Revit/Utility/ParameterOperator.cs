/*
 * Reads Revit parameters from elements and converts their values into strings, nullable numbers,
 * element ids and system-type names. Lookups fall back from an instance to its FamilySymbol or
 * type element, either through the local GetParameterByEnum chain or through ParameterUtil. Most
 * readers then switch on StorageType to decide how the stored value is converted. Missing
 * elements, missing parameters and parameters without a value give null or an empty string instead
 * of an exception, and several methods also swallow exceptions. All members are static and share
 * no state, so calls can come in any order.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;


namespace Braletor.Revit.Utility
{
    /// <summary>
    /// 参数操作
    /// </summary>
    public class ParameterOperator
    {
        /// <summary>
        /// 按Enum设置的参数获取优先级获取参数
        /// 根据Enum上的优先级依次获取
        /// 以下优先级不会设置就不搜索
        /// 优先级中1实例->2族->3类型，
        /// 1->2,1->3  1中没有就寻找2，2中没搜索到就搜索3
        /// 遍历期间一旦某个地方搜索到则停止搜索并返回结果
        /// 1. 如果实例是FamilyInstance判断GetParameter的优先级是FamilyInstance->FamilySymbol->Element
        /// 2. 如果是其它实例类型直接调用GetParameter搜索Element类型的参数
        /// 3. 上述两个阶段没搜素就调用doc.GetElement(Element.GetTypeid)
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="doc"></param>
        /// <param name="inputElement"></param>
        /// <returns></returns>
        public static Parameter GetParameterByEnum(Document doc, Element inputElement, string attributeName)
        {
            // The search stops at the first level that has a parameter with this name, so an
            // instance value hides a same-named type value.
            Parameter parameter = null;
            try
            {
                if (inputElement is FamilyInstance temp)
                {
                    parameter = temp.LookupParameter(attributeName);
                    if (parameter != null)
                        return parameter;
                    // Symbol is the FamilySymbol of the instance, so type-level parameters of a
                    // family are found here, before the type lookup at the end.
                    parameter = temp.Symbol.LookupParameter(attributeName);
                    if (parameter != null)
                        return parameter;
                }
                parameter = inputElement.LookupParameter(attributeName);
                if (parameter != null)
                    return parameter;
                // Elements without a type give InvalidElementId, and GetElement then returns null,
                // which the check below handles.
                var e = doc.GetElement(inputElement.GetTypeId());
                if (e != null)
                {
                    parameter = e.LookupParameter(attributeName);
                    if (parameter != null)
                        return parameter;
                }
            }
            catch (Exception)
            {
            }
            // A null inputElement throws inside the try, and that exception is swallowed, so it
            // also ends here as null.
            return null;
        }

        /// <summary>
        /// Resolves the PipingSystemType for a pipe through its MEPSystem, or for a family instance
        /// through its "系统类型" parameter. That parameter may hold either a name or an id. Any other
        /// element gives null.
        /// </summary>
        public static PipingSystemType GetElementPipingSystemType(Element elem)
        {
            if (elem is Pipe pipe)
            {
                // A pipe that is not assigned to a system has no MEPSystem and yields null.
                var MEPSystem = pipe.MEPSystem;
                if (MEPSystem == null)
                    return null;
                // The system element's type id points at its PipingSystemType; the "as" cast gives
                // null if the element is of another kind.
                var systemTypeId = MEPSystem.GetTypeId();
                return elem.Document.GetElement(systemTypeId) as PipingSystemType;
            }
            else if (elem is FamilyInstance fi)
            {
                // Only the instance is searched by this display name; the family symbol and type
                // are not consulted.
                Parameter para = fi.LookupParameter("系统类型");
                if (para == null)
                    return null;
                if (para.StorageType == StorageType.String)
                {
                    // A name stored as text is matched against every PipingSystemType in the
                    // document. Find returns the first exact, case-sensitive match, or null.
                    string name = para.AsString();
                    var collector = new FilteredElementCollector(elem.Document);
                    var elements = collector.OfClass(typeof(PipingSystemType)).ToElements();
                    return elements?.Cast<PipingSystemType>().ToList().Find(x => x.Name == name);
                }
                else if (para.StorageType == StorageType.ElementId)
                {
                    // An id-valued parameter is resolved directly, without scanning the document.
                    var systemTypeId = para.AsElementId();
                    return elem.Document.GetElement(systemTypeId) as PipingSystemType;
                }
            }

            return null;
        }

        /// <summary>
        /// 按Enum设置的参数获取优先级获取参数
        /// 根据Enum上的优先级依次获取
        /// 以下优先级不会设置就不搜索
        /// 优先级中1实例->2族->3类型，
        /// 1->2,1->3  1中没有就寻找2，2中没搜索到就搜索3
        /// 遍历期间一旦某个地方搜索到则停止搜索并返回结果
        /// 1. 如果实例是FamilyInstance判断GetParameter的优先级是FamilyInstance->FamilySymbol->Element
        /// 2. 如果是其它实例类型直接调用GetParameter搜索Element类型的参数
        /// 3. 上述两个阶段没搜素就调用doc.GetElement(Element.GetTypeid)
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="doc"></param>
        /// <param name="inputElement"></param>
        /// <returns></returns>
        public static Parameter GetParameter(Document doc, Element inputElement, string attributeName)
        {
            // Plain alias: callers get exactly the instance, symbol, instance, type search order
            // of GetParameterByEnum.
            return GetParameterByEnum(doc, inputElement, attributeName);
        }

        /// <summary>
        /// Never returns null; a null parameter or a null conversion result becomes an empty
        /// string. Integer values give decimal text, and Double values give the raw internal number
        /// rather than the formatted display string. For example, 0.5 stored internally gives "0.5"
        /// regardless of the project units. ElementId values give the display text.
        /// </summary>
        public static string GetParemeterValue(Parameter parameter)
        {
            if (parameter == null)
                return string.Empty;
            string parameterValue;
            if (parameter != null && parameter.StorageType == StorageType.Integer)
                parameterValue = parameter.AsInteger().ToString();
            else if (parameter != null && parameter.StorageType == StorageType.Double)
                parameterValue = parameter.AsDouble().ToString();
            else if (parameter != null && parameter.StorageType == StorageType.ElementId)
                parameterValue = parameter.AsValueString();
            else
            {
                //参数为字符串类型的共享参数在AsValueString()取值为空，直接以AsString()值为准
                parameterValue = !string.IsNullOrWhiteSpace(parameter.AsString()) ? parameter.AsString() : parameter.AsValueString();
            }
            // AsValueString can return null, for example for an unset parameter, so the result is
            // normalized here.
            if (parameterValue == null)
                return string.Empty;
            return parameterValue;
        }

        /// <summary>
        /// Pipe and duct curves use the system name, while every other category uses the model type
        /// name. If that text is empty, the element's own Name is used. An element whose Category
        /// is null throws inside the try and gets an empty string.
        /// </summary>
        public static string GetElementName(Element eachElement)
        {
            try
            {
                //首先获取构件上实例参数上是否有类型名称属性
                var instanceCategory = (BuiltInCategory)eachElement.Category.Id.IntegerValue;
                bool isMEPInstance = IsMEPInstace(instanceCategory);
                // Example: a pipe returns its system name, and a wall returns its type name.
                Parameter parameter1 = eachElement.get_Parameter((isMEPInstance) ? BuiltInParameter.RBS_SYSTEM_NAME_PARAM : BuiltInParameter.ALL_MODEL_TYPE_NAME);   
                string systemTypeName = GetParemeterValue(parameter1);//Revit软件界面上显示的类型名称
                if (!string.IsNullOrEmpty(systemTypeName))
                {
                    return systemTypeName;
                }
                else
                {
                    //获取不到类型属性的情况下，判断构件上有没有名称属性,比如管道的系统类型名称
                    return eachElement.Name;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Unlike GetElementName, only pipe fittings read the system name here. Pipes and ducts use
        /// ALL_MODEL_TYPE_NAME like every other category. The fallback is the name of the type
        /// element, not the element's own name.
        /// </summary>
        public static string GetElementFamilyAndTypeValue(Element eachElement)
        {
            try
            {
                //首先获取构件上实例参数上是否有类型名称属性
                Parameter parameter1 = eachElement.get_Parameter((BuiltInCategory.OST_PipeFitting == (BuiltInCategory)eachElement.Category.Id.IntegerValue) ? BuiltInParameter.RBS_SYSTEM_NAME_PARAM : BuiltInParameter.ALL_MODEL_TYPE_NAME);
                string systemTypeName = GetParemeterValue(parameter1);//Revit软件界面上显示的类型名称
                if (!string.IsNullOrEmpty(systemTypeName))
                {
                    return systemTypeName;
                }

                // An element without a type gives InvalidElementId, so GetElement returns null and
                // the result is an empty string.
                var type = eachElement.Document.GetElement(eachElement.GetTypeId());

                //获取不到类型属性的情况下，判断构件上有没有名称属性,比如管道的系统类型名称
                return type == null ? string.Empty : type.Name;

            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the first parameter whose value text is neither blank nor "0", so zero-valued
        /// numbers count as unset. For example, values "", "0", "DN50" give "DN50" and true. If no
        /// value qualifies, it returns false with an empty paraValue.
        /// </summary>
        private static bool ExtractParameter(IList<Parameter> lstParametet, out string paraValue)
        {
            paraValue = string.Empty;
            foreach (var para in lstParametet)
            {
                string paraValuetemp = GetParemeterValue(para);
                if (paraValuetemp != null && !string.IsNullOrWhiteSpace(paraValuetemp) && paraValuetemp != "0")
                {
                    paraValue = paraValuetemp;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the duct-curve and pipe-curve categories count as MEP here; fittings, accessories
        /// and equipment return false.
        /// </summary>
        private static bool IsMEPInstace(BuiltInCategory instanceCategory)
        {
            switch (instanceCategory)
            {
                case BuiltInCategory.OST_DuctCurves:
                case BuiltInCategory.OST_PipeCurves:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// For the pipe-curve category this returns the display text of the system-type parameter.
        /// For other categories it returns the model type name. A missing parameter makes
        /// AsValueString throw on null, and that exception becomes an empty string.
        /// </summary>
        public static string GetPipeSystemTypeName(Pipe pipe)
        {
            try
            {
                BuiltInCategory instanceCategory = (BuiltInCategory)pipe.Category.Id.IntegerValue;
                bool isMEPInstance = IsMEPInstace(instanceCategory);
                //实例的类型参数中可以获取到系统类型的名称
                Parameter parameter1 = pipe.get_Parameter(isMEPInstance ? BuiltInParameter.RBS_SYSTEM_TYPE_PARAM : BuiltInParameter.ALL_MODEL_TYPE_NAME);
                return parameter1.AsValueString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same selection as the pipe version, using the duct system-type parameter. Here, however,
        /// a missing parameter returns null, while an exception returns an empty string.
        /// </summary>
        public static string GetDuctSystemTypeName(Autodesk.Revit.DB.Mechanical.Duct duct)
        {
            try
            {
                var instanceCategory = (BuiltInCategory)duct.Category.Id.IntegerValue;
                var isMEPInstance = IsMEPInstace(instanceCategory);

                var parameter1 = duct.get_Parameter(isMEPInstance ? BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM : BuiltInParameter.ALL_MODEL_TYPE_NAME);
                if (parameter1 == null)
                    return null;

                return parameter1.AsValueString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取内置参数对应的浮点数值
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="builtInParameter"></param>
        /// <returns></returns>
        public static double? GetParameterValueAsDouble(Element elem, BuiltInParameter builtInParameter)
        {
            double? paraValue = null;
            Parameter para = null;
            if (elem != null)
            {
                para = elem.get_Parameter(builtInParameter);
            }

            if (para != null)
            {
                if (para == null || !para.HasValue)
                {
                    return paraValue;
                }

                paraValue = para.AsDouble();
            }

            return paraValue;
        }


        /// <summary>
        /// 获取参数对应的浮点数值
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="paramName"></param>
        /// <param name="innerTo"></param>
        /// <returns></returns>
        public static double? GetParameterValueAsDouble(Element elem, string paramName, Func<object, double?> innerTo = null)
        {
            double? paraValue = null;
            if (elem != null)
            {
                var param = ParameterUtil.GetParameterByProName(elem, paramName);
                if (param == null || !param.HasValue)
                {
                    return paraValue;
                }

                switch (param.StorageType)
                {
                    case StorageType.String:

                        double tryConvertValue;
                        // double.TryParse uses the current culture and accepts only a bare number.
                        // For example, "12.5" gives 12.5, while "12.5 mm" stays null.
                        if (double.TryParse(param.AsString(), out tryConvertValue))
                        {
                            paraValue = tryConvertValue;
                        }
                        break;

                    case StorageType.Integer:
                        paraValue = param.AsInteger();
                        break;

                    case StorageType.Double:
                        //有些族单位的系统参数在本地是mm，在融合客户端内转为字符串变成1e-05类型的科学计数法
                        //所以这里需要将字符串转为毫米
                        if (innerTo != null && param.GetUnitTypeId() != UnitTypeId.General)
                        {
                            // innerTo receives the raw internal double boxed as object and decides
                            // the returned value, including returning null.
                            paraValue = innerTo(param.AsDouble());
                        }
                        else
                        {
                            paraValue = param.AsDouble();
                        }
                        break;
                    case StorageType.ElementId:
                        break;
                }
            }

            return paraValue;
        }

        /// <summary>
        /// 按参数名依次获取浮点数值，取第一个有值的结果
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="paramNames"></param>
        /// <param name="innerTo"></param>
        /// <returns></returns>
        public static double? GetParameterValueAsDouble(Element elem, string[] paramNames, Func<object, double?> innerTo = null)
        {
            double? paraValue = null;
            foreach (var paramName in paramNames)
            {
                var value = GetParameterValueAsDouble(elem, paramName, innerTo);
                if (value.HasValue)
                {
                    paraValue = value;
                    break;
                }
            }

            return paraValue;
        }

        /// <summary>
        /// 获取参数对应的字符串值
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="paramName"></param>
        /// <returns></returns>
        public static string GetParameterValueAsString(Element elem, string paramName)
        {
            string paraValue = null;
            if (elem != null)
            {
                var param = ParameterUtil.GetParameterByProName(elem, paramName);
                if (param == null || !param.HasValue)
                {
                    return paraValue;
                }

                switch (param.StorageType)
                {
                    case StorageType.None:
                        paraValue = param.AsString();
                        break;

                    case StorageType.Integer:
                        paraValue = param.AsInteger().ToString();
                        break;

                    case StorageType.Double:
                        paraValue = param.AsValueString();
                        break;

                    case StorageType.String:
                        paraValue = param.AsString();
                        break;

                    case StorageType.ElementId:
                        paraValue = param.AsElementId().IntegerValue.ToString();
                        break;
                }
            }

            return paraValue;
        }

        /// <summary>
        /// 获取参数对应的显示字符串
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="paramName"></param>
        /// <returns></returns>
        public static string GetParameterValueAsValueString(Element elem, string paramName)
        {
            string paraValue = null;
            if (elem != null)
            {
                var param = ParameterUtil.GetParameterByProName(elem, paramName);
                if (param == null || !param.HasValue)
                {
                    return paraValue;
                }

                switch (param.StorageType)
                {
                    case StorageType.None:
                        paraValue = param.AsString();
                        break;

                    case StorageType.Integer:
                        paraValue = param.AsInteger().ToString();
                        break;

                    case StorageType.Double:
                        paraValue = param.AsValueString();
                        break;

                    case StorageType.String:
                        paraValue = param.AsString();
                        break;

                    case StorageType.ElementId:
                        paraValue = param.AsElementId().IntegerValue.ToString();
                        break;
                }
            }

            return paraValue;
        }

        /// <summary>
        /// 获取参数对应的浮点数值
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="paramName"></param>
        /// <param name="builtInParameter"></param>
        /// <param name="innerTo"></param>
        /// <returns></returns>
        public static double? GetParameterValueAsDouble(Element elem, string paramName, Autodesk.Revit.DB.BuiltInParameter builtInParameter, Func<object, double?> innerTo = null)
        {
            double? paraValue = null;
            try
            {
                if (elem != null)
                {
                    var param = ParameterUtil.GetParameter(elem, paramName, builtInParameter);
                    if (param == null || !param.HasValue)
                    {
                        return paraValue;
                    }

                    switch (param.StorageType)
                    {
                        case StorageType.String:

                            double tryConvertValue;
                            if (double.TryParse(param.AsString(), out tryConvertValue))
                            {
                                paraValue = tryConvertValue;
                            }
                            break;

                        case StorageType.Integer:
                            paraValue = param.AsInteger();
                            break;

                        case StorageType.Double:
                            //有些族单位的系统参数在本地是mm，在融合客户端内转为字符串变成1e-05类型的科学计数法
                            //所以这里需要将字符串转为毫米
                            if (innerTo != null && param.GetUnitTypeId() != UnitTypeId.General)
                            {
                                paraValue = innerTo(param.AsDouble());
                            }
                            else
                            {
                                paraValue = param.AsDouble();
                            }
                            break;
                        case StorageType.ElementId:
                            break;
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }


            return paraValue;
        }
        /// <summary>
        /// 字符串转double，不考虑单位
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static Double? StringToDouble(string str)
        {
            Double? strAsValue = null;
            if (string.IsNullOrWhiteSpace(str))
                return strAsValue;

            Regex reg = new Regex(@"([+-]?(\d*\.\d+([eE]?[+-]?\d+)?|\d+[eE][+-]?\d+))|([+-]?\d*)|([1-9]\d*\.?\d*)|(0\.\d*[1-9])");
            Match m = reg.Match(str);
            var c = "";
            while (m.Success)
            {
                c += m.Groups[0].Value; //匹配包含科学计数法和整数。
                m = m.NextMatch();
            }
            if (c == "")
                return strAsValue;
            strAsValue = Convert.ToDouble(c);
            return strAsValue;
        }

        /// <summary>
        /// 获取参数对应的字符串值
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="paramName"></param>
        /// <param name="builtInParameter"></param>
        /// <returns></returns>
        public static string GetParameterValueAsString(Element elem, string paramName, BuiltInParameter builtInParameter)
        {
            string paraValue = null;
            if (elem != null)
            {
                var param = ParameterUtil.GetParameter(elem, paramName, builtInParameter);
                if (param == null || !param.HasValue)
                {
                    return paraValue;
                }

                switch (param.StorageType)
                {
                    case StorageType.None:
                        paraValue = param.AsString();
                        break;

                    case StorageType.String:
                        paraValue = param.AsString();
                        break;

                    case StorageType.Integer:

                        paraValue = param.AsInteger().ToString();
                        break;

                    case StorageType.Double:
                        paraValue = param.AsValueString();
                        break;
                    case StorageType.ElementId:
                        paraValue = param.AsElementId().IntegerValue.ToString();
                        break;
                }
            }

            return paraValue;
        }


        /// <summary>
        /// 获取参数对应的显示字符串
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="paramName"></param>
        /// <param name="builtInParameter"></param>
        /// <returns></returns>
        public static string GetParameterValueAsValueString(Element elem, string paramName, BuiltInParameter builtInParameter)
        {
            string paraValue = null;
            if (elem != null)
            {
                var param = ParameterUtil.GetParameter(elem, paramName, builtInParameter);
                if (param == null || !param.HasValue)
                {
                    return paraValue;
                }
                paraValue = param.AsValueString();
            }

            return paraValue;
        }

        /// <summary>
        /// 获取参数对应的整数值
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="paramName"></param>
        /// <param name="builtInParameter"></param>
        /// <returns></returns>
        public static int? GetParameterValueAsInt(Element elem, string paramName, BuiltInParameter builtInParameter)
        {
            int? paraValue = null;
            if (elem != null)
            {
                var param = ParameterUtil.GetParameter(elem, paramName, builtInParameter);
                if (param == null || !param.HasValue)
                {
                    return paraValue;
                }

                switch (param.StorageType)
                {
                    case StorageType.String:
                        paraValue = StringToInt(param.AsString());
                        break;

                    case StorageType.Integer:
                        paraValue = param.AsInteger();
                        break;

                    case StorageType.Double:
                        break;
                    case StorageType.ElementId:
                        paraValue = param.AsElementId().IntegerValue;
                        break;
                }
            }

            return paraValue;
        }

        /// <summary>
        /// 获取参数对应的整数值
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="paramName"></param>
        /// <returns></returns>
        public static int? GetParameterValueAsInt(Element elem, string paramName)
        {
            int? paraValue = null;
            if (elem != null)
            {
                var param = ParameterUtil.GetParameterByProName(elem,paramName);
                if (param == null || !param.HasValue)
                {
                    return paraValue;
                }

                switch (param.StorageType)
                {
                    case StorageType.String:
                        paraValue = StringToInt(param.AsString());
                        break;
                    case StorageType.Integer:
                        paraValue = param.AsInteger();
                        break;

                    case StorageType.Double:
                        break;
                    case StorageType.ElementId:
                        paraValue = param.AsElementId().IntegerValue;
                        break;
                }
            }

            return paraValue;
        }

        /// <summary>
        /// Only exact, case-sensitive matches from the two fixed word lists give 1 or 0; anything
        /// else falls through to int.TryParse. For example, "有" gives 1, "没有" gives 0, "42" gives
        /// 42, and "4.2" or null gives null.
        /// </summary>
        private static int? StringToInt(string str)
        {
            //支持字符串为“有/无”的参数值
            if (str == "是" || str == "正确" || str == "true" || str == "True" || str == "真" || str == "对" || str == "有")
            {
                return 1;
            }
            if (str == "否" || str == "错误" || str == "不正确" || str == "false" || str == "False" || str == "假" || str == "不对" || str == "没有")
            {
                return 0;
            }
            int tryConvertValue;
            if (int.TryParse(str, out tryConvertValue))
            {
                return tryConvertValue;
            }
            return null;
        }

        /// <summary>
        /// 获取参数对应的ElementId
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="paramName"></param>
        /// <param name="builtInParameter"></param>
        /// <returns></returns>
        public static ElementId GetParameterValueAsElementId(Element elem, string paramName, BuiltInParameter builtInParameter)
        {
            ElementId paraValue = null;
            if (elem != null)
            {
                var param = ParameterUtil.GetParameter(elem, paramName, builtInParameter);
                if (param == null || !param.HasValue)
                {
                    return paraValue;
                }
                paraValue = param.AsElementId();
            }

            return paraValue;
        }

        /// <summary>
        /// Reads only the instance's built-in parameter; there is no fallback to the type or to a
        /// name.
        /// </summary>
        public static ElementId GetParameterValueAsElementId(Element elem, BuiltInParameter builtInParameter)
        {
            ElementId paraValue = null;
            if (elem != null)
            {
                var param = elem.get_Parameter(builtInParameter);
                if (param == null || !param.HasValue)
                {
                    return paraValue;
                }
                paraValue = param.AsElementId();
            }

            return paraValue;
        }

        /// <summary>
        /// 获取参数对应的ElementId
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="paramName"></param>
        /// <returns></returns>
        public static ElementId GetParameterValueAsElementId(Element elem, string paramName)
        {
            ElementId paraValue = null;
            if (elem != null)
            {
                var param = ParameterUtil.GetParameterByProName(elem, paramName);
                if (param == null || !param.HasValue)
                {
                    return paraValue;
                }
                paraValue = param.AsElementId();
            }

            return paraValue;
        }

        /// <summary>
        /// When builtInParameter is INVALID, the parameter is found by name only; otherwise the
        /// built-in id is tried first. Id-valued parameters are resolved to the referenced
        /// element's Name, and other storage types use AsValueString. An invalid id leaves the
        /// result null. If GetElement returns null, the Name access throws, and the catch also
        /// leaves null.
        /// </summary>
        public static string GetSystemTypeName(Element elem, string paramName, BuiltInParameter builtInParameter= BuiltInParameter.INVALID)
        {
            string systemTypeName = null;

            try
            {
                if (builtInParameter != BuiltInParameter.INVALID)
                {
                    var param = ParameterUtil.GetParameter(elem, paramName, builtInParameter);

                    if (param != null)
                    {
                        if (param.StorageType == StorageType.ElementId)
                        {
                            ElementId typeId = param.AsElementId();
                            if (typeId != null && typeId != ElementId.InvalidElementId)
                            {
                                Element systemType = elem.Document.GetElement(typeId);
                                systemTypeName = systemType.Name;
                            }
                        }
                        else
                        {
                            systemTypeName = param.AsValueString();
                        }
                    }
                }
                else
                {
                    var param = ParameterUtil.GetParameterByProName(elem, paramName);
                    if (param != null)
                    {
                        if (param.StorageType == StorageType.ElementId)
                        {
                            ElementId typeId = param.AsElementId();
                            if (typeId != null && typeId != ElementId.InvalidElementId)
                            {
                                Element systemType = elem.Document.GetElement(typeId);
                                systemTypeName = systemType.Name;
                            }
                        }
                        else
                        {
                            systemTypeName = param.AsValueString();
                        }
                    }
                }
                
            }
            catch
            {
            }

            return systemTypeName;
        }
    }
}
