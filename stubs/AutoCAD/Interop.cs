// Stand-in for the COM interop types of AutoCAD and Civil 3D (not AutoCAD): declarations only.
// AutoCAD hands these objects in through COM, which the stand-in does not have.
using System.Collections;
using Autodesk.AECC.Interop.Land;

namespace Autodesk.AutoCAD.Interop
{
    public interface AcadApplication
    {
        AcadDocument ActiveDocument { get; }

        object GetInterfaceObject(string progID);
    }

    public interface AcadDocument
    {
        object ObjectIdToObject(long objectID);
    }
}

namespace Autodesk.AECC.Interop.Land
{
    public interface AeccParcelLabelStyles
    {
        IEnumerable AreaLabelStyles { get; }

        IEnumerable LineLabelStyles { get; }

        IEnumerable CurveLabelStyles { get; }
    }
}

namespace Autodesk.AECC.Interop.UiLand
{
    public interface AeccApplication
    {
        object ActiveDocument { get; }
    }

    public interface AeccDocument
    {
        IEnumerable Sites { get; }

        IEnumerable ParcelStyles { get; }

        AeccParcelLabelStyles ParcelLabelStyles { get; }
    }
}
