// Stand-in for the AEC property data API (not AutoCAD Architecture/Civil 3D): property set
// definitions in the drawing's dictionary, and property sets attached to objects, holding values.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Aec.PropertyData
{
    public enum DataType
    {
        Text
    }
}

namespace Autodesk.Aec.PropertyData.DatabaseServices
{
    public class DictionaryPropertySetDefinitions
    {
        private readonly Database database;

        public DictionaryPropertySetDefinitions(Database database)
        {
            this.database = database;
        }

        public ICollection<ObjectId> Records => database.PropertySetDefinitions.Values;

        public void AddNewRecord(string name, DBObject newRecord)
        {
            if (database.PropertySetDefinitions.ContainsKey(name))
            {
                throw new ArgumentException("The dictionary already holds " + name);
            }
            ((PropertySetDefinition)newRecord).Name = name;
            database.PropertySetDefinitions.Add(name, database.Add(newRecord));
        }

        public ObjectId GetAt(string name)
        {
            return database.PropertySetDefinitions[name];
        }
    }

    public class PropertySetDefinition : DBObject
    {
        public string Name { get; internal set; }

        public List<PropertyDefinition> Definitions { get; } = new List<PropertyDefinition>();

        // the stand-in keeps no database defaults
        public void SubSetDatabaseDefaults(Database database)
        {
        }

        // the stand-in lets a property set go on any object
        public void SetAppliesToFilter(StringCollection appliesToFilter, bool appliesToAll)
        {
        }
    }

    public class PropertyDefinition
    {
        public string Name { get; set; }

        public DataType DataType { get; set; }

        // the stand-in keeps no standard or database defaults
        public void SetToStandard(Database database)
        {
        }

        public void SubSetDatabaseDefaults(Database database)
        {
        }
    }

    public class PropertySet : DBObject
    {
        private readonly object[] values;

        internal PropertySet(ObjectId owner, ObjectId propertySetDefinition)
        {
            Owner = owner;
            PropertySetDefinition = propertySetDefinition;
            values = new object[Definition.Definitions.Count];
        }

        internal ObjectId Owner { get; }

        public ObjectId PropertySetDefinition { get; }

        private PropertySetDefinition Definition => (PropertySetDefinition)PropertySetDefinition.GetObject(OpenMode.ForRead);

        public int PropertyNameToId(string name)
        {
            int id = Definition.Definitions.FindIndex(definition => definition.Name == name);
            if (id < 0)
            {
                throw new ArgumentException("No property " + name + " in " + Definition.Name);
            }
            return id;
        }

        public object GetAt(int id)
        {
            return values[id];
        }

        public void SetAt(int id, object value)
        {
            values[id] = value;
        }
    }

    public static class PropertyDataServices
    {
        public static ObjectIdCollection GetPropertySetDefinitionsUsed(DBObject dbObject)
        {
            return new ObjectIdCollection(PropertySetsOf(dbObject).Select(set => set.PropertySetDefinition).ToArray());
        }

        public static void AddPropertySet(DBObject dbObject, ObjectId propertySetDefinitionId)
        {
            // The object need not be open for write here, unlike AutoCAD, where adding a property
            // set requires it.
            dbObject.ObjectId.Database.Add(new PropertySet(dbObject.ObjectId, propertySetDefinitionId));
        }

        public static ObjectId GetPropertySet(DBObject dbObject, ObjectId propertySetDefinitionId)
        {
            return PropertySetsOf(dbObject).First(set => set.PropertySetDefinition == propertySetDefinitionId).ObjectId;
        }

        private static IEnumerable<PropertySet> PropertySetsOf(DBObject dbObject)
        {
            return dbObject.ObjectId.Database.Objects.OfType<PropertySet>().Where(set => set.Owner == dbObject.ObjectId);
        }
    }
}
