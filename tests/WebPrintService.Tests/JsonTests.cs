using System.Json;
using Xunit;

namespace WebPrintService.Tests
{
    public class JsonTests
    {
        [Fact]
        public void ASetPropertiesCallbackFillsAJsonObject()
        {
            SetProperties fill = property =>
            {
                property["printer"] = "TestPrinter";
                property["copies"] = 2;
            };
            var json = new JsonObject();
            fill(json);

            Assert.Equal("{\"copies\": 2, \"printer\": \"TestPrinter\"}", json.ToString());
        }
    }
}
