/*
 * Checks that the fieldbook command fills each observation's empty quotes with the feature name
 * from the !FC line after it, for two files given in one answer.
 */
using System.IO;
using Xunit;

namespace RenleNix.Tests
{
    public class FieldbookToolsTests
    {
        [Fact]
        public void FeatureNamesGoIntoTheQuotesOfTheLineAbove()
        {
            string folder = CommandLine.NewFolder();
            string first = Path.Combine(folder, "first.fbk");
            string second = Path.Combine(folder, "second.fbk");
            File.WriteAllLines(first, new[] { "!FC,0,FNSTART", "NE 1 10.0 20.0 1.0 \"\"", "!FC,1,FNTREE", "NE 2 11.0 21.0 1.0 \"\"", "!FC,2,FNFENCE", "!AT,TNChain,TV7" });
            File.WriteAllLines(second, new[] { "NE 3 12.0 22.0 1.0 \"\"", "!FC,3,FNCURB", "NE 4 13.0 23.0 1.0 \"\"" });

            CommandLine.Run(new FieldbookTools().EnhanceFieldbook, first + ";" + second);

            // NE 1 takes TREE from the !FC after it, not START from the one before, and NE 2 gets
            // FENCE plus _7 from the TV of the !AT line; the FN prefix is dropped, and the !FC and
            // !AT lines stay as they were.
            Assert.Equal(new[] { "!FC,0,FNSTART", "NE 1 10.0 20.0 1.0 \"TREE\"", "!FC,1,FNTREE", "NE 2 11.0 21.0 1.0 \"FENCE_7\"", "!FC,2,FNFENCE", "!AT,TNChain,TV7" }, File.ReadAllLines(first));
            // NE 4 has no !FC after it, so its quotes stay empty.
            Assert.Equal(new[] { "NE 3 12.0 22.0 1.0 \"CURB\"", "!FC,3,FNCURB", "NE 4 13.0 23.0 1.0 \"\"" }, File.ReadAllLines(second));
        }
    }
}
