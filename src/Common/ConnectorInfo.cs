/*
 * Holds one connection record: the connector's slot index, the neighbouring element's id, and that
 * neighbour's position in millimetres.
 */
using Autodesk.Revit.DB;
using System;

namespace IxbeZo.RevitDev.RevitDataExport.Common
{
    /// <summary>
    /// 元素连接器
    /// </summary>
    public class ConnectorInfo
    {
        public int Index { get; set; }

        public int ElementId { get; set; }

        public string Position { get; set; }
    }
}
