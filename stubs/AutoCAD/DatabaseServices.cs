// Stand-in for AutoCAD's drawing database (not AutoCAD): the objects of a drawing in memory,
// found by their ids. A transaction opens them as they are; it keeps no undo.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode
    {
        ForRead,
        ForWrite
    }

    public class Database
    {
        private readonly List<DBObject> objects = new List<DBObject>();

        // the drawing's dictionary of property set definitions, by name
        internal readonly Dictionary<string, ObjectId> PropertySetDefinitions = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);

        public TransactionManager TransactionManager { get; } = new TransactionManager();

        internal IEnumerable<DBObject> Objects => objects;

        // puts a new object into the drawing and gives it its id
        internal ObjectId Add(DBObject newObject)
        {
            objects.Add(newObject);
            newObject.ObjectId = new ObjectId(this, objects.Count);
            return newObject.ObjectId;
        }

        internal DBObject GetObject(long handle)
        {
            return objects[(int)handle - 1];
        }
    }

    public struct ObjectId : IEquatable<ObjectId>
    {
        public static readonly ObjectId Null = new ObjectId();

        private readonly long handle;

        internal ObjectId(Database database, long handle)
        {
            Database = database;
            this.handle = handle;
        }

        internal Database Database { get; }

        public bool IsNull => Database == null;

        public IntPtr OldIdPtr => new IntPtr(handle);

        /// <summary>
        /// The mode is ignored: the object comes back as it is, and changing one opened ForRead is
        /// not refused as AutoCAD refuses it.
        /// </summary>
        public DBObject GetObject(OpenMode mode)
        {
            return Database.GetObject(handle);
        }

        public bool Equals(ObjectId other) => Database == other.Database && handle == other.handle;

        public override bool Equals(object obj) => obj is ObjectId other && Equals(other);

        public override int GetHashCode() => handle.GetHashCode();

        public static bool operator ==(ObjectId a, ObjectId b) => a.Equals(b);

        public static bool operator !=(ObjectId a, ObjectId b) => !a.Equals(b);
    }

    public class ObjectIdCollection : List<ObjectId>
    {
        public ObjectIdCollection(ObjectId[] values) : base(values)
        {
        }
    }

    public class TransactionManager
    {
        public Transaction StartTransaction()
        {
            return new Transaction();
        }
    }

    public class Transaction : IDisposable
    {
        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            return id.GetObject(mode);
        }

        /// <summary>
        /// openErased and forceOpenOnLockedLayer are ignored, so the object is returned whatever
        /// its state.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            return id.GetObject(mode);
        }

        // the object is already in the drawing: the dictionary that took it put it there
        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
        }

        public void Commit()
        {
        }

        /// <summary>
        /// Disposing does not abort, so changes made without Commit stay in the drawing, whereas
        /// AutoCAD undoes them.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class DBObject
    {
        public ObjectId ObjectId { get; internal set; }

        // the stand-in keeps no open modes
        public void UpgradeOpen()
        {
        }
    }

    public class DBObjectCollection : List<DBObject>
    {
    }

    public class Entity : DBObject
    {
        // only the CAD engine intersects entities
        public void IntersectWith(Entity entityPointer, Intersect intersectType, Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker)
        {
            throw new NotSupportedException("IntersectWith needs AutoCAD");
        }
    }

    public class Line : Entity
    {
        public Line(Point3d pointer1, Point3d pointer2)
        {
            StartPoint = pointer1;
            EndPoint = pointer2;
        }

        public Point3d StartPoint { get; }

        public Point3d EndPoint { get; }
    }

    public class Arc : Entity
    {
        public Arc(Point3d center, double radius, double startAngle, double endAngle)
        {
            Center = center;
            Radius = radius;
            StartAngle = startAngle;
            EndAngle = endAngle;
        }

        public Point3d Center { get; }

        public double Radius { get; }

        public double StartAngle { get; }

        public double EndAngle { get; }

        public Point3d StartPoint => PointAt(StartAngle);

        public Point3d EndPoint => PointAt(EndAngle);

        private Point3d PointAt(double angle)
        {
            return Center + new Vector3d(Radius, 0, 0).RotateBy(angle, Vector3d.ZAxis);
        }
    }

    public struct TypedValue
    {
        /// <summary>
        /// Both arguments are dropped, so this value holds no type code or value, unlike AutoCAD's
        /// TypedValue.
        /// </summary>
        public TypedValue(int typeCode, object value)
        {
        }
    }

    public enum DxfCode
    {
        Operator = -4,
        Start = 0
    }

    public enum Intersect
    {
        OnBothOperands
    }
}
