/*
 * Checks that LocStr returns the English text for two keys, one of them a format string whose
 * placeholder takes the minutes.
 */
using Tray_Mac;
using Xunit;

namespace UnitTests
{
    public class LocalizationTests
    {
        [Fact]
        public void LocStrGivesTheEnglishTextOfAKey()
        {
            Assert.Equal("Close", Localization.LocStr("generic.close"));
            Assert.Equal("The installation did not finish within 10 minutes.", string.Format(Localization.LocStr("splashtop.progress.timeout"), 10));
        }
    }
}
