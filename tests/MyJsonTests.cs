using System;
using System.Collections.Generic;
using Xunit;

namespace Tests
{
    public class MyJsonTests
    {
        [Fact]
        public void ReadsNestingEscapesAndLiterals()
        {
            IJsonNode node = MyJson.Parse(" {\"a\": {\"b\": [1, 2.5, \"x\"]}, \"s\": \"q\\\"\\\\\\n\\u4e2d/\", \"t\": true, \"f\": false, \"n\": null, \"z\": 0} ");
            Assert.Equal(jsontype.Object, node.type);
            Assert.Equal(jsontype.Array, node.GetDictItem("a").GetDictItem("b").type);
            Assert.Equal("q\"\\\n中/", node.GetDictItem("s").AsString());
            Assert.Equal(jsontype.Value_Number, node.GetDictItem("t").type);
            Assert.True(node.GetDictItem("t").AsBool());
            Assert.False(node.GetDictItem("f").AsBool());
            Assert.False(node.GetDictItem("n").AsBool());
            Assert.False(node.GetDictItem("z").AsBool());
            Assert.True(MyJson.Parse("3").AsBool());
            Assert.Equal(-12, MyJson.Parse("-12").AsInt());
        }

        [Fact]
        public void ToStringRoundTrips()
        {
            string text = "{\"code\":1,\"data\":{\"name\":\"a \\\"b\\\"\",\"list\":[1,true,null,{}],\"path\":\"C:\\\\x\"}}";
            IJsonNode node = MyJson.Parse(text);
            // ToString must reproduce compact input exactly, keeping key order, escapes, null and
            // the empty object.
            Assert.Equal(text, node.ToString());
            Assert.Equal("a \"b\"", MyJson.Parse(node.GetDictItem("data").ToString()).GetDictItem("name").AsString());
        }

        [Fact]
        public void MissingKeyAndBadTextThrow()
        {
            Assert.Throws<KeyNotFoundException>(() => MyJson.Parse("{\"a\":1}").GetDictItem("b"));
            // Each text must throw a FormatException or a subclass of it: empty input, an unclosed
            // brace, a missing value, a trailing comma, a missing comma, an unterminated string, a
            // cut literal, trailing text, an unquoted key and an unknown escape.
            foreach (string bad in new[] { "", "{", "{\"a\":}", "{\"a\":1,}", "[1 2]", "\"open", "tru", "{\"a\":1} x", "{a:1}", "\"\\q\"" })
                Assert.ThrowsAny<FormatException>(() => MyJson.Parse(bad));
        }
    }
}
