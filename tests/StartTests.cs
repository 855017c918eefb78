/*
 * Boots the game and checks the start screen: its localized texts and version, and a licence panel
 * that blocks the start action. After Accept is clicked the checkbox shows, the panel is removed
 * about a second later, "Start Action" is logged, and the daily screen appears after a few more
 * seconds.
 */
using Battle_Royale;
using UnityEngine;
using Xunit;

public class StartTests : Game
{
    [Fact]
    public void StartShowsMainScreenAndLicenceUntilAccepted()
    {
        Start();
        Player.Run(4);

        Assert.Equal("Play", TextOf("btnPlayText"));
        Assert.Equal("Enter nickname", TextOf("placeholder"));
        Assert.StartsWith("v", TextOf("_version"));
        Assert.Equal("Accept", TextOf("acceptBtnText"));
        Assert.DoesNotContain("Start Action", Log);

        Click("accept");
        Assert.NotNull(Find("checkboxAccept"));
        Player.Run(1.1f);
        Assert.Null(Find("licenseAccept"));
        Assert.Contains("Start Action", Log);
        Player.Run(3);
        Assert.True(Boot.Get<UIDaily>().gameObject.activeSelf);
    }
}
