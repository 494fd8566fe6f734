/*
 * Tests of the CSV record reader: one record per ReadLine call, the quoting rules (embedded
 * delimiter, doubled quote, line break inside quotes), comment and blank lines, and the errors
 * raised for malformed quoting.
 */
using System;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SimpleCsvReader;

namespace Tests
{
    [TestClass]
    public class SimpleCsvReaderTests
    {
        [TestMethod]
        public void ReadLine_ReturnsOneRecordPerLineThenNull()
        {
            var parser = new CsvParser(new StringReader("id,name\r\n1,pump\n2,valve"));

            CollectionAssert.AreEqual(new[] { "id", "name" }, parser.ReadLine());
            CollectionAssert.AreEqual(new[] { "1", "pump" }, parser.ReadLine());
            CollectionAssert.AreEqual(new[] { "2", "valve" }, parser.ReadLine());
            Assert.IsNull(parser.ReadLine());
        }

        [TestMethod]
        public void ReadLine_QuotedFieldsKeepDelimitersQuotesAndLineBreaks()
        {
            var parser = new CsvParser(new StringReader("\"x,y\",\"say \"\"hi\"\"\",\"\",z\r\n\"a\r\nb\",c\n"));

            CollectionAssert.AreEqual(new[] { "x,y", "say \"hi\"", "", "z" }, parser.ReadLine());
            CollectionAssert.AreEqual(new[] { "a" + Environment.NewLine + "b", "c" }, parser.ReadLine());
            Assert.IsNull(parser.ReadLine());
        }

        [TestMethod]
        public void ReadLine_SkipsCommentsKeepsBlankAndEmptyFieldsAndUsesGivenDelimiter()
        {
            var parser = new CsvParser(new StringReader("# header\n\n;;\na#b;c,d\n"), ';');

            CollectionAssert.AreEqual(new string[0], parser.ReadLine());
            CollectionAssert.AreEqual(new[] { "", "", "" }, parser.ReadLine());
            CollectionAssert.AreEqual(new[] { "a#b", "c,d" }, parser.ReadLine());
            Assert.IsNull(parser.ReadLine());
        }

        [DataTestMethod]
        [DataRow("\"abc,def")]
        [DataRow("\"ab\"x,c")]
        public void ReadLine_MalformedQuotingThrows(string text)
        {
            var parser = new CsvParser(new StringReader(text));

            Assert.ThrowsException<CsvParserException>(() => parser.ReadLine());
        }
    }
}
