using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>First-commit scripts run through the Unity stand-in's frame loop.</summary>
	public class EngineTests : EngineTest
	{
		[Fact]
		public void AutoDestructRemovesItsObjectAfterItsTimer()
		{
			GameObject go = new GameObject("Effect");
			go.AddComponent<AutoDestruct>()._timeToDestroy = 0.5f;
			Engine.Run(0.4f);
			// Unity's == reports a destroyed object as null; at 0.4 of 0.5 seconds the object must
			// still be there.
			Assert.True(go != null);
			Engine.Run(0.2f);
			Assert.True(go == null);
			Assert.Null(GameObject.Find("Effect"));
		}

		[Fact]
		public void AutoRotateTurnsAroundItsAxisByTimeAndSpeed()
		{
			GameObject go = new GameObject("Planet");
			AutoRotate rotate = go.AddComponent<AutoRotate>();
			rotate.rotateSpeed = 90f;
			Engine.Run(1f);
			// 90 degrees a second for one second; precision 0 compares after rounding to whole
			// degrees.
			Assert.Equal(90f, go.transform.eulerAngles.y, 0);
			Assert.Equal(0f, go.transform.eulerAngles.x, 1);
		}

		[Fact]
		public void HillCurveRisesHoldsAndFalls()
		{
			HillCurve curve = new HillCurve();
			Assert.Equal(0.65f, curve.y(0.15f), 3);
			Assert.Equal(1f, curve.y(0.5f), 3);
			Assert.Equal(1f, curve.y(0.7f), 3);
			Assert.Equal(0f, curve.y(1f), 3);
		}

		[Fact]
		public void MessageBoxHidesAndGoesAfterItsAnimationTime()
		{
			GameObject box = new GameObject("MessageBox");
			GameObject dialog = new GameObject("Dialog");
			dialog.transform.parent = box.transform;
			UIMessageBoxNew ui = box.AddComponent<UIMessageBoxNew>();
			ui.guiDialog = dialog;
			int blocking = 0;
			System.Action on = () => blocking++, off = () => blocking--;
			UIMessageBoxNew.blockingInputOn += on;
			UIMessageBoxNew.blockingInputOff += off;
			try
			{
				ui.Show();
				ui.Destroy(0.3f);
				Assert.False(dialog.activeSelf);
				Engine.Run(0.5f);
				Assert.True(box == null);
				// -1 means the off handler ran once and the on handler not at all.
				Assert.Equal(-1, blocking);
			}
			finally
			{
				// The events are static, so handlers left subscribed would count in later tests.
				UIMessageBoxNew.blockingInputOn -= on;
				UIMessageBoxNew.blockingInputOff -= off;
			}
		}
	}
}
