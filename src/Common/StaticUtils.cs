/*
 * Extension methods that convert boxed numeric values from Revit's internal feet to millimetres.
 * InnerToMM goes through the Revit unit API, while FeetToMM multiplies by a fixed factor.
 */
using Autodesk.Revit.DB;
using System;
using System.Runtime.CompilerServices;

namespace IxbeZo.RevitDev.RevitDataExport.Common
{
    public static class StaticUtils
    {
        #region 方法

        public static double? InnerToMM(this object obj)
        {
            if (obj == null)
            {
                return null;
            }
            try
            {
                return UnitUtils.ConvertFromInternalUnits(Convert.ToDouble(obj), UnitTypeId.Millimeters);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static double FeetToMM(this object obj, int prec = -1)
        {
            try
            {
                // 304.8 is millimetres per foot, so 2.5 gives 762. A null input converts to 0 and
                // returns 0, and a failed conversion returns double.MinValue.
                return Convert.ToDouble(obj) * 304.8;
            }
            catch (Exception)
            {
                return double.MinValue;
            }
        }

        #endregion 方法
    }
}
