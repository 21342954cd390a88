/*
 * Holds two read-only values set once; BaseParser serializes one to JSON to give an element's two
 * bounding-box corners in millimetres.
 */
namespace IxbeZo.RevitDev.RevitDataExport.ExportBean
{
    /// <summary>
    /// 两个点，如管道的端点或包围框的两个角点
    /// </summary>
    public class PointBean<T1, T2>
    {
        public PointBean(T1 point1, T2 point2)
        {
            Point1 = point1;
            Point2 = point2;
        }

        public T1 Point1 { get; }

        public T2 Point2 { get; }
    }
}
