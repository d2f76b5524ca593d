/*
 * Checks the RZ camera's text messages: a request puts its IOTYPE value in cmdseq, and a reply
 * echoing that cmdseq parses to the matching response type.
 */
using System.Text;
using HardwareInterface;
using Xunit;

public class ProtocolTests
{
    [Fact]
    public void RZRequestCarriesItsTypeAsSequenceAndTheReplyIsTheNextType()
    {
        var req = HardwareInterface.RZ.IOMsg.CreateReqMsg(HardwareInterface.RZ.IOTYPE.REQ_TAKE_PHOTO);
        string text = req.Format();
        Assert.Contains("cmdseq:" + (int)HardwareInterface.RZ.IOTYPE.REQ_TAKE_PHOTO + "\r\n", text);
        Assert.Contains("cmd_type:action\r\ncmd_num:2\r\naction.shutter.press:photo;camera:0;\r\n", text);
        // The pin line comes ahead of cmdseq, so the parser has to find cmdseq by name rather than
        // by position.
        var rsp = HardwareInterface.RZ.IOMsg.CreateRspMsg(Encoding.UTF8.GetBytes(
            "pin:222222\r\ncmdseq:" + (int)HardwareInterface.RZ.IOTYPE.REQ_TAKE_PHOTO + "\r\n"));
        Assert.Equal(HardwareInterface.RZ.IOTYPE.RSP_TAKE_PHOTO, rsp.IOType);
    }
}
