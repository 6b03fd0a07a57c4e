using System;
using System.Collections.Generic;
using System.Text;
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
#if civil3d2012
    using Autodesk.Aec.PropertyData.DatabaseServices;
#endif
#endif
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using AcadInterop = Autodesk.AutoCAD.Interop;
using CivilInterop = Autodesk.AECC.Interop.UiLand;
using Autodesk.AutoCAD.Windows;
using System.Text.RegularExpressions;
using System.Linq;
using System.IO;
using Microsoft.Data.Sqlite;
using System.Diagnostics;
using System.Data;


namespace RenleNix
{
    class Commands
    {
        static public SortedList<string, ObjectId> PointNames;


        static private List<string> RenamedProperties;


        [CommandMethod("AeccSpiralToParcel")]
        public void AeccSpiralParcel()
        {
            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(new RowParcelWindow());
        }


        [CommandMethod("AeccImportExtendedAttributes")]
        public void ImportAttributes()
        {

            Document AcDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database AcDb = AcDoc.Database;
            Editor AcEd = AcDoc.Editor;

            Stopwatch st = Stopwatch.StartNew();
            PropertySetTools.Reset();
            PointNames = new SortedList<string, ObjectId>();
            RenamedProperties = new List<string>();
            SqliteConnection conn = CreateConnection();
            if (conn == null) { return; }

            CogoPointCollection cogoPointsCurrentDocument = CivilApplication.ActiveDocument.CogoPoints;
            long PointCount = 0;

            System.Windows.Forms.Application.DoEvents();
            using (Transaction tr = AcDb.TransactionManager.StartTransaction())
            {
                AcEd.WriteMessage("Collecting points...\n");
                System.Windows.Forms.Application.DoEvents();
                foreach (ObjectId pointID in cogoPointsCurrentDocument)
                {
                    CogoPoint point = pointID.GetObject(OpenMode.ForRead) as CogoPoint;

                    if (point != null)
                    {
                        // points without a name are keyed by their number
                        if (!string.IsNullOrEmpty(point.PointName))
                        {
                            PointNames[point.PointName.ToUpper()] = pointID;
                        }
                        else
                        {
                            PointNames[point.PointNumber.ToString()] = pointID;
                        }
                        PointCount++;
                    }
                }

                tr.Commit();
            }


            ReadData(conn);
            st.Stop();
            long ms = st.ElapsedMilliseconds;
            AcEd.WriteMessage("\nProcessed {0} points in {1} seconds",
                PointCount, ms / 1000);
                
        }

        private static SqliteConnection CreateConnection()
        {
            string databasePath = SurveyDatabaseTools.GetSurveyDatabasePath();
            if (databasePath == "")
            {
                return null;
            }

            string connectionString = "Data Source=" + Path.Combine(databasePath, "Survey.sqlite");

            try
            {
                SqliteConnection conn = new SqliteConnection(connectionString);
                conn.Open();
                return conn;
            }
            catch (System.Exception)
            {

            }
            return null;
        }

        private static void ReadData(SqliteConnection conn)
        {

            SqliteCommand command = conn.CreateCommand();
            command.CommandText = "SELECT * FROM ImportEvent";

            // execute the command and return a datareader
            SqliteDataReader reader = command.ExecuteReader();

            while (reader.Read())
            {
                Autodesk.AutoCAD.ApplicationServices.Document AcDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Editor AcEd = AcDoc.Editor;
                int ColOrdinal = reader.GetOrdinal("FilePath");
                int NameInd = reader.GetOrdinal("PointFormatName");
                string FilePath = reader.GetString(ColOrdinal);
                string Name = reader.GetString(NameInd);

                AcEd.WriteMessage("\nProcessing import event: {0}\n", FilePath);
                System.Windows.Forms.Application.DoEvents();

                UpdateFromCSV(FilePath);
            }

            conn.Close();
        }

        private static void UpdateFromCSV(string filePath)
        {
            foreach (string observation in File.ReadAllLines(filePath))
            {

                string[] obsSegments = observation.Split(',');
                string num = obsSegments[0].ToUpper();

                if (PointNames.ContainsKey(num))
                {
                    ObjectId id = PointNames[num];
                    if (id.IsNull == false)
                    {
                        //loop through properties
                        //property name and value follow in pairs from the 6th column
                        //and loop until end in groups of 2.

                        for (int i = 5; i < obsSegments.Length - 1; i = i + 2)
                        {
                            double n;
                            //if it's not an empty field, and it's not a number
                            if (!string.IsNullOrWhiteSpace(obsSegments[i]) && !double.TryParse(obsSegments[i], out n))
                            {
                                PropertySetTools.SetProperty(id, CleanName(obsSegments[i]), CleanName(obsSegments[i+1]));
                            }
                        }
                    }
                }
            }
        }

        private static string CleanName(string oldName)
        {
            string cleanName = Regex.Replace(oldName, @"[@&<>|\/""]", "_");

            if (cleanName == oldName)
            {
                //no rename
                return cleanName;
            }

            if (RenamedProperties.Contains(cleanName))
            {
                //previously renamed
                return cleanName;

            }

            //first time renamed
            // so we should add to the list
            RenamedProperties.Add(cleanName);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nProperty \"" + oldName + "\" renamed to \"" + cleanName + "\"");
            return cleanName;
         }

    }
}
