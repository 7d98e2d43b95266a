/*
 * Shows a prize offer and, on confirmation, trades tokens for the item through the player handler,
 * reporting the result through the game handler. SetOffer must run first, since it stores the cost
 * and item that ConfirmOffer uses.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrizeOptionDialoger : MonoBehaviour
{
	public RawImage icon;
	public Text offerText;
	public Text myTokens;
	public GameHandler gameHandler;
	public PlayerHandler playerHandler;

	private short tokenCost;
	private short item;

	public void SetOffer(short tokenCost, short item)
	{
		this.tokenCost = tokenCost;
		this.item = item;
		offerText.text = GameState.language.GetText("prizeOffer1") + tokenCost + GameState.language.GetText("prizeOffer2");
		myTokens.text = GameState.language.GetText("tokens") + playerHandler.CountItem(7);
		// The item number picks a cell of an eight-by-eight atlas: item 10 maps to column 2, row
		// 1, an offset of (0.25, 0.125).
		icon.uvRect = new Rect((item % 8) * 0.125f, (item / 8) * 0.125f, 0.125f, 0.125f);
	}

	public void ConfirmOffer()
	{
		// Checks the same item 7 count that SetOffer shows after the tokens label.
		if(playerHandler.CountItem(7) >= tokenCost)
		{
			playerHandler.RemoveItem(7, tokenCost);
			GameState.tokensSpent += tokenCost;
			playerHandler.GiveItem(item, 1);
			gameHandler.Message(item, GameState.language.GetText("prizeOfferSucceed"), 2);
			gameHandler.ClearDialog();
		}
		else
		{
			gameHandler.Message(GameState.language.GetText("prizeOfferFail"), 3);
		}
	}
}
