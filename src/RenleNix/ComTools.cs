/*
 * Reads the active drawing's editor, document and database, then attaches over COM to a running
 * AutoCAD instance and asks it for the Civil 3D application and its active document. All six
 * values are set once in the constructor and exposed read-only.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using AcadInterop = Autodesk.AutoCAD.Interop;
using CivilInterop = Autodesk.AECC.Interop.UiLand;
using Autodesk.AutoCAD.Windows;

namespace RenleNix
{
    class ComTools
    {
        public Editor Ed { get; }
        public Document Doc { get; }
        public Database Db { get; }
        public Autodesk.AutoCAD.Interop.AcadApplication AcadApplication { get; }
        public Autodesk.AECC.Interop.UiLand.AeccApplication CivilApplication { get; }
        public Autodesk.AECC.Interop.UiLand.AeccDocument CivilDocument { get; }

        public ComTools()
        {
            // An active document is required here, since its editor and database are read straight
            // from it.
            Ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            Doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Db = Doc.Database;
            string progID_AutoCAD = "AutoCAD.Application.24";

            string preferredSuffix = "13.5";


            string progID_Civil3D = "AeccXUiLand.AeccApplication." + preferredSuffix;
            // Attaches to an already running instance registered under this ProgID and throws if
            // none is found.
            AcadApplication = (Autodesk.AutoCAD.Interop.AcadApplication)Marshal.GetActiveObject(progID_AutoCAD);
            // The Civil object is created inside that AutoCAD process by ProgID. The as cast gives
            // null on a type mismatch instead of throwing.
            CivilApplication = AcadApplication.GetInterfaceObject(progID_Civil3D) as Autodesk.AECC.Interop.UiLand.AeccApplication;
            CivilDocument = CivilApplication.ActiveDocument as Autodesk.AECC.Interop.UiLand.AeccDocument;
        }
    }
}
