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
        public static SortedList<string, ObjectId> PSlist;

        public static void Reset()
        {
            PSlist = new SortedList<string, ObjectId>();
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var Db = doc.Database;
            using (Transaction ST = doc.TransactionManager.StartTransaction())
            {
                foreach (var PD in new DictionaryPropertySetDefinitions(Db).Records)
                {
                    var i = ST.GetObject(PD, OpenMode.ForRead) as PropertySetDefinition;
                    if (i != null)
                    {
                        PSlist.Add(i.Name, i.ObjectId);
                    }
                }
                ST.Commit();
            }
        }

        internal static void SetProperty(ObjectId oId, string name, string value)
        {
            SetProperty(oId, name, name, value);
        }

        public static void SetProperty(ObjectId oId, string propertySetName, string propertyName, string value)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database Db = doc.Database;
            using (Transaction ST = doc.TransactionManager.StartTransaction())
            {
                ObjectId oFoot;
                oFoot = ObjectId.Null;
                if (PSlist.ContainsKey(propertySetName))
                {
                    oFoot = PSlist[propertySetName];
                }
                else
                {
                    DictionaryPropertySetDefinitions definitions = new
                        DictionaryPropertySetDefinitions(Db);
                    using (Transaction T = doc.TransactionManager.StartTransaction())
                    {
                        if (oFoot == ObjectId.Null)
                        {
                            try
                            {
                                PropertySetDefinition defFoot = new PropertySetDefinition();
                                defFoot.SubSetDatabaseDefaults(Db);
                                StringCollection sc = new StringCollection();
                                sc.Add("AeccDbCogoPoint");
                                defFoot.SetAppliesToFilter(sc, false);
                                PropertyDefinition descFoot = new PropertyDefinition();
                                descFoot.SetToStandard(Db);
                                descFoot.SubSetDatabaseDefaults(Db);
                                descFoot.Name = propertyName;
                                descFoot.DataType = Autodesk.Aec.PropertyData.DataType.Text;
                                defFoot.Definitions.Add(descFoot);
                                if (!string.IsNullOrWhiteSpace(propertySetName))
                                {
                                    definitions.AddNewRecord(propertySetName, defFoot);
                                    T.AddNewlyCreatedDBObject(defFoot, true);
                                }
                                T.Commit();

                                oFoot = definitions.GetAt(propertySetName);
                                PSlist.Add(propertySetName, oFoot);
                            }
                            catch (Exception ex)
                            {
                                doc.Editor.WriteMessage("\nProperty set \"{0}\" could not be created: {1}", propertySetName, ex.Message);
                            }
                        }
                    }
                }

                if (oFoot != ObjectId.Null)
                {
                    var ent = ST.GetObject(oId, OpenMode.ForRead, false, true);
                    //check if it has a prop set already
                    try
                    {
                        if (!PropertyDataServices.GetPropertySetDefinitionsUsed(ent).Contains(oFoot))
                        {
                            ent.UpgradeOpen();
                            PropertyDataServices.AddPropertySet(ent, oFoot);
                        }
                        SetPropertyValue(oId, oFoot, propertyName, value);
                    }
                    catch (Exception)
                    {
                        ent.UpgradeOpen();
                        PropertyDataServices.AddPropertySet(ent, oFoot);
                        SetPropertyValue(oId, oFoot, propertyName, value);
                    }
                }
                ST.Commit();
            }
        }

        private static void SetPropertyValue(ObjectId oId, ObjectId propSetId, string propertyName, string value)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database Db = doc.Database;
            using (Transaction ST = doc.TransactionManager.StartTransaction())
            {
                ObjectId propSet = PropertyDataServices.GetPropertySet(ST.GetObject(oId, OpenMode.ForRead, false, true), propSetId);
                PropertySet pSet = ST.GetObject(propSet, OpenMode.ForWrite) as PropertySet;
                int i = pSet.PropertyNameToId(propertyName);
                pSet.SetAt(i, value);
                ST.Commit();
            }
        }
        #endregion SetProperties
    }
}
