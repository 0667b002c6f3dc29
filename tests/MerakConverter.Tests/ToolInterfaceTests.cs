/*
 * Checks that ToolInterface, once InitMerak is pointed at a folder holding an apiobject.ini, reads
 * the server variable, domain names, domain types and account properties from that file. The file
 * is written first and each export call reads it back; the folder is deleted at the end.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace MerakConverter.Tests
{
    public class ToolInterfaceTests
    {
        [Fact]
        public void ReadsDomainsTheirTypesAndAccountPropertiesThroughTheApiObject()
        {
            string folder = Wizard.NewFolder();
            // Each Account section belongs to the Domain section above it, so ann and ben are
            // accounts of First.example and second.example has none.
            File.WriteAllText(Path.Combine(folder, "apiobject.ini"), string.Join("\n", new[] {
                "C_ConfigPath=/icewarp/config/",
                "[Domain First.example]", "D_Type=0",
                "[Account ann]", "U_Name=Ann Example", "u_alias=ann;a.example",
                "[Account ben]", "U_Type=1",
                "[Domain second.example]", "D_Type=2", "D_DomainValue=first.example" }));

            Assert.True(ToolInterface.InitMerak(folder));
            Assert.Equal("/icewarp/config/", ToolInterface.GetServerVariable("C_ConfigPath"));
            Assert.Equal(new[] { "First.example", "second.example" }, ToolInterface.GetDomainNames());

            Dictionary<string, string> types = ToolInterface.ExportDomainTypes();
            // Type keys are lower-cased although the domain was written as First.example, while
            // GetDomainNames above keeps the case as written.
            Assert.Equal("0", types["first.example"]);
            Assert.Equal("2", types["second.example"]);
            // The D_DomainValue of the type 2 domain comes back under its name plus @value.
            Assert.Equal("first.example", types["second.example@value"]);

            Dictionary<string, Dictionary<string, string>> users = ToolInterface.ExportUsers("first.example", new[] { "U_Name", "U_Alias", "U_Type" });
            Assert.Equal(new[] { "ann", "ben" }, new List<string>(users.Keys).ToArray());
            // Property keys come back lower-cased, and u_alias is found although the file writes
            // it in lower case and the call asks for U_Alias.
            Assert.Equal("Ann Example", users["ann"]["u_name"]);
            Assert.Equal("ann;a.example", users["ann"]["u_alias"]);
            // A property the account lacks comes back as an empty string, not as a missing key.
            Assert.Equal("", users["ann"]["u_type"]);
            Assert.Equal("1", users["ben"]["u_type"]);
            Directory.Delete(folder, true);
        }
    }
}
