/*
 * Checks the XML helpers both ways: a user command survives ConvertToXml and comes back through
 * both ConvertToObject and CreateObjectFromXML, while ConvertToObject returns null for another
 * type's XML, cut-off XML or null, and ConvertToXml returns null for null.
 */
using IXVEVO.TALSALIA.TS.CMN;
using IXVEVO.TALSALIA.TS.USR;
using Xunit;

namespace IXVEVO.TALSALIA.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void MessageRoundTripsThroughXml()
        {
            string xml = Utility.ConvertToXml(new UsrCmdInfo((byte)USRCMD.SETVALUE, "<Pocket />"));

            UsrCmdInfo back = Utility.ConvertToObject<UsrCmdInfo>(xml);

            Assert.Equal((byte)USRCMD.SETVALUE, back.UsrCmd);
            Assert.Equal("<Pocket />", back.xmlData);
            Assert.Equal((byte)USRCMD.SETVALUE, Utility.CreateObjectFromXML<UsrCmdInfo>(xml).UsrCmd);
        }

        [Fact]
        public void ConvertToObjectTurnsAwayOtherTypesAndMalformedXml()
        {
            string response = Utility.ConvertToXml(new ResponseInfo((byte)RESP.HWID, "id"));

            // A ResponseInfo document read as UsrCmdInfo gives null rather than an object with
            // default fields.
            Assert.Null(Utility.ConvertToObject<UsrCmdInfo>(response));
            Assert.Null(Utility.ConvertToObject<ResponseInfo>("<ResponseInfo><dataType>"));
            Assert.Null(Utility.ConvertToObject<ResponseInfo>(null));
            Assert.Null(Utility.ConvertToXml<ResponseInfo>(null));
        }
    }
}
