/*
 * Collects the other elements attached to each connected connector of a pipe-like curve or a
 * family instance. GetConnecters picks one of two private overloads by runtime type. Both
 * overloads walk the element's connector manager, skip free connectors, and turn each foreign
 * reference into a ConnectorInfo whose position comes from InnerToMM. Any other element type, or a
 * null element, gives an empty list.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace IxbeZo.RevitDev.RevitDataExport.Common
{
    public class MEPHelper
    {
        #region 方法

        /// <summary>
        /// 获取元素连接器
        /// </summary>
        /// <param name="elem"></param>
        /// <returns></returns>
        public static List<ConnectorInfo> GetConnecters(Element elem)
        {
            List<ConnectorInfo> result = new List<ConnectorInfo>();
            // MEPCurve is tested first, and reads connectors straight from the curve. A family
            // instance reads them through its MEPModel instead.
            if (elem is MEPCurve mep)
            {
                return GetMEPConnecters(mep);
            }
            else if (elem is FamilyInstance fa)
            {
                return GetMEPConnecters(fa);
            }
            return result;
        }

        /// <summary>
        /// Returns one entry per neighbouring connector, so a single connector joined to two
        /// elements yields two entries with the same Index.
        /// </summary>
        private static List<ConnectorInfo> GetMEPConnecters(MEPCurve elem)
        {
            List<ConnectorInfo> result = new List<ConnectorInfo>();
            try
            {
                var connects = elem.ConnectorManager?.Connectors;
                if (connects == null)
                {
                    return result;
                }
                // Index starts at -1 and is bumped before the skip check, so it counts every
                // connector in manager order, connected or not. If the first connector is free and
                // the second is connected, entries from the second get Index 1.
                int index = -1;
                foreach (Connector connect in connects)
                {
                    index++;
                    if (!connect.IsConnected || connect.MEPSystem == null)
                    {
                        continue;
                    }

                    // AllRefs can list the element's own connectors and the system's connectors as
                    // well as real neighbours. References owned by this element, or by the
                    // connector's MEPSystem, are dropped by comparing UniqueId.
                    var allRefs = connect.AllRefs;
                    string systemID = connect.MEPSystem.UniqueId;
                    foreach (Connector connector in allRefs)
                    {
                        if (connector == null)
                        {
                            continue;
                        }
                        if (connector.Owner.UniqueId == elem.UniqueId || connector.Owner.UniqueId == systemID)
                        {
                            continue;
                        }
                        // Position is the neighbour connector's origin, converted to millimetres,
                        // with six decimals, comma separated. An X of 1 internal foot prints as
                        // 304.800000, and a null conversion prints as an empty field.
                        ConnectorInfo info = new ConnectorInfo()
                        {
                            Index = index,
                            ElementId = connector.Owner.Id.IntegerValue,
                            Position = $"{connector.Origin.X.InnerToMM():f6},{connector.Origin.Y.InnerToMM():f6},{connector.Origin.Z.InnerToMM():f6}"
                        };
                        result.Add(info);
                    }
                }
                return result;
            }
            catch (Exception)
            {
                // Any exception returns the entries gathered up to that point, so one bad
                // connector cuts the list short rather than aborting the caller.
                return result;
            }
        }

        /// <summary>
        /// Uses the same rules as the curve overload, but reaches the connectors through the
        /// instance's MEPModel.
        /// </summary>
        private static List<ConnectorInfo> GetMEPConnecters(FamilyInstance elem)
        {
            List<ConnectorInfo> result = new List<ConnectorInfo>();
            try
            {
                // A null MEPModel makes the next line throw a NullReferenceException, which the
                // catch below turns into an empty list.
                var mepModel = elem.MEPModel;
                var connects = mepModel.ConnectorManager?.Connectors;
                if (connects == null)
                {
                    return result;
                }
                int index = -1;
                foreach (Connector connect in connects)
                {
                    // Index is bumped before the connected check here too, so the numbering
                    // matches the manager's full connector order.
                    index++;
                    if (!connect.IsConnected || connect.MEPSystem == null)
                    {
                        continue;
                    }

                    var allRefs = connect.AllRefs;
                    string systemID = connect.MEPSystem.UniqueId;
                    foreach (Connector connector in allRefs)
                    {
                        if (connector == null)
                        {
                            continue;
                        }
                        if (connector.Owner.UniqueId == elem.UniqueId || connector.Owner.UniqueId == systemID)
                        {
                            continue;
                        }
                        ConnectorInfo info = new ConnectorInfo()
                        {
                            Index = index,
                            ElementId = connector.Owner.Id.IntegerValue,
                            Position = $"{connector.Origin.X.InnerToMM():f6},{connector.Origin.Y.InnerToMM():f6},{connector.Origin.Z.InnerToMM():f6}"
                        };
                        result.Add(info);
                    }
                }
                return result;
            }
            catch (Exception)
            {
                return result;
            }
        }

        #endregion 方法
    }
}
