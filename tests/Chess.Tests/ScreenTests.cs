/*
 * Scripts sessions with Game.Play to check the instructions, about, trial, camera and sound
 * behaviour. Each test reads either the printed screens or the raw output, where opened links and
 * played sounds appear as "open url:" and "sound:" lines.
 */
using Xunit;

// Instructions, about, the trial, the camera, the sounds.
public class ScreenTests
{
    [Fact]
    public void InstructionsScrollWithAFinger()
    {
        // Scrolling 300 down and then 500 back nets -200, yet no offset is shown, so the scroll
        // stops at the top.
        string[] shows = Game.Shows(Game.Play("wait 0.3\nclick Instructions\nshow\nslide 0 300\nshow\nslide 0 -500\nshow\n"));
        Assert.Contains("label \"Chess is a two-person board game", shows[2]);
        Assert.DoesNotContain("scrolled", shows[2]);
        Assert.Contains("(scrolled by 300)", shows[1]);
        Assert.DoesNotContain("scrolled", shows[0]);
    }

    [Fact]
    public void AboutShowsTheLogosVersionLiteTextAndLinks()
    {
        // The raw output is kept because Buy Now, Email and More Games print url lines rather than
        // screens.
        string output = Game.Play("wait 0.3\nclick About\nshow\nwait 2\nshow\nclick Buy Now\nclick Email\nclick More Games\n");
        string[] shows = Game.Shows(output);
        // The logo shows first; two seconds later it is replaced by the about text.
        Assert.Contains("image \"GameLogo\"", shows[1]);
        Assert.Contains("label \"Created by\"", shows[0]);
        Assert.Contains("label \"Chess Lite\"", shows[0]);
        Assert.Contains("label \"Version 3.0.1.2\"", shows[0]);
        Assert.Contains("label \"If you enjoy this game and want to play the unlimited version", shows[0]);
        Assert.Contains("open url: market://details?id=com.quabetix.ChessHD", output);
        Assert.Contains("open url: mailto:info@studio.example?subject=Chess%20Lite%203.0.1.2.G%20PC", output);
        Assert.Contains("open url: market://search?q=quabetix", output);
    }

    [Fact]
    public void TheTenthMoveOfTheTrialRestartsAndOpensAbout()
    {
        // The eighteen knight drags are nine moves for each side, so the drag c3 b1 after the show
        // is White's tenth move.
        string[] shows = Game.Shows(Game.Play(Game.DragMatchMode + Game.Drags("b1 c3", "b8 c6", "c3 b1", "c6 b8", "b1 c3", "b8 c6", "c3 b1", "c6 b8", "b1 c3", "b8 c6",
            "c3 b1", "c6 b8", "b1 c3", "b8 c6", "c3 b1", "c6 b8", "b1 c3", "b8 c6") + "show\ndrag c3 b1\nwait 0.3\nshow\nclick Game\nwait 0.5\nshow\n"));
        Assert.Contains("screen: Game", shows[2]);
        Assert.Contains("screen: About", shows[1]);
        Assert.Equal(Game.Start, Game.Board(shows[0]));
    }

    [Fact]
    public void SlideTurnsAndPinchZoomsTheCameraWithinItsLimits()
    {
        // After the slide the camera sits at distance 17.0; the 600 pinch stops at 10.0 and two
        // pinches of -350 stop at 22.0, the limits both ways.
        string[] shows = Game.Shows(Game.Play("wait 0.5\nslide 100 0\nshow\npinch 100\nshow\npinch 600\nshow\npinch -350\npinch -350\nshow\n"));
        Assert.Contains("camera: turned 20 degrees, distance 17.0", shows[3]);
        Assert.Contains("distance 15.", shows[2]);
        Assert.Contains("distance 10.0", shows[1]);
        Assert.Contains("distance 22.0", shows[0]);
    }

    [Fact]
    public void SoundsFollowTheBoardSetAndVolume()
    {
        // Slider 0 sets the sound volume, so the grab, the drop and the button click all play at
        // 0.30.
        string output = Game.Play("wait 0.3\nclick Settings\nclick Match\nclick Drag and Drop\nclick Gettysburg\nslider 0 0.3\nclick Game\nwait 0.5\n" +
            Game.Drags("e2 e4", "e7 e5") + "doubletap\nclick Prev\n");
        Assert.Contains("sound: Gettysburg grab at volume 0.30", output);
        Assert.Contains("sound: Gettysburg drop at volume 0.30", output);
        Assert.Contains("sound: click at volume 0.30", output);
    }
}
