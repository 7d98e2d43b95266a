using UnityEngine;
using Xunit;

public class TitleTests : Play
{
    [Fact]
    public void StringifyTimePlayedSplitsHoursMinutesSeconds()
    {
        Assert.Equal("1h 2m 5s", CharacterHandler.StringifyTimePlayed(3725));
    }
}
