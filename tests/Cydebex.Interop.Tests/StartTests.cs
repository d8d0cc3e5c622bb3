/*
 * Starts the program through a runner, expects GET Twain/Profiles to answer OK with an empty JSON
 * array, then asserts that Exit returns true.
 */
using System.Net;
using Xunit;

namespace Cydebex.Interop.Tests
{
    public class StartTests
    {
        [Fact]
        public void ProgramStartsAnswersOnHttpsAndEndsThroughSair()
        {
            // The using block disposes the runner even if an assertion throws.
            using (var runner = new ProgramRunner())
            {
                var response = runner.Http.GetAsync("Twain/Profiles").Result;

                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Equal("[]", response.Content.ReadAsStringAsync().Result);
                // Exit is checked before the runner is disposed.
                Assert.True(runner.Exit());
            }
        }
    }
}
