// The host's part, played with the CamBam stand-in: select a 4x4 square centred on the origin with
// a 2x2 hole centred on (1,1), load the Centroid plug-in, click Draw > Centroid and then its toolbar
// button, and print the point each click added to the drawing.
using System;
using System.Windows.Forms;
using CamBam;
using CamBam.CAD;
using CamBam.Geom;
using CamBam.UI;

static class Program
{
    static void Main()
    {
        var ui = new CamBamUI();
        foreach (Polyline outline in new[] { Square(0, 0, 2), Square(1, 1, 1) })
        {
            ui.CADFileTree.CADFile.Add(outline);
            ui.ActiveView.Select(outline);
        }
        Centroid.Centroid.InitPlugin(ui);
        ThisApplication.TopWindow.Show(); // raises Load, where the plug-in adds its button

        ToolStripItemCollection draw = ui.Menus.mnuDraw.DropDownItems;
        Click("Draw > Centroid", draw[draw.Count - 1], ui);
        var toolbar = (ToolStrip)((ToolStripContainer)ThisApplication.TopWindow.Controls[0]).TopToolStripPanel.Controls[0];
        Click("Toolbar button", toolbar.Items[toolbar.Items.Count - 1], ui);
    }

    static Polyline Square(double x, double y, double half)
    {
        var square = new Polyline { Closed = true };
        square.Add(new Point3F(x - half, y - half, 0));
        square.Add(new Point3F(x + half, y - half, 0));
        square.Add(new Point3F(x + half, y + half, 0));
        square.Add(new Point3F(x - half, y + half, 0));
        return square;
    }

    static void Click(string name, ToolStripItem item, CamBamUI ui)
    {
        int before = ui.CADFileTree.CADFile.Count;
        item.PerformClick();
        foreach (PointList added in ui.CADFileTree.CADFile.GetRange(before, ui.CADFileTree.CADFile.Count - before))
        {
            foreach (Point3F p in added.Points)
            {
                Console.WriteLine(FormattableString.Invariant($"{name}: ({p.X}, {p.Y}, {p.Z})"));
            }
        }
    }
}
