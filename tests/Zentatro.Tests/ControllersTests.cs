using System.IO;
using Controllers;
using Xunit;

namespace Zentatro.Tests
{
    public class ControllersTests
    {
        public ControllersTests()
        {
            Helpers.ResetDatabase();
        }

        [Fact]
        public void LogAppendsItsLine()
        {
            new Log("first");
            new Log("second");
            Assert.EndsWith("first\nsecond\n", File.ReadAllText(@"C:\ContextConversions\log.txt"));
        }
    }
}
