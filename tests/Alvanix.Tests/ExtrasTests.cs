using System.Collections;
using System.Linq;
using Alvanix.rLib;
using UnityEngine;
using Xunit;

/// <summary>The remaining scripts: the extra levels (Leap Motion, the jump copies, the old cut-scene, effects and samples), the ranking badge, movie, effects and cameras, sound, library pieces.</summary>
public class ExtrasTests
{
	static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Step(); }

	/// <summary>The LeapMotion level: a ball per hand the device sees comes and goes, the cursor follows the last hand's
	/// fingertip and tells when the user engages, the lamps switch with the cursor's distance from its rest.</summary>
	[Fact]
	public void LeapMotionLevelFollowsTheHandsOfTheDevice()
	{
		using (var game = new Game())
		{
			Host.Command("level LeapMotion");
			var cursor = Object.FindObjectOfType<LeapCursor>();
			GameObject lamp = GameObject.Find("Lamp"), lampBase = GameObject.Find("LampBase");
			int engaged = 0, disengaged = 0;
			cursor.OnUserEngage = () => engaged++;
			cursor.OnUserDisengage = () => disengaged++;
			System.Func<int> balls = () => Object.FindObjectsOfType<Transform>().Count(t => t.name == "EnergyBall(Clone)");
			game.Run(0.1f);
			Assert.False(cursor.UserEngaged);
			Assert.True(lamp.animation.IsPlaying("Effect_Off"));

			// A fingertip 150 mm above the device's centre is the middle of the cursor area.
			Host.Command("hand 7 0 150 0");
			game.Run(0.1f);
			Assert.True(cursor.UserEngaged);
			Assert.Equal(new Vector2(Screen.width / 2f, Screen.height / 2f), cursor.ScreenPosition);
			Assert.Equal(1, engaged);
			Assert.True(cursor.Effect.activeSelf);
			Assert.True(lamp.animation.IsPlaying("Effect_On") && lampBase.animation.IsPlaying("Effect_On"));
			var ball = Object.FindObjectsOfType<Transform>().Single(t => t.name == "EnergyBall(Clone)");
			// Palm normalised in the interaction box (0.5, (150-200)/235+0.5, 0.5), z turned, times the range 5.
			Assert.Equal(2.5f, ball.position.x, 3);
			Assert.Equal(5f * (0.5f - 50f / 235f), ball.position.y, 3);
			Assert.Equal(-2.5f, ball.position.z, 3);

			// A second hand high on the right: the cursor follows the last hand, to the top right edge.
			Host.Command("hand 7 0 150 0 9 100 300 50");
			game.Run(0.1f);
			// A wrong argument is reported and the run goes on, the hands as they were.
			Assert.True(Host.Command("hand seven 0 150 0"));
			game.Run(0.1f);
			Assert.Equal(new Vector2(Screen.width, 0f), cursor.ScreenPosition);
			Assert.True(lamp.animation.IsPlaying("Effect_Off"));
			Assert.Equal(2, balls());

			// Fingers coming and going on a hand the device keeps seeing.
			int added = 0, lost = 0;
			System.Action<Leap.Hand, int> onAdded = (h, n) => added += n, onLost = (h, n) => lost += n;
			LeapData.OnFingersAdded += onAdded;
			LeapData.OnFingersLost += onLost;
			try
			{
				var palm = new Leap.Vector(0, 150, 0);
				Leap.Controller.SetHands(new Leap.Hand(7, palm, palm, palm, palm));
				game.Run(0.1f);
				Leap.Controller.SetHands(new Leap.Hand(7, palm, palm));
				game.Run(0.1f);
			}
			finally
			{
				LeapData.OnFingersAdded -= onAdded;
				LeapData.OnFingersLost -= onLost;
			}
			Assert.Equal(2, added);
			Assert.Equal(2, lost);
			Assert.Equal(1, balls());

			Host.Command("hand");
			game.Run(0.1f);
			Assert.False(cursor.UserEngaged);
			Assert.Equal(1, disengaged);
			Assert.Equal(0, balls());

			// With the balls' script gone, a hand the device finds brings no ball.
			Object.Destroy(Object.FindObjectOfType<EnergyMotion>());
			game.Run(0.1f);
			Host.Command("hand 7 0 150 0");
			game.Run(0.1f);
			Assert.Equal(0, balls());
		}
	}

	/// <summary>The jump cut-scene's simulator and big-screen copies run their timeline to the count-down, count ten
	/// seconds of shaking (the gauge set from Shake_Val), and end in Ranking.</summary>
	[Theory]
	[InlineData("JumpSimulator", typeof(SIM_Jump_scene))]
	[InlineData("JumpBigScreen", typeof(SCR_Jump_scene))]
	public void JumpCopiesRunTheCutSceneWithTheShakeToRanking(string level, System.Type script)
	{
		using (var game = new Game())
		{
			Host.Command("level " + level);
			var scene = (Component)Object.FindObjectOfType(script);
			var shake = scene.GetComponentInChildren<ShakeManager>();
			game.RunUntil(() => shake.shakeFlg, 70f);
			game.Run(0.1f);
			Assert.Equal((int)script.GetField("Shake_Val").GetValue(scene) / 21f, scene.transform.Find("Shake_Count_Down/tamaru").localScale.z, 3);
			for (int i = 0; shake.shakeFlg; i++)
			{
				Host.Command(i % 2 == 0 ? "tilt 0 -2 0" : "tilt 0 -0.5 0");
				Engine.Step();
			}
			Host.Command("tilt 0 -1 0");
			Assert.Equal(21f, shake.finishParam);
			// The gauge follows the shake total while the phase runs.
			Assert.Equal(1f, scene.transform.Find("Shake_Count_Down/tamaru").localScale.z, 3);
			if (level == "JumpBigScreen") Assert.Contains("SMART PHONE", GUI.Shown);
			game.RunUntil(() => Application.loadedLevelName == "Ranking", 40f);
		}
	}

	/// <summary>The older cut-scene: Text1's captions and the cuts follow the timeline, both clips hold ten seconds for
	/// the count, slow motion, then HomeMenu.</summary>
	[Fact]
	public void JumpOldCutSceneCaptionsHoldsForTheCountAndGoesHome()
	{
		using (var game = new Game())
		{
			Host.Command("level JumpOldCutScene");
			var cut = Object.FindObjectOfType<fv_jump_anim>();
			var text = cut.GetComponent<Text1>();
			game.RunUntil(() => text.TextS == "入り口は３カ所", 10f);
			Assert.Contains("!!! COUTION !!!", GUI.Shown);
			Assert.True(cut.Cut3.activeSelf && cut.Cut3_Text_2.activeSelf);
			Assert.False(cut.Cut2.activeSelf);
			Assert.True(cut.Cut3.animation.IsPlaying("Cut_3_4_5"));
			game.RunUntil(() => cut.MainAnim.animation["jump_animation"].speed == 0f, 25f);
			Assert.Equal(0f, cut.Cut1.animation["Cut_4_run_back"].speed);
			Assert.False(text.jimaku);
			Assert.Equal("", text.TextL + text.TextS);
			game.Run(10.1f);
			Assert.Equal(1f, cut.Cut1.animation["Cut_4_run_back"].speed);
			game.RunUntil(() => Time.timeScale == 0.1f, 5f);
			Assert.True(cut.Cut6_FV2_3.activeSelf);
			game.RunUntil(() => Application.loadedLevelName == "HomeMenu", 30f);
			Assert.Equal(1f, Time.timeScale);
		}
	}

	/// <summary>Ranking's badge: TopUser shows rank 1's name and downloaded icon once the ranking has come.</summary>
	[Fact]
	public void RankingBadgeShowsTheTopPlayer()
	{
		using (var game = new Game())
		{
			var uuid = game.Post(UniShare.OpenPlatformBase.REGISTER_PLAYER, "nickname=Topper")["uuid"];
			game.Post(UniShare.OpenPlatformBase.REGISTER_RECORD, "uuid=" + uuid + "&record=1");
			Host.Command("level Ranking");
			var name = GameObject.Find("TopUser").GetComponent<TextMesh>();
			var icon = GameObject.Find("User_icon").renderer;
			var fv2 = Object.FindObjectOfType<FV2>();
			game.RunUntil(() => fv2.GetTotalRankData(1) != null && name.text == fv2.GetTotalRankData(1).nickname, 10f);
			Assert.NotEmpty(((Texture2D)icon.material.mainTexture).EncodedBytes);
		}
	}

	/// <summary>The EffectsAndSamples level: each plain object's script changes what it drives as frames run.</summary>
	[Fact]
	public void EffectsAndSamplesLevelDrivesEachObject()
	{
		using (var game = new Game())
		{
			var log = new System.IO.StringWriter();
			var console = System.Console.Out;
			System.Console.SetOut(log);
			try
			{
				Host.Command("level EffectsAndSamples");
				float start = Time.time;
				Host.Command("gui http://itween.pixelplacement.com");
				Transform looker = GameObject.Find("LookatCamera").transform, body = GameObject.Find("Text_sin").transform;
				var uv = GameObject.Find("UV_Anim").renderer.sharedMaterial;
				var area = GameObject.Find("PersonalArea");
				var contact = area.GetComponent<MirarixContactManager>();
				var fv2 = GameObject.Find("fv2_anim_stop").animation["fv2_move"];
				var roll = GameObject.Find("RollCamera").animation["Take 001"];
				game.RunUntil(() => contact.IsContactWall, 2f);
				Assert.InRange(body.position.y, 0.5f, 1.5f);
				game.RunUntil(() => !contact.IsContactWall, 2f);
				Assert.Equal(new Vector3(0, 1.5f, 5), area.transform.position);
				Near((new Vector3(0, 0, -10) - looker.position).normalized, looker.forward);
				Assert.Contains("http://itween.pixelplacement.com", Application.OpenedURLs);
				var db = (Database)typeof(ShowExample).GetField("data", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Object.FindObjectOfType<ShowExample>());
				Assert.All(db.Car, c => Assert.Contains(c.ToString(), GUI.Shown));
				Assert.Equal(0f, uv.mainTextureOffset.x);
				game.RunUntil(() => uv.mainTextureOffset.x > 0f, 4f);
				Assert.InRange(Time.time - start, 3f, 3.2f);
				Assert.Equal(0.25f, uv.mainTextureOffset.x);
				Assert.Equal(0f, fv2.speed);
				Assert.Equal(2.5f, roll.time);
				Assert.Contains("Illumination Simulator", GUI.Shown);
				Assert.Contains(GUI.Shown, t => t.StartsWith("00:0"));
				Assert.Contains("fv2_video1.ogv has finished", log.ToString());
				var icon = GameObject.Find("IconTime");
				game.RunUntil(() => !icon.activeSelf, 31f);
				Assert.InRange(Time.time - start, 30f, 30.1f);
				Assert.DoesNotContain(GUI.Shown, t => t.StartsWith("00:"));
			}
			finally { System.Console.SetOut(console); }
		}
	}

	static GameObject R(string name) { return new GameObject(name, typeof(MeshRenderer)); }

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " got " + actual);
	}

	/// <summary>Attaches each effect, lamp, camera and decoration script, runs frames and checks what its code changes.</summary>
	[Fact]
	public void EffectAndCameraScriptsChangeWhatTheyDrive()
	{
		using (var game = new Game())
		{
			var cam = new GameObject("Main Camera", typeof(Camera));
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0f, 0f, -10f);
			var toCam = new Vector3(0f, 0f, -1f);

			// Race body glow: scrolled lamps, billboard glows, body and tyres turned by Rot.
			var body = new GameObject("body").AddComponent<FV2Illumination>();
			body.Illum_Body_A = R("A"); body.Illum_Body_A_L = R("AL"); body.Illum_Body_A_R = R("AR"); body.Illum_Body_B = R("B");
			body.Grow_Blake = R("Blake"); body.Grow_Autoblake_L = R("BlakeL"); body.Grow_Autoblake_R = R("BlakeR");
			body.Rot_Tire_L = R("TireL"); body.Rot_Tire_R = R("TireR"); body.Rot_Body = R("Rot");
			body.Player_Camera = cam.transform;
			body.Driving_Speed = 100f;
			body.Rot = 30f;
			// Jump glow: speed from fv2_anim_speed, brake glows on the x/z/c keys.
			var jump = new GameObject("jump_body").AddComponent<FV2Illumination_jump>();
			jump.gameObject.AddComponent<fv2_anim_speed>().anim_speed = 200f;
			jump.Illum_Body_A = R("JA"); jump.Illum_Body_B = R("JB"); jump.Illum_Door_B = R("JDoor");
			jump.Grow_Blake = R("JBlake"); jump.Grow_Autoblake_L = R("JBlakeL"); jump.Grow_Autoblake_R = R("JBlakeR");
			jump.Player_Camera = cam.transform;
			var garage = new GameObject("garage_body").AddComponent<FV2Illumination_Garage>();
			garage.Illum_Body_A = R("GA"); garage.Illum_Body_B = R("GB"); garage.Illum_Body_B2 = R("GB2");
			garage.Driving_Speed = 50f;
			Input.SetKey(KeyCode.X, true);
			Frames(2);
			Assert.Equal(30f, body.Rot_Body.transform.localEulerAngles.z, 3);
			Assert.Equal(30f, body.Rot_Tire_R.transform.localEulerAngles.z, 3);
			Near(toCam, body.Grow_Autoblake_L.transform.forward);
			Near(toCam, jump.Grow_Blake.transform.forward);
			float a = body.Illum_Body_A.renderer.material.mainTextureOffset.x;
			Assert.True(a > 0f && a < 1f);
			Assert.Equal(a, body.Illum_Body_A_R.renderer.material.mainTextureOffset.x);
			Assert.Equal(a, body.Illum_Body_B.renderer.material.mainTextureOffset.x);
			// The jump copy reads its speed after scrolling: frame 1 at speed 0 (rate Min_val 0), frame 2 at 200 (rate 2).
			Assert.Equal(-2f * Engine.FrameTime, jump.Illum_Body_A.renderer.material.mainTextureOffset.x, 5);
			Assert.Equal(-2f * Engine.FrameTime, jump.Illum_Door_B.renderer.material.mainTextureOffset.x, 5);
			Assert.True(jump.Grow_Blake.renderer.enabled);
			Assert.False(jump.Grow_Autoblake_L.renderer.enabled || jump.Grow_Autoblake_R.renderer.enabled);
			Assert.Equal(garage.Illum_Body_B.renderer.material.mainTextureOffset, garage.Illum_Body_B2.renderer.material.mainTextureOffset);
			Assert.NotEqual(0f, garage.Illum_Body_A.renderer.material.mainTextureOffset.x);
			Input.SetKey(KeyCode.X, false);
			body.OnOffTailLamp(false);
			body.OnOffRightLamp(false);
			body.OnOffLeftLamp(true);
			Frames(1);
			Assert.False(jump.Grow_Blake.renderer.enabled);
			Assert.False(body.Grow_Blake.renderer.enabled || body.Grow_Autoblake_R.renderer.enabled);
			Assert.True(body.Grow_Autoblake_L.renderer.enabled);

			// Gems spin and glows face the camera only while seen.
			var gem = R("Gem").AddComponent<Gem_Roll>();
			gem.gem_rot = new Vector3(0f, 90f, 0f);
			var glow = R("Glow");
			glow.transform.position = new Vector3(0f, 0f, 5f);
			glow.AddComponent<Gem_glow_billboard>();
			var kit = new GameObject("Kit").AddComponent<SpicyPixel.ConcurrencyKitRotateObject>();
			// Renderers off, so the engine sends no visibility of its own and the messages below decide.
			gem.renderer.enabled = glow.renderer.enabled = false;
			Frames(30);
			Assert.Equal(Quaternion.identity, gem.transform.rotation);
			Assert.Equal(Quaternion.identity, glow.transform.rotation);
			Assert.Equal(360f - 1f, kit.transform.eulerAngles.y, 2);
			gem.SendMessage("OnBecameVisible");
			glow.SendMessage("OnBecameVisible");
			Frames(30);
			Assert.Equal(45f, gem.transform.eulerAngles.y, 2);
			Near(toCam, glow.transform.forward);
			gem.SendMessage("OnBecameInvisible");
			Frames(30);
			Assert.Equal(45f, gem.transform.eulerAngles.y, 2);

			// The shake caption, the accelerometer flash, the gauge.
			new GameObject("Focus").AddComponent<Text_Focus>();
			var flash = R("Flash").AddComponent<UI_flash>();
			Input.acceleration = new Vector3(0f, -0.6f, 0f);
			var shakerObj = new GameObject("Shaker");
			shakerObj.SetActive(false);
			var shaker = shakerObj.AddComponent<ShakeManager>();
			shaker.serverCount = 7;
			var gauge = R("Gauge").AddComponent<tamaru>();
			gauge.size = 3f;
			gauge.myShaker = shaker;
			Frames(1);
			Assert.Contains("FOCUS YOUR ENERGY ON FV2！", GUI.Shown);
			Assert.Equal(0.4f, flash.renderer.material.color.a, 4);
			Assert.Equal(1f, gauge.transform.localScale.z, 4);
			Assert.Equal(1f, gauge.renderer.material.mainTextureScale.y, 4);

			// The noise strip's materials, switched by its events.
			var noise = R("Noise").AddComponent<Noise_anim>();
			Material m0 = new Material(), m1 = new Material(), m2 = new Material();
			noise.materials = new[] { m0, m1, m2 };
			noise.SendMessage("Noise30s");
			Assert.Same(m1, noise.renderer.material);
			noise.SendMessage("Noise90s");
			Assert.Same(m2, noise.renderer.material);
			noise.SendMessage("Noise90g");
			Assert.Same(m0, noise.renderer.material);

			// Garage carousel spin after its Anim_start event; the pictogram's own clip.
			var roll = new GameObject("Roll").AddComponent<Garage_roll>();
			roll.FV2 = new[] { new GameObject("c1"), new GameObject("c2"), new GameObject("c3") };
			roll.roll_speed = 60f;
			var pict = new GameObject("Pict", typeof(Animation)).AddComponent<ContrlMovie>();
			Frames(10);
			Assert.Equal(Quaternion.identity, roll.FV2[2].transform.rotation);
			Assert.True(pict.animation.IsPlaying("Cut_3_jump_pict"));
			roll.SendMessage("Anim_start");
			Frames(60);
			Assert.Equal(60f, roll.FV2[0].transform.eulerAngles.y, 2);
			Assert.Equal(60f, roll.FV2[2].transform.eulerAngles.y, 2);

			// Start cameras by event; a trigger that cuts to its camera and one that swaps the sky, once.
			var starter = new GameObject("Starter").AddComponent<rpcam_starer>();
			starter.rpcam_st1 = new GameObject("st1"); starter.rpcam_st2 = new GameObject("st2"); starter.rpcam_st3 = new GameObject("st3"); starter.rpcam_st4 = new GameObject("st4");
			starter.CountDown321 = new GameObject("321");
			starter.rpcam_st2.SetActive(false); starter.rpcam_st3.SetActive(false); starter.rpcam_st4.SetActive(false);
			starter.SendMessage("rpcam2");
			starter.SendMessage("rpcam3");
			starter.SendMessage("rpcam4");
			Assert.True(starter.rpcam_st4.activeSelf);
			Assert.False(starter.rpcam_st1.activeSelf || starter.rpcam_st2.activeSelf || starter.rpcam_st3.activeSelf || starter.CountDown321.activeSelf);
			var gate = new GameObject("Gate", typeof(BoxCollider));
			gate.transform.position = new Vector3(100f, 0f, 0f);
			gate.collider.isTrigger = true;
			var switcher = gate.AddComponent<rpcam_switcher>();
			switcher.cam = new GameObject("GateCam");
			switcher.cam.transform.position = new Vector3(100f, 0f, -10f);
			switcher.cam.SetActive(false);
			switcher.precam = new GameObject("PreCam");
			switcher.Lookat = true;
			var sky = new GameObject("Sky", typeof(BoxCollider));
			sky.transform.position = new Vector3(100f, 0f, 0f);
			sky.collider.isTrigger = true;
			var changer = sky.AddComponent<rp_changesky>();
			changer.view_on = new[] { new GameObject("night") };
			changer.view_on[0].SetActive(false);
			changer.view_off = new[] { new GameObject("day") };
			var car = new GameObject("Car", typeof(BoxCollider), typeof(Rigidbody));
			Frames(2);
			Assert.Null(switcher.car);
			Assert.False(changer.view_on[0].activeSelf);
			car.transform.position = new Vector3(100f, 0f, 0f);
			Frames(2);
			Assert.Same(car, switcher.car);
			Assert.True(switcher.cam.activeSelf);
			Assert.False(switcher.precam.activeSelf);
			Assert.False(gate.collider.isTrigger);
			Near(new Vector3(0f, 0f, 1f), switcher.cam.transform.forward);
			Assert.True(changer.view_on[0].activeSelf);
			Assert.False(changer.view_off[0].activeSelf);

			// The race camera waits with no target, and with a target that has no driver.
			var behind = new GameObject("Behind", typeof(Camera)).AddComponent<BehindCamera>();
			Frames(1);
			behind.Target = new GameObject("NoDriver").transform;
			Frames(1);

			// The title singleton, empty holders.
			new GameObject("Empty").AddComponent<DebugMenu>().gameObject.AddComponent<Car_num_Display>().gameObject.AddComponent<Sim_Movie_Play>();
			var title = TitleManager.instance;
			Assert.Same(title, TitleManager.instance);
			Application.LoadLevel("Empty");
			Frames(1);
			Assert.True(title);
			Assert.Equal("TitleManager", title.name);
			Assert.Empty(Debug.Exceptions);
		}
	}

	/// <summary>The glow's u offset runs at clamp((speed-Min)/(Max-Min))*(MaxVal-MinVal)+MinVal per second, backwards, wrapped into [0,1).</summary>
	[Theory]
	[InlineData(110f, 0.25f)]
	[InlineData(400f, 0.75f)]
	[InlineData(0f, 0.75f)]
	public void GlowOffsetRunsAtTheRateOfTheSpeed(float speed, float offset)
	{
		using (var game = new Game())
		{
			var race = new GameObject("body").AddComponent<FV2Illumination>();
			foreach (var f in typeof(FV2Illumination).GetFields().Where(f => f.FieldType == typeof(GameObject))) f.SetValue(race, R(f.Name));
			var garage = new GameObject("garage").AddComponent<FV2Illumination_Garage>();
			garage.Illum_Body_A = R("GA"); garage.Illum_Body_B = R("GB"); garage.Illum_Body_B2 = R("GB2");
			race.Min_speed = garage.Min_speed = 20f;
			race.Min_val = garage.Min_val = 0.5f;
			race.Max_val = garage.Max_val = 2.5f;
			race.Driving_Speed = garage.Driving_Speed = speed;
			game.Run(0.5f);
			Assert.Equal(offset, race.Illum_Body_A.renderer.material.mainTextureOffset.x, 4);
			Assert.Equal(offset, race.Illum_Body_B.renderer.material.mainTextureOffset.x, 4);
			Assert.Equal(offset, garage.Illum_Body_A.renderer.material.mainTextureOffset.x, 4);
			Assert.Equal(offset, garage.Illum_Body_B2.renderer.material.mainTextureOffset.x, 4);
		}
	}

	/// <summary>The noise strip steps its column 0 → columns-1 and back at framesPerSecond, holding waitOff at 0 and waitOn at the end.</summary>
	[Fact]
	public void NoiseStripPingPongsWithHoldsAtTheEnds()
	{
		using (var game = new Game())
		{
			var noise = R("Noise").AddComponent<Noise_anim>();
			noise.waitOff = 0.5f;
			noise.waitOn = 0.3f;
			var seen = new System.Collections.Generic.List<(float u, float at)>();
			for (int i = 0; i < 150; i++)
			{
				Engine.Step();
				float u = noise.renderer.sharedMaterial.mainTextureOffset.x;
				if (seen.Count == 0 || seen[seen.Count - 1].u != u) seen.Add((u, Time.time));
			}
			Assert.Equal(new[] { 0f, 0.25f, 0.5f, 0.75f, 0.5f, 0.25f, 0f, 0.25f }, seen.Take(8).Select(x => x.u));
			// Holds: 0.5 s + 0.1 s at column 0, 0.1 s between steps, 0.3 s + 0.1 s at the last column.
			Assert.Equal(0.6f, seen[1].at - seen[0].at, 1);
			Assert.Equal(0.1f, seen[2].at - seen[1].at, 1);
			Assert.Equal(0.4f, seen[4].at - seen[3].at, 1);
			Assert.Equal(0.6f, seen[7].at - seen[6].at, 1);
		}
	}

	static void Touch(TouchPhase phase, float dy)
	{
		Input.SetTouches(new UnityEngine.Touch { fingerId = 0, position = new Vector2(500f, 300f), deltaPosition = new Vector2(0f, dy), phase = phase });
		Engine.Step();
	}

	/// <summary>Drag scroller: the drag moves the value, a release carries on with 0.9 friction a frame, and past an edge a
	/// pull of Bounce (0.1) times the overshoot builds up until the value snaps back onto the edge.</summary>
	[Fact]
	public void SlideMonitorCarriesOnWithFrictionAndBouncesBackFromTheEdge()
	{
		using (var game = Game.AtNameSet())
		{
			var slide = new GameObject("Slide").AddComponent<SlideMonitor>();
			slide.Range = new Rect(-10f, 0f, 20f, 500f);
			float rate = rGraphics.I.GetScreenFitRate().height;
			game.Run(0.1f);
			Touch(TouchPhase.Moved, 100f * rate);
			Assert.Equal(100f, slide.Value.y, 3);
			Touch(TouchPhase.Ended, 20f * rate);
			Assert.Equal(100f, slide.Value.y, 3);
			Input.SetTouches();
			float[] y = new float[4];
			for (int i = 0; i < 4; i++) { Engine.Step(); y[i] = slide.Value.y; }
			Assert.Equal(120f, y[0], 3);
			Assert.Equal(138f, y[1], 3);
			Assert.Equal(0.9f * (y[1] - y[0]), y[2] - y[1], 3);
			Assert.Equal(0.9f * (y[2] - y[1]), y[3] - y[2], 3);

			// Dragged 100 past the top, released at rest.
			Touch(TouchPhase.Moved, (600f - y[3]) * rate);
			Assert.Equal(600f, slide.Value.y, 3);
			Touch(TouchPhase.Ended, 0f);
			Input.SetTouches();
			Engine.Step();
			Assert.Equal(600f, slide.Value.y, 3);   // pull -10, then friction: -9
			Engine.Step();
			Assert.Equal(591f, slide.Value.y, 3);   // pull -9 - 9.1, friction: -16.29
			Engine.Step();
			Assert.Equal(574.71f, slide.Value.y, 2);
			game.RunUntil(() => slide.Value.y <= 500f, 5f);
			Assert.Equal(500f, slide.Value.y);
			game.Run(0.5f);
			Assert.Equal(500f, slide.Value.y);
		}
	}

	/// <summary>MoviePlayer loads its mp3 from the downloaded files, starts it with the movie, scales and shows the screen, and
	/// tells the end; without an mp3 the movie plays alone, at its own size when pixel-perfect, if its file is there
	/// where its source type points (the shipped streaming assets), and not while it is missing.</summary>
	[Fact]
	public void MoviePlayerPlaysTheMovieWithItsMp3AndTellsTheEnd()
	{
		using (var game = new Game())
		{
			foreach (var file in new[] { "fv2_video2.mp3", "fv2_video2.ogv" })
				System.IO.File.Copy(System.IO.Path.Combine(Host.RepoRoot(), "002_Alvanix", "Bundles", file), System.IO.Path.Combine(Application.temporaryCachePath, file));
			var player = new GameObject("Movie").AddComponent<MoviePlayer>();
			player.MovieFile = "fv2_video2.ogv";
			player.AudioFile = "fv2_video2";
			player.SourceType = MobileMovieTexture.FileSourceType.Temporary;
			player.Size = new Vector2(800f, 450f);
			player.AutoPlay = true;
			int finished = 0;
			player.OnFinished += m => finished++;
			var texture = player.GetComponentInChildren<MobileMovieTexture>();
			var screen = player.GetComponentsInChildren<Transform>().First(t => t.name == "Screen");
			Assert.False(screen.renderer.enabled);
			game.RunUntil(() => player.IsPlaying, 2f);
			Assert.Equal("fv2_video2.ogv", texture.Path);
			Assert.Equal("fv2_video2", texture.audio.clip.name);
			Assert.True(texture.audio.isPlaying);
			Assert.True(screen.renderer.enabled);
			Assert.Equal(new Vector3(800f, 450f, 1f), screen.localScale);
			Assert.Equal(0, finished);
			game.RunUntil(() => finished == 1, 10f);
			Assert.False(player.IsPlaying);

			var silent = new GameObject("Silent").AddComponent<MoviePlayer>();
			silent.MovieFile = "fv2_video1.ogv";
			silent.AudioFile = "";
			silent.SourceType = MobileMovieTexture.FileSourceType.Temporary;
			silent.PixelPerfect = true;
			var silentTexture = silent.GetComponentInChildren<MobileMovieTexture>();
			game.Run(0.1f);
			Assert.False(silent.IsPlaying);
			silent.Play();
			Assert.False(silent.IsPlaying);
			silentTexture.SourceType = MobileMovieTexture.FileSourceType.Streaming;
			silent.Play();
			Assert.True(silent.IsPlaying);
			Assert.Null(silentTexture.audio.clip);
			Assert.Equal(new Vector3(silentTexture.width, silentTexture.height, 1f), silent.GetComponentsInChildren<Transform>().First(t => t.name == "Screen").localScale);
			Assert.Empty(Debug.Exceptions);
		}
	}

	/// <summary>The clips the Sound constants name, loaded from the SE and BGM bundles in the order of their IDs.</summary>
	static AudioClip[] Clips(Game game, System.Type names, System.Type ids, bool bgm)
	{
		var loaders = System.Enum.GetNames(ids).Where(n => n != "Max")
			.Select(n => (string)names.GetField(n).GetValue(null))
			.Select(clip => clip == "" ? null : bgm ? GameManager.I.SoundManager.LoadBGM(clip) : GameManager.I.SoundManager.LoadSE(clip)).ToList();
		game.RunUntil(() => loaders.All(l => l == null || l.IsReady || l.IsError));
		return loaders.Select(l => l == null ? null : (AudioClip)l.File).ToArray();
	}

	/// <summary>MirarixSoundManager plays the BGM and SE of the Sound IDs at the option volumes; every non-empty Sound constant
	/// names a clip its bundle holds.</summary>
	[Fact]
	public void MirarixSoundManagerPlaysTheNamedClipsAtTheOptionVolumes()
	{
		using (var game = Game.AtNameSet())
		{
			var se = Clips(game, typeof(Sound.SE), typeof(Sound.SE.ID), false);
			var bgm = Clips(game, typeof(Sound.BGM), typeof(Sound.BGM.ID), true);
			Assert.Equal((int)Sound.SE.ID.Max, se.Length);
			Assert.Equal((int)Sound.BGM.ID.Max, bgm.Length);
			Assert.Equal(Sound.SE.Jump2, se[(int)Sound.SE.ID.Jump2].name);
			Assert.Equal(Sound.SE.Wall, se[(int)Sound.SE.ID.Wall].name);
			Assert.Equal(Sound.BGM.Online, bgm[(int)Sound.BGM.ID.Online].name);
			Assert.Equal(2, se.Count(c => c == null));   // the two tutorial SEs have no clip
			Assert.All(bgm, c => Assert.NotNull(c));

			var manager = MirarixSoundManager.Instance;
			Assert.Same(manager, MirarixSoundManager.Instance);
			manager.SE = se;
			manager.BGM = bgm;
			var sources = manager.GetComponents<AudioSource>();
			Assert.Equal(17, sources.Length);
			GameManager.I.GameData.Option.BgmVolume = 0.25f;
			GameManager.I.GameData.Option.SEVolume = 0.5f;
			manager.PlayBGM((int)Sound.BGM.ID.Online);
			manager.PlaySE((int)Sound.SE.ID.Click);
			manager.PlaySE((int)Sound.SE.ID.Countdown3);
			manager.PlaySE((int)Sound.SE.ID.Max);
			game.Run(0.1f);
			Assert.Equal(0.25f, sources[0].volume);
			Assert.All(sources.Skip(1), s => Assert.Equal(0.5f, s.volume));
			Assert.Equal("fv2_onlinerace", sources[0].clip.name);
			Assert.True(sources[0].isPlaying && sources[0].loop);
			Assert.Equal(new[] { "Click", "countdown_3" }, sources.Skip(1).Where(s => s.isPlaying).Select(s => s.clip.name));
			manager.PlayBGM((int)Sound.BGM.ID.OnlineGoal);
			Assert.Equal("fv2_main", sources[0].clip.name);
			manager.StopSE();
			manager.StopBGM();
			Assert.DoesNotContain(sources, s => s.isPlaying || s.clip != null);
			Application.LoadLevel("NameSet");
			game.Run(0.2f);
			Assert.True(manager);
		}
	}

	/// <summary>riTween chains: each hash's own oncomplete goes to its own target (or the mover), a hash without one sends
	/// nothing, and the chain goes on to the end, then the component goes.</summary>
	[Fact]
	public void RiTweenRunsTheChainAndHandsOnEachOncomplete()
	{
		using (var game = new Game())
		{
			var mover = new GameObject("Mover").AddComponent<Arrivals>();
			var listener = new GameObject("Listener").AddComponent<Arrivals>();
			riTween.MoveTo(mover.gameObject,
				iTween.Hash("position", new Vector3(10f, 0f, 0f), "time", 0.5f, "oncomplete", "First", "oncompletetarget", listener.gameObject),
				iTween.Hash("position", new Vector3(10f, 5f, 0f), "time", 0.5f),
				iTween.Hash("position", Vector3.zero, "time", 0.5f, "oncomplete", "Last"));
			game.RunUntil(() => listener.Got.Count > 0, 0.6f);
			Near(new Vector3(10f, 0f, 0f), mover.transform.position);
			Assert.Equal(new[] { "First" }, listener.Got);
			Assert.Empty(mover.Got);
			game.RunUntil(() => mover.transform.position.y >= 5f, 0.6f);
			Near(new Vector3(10f, 5f, 0f), mover.transform.position);
			game.Run(0.1f);
			Assert.Equal(new[] { "First" }, listener.Got);
			Assert.Empty(mover.Got);
			game.Run(0.5f);
			Near(Vector3.zero, mover.transform.position);
			Assert.Equal(new[] { "Last" }, mover.Got);
			Assert.Null(mover.GetComponent<riTween>());

			riTween.MoveBy(mover.gameObject, iTween.Hash("amount", new Vector3(0f, 0f, 3f), "time", 0.2f), iTween.Hash("amount", new Vector3(0f, 0f, 3f), "time", 0.2f));
			riTween.Tween(iTween.MoveTo, listener.gameObject, iTween.Hash("x", 4f, "time", 0.2f, "oncomplete", "Last", "oncompletetarget", mover.gameObject));
			game.Run(0.5f);
			Near(new Vector3(0f, 0f, 6f), mover.transform.position);
			Assert.Equal(4f, listener.transform.position.x, 3);
			Assert.Equal(new[] { "Last", "Last" }, mover.Got);
			Assert.Null(listener.GetComponent<riTween>());
		}
	}

	public class Arrivals : MonoBehaviour
	{
		public readonly System.Collections.Generic.List<string> Got = new System.Collections.Generic.List<string>();
		void First() { Got.Add("First"); }
		void Last() { Got.Add("Last"); }
	}

	class CountingAnime : rIExAnime
	{
		public int Updates;
		public void OnCall() { }
		public bool PlayAnime() { return true; }
		public bool StopAnime() { return true; }
		public bool UpdateAnime() { Updates++; return true; }
	}

	/// <summary>rAnimationManager updates what is registered each frame until it is removed; rComponentCover hides the active
	/// components it collected (all but the excluded root, or those under the given parents, fresh on each Init) and shows
	/// them again; a button's flags are cleared when it is enabled again.</summary>
	[Fact]
	public void LibraryPiecesUpdateCoverAndClearWhenCalled()
	{
		using (var game = new Game())
		{
			var manager = rAnimationManager.Instance;
			Assert.Same(manager, rAnimationManager.Instance);
			Assert.True(manager.gameObject);
			var anime = new CountingAnime();
			Assert.True(manager.Regist(anime));
			Frames(3);
			Assert.True(manager.Remove(anime));
			Assert.False(manager.Remove(anime));
			Frames(2);
			Assert.Equal(3, anime.Updates);

			GameObject a = R("a"), b = R("b"), c = R("c");
			GameObject rootA = new GameObject("RootA"), rootB = new GameObject("RootB"), rootC = new GameObject("RootC");
			a.transform.parent = rootA.transform;
			b.transform.parent = rootB.transform;
			c.transform.parent = rootC.transform;
			var cover = new rComponentCover<MeshRenderer>();
			cover.Init(null, rootC.transform);
			cover.Start();
			Assert.False(a.activeSelf || b.activeSelf);
			Assert.True(c.activeSelf);
			cover.Finish();
			Assert.True(a.activeSelf && b.activeSelf);
			cover.Init(new[] { rootA.transform }, null);
			cover.Init(new[] { rootB.transform, rootC.transform }, rootC.transform);
			cover.Start();
			Assert.True(a.activeSelf && c.activeSelf);
			Assert.False(b.activeSelf);
			cover.Finish();
			Assert.True(b.activeSelf);

			var button = new GameObject("Button").AddComponent<rButton>();
			button.push = button.hold = button.release = button.drop = true;
			button.gameObject.SetActive(false);
			button.gameObject.SetActive(true);
			Assert.False(button.push || button.hold || button.release || button.drop);
		}
	}

	/// <summary>The goal camera cuts in once the server's race time has passed (race start + RaceTimeLimit).</summary>
	[Fact]
	public void GoalCameraFollowsTheServersRaceTime()
	{
		using (var game = Game.AtNameSet())
		{
			ServerProcess.TimeServerContact.I.SyncrGetServerTimes();
			var goal = new GameObject("Goal").AddComponent<rpcam_goal>();
			goal.goal_cam = new GameObject("GoalCam", typeof(Animation));
			goal.goal_cam.SetActive(false);
			goal.precam = new GameObject("PreCam");
			game.Run(0.2f);
			Assert.False(goal.goal_cam.activeSelf);
			Assert.True(goal.precam.activeSelf);
			Game.ServerSettings["GAMESERVER_RACE_START"] = (-1 - GameManager.I.GameData.System.RaceTimeLimit / 1000).ToString();
			try { ServerProcess.TimeServerContact.I.SyncrGetServerTimes(); }
			finally { Game.ServerSettings.Remove("GAMESERVER_RACE_START"); }
			game.Run(0.1f);
			Assert.True(goal.goal_cam.activeSelf);
			Assert.False(goal.precam.activeSelf);
			Assert.True(goal.goal_cam.animation.IsPlaying("rpcam_goal"));
			Assert.Empty(Debug.Exceptions);
		}
	}
}
