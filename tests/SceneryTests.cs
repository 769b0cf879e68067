/*
 * Scene tests drive the game through the SceneTest helpers: Launch and ToTitle bring up the title
 * screen, Do runs scripted clicks, waits, holds and pause/resume steps, and the tests then inspect
 * what was recorded, such as Application.OpenedURLs, SharingService.Shown and IronSource.Calls.
 * The cases cover social links with their web fallback, the share sheet, the camera following the
 * rider and resetting, field of view, cloud drift, the play button fade-in and when the rider's
 * shadow is shown.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

public class SceneryTests : SceneTest
{
    /// <summary>
    /// The Instagram button is expected to open these in this order: the app scheme first, then the
    /// website.
    /// </summary>
    const string App = "instagram://user?username=tricks.game", Web = "https://www.instagram.com/tricks.game";

    [Fact]
    public void InstagramFallsBackToTheWebOnlyWhenTheAppDidNotOpen()
    {
        Launch();
        ToTitle();
        var visits = new List<SocialAccount>();
        SocialAccountsController.OnAccountVisited += visits.Add;
        Do("click TitleScreenController.ButtonInstagram", "wait 0.9");
        // At 0.9 s only the app URL has been opened. After another 0.2 s (1.1 s in all) the web
        // URL follows, so the fallback fires between those two times.
        Assert.Equal(new[] { App }, Application.OpenedURLs);
        Do("wait 0.2");
        Assert.Equal(new[] { App, Web }, Application.OpenedURLs);
        // Clearing the record means the next assertions see only what the second click opens.
        Application.OpenedURLs.Clear();
        // A pause and resume right after the click keep the web URL from opening, even after 1.5
        // s.
        Do("click TitleScreenController.ButtonInstagram", "pause", "resume", "wait 1.5");
        Assert.Equal(new[] { App }, Application.OpenedURLs);
        // Across both clicks only one visit is reported.
        Assert.Equal(new[] { SocialAccount.Instagram }, visits);
        // The resume after following the link shows no interstitial.
        Assert.DoesNotContain("showInterstitial", IronSource.Calls);
        // A pause that no link caused leaves the next link its web fallback.
        Do("pause", "resume");
        Application.OpenedURLs.Clear();
        Do("click TitleScreenController.ButtonInstagram", "wait 1.1");
        // The link after that unrelated pause again gets its web URL within 1.1 s.
        Assert.Equal(new[] { App, Web }, Application.OpenedURLs);
        NoScriptThrew();
    }

    [Fact]
    public void ShareShowsTheSheetWithTheLevel()
    {
        Launch();
        ToTitle();
        Save.Level = 3;
        Do("click ExpandableMenu.OnButtonPress", "wait 0.3");
        Assert.True(Find("Canvas/TitleScreen/ExpandableMenu/ShareButton").activeSelf);
        Do("click TitleScreenController.ButtonShare", "wait 0.3");
        // Save.Level 3 is shared as level 4, so the shared text shows the stored level plus one.
        Assert.Equal(new[] { "0 in #Tricks. My Level is 4" }, SharingService.Shown);
        // Sharing closes the expandable menu's share button again.
        Assert.False(Find("Canvas/TitleScreen/ExpandableMenu/ShareButton").activeSelf);
        NoScriptThrew();
    }

    [Fact]
    public void CameraFollowsTheRiderAndResetsWhileObstaclesSlide()
    {
        Launch();
        ToTitle();
        var camera = Camera.main.transform;
        // The title screen's camera-to-rider offset, which must still hold mid-race.
        var offset = camera.position - GameScene.Player.transform.position;
        Do("click TitleScreenController.ButtonStart", "wait 1", "hold");
        // The first scene object with SideMovement is taken as the obstacle.
        var obstacle = Host.SceneObjects.First(g => g.GetComponent<SideMovement>() != null).transform;
        Assert.Equal("Managers", obstacle.parent.parent.name);
        // Its local x before one more second of riding; the slide during that second must lie
        // between 3.5 and 4.
        float x = obstacle.localPosition.x;
        Do("wait 1");
        Assert.True(GameScene.Player.transform.position.z > 30);
        // The offset may differ from the title-screen one only below the third decimal place.
        Assert.Equal(0, Vector3.Distance(camera.position - GameScene.Player.transform.position, offset), 3);
        Assert.InRange(obstacle.localPosition.x - x, 3.5f, 4f);
        // These steps finish the race, claim the reward and close the unlock pop-up to get back to
        // the title.
        Do("wait 11", "release", "click RaceEndScreenController.ButtonClaim", "wait 1", "click UnlockedPopUp.closePopUp", "wait 1");
        Assert.True(Shown("TitleScreen"));
        // Back on the title, the camera is at a fixed position and no longer follows the rider.
        Assert.Equal(new Vector3(0, 8, -15), camera.position);
        NoScriptThrew();
    }

    [Fact]
    public void FovFitsTheScreenCloudsDriftAndPlayFadesIn()
    {
        // The screen size is set before Launch because the field of view is read right after
        // startup. Changing the size afterwards does not affect the value checked.
        Host.SetScreen(1080, 2160);
        Launch();
        float fov = Camera.main.fieldOfView;
        Host.SetScreen(1080, 1920);
        Assert.Equal(43.4f, fov, 1);
        var cloud = Object.FindObjectOfType<CloudMovement>().transform;
        var at = cloud.position;
        Do("wait 1");
        // The cloud moves 5 units along z in one second.
        Assert.Equal(5f, cloud.position.z - at.z, 2);
        Do("click DailyRewardScreenController.ButtonClaim");
        // One frame after claiming the daily reward, the play button is transparent and disabled.
        // After 0.5 s it is opaque and enabled.
        Host.Frame();
        var play = Find("Canvas/TitleScreen/PlayButton");
        Assert.Equal(0f, play.GetComponent<Image>().color.a);
        Assert.False(play.GetComponent<Button>().enabled);
        Do("wait 0.5");
        Assert.Equal(1f, play.GetComponent<Image>().color.a);
        Assert.True(play.GetComponent<Button>().enabled);
        NoScriptThrew();
    }

    [Fact]
    public void ShadowShowsOnlyNearTheCamera()
    {
        Launch();
        var shadow = Find("Player/Shadow").GetComponent<ShadowProjector>();
        var camera = Camera.main.transform;
        Assert.True(shadow.enabled);
        // The camera is placed far behind, far ahead and below the rider; the shadow must be off
        // at each position.
        foreach (var far in new[] { new Vector3(0, 8, -25), new Vector3(0, 8, 25), new Vector3(0, -5, -15) })
        {
            camera.position = far;
            Host.Frame();
            Assert.False(shadow.enabled, far.ToString());
        }
        // This position counts as near enough for the shadow to show again.
        camera.position = new Vector3(0, -4, 19);
        Host.Frame();
        Assert.True(shadow.enabled);
    }

    [Fact]
    public void SocialLinksTryTheAppThenTheWebPerAccount()
    {
        Launch();
        var social = SocialAccountsController.Instance;
        social.OpenFacebook("fan");
        social.OpenTwitter();
        social.OpenSnapchat("friend");
        // The three accounts are opened back to back. All app URLs come first in call order, then
        // after 1.1 s the web URLs in the same order, so each account gets its own fallback. The
        // Facebook app link uses a fixed profile id, while its web link uses the given name.
        Do("wait 1.1");
        Assert.Equal(new[]
        {
            "fb://profile/100000000000001", "twitter://user?screen_name=tricksgame", "snapchat://add/friend",
            "https://www.facebook.com/fan", "https://www.twitter.com/tricksgame", "http://snapchat.com/add/friend"
        }, Application.OpenedURLs);
    }
}
