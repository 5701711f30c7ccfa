using System.Collections;
using System.Linq;
using Alvanix.rLib;
using UnityEngine;
using Xunit;

/// <summary>The remaining scripts: Leap cursor, movie, effects and cameras, sound, library pieces.</summary>
public class ExtrasTests
{
	static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Step(); }

	static T Add<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

	[Fact]
	public void LeapCursorAndEnergyBallsFollowTheHandsOfTheInput()
	{
		using (var game = new Game())
		{
			var effect = new GameObject("Effect");
			effect.SetActive(false);
			var lamp = new GameObject("Lamp", typeof(Animation));
			var lampBase = new GameObject("LampBase", typeof(Animation));
			var data = Add<LeapData>("Leap");
			data.theObject = lamp;
			data.theObjectBase = lampBase;
			var cursor = data.gameObject.AddComponent<LeapCursor>();
			cursor.Effect = effect;
			cursor.theObject = lamp;
			cursor.theObjectBase = lampBase;
			int engaged = 0, disengaged = 0;
			cursor.OnUserEngage = () => engaged++;
			cursor.OnUserDisengage = () => disengaged++;
			var ball = new GameObject("Ball");
			data.gameObject.AddComponent<EnergyMotion>()._ball = ball;
			game.Run(0.1f);
			Assert.False(cursor.UserEngaged);
			Assert.True(lamp.animation.IsPlaying("Effect_Off"));

			// A fingertip 150 mm above the device's centre is the middle of the cursor area.
			Assert.True(Host.Command("hand 7 0 150 0"));
			game.Run(0.1f);
			Assert.True(cursor.UserEngaged);
			Assert.Equal(new Vector2(Screen.width / 2f, Screen.height / 2f), cursor.ScreenPosition);
			Assert.Equal(1, engaged);
			Assert.True(effect.activeSelf);
			Assert.True(lamp.animation.IsPlaying("Effect_On") && lampBase.animation.IsPlaying("Effect_On"));
			var balls = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Ball(Clone)").ToList();
			Assert.Single(balls);
			// Palm normalised in the interaction box (0.5, (150-200)/235+0.5, 0.5), z turned, times the range 5.
			Assert.Equal(2.5f, balls[0].position.x, 3);
			Assert.Equal(5f * (0.5f - 50f / 235f), balls[0].position.y, 3);
			Assert.Equal(-2.5f, balls[0].position.z, 3);

			// A second hand high on the right: the cursor follows the last hand, to the top right edge.
			Host.Command("hand 7 0 150 0 9 100 300 50");
			game.Run(0.1f);
			Assert.Equal(new Vector2(Screen.width, 0f), cursor.ScreenPosition);
			Assert.True(lamp.animation.IsPlaying("Effect_Off"));
			Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Ball(Clone)"));
			Assert.Equal(1, engaged);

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
			Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Ball(Clone)");

			Host.Command("hand");
			game.Run(0.1f);
			Assert.False(cursor.UserEngaged);
			Assert.Equal(1, disengaged);
			Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "Ball(Clone)");
		}
	}
}
