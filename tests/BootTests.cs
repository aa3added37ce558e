/*
 * Boots the game's start scene through the host and checks the loading screen. The tests cover the
 * settings boot applies, the weighted and truncated progress of its loaders, and the retries and
 * timeout prompt of a failing loader. They also check the dots of the loading text and the move to
 * the Next scene. Boot takes the names of the loaders to run. The Missing one fails until a test
 * sets its path to Localization.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void Boot_RunsTheLoadersThenGoesToTheNextScene()
    {
        Boot();
        GM gm = GM.Instance;
        // The frame rate, sleep timeout and time scale are set before any frame runs. The version
        // label is the application version after a space.
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(" " + Application.version, Get<Text>("Version").text);

        Until(() => Log.Contains("==END=="));
        Assert.Contains("(25%) ResourceLoader", Log);
        Assert.Equal("100%", Get<Text>("Progress").text);
        Assert.Equal(1f, Get<Image>("Progress Bar").fillAmount);
        Assert.StartsWith("Loading Dialogues", Get<Text>("Loading Text").text);
        // The scene-change sound must not play in the nine frames after loading ends. It plays
        // exactly once, when the SceneLoader reaches Next.
        Frames(9);
        Assert.Equal(0, Count("PlayOneShot changeScene"));

        Until(() => GM.Get<SceneLoader>().CurrentScene == "Next" && !GM.Get<SceneLoader>().IsLoading);
        Assert.Equal(1, Count("PlayOneShot changeScene"));
        // The Start scene is gone, while GM and its SceneLoader survive the change as the same
        // objects.
        Assert.Null(SceneManager.GetSceneByName("Start"));
        Assert.Equal("Next", SceneManager.GetActiveScene().name);
        Assert.Same(gm, GM.Instance);
        Assert.Same(gm.GetComponent<SceneLoader>(), GM.Get<SceneLoader>());
    }

    [Fact]
    public void FailingLoader_IsRetriedThenTimesOutWithThePrompt()
    {
        Boot("Dialogues", "Missing");
        LoadingScreenWithProgression screen = Object.FindObjectOfType<LoadingScreenWithProgression>();
        // The timeout is cut to 0.1 s. The loop pairs 5 ms sleeps with 0.05 s frames and stops at
        // the first timeout or after 100 rounds.
        Host.Set(screen, "m_ILoaderTimeOutSeconds", 0.1f);
        ILoader timedOut = null;
        screen.m_OnErrorLoaderTimeOut += p_loader => timedOut = p_loader;

        for (int i = 0; i < 100 && timedOut == null; i++)
        {
            Thread.Sleep(5);
            Host.Frame(0.05f);
        }
        Assert.Same(Get<ResourceLoader>("Loader Missing"), timedOut);
        // The failing loader was started more than twice before it timed out.
        Assert.True(Count("Starting: ResourceLoader") > 2);
        Assert.True(GM.Get<GenericPopupController>().IsPromptDisplayed());
        Assert.Equal(TextLocalization.Get("PROMPT_LOADING_TIMEOUT_TITLE"), Get<Text>("Title").text);
        Assert.Equal(TextLocalization.Get("PROMPT_LOADING_TIMEOUT_TEXT"), Get<Text>("Text").text);
        // Once the prompt is shown, retries stop and the scene stays Start.
        int retries = Count("Starting: ResourceLoader");
        Frames(30);
        Assert.Equal(retries, Count("Starting: ResourceLoader"));
        Assert.Equal("Start", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData("Missing", "Dialogues")]
    [InlineData("Dialogues", "Missing")]
    public void FailingLoader_ThatSucceedsOnRetry_ClearsItsDeadline(string p_first, string p_second)
    {
        // Both orders put the failing loader either before or after the good one.
        Boot(p_first, p_second);
        Host.Set(Object.FindObjectOfType<LoadingScreenWithProgression>(), "m_ILoaderTimeOutSeconds", 0.2f);
        ResourceLoader failing = Get<ResourceLoader>("Loader Missing");
        // Three finishes, failed attempts among them, show retries are under way before the path
        // is fixed. The fixed loader's next retry must succeed.
        Until(() => Count("Finished: ResourceLoader") >= 3);
        Host.Set(failing, "m_path", "Localization");
        Until(() => failing.NoError);
        // Sleeping past the 0.2 s timeout checks that an old deadline no longer fires, so the boot
        // reaches Next without the prompt.
        Thread.Sleep(300);
        Until(() => GM.Get<SceneLoader>().CurrentScene == "Next");
        Assert.False(GM.Get<GenericPopupController>().IsPromptDisplayed());
    }

    [Fact]
    public void Progress_IsWeightedAndTruncatedToAWholePercent()
    {
        // Weights 1, 3, ... 11: 36 in all, so the first loader alone is 2.8%.
        Boot(Enumerable.Repeat("Dialogues", 6).ToArray());
        Until(() => Log.Contains("==END=="));
        // After the second loader, (1 + 3) / 36 is 11.1%, which shows as 11. Rounding instead of
        // truncating would make the first loader's 2.8% show as 3.
        Assert.Contains("(2%) ResourceLoader", Log);
        Assert.Contains("(11%) ResourceLoader", Log);
        Assert.DoesNotContain("(3%)", Log);
        // The percents in the log, taken in order, must never fall.
        int[] percents = Regex.Matches(Log, @"\((\d+)%\)").Select(p_match => int.Parse(p_match.Groups[1].Value)).ToArray();
        Assert.Equal(percents.OrderBy(p_percent => p_percent), percents);
    }

    [Fact]
    public void LoadingText_GainsADotEachSecondUpToThree()
    {
        Boot("Missing");
        Text loadingText = Get<Text>("Loading Text");
        // Twelve frames of 0.25 s make 3 s, which gives three dots. Four more frames make one more
        // second, and the count wraps back to one dot.
        Frames(12, 0.25f);
        Assert.Equal("Loading Missing...", loadingText.text);
        Frames(4, 0.25f);
        Assert.Equal("Loading Missing.", loadingText.text);
    }
}
