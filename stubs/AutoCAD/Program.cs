// Stand-in for AutoCAD itself (not AutoCAD): acad.exe PLUGIN.dll [POINTS.csv] opens a new
// drawing, with a cogo point for each line P,N,E,Z,D of POINTS.csv, loads the plug-in, runs the
// commands typed on standard input, and at the end lists the points with their property sets.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

namespace Autodesk.AutoCAD
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Document document = new Document();
            ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument = document;
            if (args.Length > 1)
            {
                AddPoints(args[1]);
            }

            Assembly plugin = Assembly.LoadFrom(args[0]);
            Type[] types;
            try
            {
                types = plugin.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(type => type != null && Loads(type)).ToArray();
            }
            IExtensionApplication[] applications = types.Where(type => typeof(IExtensionApplication).IsAssignableFrom(type))
                .Select(type => (IExtensionApplication)Activator.CreateInstance(type)).ToArray();
            foreach (IExtensionApplication application in applications)
            {
                application.Initialize();
            }

            MethodInfo[] commands = types.SelectMany(type => type.GetMethods()).Where(method => method.GetCustomAttribute<CommandMethodAttribute>() != null).ToArray();
            Console.Write("Command: ");
            string name;
            while ((name = Console.ReadLine()) != null)
            {
                name = name.Trim();
                // Only the global name is matched, so a name with a leading underscore or a
                // localized name, both of which AutoCAD accepts, is an unknown command here.
                MethodInfo command = commands.FirstOrDefault(method => string.Equals(method.GetCustomAttribute<CommandMethodAttribute>().GlobalName, name, StringComparison.OrdinalIgnoreCase));
                if (command == null && name != "")
                {
                    Console.Write("Unknown command \"" + name + "\".");
                }
                else if (command != null)
                {
                    try
                    {
                        // A new instance of the declaring type is made for each call, whereas
                        // AutoCAD keeps one instance per document, so a command class's instance
                        // fields do not last from one command to the next here.
                        command.Invoke(Activator.CreateInstance(command.DeclaringType), null);
                    }
                    catch (System.Exception e)
                    {
                        Console.Write("\n" + (e.InnerException ?? e).Message);
                    }
                }
                Console.Write("\nCommand: ");
            }

            foreach (IExtensionApplication application in applications)
            {
                application.Terminate();
            }
            Console.WriteLine();
            ListPoints(document.Database);
        }

        // false for a type that needs what this runtime lacks (WPF under Mono)
        private static bool Loads(Type type)
        {
            try
            {
                type.GetMethods();
                typeof(IExtensionApplication).IsAssignableFrom(type);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        // Civil 3D's PNEZD points file: P is the point's number when it is a whole number, else its name
        private static void AddPoints(string fileName)
        {
            CogoPointCollection points = CivilApplication.ActiveDocument.CogoPoints;
            foreach (string line in File.ReadAllLines(fileName).Where(line => line.Trim() != ""))
            {
                string[] fields = line.Split(',');
                Point3d location = new Point3d(double.Parse(fields[2], CultureInfo.InvariantCulture), double.Parse(fields[1], CultureInfo.InvariantCulture), double.Parse(fields[3], CultureInfo.InvariantCulture));
                CogoPoint point = (CogoPoint)points.Add(location, true).GetObject(OpenMode.ForWrite);
                uint number;
                if (uint.TryParse(fields[0], out number))
                {
                    point.PointNumber = number;
                }
                else
                {
                    point.PointName = fields[0];
                }
            }
        }

        private static void ListPoints(Database database)
        {
            DictionaryPropertySetDefinitions definitions = new DictionaryPropertySetDefinitions(database);
            foreach (ObjectId pointId in CivilApplication.ActiveDocument.CogoPoints)
            {
                CogoPoint point = (CogoPoint)pointId.GetObject(OpenMode.ForRead);
                Console.Write("Point " + point.PointNumber + (point.PointName == null ? "" : " " + point.PointName) + ":");
                foreach (ObjectId definitionId in definitions.Records.Where(id => PropertyDataServices.GetPropertySetDefinitionsUsed(point).Contains(id)))
                {
                    PropertySet set = (PropertySet)PropertyDataServices.GetPropertySet(point, definitionId).GetObject(OpenMode.ForRead);
                    foreach (PropertyDefinition property in ((PropertySetDefinition)definitionId.GetObject(OpenMode.ForRead)).Definitions)
                    {
                        Console.Write(" " + property.Name + "=" + set.GetAt(set.PropertyNameToId(property.Name)));
                    }
                }
                Console.WriteLine();
            }
        }
    }
}
