using System.Text;
using Xunit;

public class IOCtrlLayoutTests
{
    [Fact]
    public void WifiSettingPutsEachFieldAtItsOffset()
    {
        byte[] ret = UNIOCtrlDefs.AW_cdr_wifi_setting.combindContent(
            Encoding.ASCII.GetBytes("cam"), Encoding.ASCII.GetBytes("old"), Encoding.ASCII.GetBytes("new1"));
        Assert.Equal(192, ret.Length);
        Assert.Equal("cam", Encoding.ASCII.GetString(ret, 0, 3));
        Assert.Equal("old", Encoding.ASCII.GetString(ret, 64, 3));
        Assert.Equal("new1", Encoding.ASCII.GetString(ret, 128, 4));
        Assert.Equal(0, ret[3]);
    }
}
