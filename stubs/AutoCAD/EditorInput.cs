// Stand-in for AutoCAD's editor (not AutoCAD): the console plays the command line. Messages go to
// standard output; a prompt writes its message and reads a line of standard input.
using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.EditorInput
{
    public class Editor
    {
        public void WriteMessage(string message, params object[] parameter)
        {
            Console.Write(message, parameter);
        }

        public PromptResult GetString(string message)
        {
            Console.Write(message);
            string answer = Console.ReadLine();
            return new PromptResult(answer == null ? PromptStatus.Cancel : PromptStatus.OK, answer);
        }

        // only AutoCAD's graphics window can pick objects
        public PromptSelectionResult GetSelection(PromptSelectionOptions options, SelectionFilter filter)
        {
            throw new NotSupportedException("GetSelection needs AutoCAD");
        }
    }

    public enum PromptStatus
    {
        Cancel = -5002,
        OK = 5100
    }

    public class PromptResult
    {
        internal PromptResult(PromptStatus status, string stringResult)
        {
            Status = status;
            StringResult = stringResult;
        }

        public PromptStatus Status { get; }

        public string StringResult { get; }
    }

    public class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; }

        public string MessageForRemoval { get; set; }
    }

    public class SelectionFilter
    {
        /// <summary>
        /// The filter values are dropped here, unlike AutoCAD, which applies them to the selection.
        /// </summary>
        public SelectionFilter(TypedValue[] value)
        {
        }
    }

    public abstract class SelectionSet
    {
        public abstract ObjectId[] GetObjectIds();
    }

    public class PromptSelectionResult
    {
        public PromptStatus Status { get; }

        public SelectionSet Value { get; }
    }
}
