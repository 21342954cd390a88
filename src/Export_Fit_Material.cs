/*
 * Revit external command that opens the system-selection form modelessly and returns Succeeded
 * right after showing it. The form is owned by the process's main window when one exists.
 * WindowHandle wraps a raw window handle as an IWin32Window so that WinForms can use it as the
 * owner.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;

namespace IxbeZo.RevitDev.RevitDataExport
{
    /// <summary>
    /// With manual transaction mode, Revit opens no transaction for this command, so any model
    /// change must start its own.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class Export : IExternalCommand
    {

        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message,
         Autodesk.Revit.DB.ElementSet elements)
        {
            IxbeZo.RevitDev.RevitDataExport.Forms.Form_SystemSelect form_SystemSelect = new IxbeZo.RevitDev.RevitDataExport.Forms.Form_SystemSelect(commandData);
            System.IntPtr windowHandle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            // Show is non-modal, so Execute returns while the form stays open. A zero handle means
            // no owner, so null is passed.
            form_SystemSelect.Show(windowHandle == System.IntPtr.Zero ? null : new WindowHandle(windowHandle));
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }

    /// <summary>  
    /// 对话框基窗口类  
    /// </summary>  
    ///   
    public class WindowHandle : System.Windows.Forms.IWin32Window
    {
        System.IntPtr _handle;
        public WindowHandle(System.IntPtr h)
        {
            // The assert only runs in debug builds; a zero handle is still stored in release
            // builds.
            System.Diagnostics.Debug.Assert(System.IntPtr.Zero != h, "expected non-null window handle");
            _handle = h;
        }

        public System.IntPtr Handle
        {
            get
            {
                return _handle;
            }
        }
    }
}
