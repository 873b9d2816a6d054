/*
 * Checks that Lang maps keys to the shipped English texts and falls back to the key itself for an
 * unknown one.
 */
using Xunit;

namespace QUALAFEN.Tests
{
    public class LangTests
    {
        [Fact]
        public void GetLangResourceReturnsTheShippedText()
        {
            var lang = new Lang();
            // Key and text differ here, so a pass shows a real lookup.
            Assert.Equal("Connecting...", lang.Get_Lang_Resource("Connect..."));
            Assert.Equal(" Your monitor model is", lang.Get_Lang_Resource("Your_Model"));
        }

        [Fact]
        public void AnUnknownKeyGivesTheKeyItself()
        {
            Assert.Equal("No_such_key", new Lang().Get_Lang_Resource("No_such_key"));
        }
    }
}
