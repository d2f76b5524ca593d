using System.Text;
using HardwareInterface;
using Xunit;

public class ProtocolTests
{
    [Fact]
    public void TQReplyIsMatchedToItsTemplateAndSplitIntoParams()
    {
        IOMsg msg = IOMsg.CreateRspMsg(Encoding.UTF8.GetBytes("CMD_DISCOVER_CVR:WIFINAME:cam-1SID:42END"));
        Assert.Equal(HardwareInterface.TQ.IOTYPE.RSP_SEARCH_DEVICE, msg.IOType);
        Assert.Equal("cam-1", msg.GetParam(0));
        Assert.Equal("42", msg.GetParam(1));
        Assert.Null(IOMsg.CreateRspMsg(Encoding.UTF8.GetBytes("NOT_A_REPLY")));
    }

    [Fact]
    public void TQRequestFillsItsTemplate()
    {
        IOMsg msg = IOMsg.CreateReqMsg(HardwareInterface.TQ.IOTYPE.REQ_GET_FILE_LIST, 2);
        Assert.Equal("CMD_GETFCAMFILETYPE:2", Encoding.UTF8.GetString(msg.FormatToReqData()));
    }

    [Fact]
    public void RZRequestCarriesItsTypeAsSequenceAndTheReplyIsTheNextType()
    {
        var req = HardwareInterface.RZ.IOMsg.CreateReqMsg(HardwareInterface.RZ.IOTYPE.REQ_TAKE_PHOTO);
        string text = req.Format();
        Assert.Contains("cmdseq:" + (int)HardwareInterface.RZ.IOTYPE.REQ_TAKE_PHOTO + "\r\n", text);
        Assert.Contains("cmd_type:action\r\ncmd_num:2\r\naction.shutter.press:photo;camera:0;\r\n", text);
        var rsp = HardwareInterface.RZ.IOMsg.CreateRspMsg(Encoding.UTF8.GetBytes(
            "pin:222222\r\ncmdseq:" + (int)HardwareInterface.RZ.IOTYPE.REQ_TAKE_PHOTO + "\r\n"));
        Assert.Equal(HardwareInterface.RZ.IOTYPE.RSP_TAKE_PHOTO, rsp.IOType);
    }
}
