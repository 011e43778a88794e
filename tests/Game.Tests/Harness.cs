using System;
using System.IO;
using UnityEngine;
using Xunit;

// The Unity stand-in is one process-wide engine, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>A fresh engine and an empty player's data folder for each test, as the host starts.</summary>
	public abstract class EngineTest : IDisposable
	{
		protected readonly string dataFolder = Directory.CreateTempSubdirectory("game-data-").FullName;

		/// <summary>The space HUD's Dock and Leave buttons, the dock dialog, and the map's landing Dock button.</summary>
		protected const string DockButton = "UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Dock:OnClick";
		protected const string LeaveButton = "UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Button Leave:OnClick";
		protected const string DockPanel = "UI Root StarportOut/Camera/AnchorBottomRight/UI AdjustPosition/Panel/Dock Panel";
		protected const string MapDockButton = "UI Root Map/Camera/AnchorBottomRight/Panel Landing/Button Dock:OnClick";

		protected EngineTest()
		{
			Engine.Reset();
			Application.persistentDataPath = dataFolder;
			Scenes.Register();
		}

		public virtual void Dispose()
		{
			Engine.Reset();
			Directory.Delete(dataFolder, true);
		}

		/// <summary>Loads a scene as the host does and runs its first seconds.</summary>
		protected static void LoadScene(string scene, float seconds = 2.5f)
		{
			Application.LoadLevel(scene);
			Engine.Run(seconds);
		}

		protected static void Tap(string tap, float seconds = 2.5f)
		{
			Scenes.Tap(tap);
			Engine.Run(seconds);
		}

		/// <summary>Presses and releases a button as the player's finger does.</summary>
		protected static void Press(GameObject _button, float seconds = 2.5f)
		{
			_button.SendMessage("OnPress", true);
			_button.SendMessage("OnPress", false);
			Engine.Run(seconds);
		}

		/// <summary>Holds every map npc but _attacker (none when null) back from the player, also
		/// ending a chase that a pirate reloaded past its 8 s began at the map's load.</summary>
		protected static void LetOnlyThisNpcAttack(GMNpc _attacker)
		{
			foreach (GMNpc n in GameObject.FindWithTag("GameController").GetComponent<GMManager>().gmNpcs.Values)
				n.willAttackPlayer = n.attackingPlayer = n == _attacker;
		}
	}
}
