/*
 * Drives the starport store through scenes and taps, and checks the purchase flow's outcomes as
 * they reach the game's static events. The constructor clears the static UI parent and current
 * controller and resets the saved-data singleton. It then subscribes three handlers that record
 * flow failures, completions and failed consumes into per-test lists and a counter. Dispose
 * removes the same delegate instances before the base dispose. Server replies are simulated by
 * Raise, which invokes a private static delegate field through reflection. StartInPort brings each
 * test to the open store and can start a purchase, which first fails with ServerNotConnected.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using Code = PurchaseFlowController.FlowErrorCode;

namespace Game.Tests
{
	/// <summary>
	/// The store and its purchase flow, the Facebook unlock of the fleet's third slot.
	/// Billing answers unpaid and the purchase server can't be reached; the flow's other branches
	/// are driven by the test's own calls.
	/// </summary>
	public class StoreTests : EngineTest
	{
		/// <summary>
		/// Hierarchy path prefix of the starport UI; Store appends the cloned store panel so taps
		/// and finds can name its children.
		/// </summary>
		const string Center = "UI Root StarportOut/Camera/AnchorCenter/UI AdjustPosition/";
		const string Store = Center + "Panel IAP(Clone)";
		/// <summary>
		/// Read on each access, so it follows whichever SavedDataManager instance exists after
		/// Restart clears the singleton.
		/// </summary>
		static SavedData Data { get { return SavedDataManager.Instance.myData; } }

		/// <summary>
		/// Every failure code the flow reports, in order; tests compare the whole list, so each
		/// assertion also counts earlier entries.
		/// </summary>
		readonly List<Code> failed = new List<Code>();
		readonly List<string> completed = new List<string>();
		int consumes;
		/// <summary>
		/// The handlers are kept in fields because Dispose must remove the same delegate instances
		/// the constructor added; a new lambda there would not match, and the static events would
		/// keep calling into a finished test.
		/// </summary>
		readonly Action<Code, string> onFailed;
		readonly Action<string> onCompleted;
		readonly Action<string> onConsume;

		public StoreTests()
		{
			// This static UI state carries over between tests, so it is cleared before any scene
			// loads, together with the saved-data singleton.
			SceneController.uiParent = null;
			SceneController.currentControl = null;
			TitleTests.Restart();
			onFailed = (c, m) => failed.Add(c);
			onCompleted = p => completed.Add(p);
			onConsume = e => consumes++;
			PurchaseFlowController.onPurchaseFlowDidNotCompleteEvent += onFailed;
			PurchaseFlowController.onPurchaseFlowCompletedEvent += onCompleted;
			GoogleIABManager.consumePurchaseFailedEvent += onConsume;
		}

		public override void Dispose()
		{
			PurchaseFlowController.onPurchaseFlowDidNotCompleteEvent -= onFailed;
			PurchaseFlowController.onPurchaseFlowCompletedEvent -= onCompleted;
			GoogleIABManager.consumePurchaseFailedEvent -= onConsume;
			base.Dispose();
		}

		/// <summary>A new game docked at Freeport; with a product, its purchase started and the server found down.</summary>
		void StartInPort(string product = null)
		{
			LoadScene("NewTitleScene");
			Tap("OnNewGame");
			LoadScene("StarportOutScene");
			Tap("OnIAP");
			// Without a product the store is only opened.
			if (product == null)
				return;
			Tap("OnPurchase:" + product);
			// Starting a purchase fails at once because the server can't be reached; that failure
			// is checked and then cleared, so each test's own assertions start from an empty list.
			Assert.Equal(new[] { Code.ServerNotConnected }, failed);
			failed.Clear();
		}

		/// <summary>Raises a static event of the game's own code, as its server reply would.</summary>
		static void Raise(Type type, string name, params object[] args)
		{
			((Delegate)type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).DynamicInvoke(args);
		}

		/// <summary>
		/// A PurchaseRecord with fixed fields, passed as the argument of the verifier's reply
		/// events.
		/// </summary>
		static PurchaseRecord Record()
		{
			return new PurchaseRecord { uniqueId = "r1", originalJson = "{}", signature = "s" };
		}

		static string Message(string box = "MessageBox(Clone)")
		{
			// Returns null when no box of that name exists, so callers can assert that none is
			// shown; otherwise returns the text of the box's first message label.
			GameObject go = GameObject.Find(box);
			return go == null ? null : go.GetComponent<UIMessageBoxNew>().guiMessages[0].text;
		}

		[Fact]
		public void ACreditPackBoughtInTheStoreEndsUnpaidAndDeliversNothing()
		{
			StartInPort();
			// Next and then Prev pages the credit tab forward and back, checking on the way that
			// the second page's first item reads 2,500.
			Tap(Store + "/Tabs/Credit:OnClick");
			Tap(Store + "/Navigation/Button Next:OnClick");
			Assert.Equal("2,500", GameObject.Find(Store + "/Panel Credit/Item0/Name").GetComponent<UILabel>().text);
			Tap(Store + "/Navigation/Button Prev:OnClick");
			Tap(Store + "/Panel Credit/Item0/Buy:OnClick");

			Assert.Equal(new[] { Code.ServerNotConnected }, failed);
			Assert.Equal(Language.Get("IAP_ServerNotConnected"), Message());
			// Money and credit keep their new-game values, 20000 and 50, and the Buy button stays
			// enabled for another try.
			Assert.Equal(new[] { 20000, 50 }, new[] { Data.money, Data.credit });
			Assert.True(GameObject.Find(Store + "/Panel Credit/Item0/Buy").GetComponent<UIButton>().isEnabled);

			// Billing, once the server answers, reports the purchase unpaid.
			Raise(typeof(PurchaseVerifier), "onConnectToOwnServerOK");
			// Only failed[1] is checked, because failed[0] is the ServerNotConnected from the tap.
			Assert.Equal(Code.PurchaseFailed, failed[1]);

			Tap("OnIAPClose");
			Assert.Null(GameObject.Find(Store));
		}

		[Fact]
		public void TheTutorialMessageClosesTheStore()
		{
			StartInPort();
			// A new game opens the store under a tutorial message whose OK button calls
			// OnIAPClose; sending that function to the store panel removes both the store and the
			// box.
			Assert.Equal(Language.Get("IapDisabledOnTutorial_msg"), Message());
			UIButtonMessageProp ok = GameObject.Find("MessageBox(Clone)").GetComponent<UIMessageBoxNew>().buttons[0];
			Assert.Equal("OnIAPClose", ok.functionName);
			Tap(Store + ":" + ok.functionName);
			Assert.Null(GameObject.Find(Store));
			Assert.Null(GameObject.Find("MessageBox(Clone)"));
		}

		[Fact]
		public void BillingAndRecordFailuresEndTheFlow()
		{
			StartInPort();
			// Each billing failure string carries a response code that ends in its own error code:
			// -1005 gives UserCancelled, 7 gives ItemAlreadyOwned and 6 gives PurchaseFailed.
			GoogleIABManager.purchaseFailedEvent("User canceled (response: -1005:User cancelled)");
			GoogleIABManager.purchaseFailedEvent("Unable to buy item (response: 7:Item Already Owned)");
			GoogleIABManager.purchaseFailedEvent("Unable to buy item (response: 6:Error)");
			GoogleIABManager.purchaseSucceededEvent(new GooglePurchase { productId = "credits_100", orderId = "o1", originalJson = "{}" });
			// The 2.5 seconds let the succeeded purchase end in RecordNotCreated, and credit stays
			// at 50.
			Engine.Run(2.5f);
			Assert.Equal(new[] { Code.UserCancelled, Code.ItemAlreadyOwned, Code.PurchaseFailed, Code.RecordNotCreated }, failed);
			Assert.Equal(50, Data.credit);
		}

		[Fact]
		public void AnInvalidReceiptIsConsumedAndDeliversNothing()
		{
			StartInPort("credits_100");
			// consumes counts failed-consume events, so 1 means one consume failed; the flow still
			// reports completion with an empty string and adds no credit.
			Raise(typeof(PurchaseVerifier), "onVerifyPurchaseIsInvalid", Record());
			Engine.Run(2.5f);
			Assert.Equal(1, consumes);
			Assert.Equal(new[] { "" }, completed);
			Assert.Empty(failed);
			Assert.Equal(50, Data.credit);
		}

		[Fact]
		public void AValidReceiptIsDeliveredOnceWhenItsConsumeSucceeds()
		{
			StartInPort("credits_550");
			// The first consume of a real receipt fails, which opens a retry box and delivers
			// nothing yet. After retryState:0, the raised consume success delivers 550 credits: 50
			// + 550 = 600.
			Raise(typeof(PurchaseVerifier), "onVerifyPurchaseIsReal", Record());
			Assert.Equal(Language.Get("ConsumeFailedRetry_msg"), Message("ConfirmBox(Clone)"));
			Assert.Equal(50, Data.credit);
			Tap("retryState:0");
			GoogleIABManager.consumePurchaseSucceededEvent(new GooglePurchase { productId = "credits_550" });
			Engine.Run(2.5f);

			Assert.Equal(600, Data.credit);
			Assert.Equal(new[] { "" }, completed);
			// Two failed-consume events are counted, yet the credits are delivered only once.
			Assert.Equal(2, consumes);
			Assert.Equal(string.Format(Language.Get("IAP_Delivered"), "550 Credits"), Message());
			// Restart drops the singleton, so this read loads the save again and shows that the
			// credit was written out.
			TitleTests.Restart();
			Assert.Equal(600, SavedDataManager.Instance.myData.credit);
		}

		[Fact]
		public void RetriesAreOfferedThreeTimesThenTheFlowStops()
		{
			StartInPort("money_50000");
			// Each of the first three verify failures opens a retry box, answered with
			// retryState:1; the fourth ends the flow with VerifyFailed.
			for (int i = 0; i < 3; i++)
			{
				Raise(typeof(PurchaseVerifier), "onVerifyPurchaseFail", "Timeout!");
				Assert.Equal(Language.Get("VerifyFailedRetry_msg"), Message("ConfirmBox(Clone)"));
				Tap("retryState:1");
			}
			Raise(typeof(PurchaseVerifier), "onVerifyPurchaseFail", "Timeout!");
			Assert.Equal(new[] { Code.VerifyFailed }, failed);

			// A late real-receipt reply still reaches the consume step; quitting its box with
			// quitFlow:0 adds ConsumeFailed, and money stays at 20000.
			Raise(typeof(PurchaseVerifier), "onVerifyPurchaseIsReal", Record());
			Tap("quitFlow:0");
			Assert.Equal(new[] { Code.VerifyFailed, Code.ConsumeFailed }, failed);
			Assert.Equal(20000, Data.money);
		}

		[Fact]
		public void ABlueprintIsBoughtWithCredit()
		{
			StartInPort();
			Tap(Store + "/Tabs/Blueprints:OnClick");
			// The first blueprint takes all 50 credits, leaving 0 and an amount of 1; a second buy
			// is refused with a not-enough-credit box, and the saved amount of item 401 stays 1.
			Tap(Store + "/Panel Blueprints/Item0/Buy:OnClick");
			Assert.Equal(0, Data.credit);
			Assert.Equal("1", GameObject.Find(Store + "/Panel Blueprints/Item0/Amount").GetComponent<UILabel>().text);
			Tap(Store + "/Panel Blueprints/Item0/Buy:OnClick");
			Assert.Equal(Language.Get("Not enough credit"), Message("ConfirmBox(Clone)"));
			Assert.Equal(1, ((ItemBought)SavedDataManager.Instance.items[401]).amount);
		}

		[Fact]
		public void TheFacebookUnlockOpensTheThirdSlotForGood()
		{
			const string Fleet = Center + "Panel FleetNInventory_New(Clone)";
			LoadScene("NewTitleScene");
			Tap("OnNewGame");
			LoadScene("StarportOutScene");
			Tap("OnFleetNInventory");
			Assert.NotNull(GameObject.Find(Fleet + "/Button Unlock"));
			Tap(Fleet + "/Button Unlock:OnClick");
			// The unlock is stored in PlayerPrefs; the second half checks that it survives a
			// reset.
			Assert.Equal(1, PlayerPrefs.GetInt("Unlock 3rd Ship"));
			Assert.Null(GameObject.Find(Fleet + "/Button Unlock"));
			Assert.NotNull(GameObject.Find(Fleet + "/Button Ship3"));

			// Engine.Reset, Restart and clearing the current controller act as a new run; loading
			// the starport directly then shows the fleet without the unlock button.
			Engine.Reset();
			TitleTests.Restart();
			SceneController.currentControl = null;
			LoadScene("StarportOutScene");
			Tap("OnFleetNInventory");
			Assert.Null(GameObject.Find(Fleet + "/Button Unlock"));
		}
	}
}
