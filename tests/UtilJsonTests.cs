using System;
using FendaLin.Basic;
using Newtonsoft.Json;
using Xunit;

public class UtilJsonTests
{
    [Fact]
    public void ParseJsonGivesDynamicObjectsAndArrays()
    {
        dynamic obj = Util.ParseJson("{\"name\": \"basic\", \"size\": 3}");
        Assert.Equal("basic", (string)obj.name);
        Assert.Equal(3, (int)obj.size);

        dynamic array = Util.ParseJson("[1, \"two\"]");
        Assert.Equal(2, (int)array.Count);
        Assert.Equal("two", (string)array[1]);
    }

    [Fact]
    public void ParseJsonRejectsMalformedText()
    {
        Assert.ThrowsAny<JsonException>(() => Util.ParseJson("{\"name\": "));
    }
}

public class SandboxRulesTests
{
    [Fact]
    public void RulesNotAttachedToAnObjectCannotBeAsked()
    {
        var e = Assert.Throws<Exception>(() => new SandboxRules().IsTypeAllowed(typeof(string)));
        Assert.Contains("not attached", e.Message);
    }
}
