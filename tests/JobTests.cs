/*
 * Drives the example game through whole jobs in the StageTest harness. Each test starts the stage,
 * feeds input as script commands to Run ("click", "hold", "stick", "drag", "wait", "pause",
 * "resume"), and steps frames with Host.Frame or Until. It then checks shown texts, PlayerPrefs,
 * scene objects and the console lines the ad and platform calls print. Expected costs, rewards and
 * limits come from Settings, so the checks follow the game's own rules. Printed is called before
 * the step under test to drop earlier output, because later checks compare that output line by
 * line, and a null from Shown is taken to mean the element is not on screen.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CommonLibrary;
using Example;
using Unity.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test per job of DESIGN.md, driven through the example's Stage01 where the job lives there.
public class JobTests : StageTest
{
    [Fact]
    public void Stage_start_shows_the_save_and_the_first_run_tutorial()
    {
        // Levels 5, 3 and 4 let each label and cost be checked against its own level; a record of
        // 5.5 must show with two decimals as 5.50m.
        StartWith(new PlayerInfo { TotalMoney = 1234, RecordDistance = 5.5f, BlowingPowerLv = 5, SlowDownPowerLv = 3, CarLv = 4 });
        Assert.Equal("$1234", Shown("MoneyText"));
        Assert.Equal("5.50m", Shown("RecordText"));
        Assert.Equal("Blowing Power:Lv.5", Shown("BlowLevelUpLevel"));
        Assert.EndsWith(":Lv.3", Shown("SlowDownLevelUpLevel"));
        Assert.EndsWith(":Lv.4", Shown("CarLevelUpLevel"));
        Assert.Equal("$" + Settings.GetNextBlowingPowerLevelUpCost(5), Shown("BlowLevelUpCost"));
        Assert.Equal("$" + Settings.GetNextSlowDownLevelUpCost(3), Shown("SlowDownLevelUpCost"));
        Assert.Equal("$" + Settings.GetNextCarLevelUpCost(4), Shown("CarLevelUpCost"));
        // The first-run tutorial text must be up at start and go away on TutoButton, after which
        // the English hit hint shows.
        Assert.NotNull(Shown("TutoText"));
        Run("click TutoButton");
        Assert.Null(Shown("TutoText"));
        Assert.Equal("Walk into the road!", Shown("HitTutoTextEn"));
    }

    [Fact]
    public void Keys_and_stick_walk_the_player_and_a_drag_turns_the_camera()
    {
        SceneBuilder.Start();
        var player = SceneBuilder.Player.transform;
        var camera = GameObject.Find("Main Camera").transform;
        // One second of the Up key must carry the player more than one unit forward; that distance
        // becomes the yardstick for the stick moves below.
        Run("hold Up 1");
        var step = player.position.z;
        Assert.True(step > 1f);
        Run("stick 1 0 1", "wait 0.5");
        // The stick run must cover that same distance sideways, within 0.15, and the camera must
        // stay at the player plus CameraOffsetPos.
        Assert.Equal(step, player.position.x, 0.15f);
        Assert.True(Vector3.Distance(player.position + Settings.CameraOffsetPos, camera.position) < 0.05f);
        var start = player.position;
        Run("drag 1000 0.5", "stick 0 -1 1", "wait 0.5");
        // A drag of 1000 turns the camera by 1000 times CameraRotationSpeed degrees about y. A
        // backward stick move must then carry the player opposite the turned forward direction,
        // and the camera offset must turn with it.
        var turn = Quaternion.Euler(0f, 1000 * Settings.CameraRotationSpeed, 0f);
        Assert.True(Vector3.Distance(start - turn * Vector3.forward * step, player.position) < 0.2f);
        Assert.True(Vector3.Distance(player.position + turn * Settings.CameraOffsetPos, camera.position) < 0.05f);
    }

    [Fact]
    public void Cars_alternate_lanes_slow_for_the_player_and_vanish_at_their_end()
    {
        SceneBuilder.Start();
        // The player walks toward the road first so that cars reach it; CarLv 23 then fixes the
        // car count and spawn interval checked at the end.
        Run("hold Up 1.7");
        Info.CarLv = 23;
        var holder = GameObject.Find("CarManager/CarHolder").transform;
        var points = new[] { "StartPoint0", "StartPoint1", "EndPoint0", "EndPoint1" }.Select(n => GameObject.Find("CarManager/" + n).transform.position).ToArray();
        var last = new Dictionary<Transform, Vector3>();
        var starts = new List<Vector3>();
        var startFrames = new List<int>();
        float slowest = 1f;
        int most = 0, gone = 0;
        // Over 900 frames each new car's start position and frame are recorded, and for known cars
        // the distance moved per frame, but only while no flight distance is shown.
        for (int frame = 0; frame < 900; frame++)
        {
            Host.Frame();
            // A destroyed car compares false in Unity's null check; its last seen position must be
            // within 2 of one of the two end points.
            foreach (var car in last.Keys.Where(c => !c).ToList())
            {
                Assert.True(Mathf.Min(Vector3.Distance(last[car], points[2]), Vector3.Distance(last[car], points[3])) < 2f);
                last.Remove(car);
                gone++;
            }
            most = Mathf.Max(most, holder.childCount);
            for (int i = 0; i < holder.childCount; i++)
            {
                var car = holder.GetChild(i);
                if (!last.ContainsKey(car))
                {
                    starts.Add(car.position);
                    startFrames.Add(frame);
                }
                else if (Shown("DistanceText") == null)
                {
                    slowest = Mathf.Min(slowest, Vector3.Distance(last[car], car.position));
                }
                last[car] = car.position;
            }
        }
        Assert.Equal(points[0], starts[0]);
        // Each start plus the one before it must equal the sum of both start points, so cars
        // alternate lanes after a first car from StartPoint0: starts A, B, A give the sums A+B and
        // B+A.
        Assert.All(starts.Skip(1).Select((p, i) => p + starts[i]), sum => Assert.Equal(points[0] + points[1], sum));
        Assert.Equal(Settings.GetMaxCarCount(23), most);
        // The gap between the first two spawns, turned into seconds at 30 frames per second, must
        // lie at most 0.05 s above GetCarAppearDuration(23).
        Assert.InRange((startFrames[1] - startFrames[0]) / 30f, Settings.GetCarAppearDuration(23), Settings.GetCarAppearDuration(23) + 0.05f);
        // The slowest per-frame step must lie between 0.01 and 0.2, so cars slow down near the
        // player without stopping.
        Assert.InRange(slowest, 0.01f, 0.2f);
        // More than three cars must reach their end, and the hit must have stored a record above
        // zero.
        Assert.True(gone > 3 && Info.RecordDistance > 0f);
    }

    [Fact]
    public void Knock_back_shows_the_flight_earns_money_and_stores_the_record()
    {
        SceneBuilder.Start();
        // Drops earlier output so that the last check sees only what this flight prints.
        Printed();
        Run("click TutoButton", "hold Up 1.7");
        // Once the flight distance shows, it is sampled 0.3 s apart; the two values must differ,
        // so the distance counts up during the flight.
        Until(() => Shown("DistanceText") != null);
        Run("wait 0.3");
        var early = Shown("DistanceText");
        Run("wait 0.3");
        Assert.NotEqual(early, Shown("DistanceText"));
        Assert.Equal("NEW RECORD!", Shown("NewRecordText"));
        Assert.Null(Shown("HitTutoTextEn"));
        // The first hit also closes the hit hint and stores TUTO as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("TUTO"));
        Until(() => Shown("GetMoneyText") != null);
        var record = Info.RecordDistance;
        // The reward shown must equal GetMoney of the new record. After 1.1 s the total, the
        // record with two decimals and the saved RECORD must all agree, and the only console line
        // is the market page being opened.
        var money = Settings.GetMoney(record);
        Assert.Equal("$" + money, Shown("GetMoneyText"));
        Assert.Null(Shown("DistanceText"));
        Run("wait 1.1");
        Assert.Equal("$" + money, Shown("MoneyText"));
        Assert.Equal("Spend your money on a level up!", Shown("ContentEn"));
        Assert.Equal(record.ToString("f2") + "m", Shown("RecordText"));
        Assert.Equal(record, PlayerPrefs.GetFloat("RECORD"));
        Assert.Equal("OpenURL: market://details?id=com.example.stage01\n", Printed().Replace("\r", ""));
    }

    [Fact]
    public void Level_up_buttons_buy_levels_while_the_money_suffices()
    {
        SceneBuilder.Start();
        Info.TotalMoney = 1000;
        Run("click BlowLevelUpButton", "click SlowDownLevelUpButton", "click CarLevelUpButton", "wait 1");
        // Each purchase costs the price for level 1, so left is 1000 minus the three level-1
        // prices; it must be both shown and saved under TOTALMONEY, and LVUPTuto must be gone.
        var left = 1000 - Settings.GetNextBlowingPowerLevelUpCost(1) - Settings.GetNextSlowDownLevelUpCost(1) - Settings.GetNextCarLevelUpCost(1);
        Assert.Equal("$" + left, Shown("MoneyText"));
        Assert.Equal(left, PlayerPrefs.GetInt("TOTALMONEY"));
        Assert.Equal("Blowing Power:Lv.2", Shown("BlowLevelUpLevel"));
        Assert.EndsWith(":Lv.2", Shown("SlowDownLevelUpLevel"));
        Assert.EndsWith(":Lv.2", Shown("CarLevelUpLevel"));
        Assert.Equal("$" + Settings.GetNextBlowingPowerLevelUpCost(2), Shown("BlowLevelUpCost"));
        Assert.Equal("$" + Settings.GetNextSlowDownLevelUpCost(2), Shown("SlowDownLevelUpCost"));
        Assert.Equal("$" + Settings.GetNextCarLevelUpCost(2), Shown("CarLevelUpCost"));
        // One slow-down level leaves the saved power at 2.8 − 2.8/15 ≈ 2.6133, compared to 4
        // decimals.
        Assert.Equal(2.8f - 2.8f / 15, PlayerPrefs.GetFloat("SLOW_DOWN_POWER_NOW"), 4);
        Assert.Null(GameObject.Find("LVUPTuto"));
    }

    [Fact]
    public void Pause_saves_and_the_next_start_restores()
    {
        // Both starts use PrefsFile, so the second start reads what the pause saved: money, both
        // levels, the SE volume and the slow-down power.
        SceneBuilder.Start(PrefsFile);
        Info.TotalMoney = 300;
        GameManager.Instance.SettingInfo.SeVolume = 0.8f;
        Run("click BlowLevelUpButton", "click SlowDownLevelUpButton", "wait 1", "pause");
        SceneBuilder.Start(PrefsFile);
        var left = 300 - Settings.GetNextBlowingPowerLevelUpCost(1) - Settings.GetNextSlowDownLevelUpCost(1);
        Assert.Equal("$" + left, Shown("MoneyText"));
        Assert.Equal("Blowing Power:Lv.2", Shown("BlowLevelUpLevel"));
        Assert.EndsWith(":Lv.2", Shown("SlowDownLevelUpLevel"));
        Assert.Equal(0.8f, GameManager.Instance.SettingInfo.SeVolume);
        Assert.Equal(2.8f - 2.8f / 15, StageUIManager.Instance.SlowDownPowerNow, 4);
        // Halving must match integer division of the shown total, so an odd total such as 45
        // becomes 22.
        Info.HalveTotalMoney();
        Assert.Equal(left / 2, Info.TotalMoney);
    }

    [Fact]
    public void Boost_ad_gives_a_bonus_that_counts_down_in_the_background_too()
    {
        SceneBuilder.Start();
        // Opening the boost panel and answering no must show no ad; only the yes button shows the
        // rewarded video.
        Run("click BoostButton", "click BoostNoButton", "click BoostButton");
        Assert.DoesNotContain("Advertisement", Printed());
        Assert.NotNull(Shown("BoostPanelText"));
        Run("click BoostYesButton");
        Assert.Contains("Advertisement shown: rewardedVideo", Printed());
        Assert.Null(Shown("BoostPanelText"));
        // The bonus starts at 5:00 and the boost button disappears; after resuming, one second of
        // play must bring the timer to 4:59.
        Assert.Equal("BONUS:5:00", Shown("BoostTimeText"));
        Assert.Null(GameObject.Find("BoostButton"));
        Run("resume", "wait 1");
        Assert.Equal("BONUS:4:59", Shown("BoostTimeText"));
        var left = StageUIManager.Instance.boostTime;
        Run("pause");
        // A real 1.1 s sleep between pause and resume must still take more than a second off
        // boostTime, so time spent paused also counts down.
        System.Threading.Thread.Sleep(1100);
        Run("resume");
        Assert.True(StageUIManager.Instance.boostTime < left - 1f);
    }

    [Fact]
    public void Banner_keys_and_interstitial_show_and_request_again()
    {
        SceneBuilder.Start();
        var banner = GameObject.Find("BannerManager").GetComponent<BannerManager>();
        var inste = GameObject.Find("InsteManager").GetComponent<InsteManager>();
        Printed();
        // Keys 0 to 4 are pressed in turn; the expected output starts with the five banner lines
        // they must print in this order.
        for (int key = 0; key < 5; key++)
        {
            banner.BannerBtn(key);
        }
        // Then the interstitial is shown, SceneMove runs and it is shown again. The trimmed,
        // non-empty lines must match the list exactly, so any extra line, such as a not-loaded
        // message, fails the test.
        inste.ShowInste();
        inste.SceneMove();
        inste.ShowInste();
        Assert.Equal(new[]
        {
            "BannerView shown", "BannerView hidden", "BannerView destroyed",
            "BannerView created: ca-app-pub-test/banner SmartBanner BottomRight", "BannerView loaded: ca-app-pub-test/banner",
            "InterstitialAd shown", "InterstitialAd closed", "InterstitialAd destroyed",
            "InterstitialAd created: ca-app-pub-test/interstitial", "InterstitialAd loaded: ca-app-pub-test/interstitial",
            "InterstitialAd destroyed",
        }, Printed().Split('\n').Select(l => l.Trim()).Where(l => l != ""));
    }

    [Fact]
    public void Buttons_click_audibly_cars_hum_and_the_mute_button_toggles()
    {
        SceneBuilder.Start();
        // The first click must play ButtonSound and mute the listener with the SoundOff sprite;
        // the second restores volume 1 and SoundOn.
        Run("click SoundButton");
        Assert.Contains(SoundManager.Instance.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "ButtonSound");
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal("SoundOff", StageUIManager.Instance.SoundBtnImg.sprite.name);
        Run("click SoundButton");
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal("SoundOn", StageUIManager.Instance.SoundBtnImg.sprite.name);
        var holder = GameObject.Find("CarManager/CarHolder").transform;
        // The first spawned car must hum: a looping, fully 3D CarEngineSound heard up to 10 units
        // away.
        Until(() => holder.childCount > 0);
        var engine = holder.GetChild(0).GetComponent<AudioSource>();
        Assert.True(engine.isPlaying && engine.loop);
        Assert.Equal("CarEngineSound", engine.clip.name);
        Assert.Equal(1f, engine.spatialBlend);
        Assert.Equal(10f, engine.maxDistance);
    }

    [Fact]
    public void Skip_button_toggles_triple_speed()
    {
        SceneBuilder.Start();
        var holder = GameObject.Find("CarManager/CarHolder").transform;
        Until(() => holder.childCount > 0);
        var car = holder.GetChild(0);
        // The skip button toggles, so the first click sets time scale 3 and the second sets it
        // back to 1; each time the car's one-frame move must be CarMoveSpeed × speed × unscaled
        // frame time, to 3 decimals.
        foreach (var speed in new[] { 3f, 1f })
        {
            Run("click SkipButton");
            var from = car.position;
            Host.Frame();
            Assert.Equal(speed, Time.timeScale);
            Assert.Equal(Settings.CarMoveSpeed * speed * Time.unscaledDeltaTime, Vector3.Distance(from, car.position), 3);
        }
    }

    [Theory]
    [InlineData("en-US", "Get hit by a car and fly!", "TutoEn", "Blowing Power", "Watch a video: double money for 5 minutes!", "HitTutoTextEn")]
    [InlineData("ja-JP", "車にひかれて吹っ飛ぼう!", "TutoJp", "吹っ飛び力", "動画を見て5分間獲得額2倍!", "HitTutoTextJp")]
    public void Texts_and_images_follow_the_system_language(string culture, string tuto, string sprite, string title, string boost, string hitText)
    {
        // The UI culture is set before the stage starts, so every text and the tutorial sprite are
        // picked for it; the cases cover English and Japanese.
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        SceneBuilder.Start();
        Assert.Equal(tuto, Shown("TutoText"));
        Assert.Equal(sprite, GameObject.Find("TutoPanel").GetComponent<Image>().sprite.name);
        Assert.Equal(title + ":Lv.1", Shown("BlowLevelUpLevel"));
        Run("click TutoButton", "click BoostButton");
        Assert.Equal(boost, Shown("BoostPanelText"));
        Assert.NotNull(Shown(hitText));
    }

    [Fact]
    public void Transitions_fade_between_scenes_and_retry_wipes_the_save()
    {
        SceneBuilder.Start();
        var player = SceneBuilder.Player;
        // FadeOut turns the fader on, and 1.2 s later the stage has been loaded anew: the old
        // player is destroyed and a new one exists. The fader stays on until FadeIn, whose
        // callback runs when the fade ends.
        TransitionManager.FadeOut("Stage01");
        var fader = GameObject.Find("TransitionManager(Clone)/Fader");
        Assert.True(fader.activeSelf);
        Run("wait 1.2");
        Assert.False(player);
        Assert.True(SceneBuilder.Player && fader.activeSelf);
        bool shown = false;
        TransitionManager.FadeIn(() => shown = true);
        Run("wait 1.2");
        Assert.True(shown);
        Assert.False(fader.activeSelf);
        player = SceneBuilder.Player;
        // Pause stores the player info key; RetryButton must delete it and start the stage again,
        // destroying the current player.
        Run("pause");
        Assert.True(PlayerPrefs.HasKey(Define.PLAYERPREFS_KEY_PLAYERINFO));
        Run("click RetryButton");
        Assert.False(PlayerPrefs.HasKey(Define.PLAYERPREFS_KEY_PLAYERINFO));
        Assert.False(player);
        Assert.NotNull(Shown("MoneyText"));
    }

    [Fact]
    public void Taps_show_pooled_effects_that_return_when_done()
    {
        SceneBuilder.Start();
        var manager = TapEffectManager.Instance;
        // Turning the manager on and running a frame fills a pool of five effects; a sixth tap
        // while all five are still playing must add a sixth.
        manager.IsActive = true;
        Host.Frame();
        var effects = manager.gameObject.Children().OfComponent<TapEffect>().ToArray();
        Assert.Equal(5, effects.Length);
        Input.mousePosition = new Vector3(640f, 960f, 0f);
        for (int tap = 0; tap < 6; tap++)
        {
            Input.SetMouseButton(0, true);
            Host.Frame();
            Input.SetMouseButton(0, false);
            Host.Frame();
        }
        effects = manager.gameObject.Children().OfComponent<TapEffect>().ToArray();
        Assert.Equal(6, effects.Length);
        // Every effect must sit at (1, 0, 1) for the screen point (640, 960); after 1.2 s all must
        // be inactive again, back in the pool.
        Assert.All(effects, e => Assert.True(e.gameObject.activeSelf && Vector3.Distance(e.transform.position, new Vector3(1f, 0f, 1f)) < 0.01f));
        Run("wait 1.2");
        Assert.All(effects, e => Assert.False(e.gameObject.activeSelf));
    }

    [Fact]
    public void Review_opens_the_market_page_and_notifications_go_to_the_plugin()
    {
        SceneBuilder.Start();
        Printed();
        // The review request must open the market page, and the two notification calls must reach
        // the plugin with id 1 and the given text and delay; only the ends of those lines are
        // checked.
        GameObject.Find("ReviewManager").GetComponent<ReviewManager>().RequestReview();
        LocalNotificationManager.SendNotification("Come back!", 3600);
        LocalNotificationManager.ClearNotification();
        var lines = Printed().Replace("\r", "").Split('\n');
        Assert.Equal("OpenURL: market://details?id=com.example.stage01", lines[0]);
        Assert.EndsWith(".LocalNotification.sendNotification(3600, 1, Come back!)", lines[1]);
        Assert.EndsWith(".LocalNotification.clearNotification(1)", lines[2]);
    }

    [Fact]
    public void Animation_test_buttons_fire_the_player_states()
    {
        // Host.Reset gives an empty world, so the manager gets its animator and buttons by field
        // name through SceneBuilder.Set before a frame is run. Each click must then leave the
        // animator in the state mapped to that button's field.
        Host.Reset();
        var go = new GameObject("AnimationTest");
        var animator = go.AddComponent<Animator>();
        animator.entryState = "Idle";
        var manager = go.AddComponent<AnimationTestManager>();
        SceneBuilder.Set(manager, "playerAnimator", animator);
        var states = new Dictionary<string, string> { { "runButton", "Run" }, { "getupButton1", "GetUp1" }, { "getupButton2", "GetUp2" }, { "hitButton", "Hit" } };
        var buttons = states.Keys.ToDictionary(k => k, k => new GameObject(k).AddComponent<Button>());
        foreach (var pair in buttons)
        {
            SceneBuilder.Set(manager, pair.Key, pair.Value);
        }
        Host.Frame();
        foreach (var pair in buttons)
        {
            pair.Value.onClick.Invoke();
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName(states[pair.Key]));
        }
    }

    [Fact]
    public void Game_over_continue_button_ignores_a_double_tap()
    {
        SceneBuilder.Start();
        int continued = 0;
        StageUIManager.Instance.ShowGameOver(() => continued++);
        Assert.Equal("GAME OVER", Shown("GameOverText"));
        // Two clicks in a row count as one; a click after one second counts again, giving 2.
        Run("click ContinueButton", "click ContinueButton");
        Assert.Equal(1, continued);
        Run("wait 1", "click ContinueButton");
        Assert.Equal(2, continued);
    }

    [Fact]
    public void Effects_remove_themselves_and_the_drag_panel_draws_nothing()
    {
        SceneBuilder.Start();
        Info.TotalMoney = 500;
        // A level up spawns LvupParticle under the player, and GetMoney(250, 750) shows $250; 1.1
        // s later both must be gone.
        Run("click BlowLevelUpButton");
        Assert.NotNull(GameObject.Find("Player/LvupParticle(Clone)"));
        StageUIManager.Instance.GetMoney(250, 750);
        Assert.Equal("$250", Shown("GetMoneyText"));
        Run("wait 1.1");
        Assert.Null(GameObject.Find("Player/LvupParticle(Clone)"));
        Assert.Null(Shown("GetMoneyText"));
        var cast = SceneBuilder.StageManager.GetComponent<GraphicCast>();
        // Rebuilding the drag panel's GraphicCast for PreRender must leave zero vertices in its
        // mesh.
        cast.Rebuild(CanvasUpdate.PreRender);
        Assert.Equal(0, cast.mesh.currentVertCount);
    }
}
