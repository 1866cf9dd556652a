using System;
using System.Collections;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Sdk.Sfc;
using Microsoft.SqlServer.Management.Smo;

namespace UrnFormat
{
    /// <summary>
    /// Shows that differently prefixed URN strings parse to the same model path and resolve to the
    /// same table.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // We can work with URNs (in various valid formats).
            Urn urn = new Urn(
            @"urn:www-example-com:Server[@Name='dbserver.example']
             /Database[@Name='scratch']
             /Table[@Name='My Table']");

            // Notice this URN does not have the optional "urn:" prefix.
            // Urns may begin with *any* valid string of NCNAME characters.
            Urn urn2 = new Urn(
            @"www-example-com:Server[@Name='dbserver.example']/Database[@Name='scratch']/Table[@Name='My Table']");

            // Any number of colon operators can be used. The index of the first
            // colon is simply used as the demarcator of the "namespace" and the model path
            Urn urn3 = new Urn(
            @"www-example-com::Server[@Name='dbserver.example']/Database[@Name='scratch']/Table[@Name='My Table']");

            // A leading colon may also be used
            Urn urn4 = new Urn(
            @":asdf:asdf:Server[@Name='dbserver.example']/Database[@Name='scratch']/Table[@Name='My Table']");

            // Taking a look at the structure of the Xpath statements
            XPathExpression xp = urn.XPathExpression;
            // One block per path step, so the first URN gives three blocks: Server, Database and
            // Table.
            for (int count = 0; count < xp.Length; count++)
            {
                XPathExpressionBlock expBlock = urn.XPathExpression[count];
                Console.WriteLine(expBlock.Name);
                Console.WriteLine("  " + expBlock.Filter.NodeType.GetTypeCode().ToString());
                // Only the attribute filters written in the step, such as the Name value, appear
                // here.
                foreach (DictionaryEntry entry in expBlock.FixedProperties)
                {
                    Console.WriteLine(entry);
                }
            }

            // Built-in string escaping function. Keep in mind, elements in an Urn
            // *and* as attribute values need escaping. The following example shows
            // how to escape a Urn's string value.
            string escapedString = Urn.EscapeString(
            @"urn:foo:Server[@Name='dbserver.example']/Database[@Name='scratch']/Table[@Name='My Table']");
            Console.WriteLine(escapedString); // urn%3Afoo%3AServer[@Name%3D%27dbserver.example%27]/Database[@Name%3D%27scratch%27]/Table[@Name%3D%27My%20Table%27]
            Urn urn5 = new Urn(escapedString);
            Console.WriteLine(urn5.Value); // urn:foo:Server[@Name='dbserver.example']/Database[@Name='scratch']/Table[@Name='My Table']

            // Now, let's use these Urns...
            Server srv = new Server("dbserver.example");

            // Any object in the database can be resolved with a Urn. In this example,
            // we create a resolver based off a server and ask the server to resolve our Urns
            Console.WriteLine(urn.GetNameForType(typeof(Database).Name));
            Table table;
            // The cast holds only because every URN here ends in a Table step. A URN ending at
            // Database would throw InvalidCastException.
            table = (Table)srv.GetSmoObject(urn);
            Console.WriteLine(table.RowCount);
            // These URNs differ only in the text before the first colon, which resolution ignores,
            // so each lookup targets the same table.
            table = (Table)srv.GetSmoObject(urn2);
            Console.WriteLine(table.RowCount);
            table = (Table)srv.GetSmoObject(escapedString);
            Console.WriteLine(table.RowCount);
            table = (Table)srv.GetSmoObject(urn3);
            Console.WriteLine(table.RowCount);
            table = (Table)srv.GetSmoObject(urn4);
            Console.WriteLine(table.RowCount);
        }
    }
}
