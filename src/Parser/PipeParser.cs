/*
 * Turns pipe curves into name/value string pairs. PropertyParse returns an empty list for anything
 * that is not a Pipe. Otherwise it appends the CommonPropertyParse pairs and two connection-point
 * slots, then an 端点 JSON entry when the location is a curve, then 直径, 长度, 流量, 流速, 压力损失 and 比摩阻, in
 * that order. End points and diameter are converted from feet to millimetres, and length to
 * metres.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Plumbing;
using Braletor.Revit.Utility;
using IxbeZo.RevitDev.RevitDataExport.Common;
using IxbeZo.RevitDev.RevitDataExport.Engine;
using IxbeZo.RevitDev.RevitDataExport.ExportBean;
using IxbeZo.RevitDev.RevitDataExport.Utils;
namespace IxbeZo.RevitDev.RevitDataExport.Parser
{
    public class PipeParser : BaseParser
    {
        public override List<BuiltInCategory> FilterCategories => new List<BuiltInCategory> { BuiltInCategory.OST_PipeCurves };
        public override List<string> FilterRegexes => new List<string> { "" };

        public override string GetParserName()
        {
            return "管道";
        }

        public override List<Tuple<string, string>> PropertyParse(Element elem)
        {
            List<Tuple<string, string>> properties = new List<Tuple<string, string>>();

            if (!(elem is Pipe pipe))
                return properties;

            var conns = MEPHelper.GetConnecters(pipe);
            properties.AddRange(CommonPropertyParse(elem));
            // Only two slots are written here, against five in the fitting parsers, so a third
            // connector, if any, is not exported.
            for (int i = 1; i <= 2; i++)//管道只会有两个连接件，因此循环2次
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
            var curve = pipe.Location as LocationCurve;

            // An element whose Location is not a LocationCurve gets no 端点 entry at all, so the
            // number of pairs can vary.
            if (curve != null)
            {

                var startPoint = curve.Curve.GetEndPoint(0);
                var endPoint = curve.Curve.GetEndPoint(1);

                // Multiplying by 304.8 turns feet into millimetres, since one foot is 304.8 mm; a
                // start X of 10 ft becomes 3048.
                var startPoint1 = new XYZ(startPoint.X * 304.8, startPoint.Y * 304.8, startPoint.Z * 304.8);
                var endPoint1 = new XYZ(endPoint.X * 304.8, endPoint.Y * 304.8, endPoint.Z * 304.8);
                // Both converted points are wrapped together and serialized by JsonHelper into one
                // string value.
                var xyzPoint = new PointBean<XYZ, XYZ>(startPoint1, endPoint1);
                properties.Add(new Tuple<string, string>("端点",
                    JsonHelper.ToJson(xyzPoint)));
            }
            properties.Add(new Tuple<string, string>("直径",
                StaticUtils.FeetToMM(pipe.Diameter).ToString()));


            // The length is read in feet and converted like the diameter; a missing parameter
            // gives 0.
            double? length = Braletor.Revit.Utility.ParameterOperator.GetParameterValueAsDouble(pipe, "长度", null);


            // Dividing the millimetre value by 1000 gives metres, so 32.8084 ft becomes about
            // 10000 mm and is written as about 10, with no fixed number of decimals.
            properties.Add(new Tuple<string, string>("长度",
                (StaticUtils.FeetToMM(length) / 1000).ToString()));



            double? flowRate = Braletor.Revit.Utility.ParameterOperator.GetParameterValueAsDouble(pipe, "流量", null);
            // A nullable double with no value prints as an empty string, so a missing parameter
            // leaves 流量 empty. The same holds for the three entries below, which are written as
            // read, with no unit conversion or formatting here.
            properties.Add(new Tuple<string, string>("流量", flowRate.ToString()));


            double? velocity = Braletor.Revit.Utility.ParameterOperator.GetParameterValueAsDouble(pipe, "流速", null);
            properties.Add(new Tuple<string, string>("流速", velocity.ToString()));

            double? pressureLoss = Braletor.Revit.Utility.ParameterOperator.GetParameterValueAsDouble(pipe, "压力损失", null);

            properties.Add(new Tuple<string, string>("压力损失", pressureLoss.ToString()));

            double? specificFriction = Braletor.Revit.Utility.ParameterOperator.GetParameterValueAsDouble(pipe, "比摩阻", null);
            properties.Add(new Tuple<string, string>("比摩阻",  specificFriction.ToString()));

            return properties;
        }
    }
}
