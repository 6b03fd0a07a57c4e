/*
 * Helpers that run commands in tests. Run swaps the console's input and output so the editor's
 * prompts read the given answers and its messages are captured. NewDrawing makes a fresh document
 * the active one, and NewFolder makes an empty temporary folder.
 */
using System;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Xunit;

// the commands share the host's one active document and console
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenleNix.Tests
{
    static class CommandLine
    {
        // runs the command with the given answers to its prompts, and returns what it wrote
        public static string Run(Action command, params string[] answers)
        {
            TextReader input = Console.In;
            TextWriter output = Console.Out;
            StringWriter written = new StringWriter();
            // Each answer ends with a newline, so each prompt reads one answer; once they run out,
            // ReadLine gives null, which the editor turns into Cancel.
            Console.SetIn(new StringReader(string.Join("\n", answers) + "\n"));
            Console.SetOut(written);
            try
            {
                command();
            }
            finally
            {
                // These run in finally, so a command that throws still leaves the real console in
                // place for the tests that follow.
                Console.SetIn(input);
                Console.SetOut(output);
            }
            return written.ToString();
        }

        public static Document NewDrawing()
        {
            Document document = new Document();
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument = document;
            return document;
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
