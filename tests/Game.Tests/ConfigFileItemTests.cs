using MiniJson;
using Xunit;

public class ConfigFileItemTests
{
    // The config sync (cmd 20000) sends each stored config's record and reads the server's back.
    [Fact]
    public void RecordSurvivesTheRequestShape()
    {
        ConfigFileItem item = new ConfigFileItem();
        item.Init(JsonUtility.ToObject("{\"configId\":\"GameConfigCabin\",\"configMD5\":\"0a1b\",\"configVersion\":7}"));

        ConfigFileItem copy = new ConfigFileItem();
        copy.Init(JsonUtility.ToObject(item.ToJsonValue().ToString()));

        Assert.Equal("GameConfigCabin", copy.GetConfigId());
        Assert.Equal("0a1b", copy.GetConfigMD5());
        Assert.Equal(7, copy.GetConfigVersion());
    }
}
