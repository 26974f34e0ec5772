/*
 * Runs the character pick screen. Start builds one grid item per master character; Show and Hide
 * refresh balances and stock and hook pause handling; OnClick decides what a tap means. With stock
 * left, the player confirms and DoReadyCommunicate spends one on the server. Without stock, the
 * price is checked against coins or tuna and leads to DoPayCommunicate or the shop.
 * selectedCharacter, set in OnClick, is the id those coroutines send. Coroutines are started by
 * method-name strings, so renaming one breaks its StartCoroutine call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CharacterSelector : SingletonMonoBehaviour<CharacterSelector> {
	/// <summary>
	/// Format string; {0} receives the character's display name after a successful purchase.
	/// </summary>
	public const string successPaymentDesc = "{0}をほじゅうしたにゃ";
	
	/// <summary>
	/// Passed unchanged to the sub dialog, together with the payment type, when the server reports
	/// the currency short.
	/// </summary>
	public const string faildPaymentDesc = "　　が不足しているにゃ";

	
	public CharacterSelectorItem sourceItem;
	public GameObject contents;
	public UIGrid grid;
	public CharacterSelectorDialog dialog;
	public CharacterSelectorSubDialog subDialog;
	public UILabel coin;
	public UILabel tuna;
	public CharacterSelectorBalloon balloon;
	public UISprite arrowLeft;
	public UISprite arrowRight;
	public UISprite subtitle;
	public UISprite sale;

	private UICenterOnChild center;
	private TypeCharacter selectedCharacter;
	private List<CharacterSelectorItem> items;
	/// <summary>
	/// Last item handed to ApplyCenter; it is compared by reference, so centering the same item
	/// again does nothing.
	/// </summary>
	private CharacterSelectorItem centerItem;

	//---------------------------------------------------------------------------
	public bool isEventSale {
		get {
			// Read fresh on each access, so a sale starting or ending takes effect at the next
			// Show or price lookup.
			return GameData.Instance.eventData.IsEvent(TypeEvent.CatSale.ToIndex());
		}
	}
	
	//---------------------------------------------------------------------------
	private void Start() {
		// items keeps master index order, and the arrows rely on it: items[0] is the leftmost item
		// and the last entry is the rightmost.
		items = new List<CharacterSelectorItem>();
		
		// マスターデータのキャラクタをもとにアイテムを生成する。
		foreach (TypeCharacter id in MasterData.character.index) {
			CharacterSelectorItem obj = Instantiate(sourceItem) as CharacterSelectorItem;
			obj.transform.parent = grid.transform;
			obj.transform.Identify();
			obj.gameObject.SetActive(true);
			obj.Setup(id);
			// The listener sits on a child of the item, which is why OnClick reads the item from
			// the sender's parent.
			obj.GetComponentInChildren<UIEventListener>().onClick = OnClick;
			items.Add(obj);
		}
	
		// Cleared so the first onCenter after Recenter counts as a change and sets the arrows and
		// the balloon.
		centerItem = null;
		grid.repositionNow = true;
		center = grid.GetComponent<UICenterOnChild>();
		center.onCenter = OnCenter;
		center.Recenter();
	}
	
	public void Show(int numberOfPlayTimes) {
		// セール
		sale.gameObject.SetActive(isEventSale);
		
		// テロップ
		if (numberOfPlayTimes == 0) {
			subtitle.spriteName = "select_title_1throw";
		} else {
			subtitle.spriteName = "select_title_2throw";
		}
		
		// 所持金更新
		coin.text = UserData.Instance.displayMoney.ToString();
		tuna.text = UserData.Instance.displayGem.ToString();
		
		// ポーズの確認を受け取る
		BowlingManager.Instance.onPause += OnPause;

		// キャラクターの所持数を更新する。
		foreach (CharacterSelectorItem item in items) {
			// Every item is refreshed from ownership, because stock may have changed while the
			// screen was hidden.
			item.Apply(UserData.Instance.ownership[item.type]);
		}
		
		contents.SetActive(true);
	}
	
	public void Hide() {
		// ポーズの確認を受け取る
		BowlingManager.Instance.onPause -= OnPause;
		
		contents.SetActive(false);
	}
	
	//---------------------------------------------------------------------------
	private void OnPause(bool flag) {
		// Hides the grid while paused and restores it on resume.
		if (flag) {
			contents.SetActive(false);
		} else {
			contents.SetActive(true);
		}
	}
	
	//---------------------------------------------------------------------------
	private void OnClick(GameObject sender) {
		// Set false while a dialog is up; DoPay or DoWait sets it back to true once the dialog
		// stops performing.
		BowlingManager.Instance.SetPauseFlag(false);

		CharacterSelectorItem selected = sender.transform.parent.GetComponent<CharacterSelectorItem>();
		ApplyCenter(selected);
		selectedCharacter = selected.type;
		TinyAudio.PlaySE(BowlingAudio.Instance.clip.voice01);
		arrowLeft.gameObject.SetActive(selected != items[0]);
		arrowRight.gameObject.SetActive(selected != items[items.Count - 1]);
		
		//---------------------------------------------------------------------------
		int stock = UserData.Instance.ownership[selectedCharacter];
		// With at least one in stock nothing is charged: the dialog only asks for readiness, and
		// the server consumes one.
		if (stock > 0) {
			// レディの確認
			BowlingScreenVeil.Instance.Show(300);
			
			dialog.onClick = delegate(CharacterSelectorDialog.Result result) {
				if (result == CharacterSelectorDialog.Result.Confirm) {
					StartCoroutine("DoReadyCommunicate", selectedCharacter);
				} else {
					dialog.Hide();
				}
			};
			dialog.Show(CharacterSelectorDialog.Type.AreYouReady, 0, 0);
			
			// Runs alongside the dialog, waiting until it stops performing, then restores the
			// pause flag and hides the veil, whichever button was pressed.
			StartCoroutine("DoPay");
		} else {
			BowlingScreenVeil.Instance.Show(300);
			
			// お金の確認
			MasterPayment.Character character = MasterData.payment.FindById(selectedCharacter);
			// Uses the sale price when a sale event lists this character, so the balance check and
			// the dialog show the same number as the item label.
			int price = GetCurrentPrice(character);

			switch (character.payment) {
			case TypePayment.Coin:
				// This is a local check only; the server still decides in DoPayCommunicate, and a
				// 5102 reply there is handled as a shortage.
				if (UserData.Instance.money >= price) {
					dialog.onClick = delegate(CharacterSelectorDialog.Result result) {
						if (result == CharacterSelectorDialog.Result.Confirm) {
							StartCoroutine("DoPayCommunicate", character.payment);
						} else {
							dialog.Hide();
						}
					};
					dialog.Show(CharacterSelectorDialog.Type.PayByCoin, price, UserData.Instance.displayMoney);
					StartCoroutine("DoPay");
				} else {
					// Short of coins, the dialog offers no purchase, and either button just closes
					// it.
					dialog.onClick = OnClickDialog;
					dialog.Show(CharacterSelectorDialog.Type.NotEnoughCoin, price, UserData.Instance.displayMoney);
					StartCoroutine("DoWait");
				}
				break;
				
			case TypePayment.Tuna:
				if (UserData.Instance.gem >= price) {
					dialog.onClick = delegate(CharacterSelectorDialog.Result result) {
						if (result == CharacterSelectorDialog.Result.Confirm) {
							StartCoroutine("DoPayCommunicate", character.payment);
						} else {
							dialog.Hide();
						}
					};
					dialog.Show(CharacterSelectorDialog.Type.PayByTuna, price, UserData.Instance.displayGem);
				} else {
					// Short of tuna, the dialog offers the shop through OnClickPurchase.
					dialog.onClick = OnClickPurchase;
					dialog.Show(CharacterSelectorDialog.Type.ShortageTuna, price, UserData.Instance.displayGem);
				}
				// Started for both tuna branches, after the dialog is shown.
				StartCoroutine("DoPay");
				break;
			}
		}
	}
	
	//---------------------------------------------------------------------------
	// 選択通信
	private IEnumerator DoReadyCommunicate(TypeCharacter type) {
		// Spends one owned character on the server, trying up to three times, then selects the
		// character the server returned.
		ConnectingIndicator.Instance.Play(ConnectingIndicator.Type.Normal, false);
		BowlingScreenVeil.Instance.Show(500);
		
		bool hideDialog = false;
		bool success = false;
		
		// Counts down 2, 1, 0, so at most three requests. Setting i to 1 below allows exactly one
		// more try; setting it to 0 ends the loop. Invalid responses and status 9999 fall through
		// to the next try.
		for (int i = 3; --i >= 0; ) {
			// The request sends selectedCharacter, not the type argument.
			GameServer.Connection connection = NetworkHelper.PutCatConsume.Connect(
				UserData.Instance.userId,
				UserData.Instance.apiKey,
				BowlingManager.playId,
				(ulong)selectedCharacter);
		
			while (!connection.isDone) {
				yield return null;
			}
			
			if (connection.isValidResponse) {
				NetworkHelper.PutCatConsume response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PutCatConsume>(connection);
				if (response.Status == 0) {
					// 所持数を更新し、変化したキャラクターの所持数を更新する。
					TypeCharacter character = (TypeCharacter)response.CatId;
					// Stock is taken from the reply, so the local count matches the server instead
					// of being decremented here.
					UserData.Instance.ownership.Import(character, (int)response.Stock);
					FindItem(character).Apply(UserData.Instance.ownership[character]);
					// type is replaced by the id from the reply, and SelectCharacter receives that
					// id at the end.
					type = character;

					// Flurry
					System.Collections.Hashtable table = new System.Collections.Hashtable();
					table.Add("Id", character.ToString());
					table.Add("Stage", BowlingManager.Instance.stageId);
					FlurryManager.logEvent("UsedCat", table);
				
					// Each of these three characters completes its achievement once the reply's
					// ConsumptionStock is at least 1.
					if (character == TypeCharacter.Meitantei) {
						if (response.ConsumptionStock >= 1) {
							GooglePlayController.Instance.GooglePlayCompleteAchievement("ACHIEVEMENT_ID_MEITANTEI", null);
						}
					} else if (character == TypeCharacter.Boss) {
						if (response.ConsumptionStock >= 1) {
							GooglePlayController.Instance.GooglePlayCompleteAchievement("ACHIEVEMENT_ID_BOSS", null);
						}
					} else if (character == TypeCharacter.Mitanex) {
						if (response.ConsumptionStock >= 1) {
							GooglePlayController.Instance.GooglePlayCompleteAchievement("ACHIEVEMENT_ID_MITANEX", null);
						}
					}
					
					hideDialog = true;
					success = true;
					break;
				} else {
					// Status 9800 triggers a new login. If it succeeds, the loop gets one more
					// attempt with the new API key. If it fails, an error dialog is shown and the
					// countdown continues.
					if (response.Status == 9800) {
						LoginResult result = new LoginResult();
						// Yielding on the nested coroutine waits for DoRelogin to finish before
						// result is read.
						yield return StartCoroutine("DoRelogin", result);
						
						if (!result.success) {
							ConnectingIndicator.Instance.Stop();
							
							CommunicationErrorDialog.Instance.Show("通信接続に失敗したのにゃ…\n通信環境の良い場所でリトライ\nしてみてほしいにゃ", false);
							while (CommunicationErrorDialog.Instance.Perform()) {
								yield return null;
							}
							CommunicationErrorDialog.Instance.Hide();
							while (CommunicationErrorDialog.Instance.isActive) {
								yield return null;
							}
							
							// Restarts the indicator that was stopped for the error dialog, since
							// the next attempt still waits on the server.
							ConnectingIndicator.Instance.Play(ConnectingIndicator.Type.Normal, false);
						} else {
							UserData.Instance.getLoginBonusFlag = true;
							i = 1;
						}
					} else if (response.Status == 9500) {
						ConnectingIndicator.Instance.Stop();
						
						CommunicationErrorDialog.Instance.Show("アプリがバージョンアップ\nされているのにゃ\nタイトルに戻るにゃ", false);
						while (CommunicationErrorDialog.Instance.Perform()) {
							yield return null;
						}
						CommunicationErrorDialog.Instance.Hide();
						while (CommunicationErrorDialog.Instance.isActive) {
							yield return null;
						}
						
						Application.LoadLevel("Login");
						yield break;
					} else if (response.Status == 9900) {
						ConnectingIndicator.Instance.Stop();
						
						CommunicationErrorDialog.Instance.Show("メンテナンス中にゃ", false);
						while (CommunicationErrorDialog.Instance.Perform()) {
							yield return null;
						}
						CommunicationErrorDialog.Instance.Hide();
						while (CommunicationErrorDialog.Instance.isActive) {
							yield return null;
						}
						
						Application.LoadLevel("Maintenance");
						yield break;
					} else if (response.Status != 9999) {
						i = 0;
					}
				}
			}
		}
	
		ConnectingIndicator.Instance.Stop();
		
		// Reached when all attempts fail or a status ended the loop early.
		if (!success) {
			CommunicationErrorDialog.Instance.Show("通信接続に失敗したのにゃ…\n通信環境の良い場所でリトライ\nしてみてほしいにゃ", false);
			while (CommunicationErrorDialog.Instance.Perform()) {
				yield return null;
			}
			CommunicationErrorDialog.Instance.Hide();
			while (CommunicationErrorDialog.Instance.isActive) {
				yield return null;
			}
		}
		
		BowlingScreenVeil.Instance.Hide();
		
		// On success it waits until the dialog has finished hiding before the character is
		// selected; otherwise the dialog is restarted rather than closed.
		if (hideDialog) {
			dialog.Hide();
			while (dialog.isActive) {
				yield return null;
			}
		} else {
			dialog.Restart();
		}
		
		if (success) {
			BowlingManager.Instance.SelectCharacter(type);
		}
	}
	
	// ダイアログとポーズの終了待機
	private IEnumerator DoPay() {
		// The veil and pause flag stay as they are until the player has answered the dialog.
		while (dialog.Perform()) {
			yield return null;
		}
		BowlingManager.Instance.SetPauseFlag(true);
		BowlingScreenVeil.Instance.Hide();
	}
	
	// ダイアログとポーズの終了待機
	private IEnumerator DoWait() {
		// Same wait as DoPay; started for the not-enough-coin dialog.
		while (dialog.Perform()) {
			yield return null;
		}
		BowlingManager.Instance.SetPauseFlag(true);
		BowlingScreenVeil.Instance.Hide();
	}
	
	// コインの確認 Cancel
	private void OnClickDialog(CharacterSelectorDialog.Result result) {
		// Either result just closes the dialog.
		dialog.Hide();
	}
	
	// マグロの確認 購入
	private void OnClickPurchase(CharacterSelectorDialog.Result result) {
		if (result == CharacterSelectorDialog.Result.Confirm) {
			StartCoroutine("DoPurchase");
		} else {
			dialog.Hide();
		}
	}
	
	// 購入
	private IEnumerator DoPurchase() {
		// The veil covers the selector while the shop runs; the coroutine waits for the shop to
		// finish and then to finish hiding.
		BowlingScreenVeil.Instance.Show(700);
		
		ShopManager.Instance.Show();
		while (ShopManager.Instance.Perform()) {
			yield return null;
		}
		
		// 所持金の確認
		tuna.text = UserData.Instance.displayGem.ToString();
			
		ShopManager.Instance.Hide();
		while (ShopManager.Instance.isActive) {
			yield return null;
		}
		
		BowlingScreenVeil.Instance.Hide();
		
		// The pay dialog is closed, not shown again, so the player taps the character again to buy
		// with the new balance.
		dialog.Hide();
	}
	
	private IEnumerator DoPayCommunicate(TypePayment payment) {
		// Buys the selected character on the server, using the same three-try and status rules as
		// DoReadyCommunicate.
		ConnectingIndicator.Instance.Play(ConnectingIndicator.Type.Normal, false);
		BowlingScreenVeil.Instance.Show(500);
		
		bool hideDialog = false;
		bool success = false;
		
		for (int i = 3; --i >= 0; ) {
			GameServer.Connection connection = NetworkHelper.PutBuyCat.Connect(
				UserData.Instance.userId,
				UserData.Instance.apiKey,
				(ulong)selectedCharacter);
				
			while (!connection.isDone) {
				yield return null;
			}
		
			if (connection.isValidResponse) {
				NetworkHelper.PutBuyCat response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PutBuyCat>(connection);
				if (response.Status == 0) {
					// クライアントのお金とマグロは消費されているのにゃ
					UserData.Instance.money = (int)response.CatCoin;
					UserData.Instance.gem = (int)response.GoldTuna;
					coin.text = UserData.Instance.displayMoney.ToString();
					tuna.text = UserData.Instance.displayGem.ToString();
					
					// 所持数を更新し、変化したキャラクターの所持数を更新する。
					TypeCharacter character = (TypeCharacter)response.CatId;
					UserData.Instance.ownership.Import(character, (int)response.Stock);
					FindItem(character).Apply(UserData.Instance.ownership[character]);
					
					// 購入に成功したのにゃ
					if (payment == TypePayment.Tuna) {
						// Flurry
						System.Collections.Hashtable table = new System.Collections.Hashtable();
						table.Add("Attribute", "PurchaseCat");
						FlurryManager.logEvent("UsedTuna", table);
					}

					string message = string.Format(successPaymentDesc, MasterData.character.FindById(character).displayName);
					// The indicator is stopped before the result dialog so it does not keep
					// running behind it.
					ConnectingIndicator.Instance.Stop();
					subDialog.Show(true, message, TypePayment.Unknown);
					while (subDialog.Perform()) {
						yield return null;
					}
					subDialog.Hide();
					while (subDialog.isActive) {
						yield return null;
					}

					hideDialog = true;
					success = true;
					break;
				} else if (response.Status == 5102) {
					ConnectingIndicator.Instance.Stop();
					subDialog.Show(false, faildPaymentDesc, payment);
					while (subDialog.Perform()) {
						yield return null;
					}
					subDialog.Hide();
					while (subDialog.isActive) {
						yield return null;
					}
					
					hideDialog = true;
					success = true;	// サーバとの通信には成功しているため。
					break;
				} else if (response.Status == 9800) {
					LoginResult result = new LoginResult();
					yield return StartCoroutine("DoRelogin", result);
					
					if (!result.success) {
						ConnectingIndicator.Instance.Stop();
						
						CommunicationErrorDialog.Instance.Show("通信接続に失敗したのにゃ…\n通信環境の良い場所でリトライ\nしてみてほしいにゃ", false);
						while (CommunicationErrorDialog.Instance.Perform()) {
							yield return null;
						}
						CommunicationErrorDialog.Instance.Hide();
						while (CommunicationErrorDialog.Instance.isActive) {
							yield return null;
						}
						
						ConnectingIndicator.Instance.Play(ConnectingIndicator.Type.Normal, false);
					} else {
						UserData.Instance.getLoginBonusFlag = true;
						i = 1;
					}
				} else if (response.Status == 9500) {
					ConnectingIndicator.Instance.Stop();
					
					CommunicationErrorDialog.Instance.Show("アプリがバージョンアップ\nされているのにゃ\nタイトルに戻るにゃ", false);
					while (CommunicationErrorDialog.Instance.Perform()) {
						yield return null;
					}
					CommunicationErrorDialog.Instance.Hide();
					while (CommunicationErrorDialog.Instance.isActive) {
						yield return null;
					}

					Application.LoadLevel("Login");
					yield break;
				} else if (response.Status == 9900) {
					ConnectingIndicator.Instance.Stop();
					
					CommunicationErrorDialog.Instance.Show("メンテナンス中にゃ", false);
					while (CommunicationErrorDialog.Instance.Perform()) {
						yield return null;
					}
					CommunicationErrorDialog.Instance.Hide();
					while (CommunicationErrorDialog.Instance.isActive) {
						yield return null;
					}
					
					Application.LoadLevel("Maintenance");
					yield break;
				} else if (response.Status != 9999) {
					i = 0;
				}
			}
		}
	
		// The success and 5102 paths have already stopped the indicator, so it is stopped here
		// only on failure.
		if (!success) {
			ConnectingIndicator.Instance.Stop();
		
			CommunicationErrorDialog.Instance.Show("通信接続に失敗したのにゃ…\n通信環境の良い場所でリトライ\nしてみてほしいにゃ", false);
			while (CommunicationErrorDialog.Instance.Perform()) {
				yield return null;
			}
			CommunicationErrorDialog.Instance.Hide();
			while (CommunicationErrorDialog.Instance.isActive) {
				yield return null;
			}
		}
		
		BowlingScreenVeil.Instance.Hide();
		
		// Unlike DoReadyCommunicate, this does not wait for the dialog to close and selects
		// nothing; the player goes back to the grid.
		if (hideDialog) {
			dialog.Hide();
		} else {
			dialog.Restart();
		}
		
		yield return null;
	}
	
	//---------------------------------------------------------------------------
	private CharacterSelectorItem FindItem(TypeCharacter type) {
		// Linear search by type; returns null when no item matches.
		foreach (CharacterSelectorItem item in items) {
			if (item.type == type) return item;
		}
		return null;
	}

	//---------------------------------------------------------------------------
	// キャラクター選択のセンター
	private void OnCenter(GameObject sender) {
		CharacterSelectorItem item = sender.GetComponent<CharacterSelectorItem>();
		ApplyCenter(item);		
	}
	
	//---------------------------------------------------------------------------
	private void ApplyCenter(CharacterSelectorItem item) {
		// Does nothing when the centered item is unchanged.
		if (item != centerItem) {
			centerItem = item;
			// A null item is still stored, but the arrows and the balloon keep their previous
			// state.
			if (item != null) {			
				arrowLeft.gameObject.SetActive(centerItem != items[0]);
				arrowRight.gameObject.SetActive(centerItem != items[items.Count - 1]);

				// A null or empty description hides the balloon.
				if (!string.IsNullOrEmpty(item.description)) {
					balloon.Show(item.description);
				} else {
					balloon.Hide();
				}
			}
		}
	}
	
	//---------------------------------------------------------------------------
	private class LoginResult {
		/// <summary>
		/// Coroutines cannot take out or ref parameters, so DoRelogin reports back through this
		/// shared object.
		/// </summary>
		public bool success = false;
	};
	
	private IEnumerator DoRelogin(LoginResult result) {
		// Logs in again with the platform and device ids. Only status 0 stores the new API key and
		// sets success; any other outcome leaves it false.
		GameServer.Connection connection = NetworkHelper.PostLogin.Connect(
			UserData.Instance.platformId,
			UserData.Instance.uuId);
		
		while (!connection.isDone) {
			yield return null;
		}
		
		if (connection.isValidResponse) {
			NetworkHelper.PostLogin response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PostLogin>(connection);
			if (response.Status == 0) {
				UserData.Instance.apiKey = response.ApiKey;
				result.success = true;
			}
		}
		
		yield return null;
	}
	
	//---------------------------------------------------------------------------
	public int GetCurrentPrice(MasterPayment.Character character) {
		// A null character is priced at 0.
		if (character == null) {
			return 0;
		}			
	
		// The sale price applies only while the event is active and the sale data has an entry for
		// this id; otherwise the master price is used.
		if (isEventSale) {
			SaleEventData.Detail detail = GameData.Instance.saleEventData.FindById(character.id);
			if (detail != null) {
				return detail.price;
			}
		}
		
		return character.price;
	}
}
