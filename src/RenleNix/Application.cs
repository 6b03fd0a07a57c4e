using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
#if civil3d2008
using Autodesk.Civil.AeccXLandLib;
#else
using Autodesk.Civil.Interfaces;
using Autodesk.Civil.Settings;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
#endif
using System.Windows.Forms;
using AcadInterop = Autodesk.AutoCAD.Interop;
using CivilInterop = Autodesk.AECC.Interop.UiLand;
using Autodesk.AutoCAD.Windows;


namespace RenleNix
{
    public class Application : IExtensionApplication
    {
        public void Initialize()
        {

        }

        public void Terminate()
        {

        }
    }
}
