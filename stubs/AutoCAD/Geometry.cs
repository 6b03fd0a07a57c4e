// Stand-in for AutoCAD's geometry types (not AutoCAD): plain points and vectors.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point3d
    {
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        public static Point3d operator +(Point3d point, Vector3d vector)
        {
            return new Point3d(point.X + vector.X, point.Y + vector.Y, point.Z + vector.Z);
        }
    }

    public struct Vector3d
    {
        public static readonly Vector3d ZAxis = new Vector3d(0, 0, 1);

        public Vector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        // turns the vector by angle (radians) about axis, counterclockwise seen from the axis' tip
        public Vector3d RotateBy(double angle, Vector3d axis)
        {
            double length = Math.Sqrt(axis.X * axis.X + axis.Y * axis.Y + axis.Z * axis.Z);
            double kx = axis.X / length, ky = axis.Y / length, kz = axis.Z / length;
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            double along = (kx * X + ky * Y + kz * Z) * (1 - cos);
            return new Vector3d(X * cos + (ky * Z - kz * Y) * sin + kx * along,
                                Y * cos + (kz * X - kx * Z) * sin + ky * along,
                                Z * cos + (kx * Y - ky * X) * sin + kz * along);
        }
    }

    public struct Point2d
    {
        public Point2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }

        public Vector2d GetVectorTo(Point2d point)
        {
            return new Vector2d(point.X - X, point.Y - Y);
        }
    }

    public struct Vector2d
    {
        public Vector2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }

        // angle from the X axis, counterclockwise, from 0 up to 2 pi
        public double Angle
        {
            get
            {
                double angle = Math.Atan2(Y, X);
                return angle < 0 ? angle + 2 * Math.PI : angle;
            }
        }
    }

    public class Point3dCollection : List<Point3d>
    {
    }
}
