// Stand-in for the Civil 3D .NET API (not Civil 3D): cogo points live in the active drawing's
// database; alignments are declared, since only Civil 3D can compute along them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;

namespace Autodesk.Civil.ApplicationServices
{
    public static class CivilApplication
    {
        public static CivilDocument ActiveDocument => new CivilDocument(AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database);
    }

    public class CivilDocument
    {
        private readonly Database database;

        internal CivilDocument(Database database)
        {
            this.database = database;
        }

        public CogoPointCollection CogoPoints => new CogoPointCollection(database);
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    public class CogoPointCollection : IEnumerable<ObjectId>
    {
        private readonly Database database;

        internal CogoPointCollection(Database database)
        {
            this.database = database;
        }

        // the stand-in always gives the new point the next free number
        public ObjectId Add(Point3d location, bool useNextPointNumSetting)
        {
            // The useNextPointNumSetting flag is ignored here, unlike Civil 3D, which uses it to
            // choose whether the drawing's next-point-number setting applies. The number is the
            // highest in the drawing plus one: with points 1 and 5 the new point gets 6, and with
            // none it gets 1.
            uint number = database.Objects.OfType<CogoPoint>().Select(point => point.PointNumber).DefaultIfEmpty(0u).Max() + 1;
            return database.Add(new CogoPoint { Location = location, PointNumber = number });
        }

        public IEnumerator<ObjectId> GetEnumerator()
        {
            return database.Objects.OfType<CogoPoint>().Select(point => point.ObjectId).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class CogoPoint : Entity
    {
        public Point3d Location { get; set; }

        public uint PointNumber { get; set; }

        public string PointName { get; set; }
    }

    public class Alignment : Entity
    {
        public IEnumerable<AlignmentEntity> Entities => throw new NotSupportedException("alignment entities need Civil 3D");

        public void StationOffset(double easting, double northing, ref double station, ref double offset)
        {
            throw new NotSupportedException("StationOffset needs Civil 3D");
        }

        public void PointLocation(double station, double offset, ref double easting, ref double northing)
        {
            throw new NotSupportedException("PointLocation needs Civil 3D");
        }
    }

    /// <summary>
    /// These properties have no setter here, so every entity reads zeros, unlike Civil 3D, which
    /// gives each entity its own stations and points.
    /// </summary>
    public abstract class AlignmentEntity
    {
        public double StartStation { get; }

        public double EndStation { get; }

        public Point2d StartPoint { get; }

        public Point2d EndPoint { get; }
    }

    public class AlignmentLine : AlignmentEntity
    {
    }

    public class AlignmentSpiral : AlignmentEntity
    {
    }

    public class AlignmentArc : AlignmentEntity
    {
        public Point2d CenterPoint { get; }

        public double Radius { get; }

        public bool Clockwise { get; }
    }

    public class ParcelSegment : Entity
    {
    }
}

// named by `using` in RenleNix, nothing in them called: a type each lets the namespace exist
namespace Autodesk.Civil.Interfaces
{
    public interface IAeccObject
    {
    }
}

namespace Autodesk.Civil.Settings
{
    public class SettingsRoot
    {
    }
}
