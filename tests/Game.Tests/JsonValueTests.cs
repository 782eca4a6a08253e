using MiniJson;
using Xunit;

public class JsonValueTests
{
    // A reply: status, server time beyond int, a nested profile and a list of rewards.
    [Fact]
    public void ReadsANestedReply()
    {
        JsonValue reply = JsonUtility.ToObject(
            "{\"sc\":0,\"tc\":1400000000123,\"gameProfile\":{\"gpId\":\"10001\",\"coin\":250}," +
            "\"rewardInfo\":[{\"type\":1702,\"num\":2},{\"type\":1502,\"num\":1}]}");

        Assert.Equal(0, reply.Get("sc").GetInt());
        Assert.Equal(1400000000123L, reply.Get("tc").GetLong());
        Assert.Equal("10001", reply.Get("gameProfile").Get("gpId").GetString());
        Assert.Equal(250, reply.Get("gameProfile").Get("coin").GetInt());
        Assert.True(reply.Get("rewardInfo").IsArray());
        Assert.Equal(2, reply.Get("rewardInfo").GetLength());
        Assert.Equal(1502, reply.Get("rewardInfo").Get(1).Get("type").GetInt());
    }

    // Callers read optional fields without checking: a missing key or index is null and reads as
    // the default, however deep the chain.
    [Fact]
    public void MissingKeysReadAsDefaults()
    {
        JsonValue config = JsonUtility.ToObject("{\"id\":3,\"list\":[1]}");

        Assert.True(config.Get("name").IsNull());
        Assert.Equal("", config.Get("name").GetString());
        Assert.Equal(0, config.Get("missing").Get("deeper").Get(2).GetInt());
        Assert.True(config.Get("list").Get(5).IsNull());
        Assert.Equal(7, JsonUtility.GetInt(config, "level", 7));
        Assert.Equal(3, JsonUtility.GetInt(config, "id", 7));
    }

    // Numbers keep their kind: a long beyond a double's precision stays exact, a fraction stays a
    // fraction, and a config's number written as a string still reads as one.
    [Fact]
    public void NumbersKeepTheirValue()
    {
        JsonValue config = JsonUtility.ToObject("{\"i\":-42,\"f\":0.5,\"e\":1e3,\"big\":9007199254740993,\"s\":\"12\"}");

        Assert.Equal(-42, config.Get("i").GetInt());
        Assert.Equal(0.5f, config.Get("f").GetFloat());
        Assert.Equal(1000.0, config.Get("e").GetDouble());
        Assert.Equal(9007199254740993L, config.Get("big").GetLong());
        Assert.Equal(12, config.Get("s").GetInt());

        JsonValue written = JsonValue.Object();
        written.Add("ratio", 0.1f);
        written.Add("whole", 2.0);
        JsonValue back = JsonUtility.ToObject(written.ToString());
        Assert.Equal("{\"ratio\":0.1,\"whole\":2.0}", written.ToString());
        Assert.Equal(2.0, back.Get("whole").GetDouble());
    }

    // A request travels as one line: its text holds no raw line break, and every character comes
    // back as it was.
    [Fact]
    public void StringsRoundTripOnOneLine()
    {
        string text = "say \"hi\"\\ \n\tship \u8239 \u2028 end";
        JsonValue request = JsonValue.Object();
        request.Add("content", text);

        string line = JsonUtility.ToString(request);
        Assert.DoesNotContain("\n", line);
        Assert.DoesNotContain("\u2028", line);
        Assert.Equal(text, JsonUtility.ToObject(line).Get("content").GetString());
        Assert.Equal("\u00e9/", JsonUtility.ToObject("{\"a\":\"\\u00e9\\/\"}").Get("a").GetString());
    }

    // Keys are written in the order added, a replaced key keeps its place (the signed text of a
    // request depends on it), and a cut line does not parse.
    [Fact]
    public void WritesKeysInOrderAndRejectsACutLine()
    {
        JsonValue request = JsonValue.Object();
        request.Add("code", 300);
        request.Add("areaId", "1");
        request.Add("list", JsonValue.Array());
        request.Get("list").Add(1);
        request.Get("list").Add("x");
        request.Add("code", 301);

        Assert.Equal("{\"code\":301,\"areaId\":\"1\",\"list\":[1,\"x\"]}", JsonUtility.ToString(request));
        Assert.True(JsonUtility.ToObject("{\"sc\":0,\"coin\":").IsNull());
    }
}
