/*
 * Checks, without a host, which flag decides SearchData.Enabled for each kind of entry, and what
 * GetMbResString returns for a known and an unknown resource name.
 */
using MapInfo.Types;
using Xunit;

namespace QuickSearchAddin.Tests
{
    public class AddInRuleTests
    {
        [Fact]
        public void EnabledComesFromTheEntrysKind()
        {
            Assert.True(new SearchData { SearchDataCategory = SearchDataCategory.Applications, Enabled = true }.Enabled);
            // A group entry takes Enabled from IsLauncherVisible alone, whatever the entry or
            // group says. A button entry follows its control's Enabled, and a disposed entry reads
            // as disabled.
            Assert.False(new SearchData { Enabled = true, Control = new RibbonControlGroup { IsLauncherVisible = false } }.Enabled);
            Assert.True(new SearchData { Control = new RibbonControlGroup { IsLauncherVisible = true, Enabled = false } }.Enabled);
            Assert.False(new SearchData { Enabled = true, Control = new RibbonButton { Enabled = false } }.Enabled);

            var entry = new SearchData { Control = new RibbonButton() };
            Assert.True(entry.Enabled);
            entry.Dispose();
            Assert.False(entry.Enabled);
        }

        [Fact]
        public void GetMbResStringLooksUpTheMbPrefixedName()
        {
            Assert.Equal("QuickSearch (NetActiveX)", QuickSearchAddin.GetMbResString("IDS_ADDIN_NAME"));
            // An unknown name gives an empty string, not null.
            Assert.Equal(string.Empty, QuickSearchAddin.GetMbResString("NO_SUCH_NAME"));
        }
    }
}
