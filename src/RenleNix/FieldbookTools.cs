using System;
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
using System.Runtime.InteropServices;
using AcadInterop = Autodesk.AutoCAD.Interop;
using CivilInterop = Autodesk.AECC.Interop.UiLand;
using Autodesk.AutoCAD.Windows;
using System.IO;

namespace RenleNix
{
    class FieldbookTools
    {

        [CommandMethod("AeccEnhanceFieldbook")]
        public void EnhanceFieldbook()
        {
            Autodesk.AutoCAD.Windows.OpenFileDialog dlgSource = new Autodesk.AutoCAD.Windows.OpenFileDialog("Open Field Book", null, "fbk", "", Autodesk.AutoCAD.Windows.OpenFileDialog.OpenFileDialogFlags.AllowMultiple);

            if (dlgSource.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                foreach (string fileName in dlgSource.GetFilenames())
                {
                    ProcessFieldbook(fileName);
                }
            }
        }

        private void ProcessFieldbook(string fName)
        {
            string[] lines = File.ReadAllLines(fName);

            for (int i = 0; i < lines.Length; i++)
            {
                if (i == 0 || !lines[i].StartsWith("!FC"))
                {
                    continue;
                }

                string featureName = lines[i].Split(',')[2].Replace("FN", "");

                if (i + 1 < lines.Length && lines[i + 1].StartsWith("!AT,TNChain"))
                {
                    string chainValue = lines[i + 1].Split(',')[2].Replace("TV", "");
                    featureName = featureName + "_" + chainValue;
                }

                // the feature name goes into the empty quotes of the line above
                lines[i - 1] = lines[i - 1].Replace("\"\"", "\"" + featureName + "\"");
            }

            using (StreamWriter writer = new StreamWriter(fName))
            {
                foreach (string line in lines)
                {
                    writer.WriteLine(line);
                }
            }
        }
    }
}
