/*
 * xUnit tests that pin the game's rules by driving a simulated Unity host. SceneBuilder.Start
 * builds a stage, and Host.Reset gives a bare engine. Time moves through Run commands such as
 * "wait", "click" and "hold", or through Host.Frame and Host.Run. Shown reads a UI text by object
 * name and gives null while that object is hidden, and Printed gives captured log output. Several
 * tests share the static Info player record and singleton managers, so each test starts by
 * resetting or rebuilding before it touches them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CommonLibrary;
using Example;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests : StageTest
{
    /// <summary>
    /// Pins exact outputs of the Settings formulas at sample levels, so any change to a formula's
    /// constants fails here. The float check compares to 4 decimal places.
    /// </summary>
    [Fact]
    public void Settings_formulas_give_costs_power_money_and_car_counts()
    {
        SceneBuilder.Start();
        Assert.Equal(110, Settings.GetNextBlowingPowerLevelUpCost(10));
        Assert.Equal(119, Settings.GetNextSlowDownLevelUpCost(3));
        Assert.Equal(145, Settings.GetNextCarLevelUpCost(10));
        Assert.Equal(5.4f, Settings.GetBlowingPower(2), 4);
        Assert.Equal(1018, Settings.GetMoney(10f));
        Assert.Equal(3, Settings.GetMaxCarCount(1));
    }

    [Fact]
    public void Level_up_is_refused_without_money_or_while_flying()
    {
        SceneBuilder.Start();
        // With the default $0, the click must change neither the money nor the level.
        Run("click BlowLevelUpButton", "wait 0.6");
        Assert.Equal("$0", Shown("MoneyText"));
        Assert.Equal("Blowing Power:Lv.1", Shown("BlowLevelUpLevel"));
        var cost = Settings.GetNextBlowingPowerLevelUpCost(1);
        // Gives exactly one level's cost, so a successful purchase would leave $0.
        Info.TotalMoney = cost;
        // Knocks the player into flight so that the next click happens mid-flight and must be
        // refused even though the money is enough.
        SceneBuilder.Player.Hit(new Vector3(-0.4f, 0f, 0f), 1f);
        Run("click BlowLevelUpButton", "wait 0.6");
        Assert.Equal(1, Info.BlowingPowerLv);
        // GetMoneyText appearing marks the end of the flight; the extra wait lets its display
        // finish.
        Until(() => Shown("GetMoneyText") != null);
        Run("wait 1.1");
        // The knock just paid out money, so the cost is set again to make the $0 check below
        // exact.
        Info.TotalMoney = cost;
        Run("click BlowLevelUpButton", "wait 0.6");
        Assert.Equal("Blowing Power:Lv.2", Shown("BlowLevelUpLevel"));
        Assert.Equal("$0", Shown("MoneyText"));
    }

    [Fact]
    public void A_flying_player_is_hit_again_only_while_faster_than_the_threshold()
    {
        // Hit returns whether the knock was accepted.
        SceneBuilder.Start();
        var player = SceneBuilder.Player;
        var side = new Vector3(-0.4f, 0f, 0f);
        Assert.True(player.Hit(side, 1f));
        Run("wait 0.1");
        // 0.1 s into the flight the player is still fast, so a second knock is accepted.
        Assert.True(player.Hit(player.transform.position + side, 1f));
        Run("wait 2.5");
        var place = player.transform.position;
        // After 2.5 s the player has slowed below the threshold, so the knock is refused. The
        // unchanged position 0.5 s later shows that a refused knock applies no force.
        Assert.False(player.Hit(place + side, 1f));
        Run("wait 0.5");
        Assert.Equal(place, player.transform.position);
    }

    [Fact]
    public void Bonus_doubles_the_knock_money_and_its_countdown_pads_seconds()
    {
        SceneBuilder.Start();
        var ui = StageUIManager.Instance;
        // 69.4 s shows as "1:09": whole minutes, then seconds padded to two digits, with the
        // fraction dropped.
        ui.boostTime = 69.4f;
        Host.Frame();
        Assert.Equal("BONUS:1:09", Shown("BoostTimeText"));
        ui.boostTime = 70.4f;
        SceneBuilder.Player.Hit(new Vector3(-0.4f, 0f, 0f), 1f);
        Host.Frame();
        Assert.Equal("BONUS:1:10", Shown("BoostTimeText"));
        Until(() => Shown("GetMoneyText") != null);
        // While the bonus runs, the shown payout is twice GetMoney of the record distance. The
        // knock starts from a zero record, so the record is this flight's distance.
        Assert.Equal("$" + 2 * Settings.GetMoney(Info.RecordDistance), Shown("GetMoneyText"));
        // A bonus about to expire; 0.1 s later the countdown is hidden and the BoostButton is
        // offered again.
        ui.boostTime = 0.01f;
        Run("wait 0.1");
        Assert.Null(Shown("BoostTimeText"));
        Assert.NotNull(GameObject.Find("BoostButton"));
    }

    [Fact]
    public void A_knock_short_of_the_record_keeps_it_and_a_review_is_asked_once_past_4m()
    {
        // A saved 100 m record, which this knock cannot beat.
        StartWith(new PlayerInfo { RecordDistance = 100f });
        // Drains earlier output, so the OpenURL count below covers only this test.
        Printed();
        SceneBuilder.Player.Hit(new Vector3(-0.4f, 0f, 0f), 1f);
        Run("wait 0.5");
        Assert.NotNull(Shown("DistanceText"));
        Assert.Null(Shown("NewRecordText"));
        Until(() => Shown("GetMoneyText") != null);
        Assert.Equal("100.00m", Shown("RecordText"));
        // A record that is not beaten is never written back to PlayerPrefs.
        Assert.False(PlayerPrefs.HasKey("RECORD"));
        // UpdateRecordDistance displays each value as given, even below 100 m. The review URL
        // opens once, when the record first passes 4 m at 5 m, and not again at 6 m.
        foreach (var record in new[] { 3f, 5f, 6f })
        {
            StageUIManager.Instance.UpdateRecordDistance(record);
        }
        Assert.Equal("6.00m", Shown("RecordText"));
        Assert.Single(Printed().Split('\n'), l => l.StartsWith("OpenURL"));
    }

    [Fact]
    public void Interstitial_shows_at_a_knock_once_three_knocks_and_two_minutes_passed()
    {
        SceneBuilder.Start();
        var player = SceneBuilder.Player;
        var shown = new List<bool>();
        // Waits two minutes before the first knock only. The ad then needs three knocks, so it
        // shows on knock 3. Its counters restart there, and knocks 4 to 6 come within seconds, so
        // they never reach the two minutes.
        foreach (var wait in new[] { 120f, 0f, 0f, 0f, 0f, 0f })
        {
            Run("wait " + wait);
            // Knocks alternate sides, so the pushes go in opposite directions.
            player.Hit(player.transform.position + new Vector3(shown.Count % 2 == 0 ? -0.4f : 0.4f, 0f, 0f), 1f);
            Until(() => Shown("GetMoneyText") != null);
            Run("wait 1.2");
            // Printed is read once per knock, so each entry records only whether that knock showed
            // the ad.
            shown.Add(Printed().Contains("InterstitialAd shown"));
        }
        Assert.Equal(new[] { false, false, true, false, false, false }, shown);
    }

    [Fact]
    public void A_wall_bounces_the_flying_player_back()
    {
        SceneBuilder.Start();
        var player = SceneBuilder.Player.transform;
        Run("stick 1 0 7");
        // Knocks toward +x from a point 0.4 on the -x side.
        SceneBuilder.Player.Hit(player.position - new Vector3(0.4f, 0f, 0f), 1f);
        float farthest = 0f;
        for (int i = 0; i < 60; i++)
        {
            Host.Frame();
            farthest = Mathf.Max(farthest, player.position.x);
        }
        // The peak x stays between 28 and 29.1, and the final x is more than 0.5 back from it, so
        // the wall stopped the player and sent them back.
        Assert.InRange(farthest, 28f, 29.1f);
        Assert.True(player.position.x < farthest - 0.5f);
    }

    [Fact]
    public void A_car_fades_while_the_camera_is_inside_it()
    {
        SceneBuilder.Start();
        Run("hold Up 2.33");
        var holder = GameObject.Find("CarManager/CarHolder").transform;
        Until(() => holder.childCount > 0);
        var car = holder.GetChild(0);
        var body = car.GetComponent<MeshRenderer>();
        // Accessing renderer.material makes an instance, hence the "(Clone)" name. A fully
        // transparent body is expected while the car is 2 to 5 units on the -x side.
        Until(() => body.material.name == "SemiTransparent(Clone)" && body.material.GetFloat("_Alpha") == 0f);
        Assert.InRange(car.position.x, -5f, -2f);
        // Once the car is past, at x 0 to 3, the body gets the CarBody material back.
        Until(() => body.material.name == "CarBody");
        Assert.InRange(car.position.x, 0f, 3f);
    }

    [Fact]
    public void Two_finger_drag_turns_the_camera_by_the_second_finger()
    {
        SceneBuilder.Start();
        var rotation = GameObject.Find("CameraRig/CameraRotation").transform;
        // Two touches start the gesture on every pointer-down handler of the StageManager.
        Input.SetTouches(new Touch { position = new Vector2(100f, 100f) }, new Touch { position = new Vector2(500f, 500f) });
        foreach (var handler in SceneBuilder.StageManager.GetComponents<IPointerDownHandler>())
        {
            handler.OnPointerDown(new PointerEventData());
        }
        // The first finger stays still while the second moves 50 px per frame, 500 px over 10
        // frames. The expected yaw is 500 × CameraRotationSpeed, so only the second finger's
        // travel counts.
        for (int i = 1; i <= 10; i++)
        {
            Host.Frame();
            Input.SetTouches(new Touch { position = new Vector2(100f, 100f) }, new Touch { position = new Vector2(500f + 50f * i, 500f) });
        }
        Host.Frame();
        // Lifting both fingers ends the drag. The final wait checks that no further turning
        // follows.
        Input.SetTouches();
        Run("wait 0.2");
        Assert.Equal(500f * Settings.CameraRotationSpeed, rotation.eulerAngles.y, 3);
    }

    [Fact]
    public void Bgm_with_an_intro_crossfades_to_the_loop_start_at_the_loop_point()
    {
        var sound = Sounds();
        var data = IntroLoop();
        var main = sound.PlayBgm(data);
        // At 7.6 s, before the 8 s loop end, the first source still plays at full 0.5 volume.
        Host.Run(7.6f);
        Assert.Same(main, sound.CurrentBgmSrc);
        Assert.Equal(0.5f, main.volume);
        // By 7.9 s a second source has taken over as the current one.
        Host.Run(0.3f);
        var loop = sound.CurrentBgmSrc;
        Assert.NotSame(main, loop);
        Host.Run(0.6f);
        Assert.False(main.isPlaying);
        Assert.True(loop.isPlaying);
        Assert.Equal(0.5f, loop.volume);
        // The loop source started at the 2 s intro point around the 8 s mark, so 0.5 s later its
        // time is about 2.5.
        Assert.InRange(loop.time, 2.3f, 2.6f);
        // The same clip asked for again keeps looping; a stop keeps it stopped past the loop point.
        Assert.Same(main, sound.PlayBgm(data.Bgm));
        Host.Run(8f);
        Assert.True(sound.CurrentBgmSrc.isPlaying);
        sound.StopBgm();
        Host.Run(4f);
        // After a stop and 4 s, both sources have faded to silence.
        Assert.Equal(new[] { 0f, 0f }, new[] { main.volume, loop.volume });
    }

    [Fact]
    public void Bgm_from_sound_data_fades_in_stays_and_fades_out()
    {
        var sound = Sounds();
        // Stopping or setting the volume with no BGM must not fail.
        sound.StopBgm();
        sound.ChangeBgmVolume();
        var song = Sound("Song", 1f, 0.5f);
        sound.PlayBgm(IntroLoop());
        Host.Run(8.5f);
        var old = sound.CurrentBgmSrc;
        // Song fades in over 1 s and out over 0.5 s.
        sound.PlayBgm(song);
        Host.Run(0.5f);
        var bgm = sound.CurrentBgmSrc;
        Assert.True(bgm.isPlaying && bgm.loop);
        // Halfway through the 1 s fade-in, the volume is near half of 0.5.
        Assert.InRange(bgm.volume, 0.15f, 0.35f);
        Host.Run(0.6f);
        // A repeat request for the playing song must not restart its fade.
        sound.PlayBgm(song);
        Host.Run(6f);
        Assert.Equal(0.5f, bgm.volume);
        // The intro-loop source was faded out by the switch.
        Assert.Equal(0f, old.volume);
        bool stopped = false;
        // The callback runs once the 0.5 s fade-out ends, within 0.6 s.
        sound.StopBgm(() => stopped = true);
        Host.Run(0.6f);
        Assert.True(stopped);
        Assert.Equal(0f, bgm.volume);
        // Playing again reuses the same source and fades in anew.
        sound.PlayBgm(song);
        Host.Run(0.5f);
        Assert.InRange(bgm.volume, 0.15f, 0.35f);
    }

    [Fact]
    public void Effects_reuse_free_channels_and_helpers_play_and_stop_them()
    {
        var sound = Sounds();
        var effect = Sound("Effect", 0f, 0f);
        var first = sound.PlaySe(effect);
        // The first channel is busy, so a second one is taken.
        var second = sound.PlaySe(effect);
        Assert.NotSame(first, second);
        // Effects play at SeVolume, 0.5 by default.
        Assert.Equal(0.5f, first.volume);
        Host.Run(1.1f);
        // The 1 s effect has ended after 1.1 s, so its channel is free and a voice reuses it at
        // VoiceVolume, 0 by default.
        Assert.Same(first, sound.PlayVoice(effect));
        Assert.Equal(0f, first.volume);
        var go = new GameObject("Speaker");
        var helper = go.AddComponent<SoundHelper>();
        // OnPlaySound is non-public, so reflection calls it. The first channel is busy with the
        // voice, so the freed second channel is reused and plays again.
        typeof(SoundHelper).GetMethod("OnPlaySound", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(helper, new object[] { effect });
        Assert.True(second.isPlaying);
        helper.OnStopSoundAll();
        Assert.False(second.isPlaying);
        // OnAwakeSound plays its sound data on its own GameObject's AudioSource, fully 3D with
        // spatialBlend 1, a frame after being added.
        SceneBuilder.Set(go.AddComponent<OnAwakeSound>(), "soundData", effect);
        Host.Frame();
        Assert.True(go.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(1f, go.GetComponent<AudioSource>().spatialBlend);
    }

    [Fact]
    public void MathfUtils_clamp_the_curve_parameter_and_the_map_input()
    {
        Vector3 a = Vector3.zero, b = new Vector3(1f, 2f, 0f), c = new Vector3(3f, 2f, 0f), d = new Vector3(4f, 0f, 1f);
        // Curve parameters outside 0..1 clamp to the end points.
        Assert.Equal(a, MathfUtils.GetBezierVector3From4Points(a, b, c, d, -1f));
        Assert.Equal(d, MathfUtils.GetBezierVector3From4Points(a, b, c, d, 2f));
        // At t = 0.5 the cubic gives (a + 3b + 3c + d) / 8: x (0+3+9+4)/8 = 2, y (0+6+6+0)/8 =
        // 1.5, z 1/8 = 0.125.
        Assert.Equal(new Vector3(2f, 1.5f, 0.125f), MathfUtils.GetBezierVector3From4Points(a, b, c, d, 0.5f));
        Assert.Equal(c, MathfUtils.GetBezierVector3From3Points(a, b, c, 3f));
        Assert.Equal((Vector2)a, MathfUtils.GetBezierVector2From4Points(a, b, c, d, -2f));
        Assert.Equal((Vector2)c, MathfUtils.GetBezierVector2From3Points(a, b, c, 1.5f));
        // At t = 0.5 the quadratic gives (a + 2b + c) / 4: x (0+2+3)/4 = 1.25, y (0+4+2)/4 = 1.5.
        Assert.Equal(new Vector2(1.25f, 1.5f), MathfUtils.GetBezierVector2From3Points(a, b, c, 0.5f));
        Assert.Equal(150f, MathfUtils.Map(5f, 0f, 10f, 100f, 200f));
        // Map clamps its input to the source range: -5 acts as 0 and 50 as 10.
        Assert.Equal(100f, MathfUtils.Map(-5f, 0f, 10f, 100f, 200f));
        Assert.Equal(200f, MathfUtils.Map(50f, 0f, 10f, 100f, 200f));
        // Aim is in degrees from +x: up-left (-1, 1) gives 135.
        Assert.Equal(135f, MathfUtils.GetAim(Vector2.zero, new Vector2(-1f, 1f)), 3);
        // LerpLong does not clamp: t = 1.5 extrapolates to 150.
        Assert.Equal(150L, MathfUtils.LerpLong(0L, 100L, 1.5f));
    }

    [Fact]
    public void JsonSerialization_round_trips_a_dictionary_and_a_list()
    {
        var table = new Dictionary<string, int> { { "a", 1 }, { "b", 2 } };
        var json = JsonUtility.ToJson(new JsonSerialization<string, int>(table));
        // A dictionary is stored as parallel keys and values arrays.
        Assert.Equal("{\"keys\":[\"a\",\"b\"],\"values\":[1,2]}", json);
        Assert.Equal(table, JsonUtility.FromJson<JsonSerialization<string, int>>(json).ToDictionary());
        // With fewer values than keys, only the paired prefix survives: a→7, and b is dropped.
        var uneven = JsonUtility.FromJson<JsonSerialization<string, int>>("{\"keys\":[\"a\",\"b\"],\"values\":[7]}");
        Assert.Equal(new Dictionary<string, int> { { "a", 7 } }, uneven.ToDictionary());
        json = JsonUtility.ToJson(new JsonSerialization<int>(new List<int> { 4, 5 }));
        Assert.Equal(new[] { 4, 5 }, JsonUtility.FromJson<JsonSerialization<int>>(json).ToList());
    }

    [Fact]
    public void Nothing_saved_loads_null_and_the_game_starts_from_defaults()
    {
        Host.Reset();
        // With no saved data, LoadClass gives null rather than an empty object.
        Assert.Null(PlayerPrefsUtils.LoadClass<PlayerInfo>(Define.PLAYERPREFS_KEY_PLAYERINFO));
        // GameManager then starts from defaults: BGM and SE at 0.5, voice at 0, no money, every
        // level at 1 and no record.
        var settings = GameManager.Instance.SettingInfo;
        Assert.Equal(new[] { 0.5f, 0.5f, 0f }, new[] { settings.BgmVolume, settings.SeVolume, settings.VoiceVolume });
        Assert.Equal(new[] { 0, 1, 1, 1 }, new[] { Info.TotalMoney, Info.BlowingPowerLv, Info.SlowDownPowerLv, Info.CarLv });
        Assert.Equal(0f, Info.RecordDistance);
    }

    [Fact]
    public void HorizontalGradation_tints_text_quads_image_quads_and_sliced_images()
    {
        Host.Reset();
        Color left = new Color(1f, 0f, 0f, 1f), right = new Color(0f, 0f, 1f, 1f);
        // Builds a 100×20 graphic with a red-to-blue gradation and rebuilds it at once, then
        // returns its vertex colors in mesh order.
        Color32[] Colors<T>(Action<T> setup) where T : Graphic
        {
            var go = new GameObject("Graphic", typeof(RectTransform));
            ((RectTransform)go.transform).sizeDelta = new Vector2(100f, 20f);
            var graphic = go.AddComponent<T>();
            setup(graphic);
            var gradation = go.AddComponent<HorizontalGradation>();
            SceneBuilder.Set(gradation, "leftColor", left);
            SceneBuilder.Set(gradation, "rightColor", right);
            graphic.Rebuild(CanvasUpdate.PreRender);
            return Enumerable.Range(0, graphic.mesh.currentVertCount).Select(i =>
            {
                var vertex = new UIVertex();
                graphic.mesh.PopulateUIVertex(ref vertex, i);
                return vertex.color;
            }).ToArray();
        }
        Color32 l = left, r = right, w = Color.white;
        // Text quads each get left then right colors, glyph by glyph.
        Assert.Equal(new[] { l, r, r, l, l, r, r, l }, Colors<Text>(t => t.text = "ab"));
        Assert.Equal(new[] { l, l, r, r }, Colors<Image>(i => { }));
        // Tiled images are left white.
        Assert.Equal(new[] { w, w, w, w }, Colors<Image>(i => i.type = Image.Type.Tiled));
        // Without a sprite, a sliced image is one quad like a simple image.
        Assert.Equal(new[] { l, l, r, r }, Colors<Image>(i => i.type = Image.Type.Sliced));
        var sliced = Colors<Image>(i =>
        {
            i.type = Image.Type.Sliced;
            // A 30×30 sprite with 10 px borders slices into 9 quads, 36 vertices.
            i.sprite = Sprite.Create(null, new Rect(0f, 0f, 30f, 30f), Vector2.zero, new Vector4(10f, 10f, 10f, 10f));
        });
        Assert.Equal(36, sliced.Length);
        // Vertex 12 lies on the left border at x = 10 of 100, so its color is 10% of the way from
        // left to right.
        Assert.Equal(new[] { l, l, (Color32)Color.Lerp(left, right, 0.1f), r }, new[] { sliced[0], sliced[1], sliced[12], sliced[35] });
    }

    [Fact]
    public void Animator_streams_report_progress_the_end_and_the_wait()
    {
        Host.Reset();
        var animator = new GameObject("Model").AddComponent<Animator>();
        // The model starts in Idle.
        animator.entryState = "Idle";
        var progress = new List<float>();
        bool ended = false, back = false;
        animator.PlayProgressAsObservable("Jump").Subscribe(progress.Add);
        animator.EndAsObservable("Jump").Subscribe(_ => ended = true);
        animator.WaitAsObservable("Idle").Subscribe(_ => back = true);
        // Jump ends between 0.7 and 1.1 s, which is also when the model is back in Idle.
        Host.Run(0.7f);
        Assert.False(ended || back);
        Host.Run(0.4f);
        Assert.True(ended && back);
        // Progress values arrive in order and stop just short of 1.
        Assert.Equal(progress.OrderBy(p => p), progress);
        Assert.InRange(progress.Last(), 0.9f, 1f);
        var model = animator.gameObject;
        // The flag is reset when Hit's stream fires. The model's Unity bool is false once
        // DestroyWhenFinished has destroyed it after Hit.
        animator.PlayAsObservable("Hit").Subscribe(_ => ended = false);
        animator.DestroyWhenFinished("Hit");
        Host.Run(1.1f);
        Assert.False(ended || model);
    }

    [Fact]
    public void InputManager_reads_one_and_two_finger_touches()
    {
        Host.Reset();
        Assert.False(InputManager.IsSingleTap || InputManager.IsBeganSingleTap || InputManager.IsEndSingleTap);
        Assert.Equal(Vector2.zero, InputManager.SinglePosition);
        // With no touches, FirstPosition throws instead of returning a default.
        Assert.ThrowsAny<Exception>(() => InputManager.FirstPosition);
        Input.SetTouches(new Touch { position = new Vector2(3f, 4f), phase = TouchPhase.Began });
        Assert.True(InputManager.IsSingleTap && InputManager.IsBeganSingleTap);
        Assert.Equal(new Vector2(3f, 4f), InputManager.SinglePosition);
        // One touch gives zero two-finger distance.
        Assert.Equal(0f, InputManager.DoubleDistance);
        // The first finger is ending at (0, 0) while the second is at (3, 4).
        Input.SetTouches(new Touch { phase = TouchPhase.Ended }, new Touch { position = new Vector2(3f, 4f) });
        Assert.True(InputManager.IsDoubleTap && InputManager.IsEndSingleTap && !InputManager.IsSingleTap);
        // 3-4-5 triangle: the distance is 5. With two fingers down, SinglePosition is zero and the
        // single-tap flag is off.
        Assert.Equal(5f, InputManager.DoubleDistance);
        Assert.Equal(Vector2.zero, InputManager.SinglePosition);
    }

    [Fact]
    public void Singletons_keep_the_first_instance_until_it_is_destroyed()
    {
        Host.Reset();
        Assert.Same(SingletonClass<System.Text.StringBuilder>.Instance, SingletonClass<System.Text.StringBuilder>.Instance);
        var first = new GameObject("First").AddComponent<SoundManager>();
        var second = new GameObject("Second").AddComponent<SoundManager>();
        // Of the two added managers, the first stays the instance after the second is destroyed.
        SoundManager.CreateInstance();
        UnityEngine.Object.Destroy(second);
        Host.Frame();
        Assert.Same(first, SoundManager.Instance);
        UnityEngine.Object.Destroy(first.gameObject);
        Host.Frame();
        // Destroying the instance's GameObject leaves Instance null.
        Assert.Null(SoundManager.Instance);
        SoundManager.CreateInstance();
        // CreateInstance with none alive makes a new GameObject named after the type's full name.
        Assert.Equal("CommonLibrary.SoundManager", SoundManager.Instance.name);
    }

    // A reset engine with the game's sound manager, as the first GameManager use makes it.
    static SoundManager Sounds()
    {
        Host.Reset();
        // Uses Unity's bool check: the first GameManager access must give a live object.
        Assert.True(GameManager.Instance);
        return SoundManager.Instance;
    }

    // A 10 s clip whose loop runs from 2 s to 8 s.
    static BgmDataScriptableObject IntroLoop()
    {
        var data = ScriptableObject.CreateInstance<BgmDataScriptableObject>();
        // A mono clip at 44100 Hz, so the sample count sets its length in seconds.
        SceneBuilder.Set(data, "bgm", AudioClip.Create("Bgm", 44100 * 10, 1, 44100, false));
        SceneBuilder.Set(data, "introLength", 2f);
        SceneBuilder.Set(data, "endLength", 8f);
        return data;
    }

    /// <summary>
    /// A 1 s mono clip. It loops only when it has a fade-in, so "Song" loops and "Effect" does not.
    /// </summary>
    static SoundData Sound(string name, float fadeIn, float fadeOut)
    {
        var data = ScriptableObject.CreateInstance<SoundData>();
        SceneBuilder.Set(data, "clip", AudioClip.Create(name, 44100, 1, 44100, false));
        SceneBuilder.Set(data, "isLoop", fadeIn > 0f);
        SceneBuilder.Set(data, "fadeInTime", fadeIn);
        SceneBuilder.Set(data, "fadeOutTime", fadeOut);
        return data;
    }
}
