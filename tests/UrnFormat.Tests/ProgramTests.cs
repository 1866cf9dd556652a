/*
 * Runs the UrnFormat program once through its entry point and checks both its console output and
 * the exception it stops with; every test shares one lazily built result, so the program runs once
 * whatever order the tests take.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.SqlServer.Management.Smo;
using Xunit;

namespace UrnFormat.Tests
{
    public class ProgramTests
    {
        // Main runs once, through the program's own entry point; with no SQL Server
        // reachable it ends at the server step with SMO's connection error.
        static readonly Lazy<(string[] Lines, Exception Error)> Run = new(() =>
        {
            var output = new StringWriter();
            var previous = Console.Out;
            // Output is redirected only while Main runs; the finally block restores the old writer
            // even when Main throws.
            Console.SetOut(output);
            Exception error = null;
            try
            {
                Assembly.Load("UrnFormat").EntryPoint.Invoke(null, new object[] { new string[0] });
            }
            catch (TargetInvocationException e)
            {
                // Invoke wraps whatever Main throws, so the inner exception is kept for the type
                // check.
                error = e.InnerException;
            }
            finally
            {
                Console.SetOut(previous);
            }
            // Blank lines are dropped, so the index ranges below count only printed text.
            return (output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries), error);
        });

        const string Unescaped =
            "urn:foo:Server[@Name=''dbserver.example'']/Database[@Name=''scratch'']/Table[@Name=''My Table'']";

        [Fact]
        public void ReachesTheServerStep()
        {
            var error = Assert.IsType<FailedOperationException>(Run.Value.Error);
            Assert.Contains("Server 'dbserver.example'", error.Message);
        }

        [Fact]
        public void ListsTheFirstUrnsBlocks()
        {
            // Each URN step prints three lines: its name, an indented Int32 line and its name
            // pair.
            Assert.Equal(new[]
            {
                "Server", "  Int32", "[Name, 'dbserver.example']",
                "Database", "  Int32", "[Name, 'scratch']",
                "Table", "  Int32", "[Name, 'My Table']",
            }, Run.Value.Lines[..9]);
        }

        [Fact]
        public void EscapesAndReadsBack()
        {
            Assert.Equal(new[] { Unescaped, Unescaped }, Run.Value.Lines[9..11]);
        }

        [Fact]
        public void TakesTheDatabaseName()
        {
            Assert.Equal("scratch", Run.Value.Lines[^1]);
        }
    }
}
