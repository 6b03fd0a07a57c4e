// Stand-in for AutoCAD's application services (not AutoCAD): one active document, whose
// database lives in memory and whose editor is the console.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    // AutoCAD's application object; RenleNix only names it (ParcelTools' alias AcadApp)
    public static class Application
    {
    }

    public class Document
    {
        public Database Database { get; } = new Database();

        public Editor Editor { get; } = new Editor();

        public TransactionManager TransactionManager => Database.TransactionManager;
    }

    public class DocumentCollection
    {
        public Document MdiActiveDocument { get; set; }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        public static bool? ShowModalWindow(System.Windows.Window window)
        {
            return window.ShowDialog();
        }
    }
}
