/*
 * Runs ImportAttributes end to end on an in-memory drawing holding two cogo points, one named cp1
 * and one known only by its number. Each import writes a CSV and a Survey.sqlite whose ImportEvent
 * row names that CSV, then answers the folder prompt with the folder. Values are read back through
 * the drawing's property set definitions, where each imported property gets a set of its own name.
 * Two tests call PropertySetTools directly after Reset.
 */
using System.IO;
using System.Linq;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Microsoft.Data.Sqlite;
using Xunit;

namespace RenleNix.Tests
{
    public class ImportAttributesTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test has its own drawing, set as the
        /// active one, and its own folder.
        /// </summary>
        private readonly Document drawing = CommandLine.NewDrawing();

        private readonly string folder = CommandLine.NewFolder();

        private readonly ObjectId named;

        private readonly ObjectId numbered;

        public ImportAttributesTests()
        {
            // The name is lower case while the CSV rows say CP1, so the tests expect the import to
            // match names without regard to case.
            named = AddPoint();
            ((CogoPoint)named.GetObject(OpenMode.ForWrite)).PointName = "cp1";
            numbered = AddPoint();
        }

        [Fact]
        public void PropertiesLandInTheirPropertySetsOnThePointsOfTheCsv()
        {
            // The second row is keyed by this point's number, since the point has no name.
            uint number = ((CogoPoint)numbered.GetObject(OpenMode.ForRead)).PointNumber;
            // The columns are PNEZD (point, northing, easting, elevation, description), then
            // name/value pairs. CP1 gets Material and Owner; the numbered point gets Species,
            // while the pairs 5,ignored and " ",blank add no definition; point 999 is not in the
            // drawing, so Type is never defined.
            Import("CP1,5000,2000,100,MH,Material,Concrete,Owner,City",
                   number + ",5010,2010,101,TREE,Species,Oak,5,ignored, ,blank",
                   "999,5020,2020,99,FENCE,Type,Chain");

            Assert.Equal("Concrete", Value(named, "Material"));
            Assert.Equal("City", Value(named, "Owner"));
            Assert.Equal("Oak", Value(numbered, "Species"));
            // The names are sorted by Definitions, so the order in which they were created does
            // not matter.
            Assert.Equal(new[] { "Material", "Owner", "Species" }, Definitions());
        }

        [Fact]
        public void ASecondImportReusesTheDefinitionAndUpdatesTheValue()
        {
            Import("CP1,5000,2000,100,MH,Material,Concrete");
            Import("CP1,5000,2000,100,MH,Material,Brick");

            Assert.Equal("Brick", Value(named, "Material"));
            Assert.Equal(new[] { "Material" }, Definitions());
        }

        [Fact]
        public void ABadCharacterIsReplacedWithOneMessage()
        {
            // Both rows name Own/er, so the second row's Town overwrites City under the renamed
            // Own_er.
            string output = Import("CP1,5000,2000,100,MH,Own/er,City",
                                   "CP1,5000,2000,100,MH,Own/er,Town");

            Assert.Equal("Town", Value(named, "Own_er"));
            // The rename is reported once, though two rows carry the bad name.
            Assert.Single(output.Split('\n'), line => line.Contains("renamed to \"Own_er\""));
        }

        [Fact]
        public void NoAnswerToTheFolderPromptChangesNothing()
        {
            // The empty answer reads as an empty string with status OK, not as Cancel, so the
            // command itself has to treat it as no folder.
            string output = CommandLine.Run(new Commands().ImportAttributes, "");

            Assert.DoesNotContain("Processed", output);
            Assert.Empty(Definitions());
        }

        [Fact]
        public void PointsKeyedAlikeDoNotStopTheImport()
        {
            ObjectId upper = AddPoint();
            ((CogoPoint)upper.GetObject(OpenMode.ForWrite)).PointName = "CP1";
            string output = Import("CP1,5000,2000,100,MH,Material,Concrete");

            // The drawing now holds cp1, the numbered point and CP1, against one CSV row.
            Assert.Contains("Processed 3 points", output);
            Assert.Equal("Concrete", Value(upper, "Material"));
        }

        [Fact]
        public void APropertyNamedApartFromItsSetIsWritten()
        {
            // Reset is called before the static SetProperty, so the outcome does not depend on
            // earlier tests in the run.
            PropertySetTools.Reset();
            CommandLine.Run(() => PropertySetTools.SetProperty(named, "Survey", "Material", "Concrete"));

            // Here the set and the property have different names, so Value gets both.
            Assert.Equal("Concrete", Value(named, "Survey", "Material"));
        }

        [Fact]
        public void ASetThatCannotBeCreatedIsReported()
        {
            PropertySetTools.Reset();
            // A set named by a single space is expected to be reported in the output, not thrown.
            string output = CommandLine.Run(() => PropertySetTools.SetProperty(named, " ", "Material", "Concrete"));

            Assert.Contains("Property set \" \" could not be created", output);
        }

        private ObjectId AddPoint()
        {
            return CivilApplication.ActiveDocument.CogoPoints.Add(new Point3d(0, 0, 0), true);
        }

        // writes the CSV and a Survey.sqlite naming it, and imports them as AeccImportExtendedAttributes does
        private string Import(params string[] csvLines)
        {
            string csv = Path.Combine(folder, Path.GetRandomFileName() + ".csv");
            File.WriteAllLines(csv, csvLines);
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(folder, "Survey.sqlite")))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                // The table is dropped and remade, so it holds only this import's CSV, to be read
                // with the comma-delimited PNEZD layout.
                command.CommandText = "DROP TABLE IF EXISTS ImportEvent; CREATE TABLE ImportEvent (FilePath TEXT, PointFormatName TEXT); INSERT INTO ImportEvent VALUES ($path, 'PNEZD (comma delimited)')";
                command.Parameters.AddWithValue("$path", csv);
                command.ExecuteNonQuery();
            }
            // Clearing the pools closes the pooled connection, so the command opens the file
            // afresh.
            SqliteConnection.ClearAllPools();
            return CommandLine.Run(new Commands().ImportAttributes, folder);
        }

        private object Value(ObjectId pointId, string name, string propertyName = null)
        {
            ObjectId definition = new DictionaryPropertySetDefinitions(drawing.Database).GetAt(name);
            PropertySet set = (PropertySet)PropertyDataServices.GetPropertySet(pointId.GetObject(OpenMode.ForRead), definition).GetObject(OpenMode.ForRead);
            // With no property name given, the property shares the set's name: Value(named,
            // "Material") reads property Material of set Material.
            return set.GetAt(set.PropertyNameToId(propertyName ?? name));
        }

        private string[] Definitions()
        {
            // The names are sorted, so the assertions do not depend on the dictionary's order.
            return new DictionaryPropertySetDefinitions(drawing.Database).Records
                .Select(id => ((PropertySetDefinition)id.GetObject(OpenMode.ForRead)).Name).OrderBy(name => name).ToArray();
        }
    }
}
