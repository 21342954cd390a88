using Autodesk.Revit.ApplicationServices;

namespace IxbeZo.RevitDev.RevitDataExport.Utils
{
    /// <summary>
    /// config帮助类
    /// </summary>
    public class ConfigHelper
    {
    }
}
