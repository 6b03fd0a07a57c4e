/*
 * Attaches text-valued property set data to objects in the active document's drawing. Reset fills
 * a shared cache that maps each property set definition name to its id. SetProperty looks the set
 * name up in that cache. When the name is missing, it builds a new definition holding one text
 * property for cogo points and caches its id. It then attaches the set to the object if needed and
 * writes the value through SetPropertyValue. Reset must run before SetProperty, because the cache
 * is created only there.
 */
using Autodesk.Aec.PropertyData;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace RenleNix
{
    public class PropertySetTools
    {
        #region SetProperties
        /// <summary>
        /// Shared by all calls; SortedList.Add throws on a duplicate key, so each definition name
        /// is held once.
        /// </summary>
        public static SortedList<string, ObjectId> PSlist;

        /// <summary>
        /// Replaces the cache with a fresh list, so entries from an earlier drawing or run are
        /// dropped.
        /// </summary>
        public static void Reset()
        {
            PSlist = new SortedList<string, ObjectId>();
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var Db = doc.Database;
            using (Transaction ST = doc.TransactionManager.StartTransaction())
            {
                foreach (var recordId in new DictionaryPropertySetDefinitions(Db).Records)
                {
                    // Records that are not a PropertySetDefinition become null through "as" and
                    // are skipped.
                    var propSetDef = ST.GetObject(recordId, OpenMode.ForRead) as PropertySetDefinition;
                    if (propSetDef != null)
                    {
                        PSlist.Add(propSetDef.Name, propSetDef.ObjectId);
                    }
                }
                ST.Commit();
            }
        }

        /// <summary>
        /// Uses one name for both set and property, so SetProperty(id, "Elev", "12.5") writes
        /// "12.5" to property "Elev" of set "Elev".
        /// </summary>
        internal static void SetProperty(ObjectId oId, string name, string value)
        {
            SetProperty(oId, name, name, value);
        }

        /// <summary>
        /// Transaction ST spans lookup, creation and attaching; the nested transactions below
        /// commit inside it.
        /// </summary>
        public static void SetProperty(ObjectId oId, string propertySetName, string propertyName, string value)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database Db = doc.Database;
            using (Transaction ST = doc.TransactionManager.StartTransaction())
            {
                ObjectId propSetDefId;
                propSetDefId = ObjectId.Null;
                if (PSlist.ContainsKey(propertySetName))
                {
                    propSetDefId = PSlist[propertySetName];
                }
                else
                {
                    DictionaryPropertySetDefinitions definitions = new
                        DictionaryPropertySetDefinitions(Db);
                    // T must commit before GetAt so the new record can be read back and cached.
                    using (Transaction T = doc.TransactionManager.StartTransaction())
                    {
                        if (propSetDefId == ObjectId.Null)
                        {
                            try
                            {
                                PropertySetDefinition propSetDef = new PropertySetDefinition();
                                propSetDef.SubSetDatabaseDefaults(Db);
                                StringCollection sc = new StringCollection();
                                // The applies-to filter limits the new definition to objects of
                                // class AeccDbCogoPoint.
                                sc.Add("AeccDbCogoPoint");
                                propSetDef.SetAppliesToFilter(sc, false);
                                PropertyDefinition propDef = new PropertyDefinition();
                                propDef.SetToStandard(Db);
                                propDef.SubSetDatabaseDefaults(Db);
                                propDef.Name = propertyName;
                                // Text matches the string value later passed to SetAt.
                                propDef.DataType = Autodesk.Aec.PropertyData.DataType.Text;
                                propSetDef.Definitions.Add(propDef);
                                if (!string.IsNullOrWhiteSpace(propertySetName))
                                {
                                    definitions.AddNewRecord(propertySetName, propSetDef);
                                    T.AddNewlyCreatedDBObject(propSetDef, true);
                                }
                                T.Commit();

                                propSetDefId = definitions.GetAt(propertySetName);
                                PSlist.Add(propertySetName, propSetDefId);
                            }
                            catch (Exception ex)
                            {
                                // Errors go to the command line instead of propagating; if one
                                // occurs before the id is read, propSetDefId stays null and the
                                // block below is skipped.
                                doc.Editor.WriteMessage("\nProperty set \"{0}\" could not be created: {1}", propertySetName, ex.Message);
                            }
                        }
                    }
                }

                if (propSetDefId != ObjectId.Null)
                {
                    // The last argument lets erased objects open; the object stays read-only
                    // unless a set has to be added.
                    var ent = ST.GetObject(oId, OpenMode.ForRead, false, true);
                    //check if it has a prop set already
                    try
                    {
                        // Adding only when the definition is not yet used keeps a second copy of
                        // the set off the object.
                        if (!PropertyDataServices.GetPropertySetDefinitionsUsed(ent).Contains(propSetDefId))
                        {
                            ent.UpgradeOpen();
                            PropertyDataServices.AddPropertySet(ent, propSetDefId);
                        }
                        SetPropertyValue(oId, propSetDefId, propertyName, value);
                    }
                    catch (Exception)
                    {
                        // When the check or the write throws, the set is added and the value
                        // written again.
                        ent.UpgradeOpen();
                        PropertyDataServices.AddPropertySet(ent, propSetDefId);
                        SetPropertyValue(oId, propSetDefId, propertyName, value);
                    }
                }
                ST.Commit();
            }
        }

        /// <summary>
        /// Finds the set instance attached to the object for this definition, opens it for write
        /// and stores the value, in its own transaction nested in the caller's.
        /// </summary>
        private static void SetPropertyValue(ObjectId oId, ObjectId propSetDefId, string propertyName, string value)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (Transaction ST = doc.TransactionManager.StartTransaction())
            {
                ObjectId propSet = PropertyDataServices.GetPropertySet(ST.GetObject(oId, OpenMode.ForRead, false, true), propSetDefId);
                PropertySet pSet = ST.GetObject(propSet, OpenMode.ForWrite) as PropertySet;
                // SetAt takes the property id, so the name is resolved first.
                int i = pSet.PropertyNameToId(propertyName);
                pSet.SetAt(i, value);
                ST.Commit();
            }
        }
        #endregion SetProperties
    }
}
