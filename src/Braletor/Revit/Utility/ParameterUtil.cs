/*
 * Extension methods that locate a Parameter on an element, searching the instance first and then
 * its ElementType. GetParameter tries a BuiltInParameter before falling back to a name search.
 * GetParameterByProName does that name search. The private GetParameterByName chooses among
 * same-named parameters, preferring one whose text from ParameterOperator.GetParemeterValue is not
 * empty.
 */
using Autodesk.Revit.DB.Plumbing;
using System;
using System.Linq;
using Autodesk.Revit.DB;

namespace Braletor.Revit.Utility
{
    public static class ParameterUtil
    {
        //获取实例上的参数，实例上获取不到则到类型上获取
        public static Parameter GetParameter(this Element element, string parameterName, BuiltInParameter builtInParameter)
        {
            Parameter parameter = null;
            try
            {
                if (element is ElementType)
                {
                    parameter = element.get_Parameter(builtInParameter);
                }
                else
                {
                    parameter = element.get_Parameter(builtInParameter);
                    if (parameter == null)
                    {
                        var typeId = element.GetTypeId();
                        if (typeId == null)
                            return null;
                        // If the type element is missing or is not an ElementType, type is null
                        // and the next call throws; the catch then routes to the name lookup.
                        var type = element.Document.GetElement(typeId) as ElementType;
                        parameter = type.get_Parameter(builtInParameter);
                    }
                }
            }
            catch (Exception)
            {
                parameter = null;
            }
            return parameter == null ? GetParameterByProName(element, parameterName) : parameter;
        }

        //获取实例上的参数，实例上获取不到则到类型上获取
        public static Parameter GetParameterByProName(this Element element, string parameterName)
        {
            //判断element是类型还是实例
            if (element is ElementType)
            {
                return GetParameterByName(element, parameterName);
            }

            //先找实例上是否存在
            Parameter parameter = GetParameterByName(element, parameterName);
            if (parameter != null)
                return parameter;

            //没有直接拿取类型参数的
            var typeId = element.GetTypeId();
            // InvalidElementId means the element has no type, so there is nothing further to
            // search.
            if (typeId == null || typeId == ElementId.InvalidElementId)
                return null;
            var type = element.Document.GetElement(typeId) as ElementType;
            return GetParameterByName(type, parameterName);
        }

        private static Parameter GetParameterByName(this Element element, string parameterName)
        {
            // A null or empty name finds nothing, which also disables the name fallback in
            // GetParameter.
            if (string.IsNullOrEmpty(parameterName))
                return null;

            var parameters = element.GetParameters(parameterName);
            if (parameters.Count == 0)
                return null;
            if (parameters.Count == 1)
                return parameters[0];

            // Among duplicates, the first one with non-empty text wins. For example, two "Size"
            // parameters valued "" and "DN50" give the second one.
            var parametersValue = parameters.Where(x => !string.IsNullOrEmpty(ParameterOperator.GetParemeterValue(x))).ToList();
            if (parametersValue.Count == 0)
            {
                //若参数存在，但是值为空，返回第一个存在的参数
                return parameters.First();
            }
            if (parametersValue.Count == 1)
            {
                return parametersValue.First();
            }

            //筛选结果里包含多个重复名前的参数，且多个参数都有值
            //考虑到一般情况下很少有同名、多值的参数，直接返回第一个有值的参数
            return parametersValue.First();
        }
    }
}
