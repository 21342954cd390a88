/*
 * Console entry point that sets the singleton Log's file path and then writes one test error line
 * and one test info line.
 */
using Braletor.Revit.Utility;
using IxbeZo.RevitDev.RevitDataExport.Utils;
using IxbeZo.RevitDev.RevitDataExport.Common;

namespace IxbeZo.RevitDev.RevitDataExport
{
    public class Program
    {
        public static void Main()
        {
            Singleton<Log>.Instance.SetLogPath(@"C:\Users\sampleuser\Desktop\tool\log.txt");
            Singleton<Log>.Instance.WriteError("这是个输出错误测试");
            Singleton<Log>.Instance.WriteInfo("这是个输出信息测试");

        }
    }
}
