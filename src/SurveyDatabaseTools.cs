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
    }
}
