/*
 * Prompts the AutoCAD user on the command line for the survey database folder and returns the
 * typed text unchanged, without checking that the folder exists.
 */
using System.Windows.Controls;
using System.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Microsoft.Data.Sqlite;

namespace RenleNix
{
    public class SurveyDatabaseTools
    {
        public SurveyDatabaseTools()
        {
        }

        // asks for the folder of the survey database; "" when it is not answered
        public static string GetSurveyDatabasePath()
        {
            // Reads the editor of the active drawing, so a drawing must be open when this runs.
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            PromptResult result = ed.GetString("\nSurvey database folder: ");
            if (result.Status != PromptStatus.OK)
            {
                return "";
            }
            // A non-OK status, such as a cancelled prompt, never reaches this line, so null is
            // never returned.
            return result.StringResult;
        }
    }
}
