/*
 * Plays the final stage with timed commands and checks the bot's scripted walk and dialogue, the
 * credits cards fading in one at a time, the Return presses during and after them, and the return
 * to the title. The second test checks that the intro stage starts with the hero's sprite
 * disabled.
 */
using UnityEngine;
using Xunit;

public class FinalTests
{
    [Fact]
    public void TheBotWalksAndTalksThenTheCreditsCycleAndReturnGoesBack()
    {
        Program.Start("Stage07_Final");
        Transform bot = GameObject.Find("Player").transform, cam = GameObject.Find("Main Camera").transform;
        float x = bot.position.x;
        // The first line must appear between 0.9 and 1.1 seconds, by which point the bot has
        // walked 2 to 2.3 units and the camera trails it by less than one unit.
        Assert.DoesNotContain("txtAbout", Game.Do("wait 0.9"));
        Assert.Contains("txtAbout: It is over. The city is quiet.", Game.Do("wait 0.2"));
        Assert.InRange(bot.position.x - x, 2f, 2.3f);
        Assert.InRange(bot.position.x - cam.position.x, 0f, 1f);
        Assert.Contains("txtAbout: Every wave, every step...", Game.Do("wait 3"));
        Assert.Contains("txtAbout: Thank you for staying with me.", Game.Do("wait 3"));

        Game.Do("wait 1");
        CanvasGroup credits = Game.Get<CanvasGroup>("Credits");
        Assert.InRange(credits.alpha, 0f, 0.1f);
        Assert.DoesNotContain("txtAbout", Game.Do("wait 2"));
        Assert.DoesNotContain("txtCredits", Program.Screen());

        string[] cards = { "C r e d i t s", "S Y N T H - 4 2", "R O B I N", "K A R L   B.", "L U C A S   F E R R O",
            "A N N A,   M A X   a n d   L I L Y", "P A U L O   N E V E S", "T H A N K S   F O R   P L A Y I N G !" };
        Game.Do("wait 10");
        foreach (string card in cards)
        {
            Assert.Contains("txtCredits: " + card + "\n", Game.Do("wait 5.5"));
            Assert.Equal(1f, credits.alpha);
            // Return while a card shows keeps the final stage on screen, and the credits must be
            // faded back near zero within 6.1 seconds.
            Assert.StartsWith("-- Stage07_Final ", Game.Do("press Return", "wait 6.1"));
            Assert.InRange(credits.alpha, 0f, 0.1f);
            Game.Do("wait 0.38");
        }

        Assert.DoesNotContain("txtCredits", Game.Do("wait 1", "press Return"));
        Assert.StartsWith("-- Stage07_Final ", Game.Do("wait 5"));
        Assert.StartsWith("-- Stage00_Start ", Game.Do("wait 1.5"));
    }

    [Fact]
    public void TheCutsceneHidesTheHero()
    {
        Program.Start("Stage10_Intro");
        Assert.False(Game.Get<SpriteRenderer>("Player").enabled);
    }
}
