// Stand-in for CamBam, the CAD host program that loads the Centroid plug-in: only the members
// src/Centroid.cs calls. The UI parts are plain; the geometry does its real work.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CamBam.CAD;
using CamBam.Geom;

namespace CamBam
{
    public static class ThisApplication
    {
        // The main window: a ToolStripContainer whose top panel holds the entity toolbar.
        public static Form TopWindow = new Form
        {
            Controls = { new ToolStripContainer { TopToolStripPanel = { Controls = { new UI.EntityToolStrip() } } } }
        };
    }
}

namespace CamBam.UI
{
    public class EntityToolStrip : ToolStrip { }

    public class CamBamUI
    {
        public static CamBamUI MainUI;
        public MenuSet Menus = new MenuSet();
        public View ActiveView = new View();
        public FileTree CADFileTree = new FileTree();

        public CamBamUI()
        {
            MainUI = this;
        }

        public class MenuSet
        {
            public ToolStripMenuItem mnuDraw = new ToolStripMenuItem("Draw"), mnuEdit = new ToolStripMenuItem("Edit"),
                mnuFile = new ToolStripMenuItem("File"), mnuHelp = new ToolStripMenuItem("Help"),
                mnuMachining = new ToolStripMenuItem("Machining"), mnuPlugins = new ToolStripMenuItem("Plugins"),
                mnuScript = new ToolStripMenuItem("Script"), mnuTools = new ToolStripMenuItem("Tools"),
                mnuView = new ToolStripMenuItem("View");
        }

        public class View
        {
            public List<object> SelectedEntities = new List<object>();

            public void Select(object entity)
            {
                SelectedEntities.Add(entity);
            }
        }

        public class FileTree
        {
            public CADFile CADFile = new CADFile();
        }
    }
}

namespace CamBam.CAD
{
    // The drawing: the entities in it.
    public class CADFile : List<object> { }

    public enum RotationDirection { CW, CCW }

    public interface IToPolylines
    {
        Polyline[] ConvertToPolylines(bool join);
    }

    public class PolylineItem
    {
        public Point3F Point;
        // Bulge of the segment to the next point: tan(included angle / 4), positive anticlockwise.
        public double Bulge;
    }

    public class Arc
    {
        public Point3F Point; // the centre
    }

    public class PointList
    {
        public List<Point3F> Points = new List<Point3F>();

        public PointList() { }

        public PointList(Point3F point)
        {
            Add(point);
        }

        public void Add(Point3F point)
        {
            Points.Add(point);
        }
    }

    public class Polyline : IToPolylines
    {
        public List<PolylineItem> Points = new List<PolylineItem>();
        public bool Closed;

        public void Add(Point3F point)
        {
            Points.Add(new PolylineItem { Point = point });
        }

        public RotationDirection Direction
        {
            get
            {
                double area = 0;
                for (int i = 0; i < Points.Count; i++)
                {
                    Point3F a = Points[i].Point, b = Points[(i + 1) % Points.Count].Point;
                    area += a.X * b.Y - b.X * a.Y;
                }
                return area < 0 ? RotationDirection.CW : RotationDirection.CCW;
            }
        }

        // Runs the points the other way; each segment keeps its arc, so its bulge changes sign.
        public void Reverse()
        {
            int n = Points.Count;
            var reversed = Points.Select((p, k) => new PolylineItem
            {
                Point = Points[n - 1 - k].Point,
                Bulge = -Points[(2 * n - 2 - k) % n].Bulge
            }).ToList();
            Points = reversed;
        }

        public void GetExtrema(ref Point3F min, ref Point3F max)
        {
            foreach (PolylineItem p in RemoveArcs(0.00001).Points)
            {
                min = new Point3F(Math.Min(min.X, p.Point.X), Math.Min(min.Y, p.Point.Y), Math.Min(min.Z, p.Point.Z));
                max = new Point3F(Math.Max(max.X, p.Point.X), Math.Max(max.Y, p.Point.Y), Math.Max(max.Z, p.Point.Z));
            }
        }

        public Polyline[] ConvertToPolylines(bool join)
        {
            return new[] { this };
        }

        // An Arc for each bulge segment, null for a straight one.
        public Arc[] SubPrimitives
        {
            get { return Points.Select((p, i) => p.Bulge == 0 ? null : new Arc { Point = Centre(i) }).ToArray(); }
        }

        // A copy with each bulge segment replaced by points on its arc, no farther than tolerance from it.
        // A bulge on a segment whose ends coincide has no arc to flatten, and is refused.
        public Polyline RemoveArcs(double tolerance)
        {
            var result = new Polyline { Closed = Closed };
            for (int i = 0; i < Points.Count; i++)
            {
                Point3F start = Points[i].Point;
                result.Add(start);
                if (Points[i].Bulge == 0 || (!Closed && i == Points.Count - 1))
                {
                    continue;
                }
                Point3F c = Centre(i);
                double radius = Math.Sqrt((start.X - c.X) * (start.X - c.X) + (start.Y - c.Y) * (start.Y - c.Y));
                if (radius == 0)
                {
                    throw new InvalidOperationException("Segment " + i + " has a bulge but no length.");
                }
                double sweep = 4 * Math.Atan(Points[i].Bulge);
                double startAngle = Math.Atan2(start.Y - c.Y, start.X - c.X);
                int steps = (int)Math.Ceiling(Math.Abs(sweep) / (2 * Math.Acos(1 - tolerance / radius)));
                for (int k = 1; k < steps; k++)
                {
                    double a = startAngle + sweep * k / steps;
                    result.Add(new Point3F(c.X + radius * Math.Cos(a), c.Y + radius * Math.Sin(a), start.Z));
                }
            }
            return result;
        }

        // Centre of the arc from point i to the next: off the chord's midpoint, on its left for a positive bulge.
        private Point3F Centre(int i)
        {
            Point3F a = Points[i].Point, b = Points[(i + 1) % Points.Count].Point;
            double bulge = Points[i].Bulge, f = (1 - bulge * bulge) / (4 * bulge);
            return new Point3F((a.X + b.X) / 2 - (b.Y - a.Y) * f, (a.Y + b.Y) / 2 + (b.X - a.X) * f, a.Z);
        }
    }
}

namespace CamBam.Geom
{
    public struct Point3F
    {
        public double X, Y, Z;

        public Point3F(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
