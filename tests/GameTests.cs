/*
 * Drives the game headlessly through text commands and checks its printed output, saved
 * preferences and scene state. Each test starts from a fresh temporary preferences file and an
 * optional seeded save. It then calls Boot, which starts the program and runs commands, and Run,
 * which feeds more commands into the same session. Both capture everything written to the console
 * during those commands, so assertions only see output from that step. Calling Boot again against
 * the same preferences acts as a relaunch, which several tests use to check what persists across
 * sessions.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new instance for every test, so the constructor runs before each one.
/// </summary>
public class GameTests
{
    public GameTests()
    {
        // A new empty preferences file per test keeps saved birds, dates and seen notices from
        // leaking between tests.
        PlayerPrefs.Open(Path.GetTempFileName());
        // Notices point at a local port with no listener, so boots in other tests get no notice
        // dialog.
        Define.SERVER_NOTICE_URL = "http://127.0.0.1:9/" + Define.DEFAULT_SERVAER_PARAM;
        // The dialog manager is static, so dialogs left open by an earlier test would otherwise
        // still be counted.
        DialogManager.Instance.open.Clear();
        // A fixed seed makes the bird's random wandering repeatable.
        UnityEngine.Random.InitState(1);
    }

    static string Run(params string[] commands)
    {
        // A fresh writer per call means the returned text holds only the output of these commands,
        // not earlier ones.
        var output = new StringWriter();
        Console.SetOut(output);
        foreach (string command in commands) Program.Run(command);
        return output.ToString();
    }

    /// <summary>
    /// Booting again without reopening preferences reuses the saved state, as a second launch
    /// would.
    /// </summary>
    static string Boot(params string[] commands)
    {
        Program.Boot();
        return Run(commands);
    }

    // Runs the game until the output shows the text, and returns all it printed.
    static string RunUntil(string text)
    {
        string output = "";
        // The loop stops after 100 steps of 0.1, which is 10 game seconds. It returns whatever was
        // printed even if the text never appeared, so callers still have to assert on the result.
        for (int i = 0; i < 100 && !output.Contains(text); i++) output += Run("wait 0.1");
        return output;
    }

    /// <summary>
    /// Stores the time as DateTime.ToBinary text, a date the given number of days in the past. For
    /// example, DaysAgo(1) is this moment yesterday.
    /// </summary>
    static string DaysAgo(double days) => DateTime.Now.AddDays(-days).ToBinary().ToString();

    /// <summary>
    /// Seeds a saved bird named Pii together with the boot save flag.
    /// </summary>
    static void ExistingBird()
    {
        PlayerPrefs.SetInt("INIT_BOOT_SAVE_KEY1.0", 1);
        PlayerPrefs.SetInt("playerType", 1);
        PlayerPrefs.SetString("playerName", "Pii");
    }

    [Fact]
    public void BootGoesThroughPushOnceAVersion()
    {
        Boot("wait 0.04");
        Assert.Equal("push", SceneManager.current);
        Assert.Contains("name_text: Inko", Run("wait 0.5", "show"));
        Assert.Equal("default", SceneManager.current);
        // A second boot with the same preferences no longer passes through the push scene.
        Boot("wait 0.04");
        Assert.Equal("default", SceneManager.current);
    }

    [Fact]
    public void NewBirdIsNamedOnOkAndKeepsItsNameOnCancel()
    {
        Assert.Contains("dialog: [A parakeet has come]", Boot("wait 1"));
        Assert.Contains("name field: Inko", Run("ok", "wait 0.1", "show"));
        Run("type Pii\\n", "wait 0.2");
        Assert.Equal("Pii", UnityEngine.Object.FindObjectOfType<InputField>().text);
        Assert.Contains("name_text: Pii", Run("click ok", "wait 0.1", "show"));
        Assert.Null(GameObject.Find("InputField"));
        Assert.Equal("Pii", PlayerPrefs.GetString("playerName"));

        // A new preferences file starts a fresh bird again, so cancelling the name entry can be
        // checked to keep the default name.
        PlayerPrefs.Open(Path.GetTempFileName());
        Assert.Contains("name_text: Inko", Boot("wait 1", "ok", "wait 0.1", "type Pii", "click cancel", "wait 0.1", "show"));
    }

    [Fact]
    public void FoodFallsAndTheBirdEatsIt()
    {
        ExistingBird();
        Boot("wait 1", "click food");
        Assert.Contains("food: (", Run("show"));
        string eaten = RunUntil("sound Sounds/eat");
        Assert.Contains("food_text: 80%", Run("show"));
        Assert.Contains("Eat", Run("show"));
        // Splitting on the sound line yields one more piece than the number of matches. For
        // example, "a X b X c" splits into 3 pieces, which means 2 eats.
        Assert.Equal(2, (eaten + Run("wait 2")).Split("sound Sounds/eat pitch 1.5").Length - 1);
    }

    [Fact]
    public void TwoFoodsAreBothEatenHungerStopsAt100AndNoSoundWithoutBgm()
    {
        ExistingBird();
        PlayerPrefs.SetInt("hungryParam", 95);
        PlayerPrefs.SetInt("bgm", 0);
        string output = Boot("wait 1", "click food", "click food", "wait 10", "show");
        Assert.DoesNotContain("food: (", output);
        Assert.Contains("food_text: 100%", output);
        Assert.DoesNotContain("sound", output);
    }

    [Fact]
    public void HungerFallsWithDaysAndDeathBringsANewBird()
    {
        ExistingBird();
        PlayerPrefs.SetString("lastHungryParamUpdateDate", DaysAgo(1));
        // With one day since the last hunger update, the saved hunger has fallen to 45%.
        Assert.Contains("food_text: 45%", Boot("wait 1", "show"));

        PlayerPrefs.SetString("lastHungryParamUpdateDate", DaysAgo(4));
        PlayerPrefs.SetString("firstSaveDate", DaysAgo(10));
        PlayerPrefs.SetInt("poolLv", 2);
        // The previous boot's dialogs are still open in the static manager, so they are cleared
        // before the relaunch.
        DialogManager.Instance.open.Clear();
        string died = Boot("wait 1", "show");
        Assert.Contains("food_text: 0%", died);
        Assert.Contains("dialog: [Farewell]", died);

        // Confirming the farewell dialog resets the bird: hunger, day count and pool level all
        // start over.
        string reborn = Run("ok", "wait 1", "show");
        Assert.Contains("food_text: 100%", reborn);
        Assert.Contains("day_text: Day 1", reborn);
        Assert.Contains("dialog: [A parakeet has come]", reborn);
        Assert.Equal(0, PlayerPrefs.GetInt("poolLv"));
        Assert.Equal(AppManager.STATE.NORMAL, UnityEngine.Object.FindObjectOfType<AppManager>().state);
    }

    [Fact]
    public void ABirdOfAYearReachesThePoolAndThePoolHalvesItsScale()
    {
        ExistingBird();
        PlayerPrefs.SetString("firstSaveDate", DaysAgo(365));
        string grown = Boot("wait 1", "show");
        Assert.Contains("size_text: 30.0000", grown);
        Assert.Contains("day_text: Day 366", grown);
        Assert.Contains("6.00, 6.00) ", grown);
        Assert.Contains("pool button: shown", grown);

        // Half a second after the click, the fade is fully opaque while the pool transition runs.
        Assert.Contains("fade: RGBA(0.000, 0.000, 0.000, 1.000)", Run("click pool", "wait 0.5", "show"));
        string after = Run("wait 3", "show");
        Assert.Equal(1, PlayerPrefs.GetInt("poolLv"));
        Assert.Contains("3.00, 3.00) ", after);
        Assert.Contains("pool button: hidden", after);
        Assert.Contains("fade: RGBA(0.000, 0.000, 0.000, 0.000)", after);
        Assert.Equal(AppManager.STATE.NORMAL, UnityEngine.Object.FindObjectOfType<AppManager>().state);
    }

    [Fact]
    public void BootOfAnExistingBirdShowsTheGrowthSinceTheLastSave()
    {
        ExistingBird();
        PlayerPrefs.SetString("lastSaveDate", DaysAgo(1));
        Assert.Contains("dialog: [Pii has grown] It grew 0.068493cm since last time.", Boot("wait 0.5"));
    }

    [Fact]
    public void TheBirdWandersAndFollowsTaps()
    {
        ExistingBird();
        // A tap to the right: the bird dashes there and keeps facing right when the scale is rebuilt.
        Boot("wait 1", "tap 520 668");
        Assert.NotNull(GameObject.Find("tap_effect(Clone)"));
        Run("wait 0.9");
        var bird = GameObject.Find("player").transform;
        Assert.InRange(Vector2.Distance(bird.position, new Vector2(2, 1)), 0, 0.1f);
        Assert.True(bird.localScale.x < 0);
        // A tap outside the play area is clamped to it.
        Run("tap 0 1136", "wait 1.8");
        Assert.InRange(Vector2.Distance(bird.position, new Vector2(-2.9f, 2.9f)), 0, 0.1f);
        // A tap on the bird.
        string petted = Run("tap 30 858", "wait 1.5", "show");
        Assert.Contains("sound Sounds/bird pitch 0.5", petted);
        Assert.Contains("Amae", petted);
        // While food is out, a tap on the bird does nothing.
        Assert.DoesNotContain("Sounds/bird", Run("click food", "tap 30 858", "wait 1"));
        // Left alone, it moves by itself.
        Run("wait 30");
        Assert.InRange(Vector2.Distance(bird.position, new Vector2(-2.9f, 2.9f)), 0.1f, 10);
    }

    [Fact]
    public void ServerNoticesShowInOrderOnceEach()
    {
        // The first entry has no id. Across boots only the two entries with ids appear, one per
        // boot in order, and a third boot shows nothing. The query holds the URL of the last
        // request received.
        string reply = "[{\"text\":\"none\"},{\"id\":\"1\",\"text\":\"first\"},{\"id\":\"2\",\"text\":\"second\"}]", query = null;
        using var server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:8765/");
        server.Start();
        Task.Run(() =>
        {
            while (server.IsListening)
            {
                // GetContext blocks until a request arrives. The loop ends when Stop makes it
                // throw on the background task.
                var context = server.GetContext();
                query = context.Request.Url.Query;
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(reply));
                context.Response.Close();
            }
        });
        Define.SERVER_NOTICE_URL = "http://127.0.0.1:8765/" + Define.DEFAULT_SERVAER_PARAM;

        Assert.Contains("dialog: [Notice] first", Boot("wait 1"));
        Assert.Matches("^\\?appid=inko&osname=android&version=1.0&lang=(en|ja)$", query);
        Assert.Contains("dialog: [Notice] second", Boot("wait 1"));
        Assert.DoesNotContain("[Notice]", Boot("wait 1"));

        // Fresh preferences forget which ids were already shown, so the missing notice is due to
        // the non-JSON reply alone.
        PlayerPrefs.Open(Path.GetTempFileName());
        reply = "<html>not found</html>";
        Assert.DoesNotContain("[Notice]", Boot("wait 1"));
        server.Stop();
        // After Stop the request fails to connect. The boot still shows no notice and reaches the
        // normal state.
        PlayerPrefs.Open(Path.GetTempFileName());
        Assert.DoesNotContain("[Notice]", Boot("wait 1"));
        Assert.Equal(AppManager.STATE.NORMAL, UnityEngine.Object.FindObjectOfType<AppManager>().state);
    }

    [Fact]
    public void HungerQueriesFollowTheHungerLeft()
    {
        ExistingBird();
        PlayerPrefs.SetInt("hungryParam", 45);
        Boot("wait 1");
        var foodManager = UnityEngine.Object.FindObjectOfType<FoodManager>();
        Assert.Equal(86400, foodManager.getHungryNoticeSeconds(20));
        Assert.True(foodManager.isAlive());
        PlayerPrefs.SetString("lastHungryParamUpdateDate", DaysAgo(4));
        // The result follows the saved update date at the time of the call, so changing it after
        // boot turns the bird dead.
        Assert.False(foodManager.isAlive());
    }
}
