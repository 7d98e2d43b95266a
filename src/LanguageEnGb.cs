/// <summary>
/// Fills the inherited lookup table with British English display strings, all added in the
/// constructor so an instance is ready to answer GetText as soon as it exists.
/// </summary>
internal class LanguageEnGb : Language {

	/// <summary>
	/// Dictionary.Add throws ArgumentException on a repeated key, so each key here must appear
	/// once; keys match case-sensitively, and any key left out comes back from GetText as
	/// TEXT(key).
	/// </summary>
	public LanguageEnGb() : base() {
		text.Add("cancelErase", "Phew that was close");
		// The leading space is part of the stored value, so GetText returns it too.
		text.Add("erased", " erased");
		text.Add("errorGame", "Couldn't travel to the island");
		// The <end/> tag is stored inside the string and GetText returns it unchanged, so any code
		// showing this text receives the raw marker.
		text.Add("intro1", "We're almost at the resort<end/>You'd better get yourself ready");
		text.Add("intro2", "Here we are<end/>Enjoy your stay!");
		text.Add("invalidObject", "Invalid object");
		text.Add("invalidMapTweaks", "Invalid map tweaks");
		text.Add("invalidTrophies", "Invalid trophies");
		text.Add("invalidItems", "Invalid items");
		text.Add("invalidSaveData", "Invalid save data");
		text.Add("invalidTrophy", "Invalid trophy");
		text.Add("errorInitialisePlayer", "Unable to initialise players");
		text.Add("errorPlayIntro", "Unable to play intro");
		text.Add("levelOff", "Off");
		text.Add("levelLow", "Low");
		text.Add("levelHigh", "High");
		text.Add("levelOn", "On");
		text.Add("scaleLarge", "Normal");
		text.Add("scaleMedium", "Small");
		text.Add("scaleSmall", "Tiny");
		text.Add("saved", "Saved");
		// Label values like these end with a colon and a space that belong to the stored text.
		text.Add("time", "Time: ");
		text.Add("tokens", "Tokens: ");
		text.Add("trophies", "Trophies: ");
		text.Add("teleportCount", "Teleporters used: ");
		text.Add("minigameCount", "Minigames used: ");
		text.Add("tokensSpent", "Tokens spent: ");
		text.Add("tilesWalked", "Tiles walked: ");
		text.Add("npcChats", "NPC chats: ");
		text.Add("wallsBopped", "Walls bopped: ");
		text.Add("snakeSteps", "Times stepped on snake: ");
		text.Add("otherPlayerSteps", "Times walked into other players: ");
		text.Add("trophyWin", "I won a trophy!");
		text.Add("trashTrophy", "Cleaned up all the trash");
		text.Add("treasureTrophy", "Found all the lost treasure");
		text.Add("coconutTrophy", "Caught 100 coconuts in a row");
		text.Add("gemTrophy", "Gathered 50 gems in a row");
		text.Add("ballTrophy", "Flawlessly bested your opponent in a ball game");
		text.Add("boatTrophy", "Won a boat race");
		text.Add("fishTrophy", "Caught a big red Coolfish");
		text.Add("trackTrophy", "Ran 250m without tripping over");
		text.Add("skiTrophy", "Scored 1000 points while skiing");
		text.Add("divingTrophy", "Retrieved a pearl without getting chomped");
		text.Add("solitaireTrophy", "Left 3 or fewer marbles");
		text.Add("awardedTo", "Awarded to ");
		text.Add("statue1", "Dedicated to ");
		// This value both starts and ends with the <end/> tag.
		text.Add("statue2", "<end/>The greatest of all time<end/>");
		text.Add("bagFull", "My bag is full");
		text.Add("getMap", "I found a map!");
		text.Add("getBucketAndSpade", "I found a bucket & spade!");
		text.Add("getMetalDetector", "I found a metal detector!");
		text.Add("getLavaLamp", "I picked up a lava lamp!");
		text.Add("getTeddy", "I picked up a teddy bear!");
		text.Add("getSnake", "I picked up a plush snake friend!");
		text.Add("getBalloon", "I picked up a balloon!");
		text.Add("getTrash", "I picked up some trash!");
		text.Add("getTreasure", "I found some treasure!");
		text.Add("getPearl", "I found a pearl!");
		text.Add("getStool", "I picked up a stool!");
		text.Add("getScallop", "I picked up a scallop shell!");
		text.Add("getConch", "I picked up a conch shell!");
		text.Add("getCushion", "I picked up a cushion!");
		text.Add("getSeasonOrb", "I picked up a season orb!");
		text.Add("getShrub", "I picked up a shrub!");
		text.Add("getSand", "I found some more sand");
		text.Add("getSnow", "I found some more snow");
		text.Add("useTrash", "What am I going to do with this?");
		text.Add("useToken", "I should find somewhere to spend these");
		text.Add("useTreasure", "I'm rich!");
		text.Add("usePearl", "It's so shiny!");
		text.Add("noItemUse", "I can't do anything with this right now");
		text.Add("throwTrash", "Throwing that away feels better");
		text.Add("machineTrash", "I don't think the Professor wants trash in his machine");
		text.Add("noDig", "I can't dig here");
		text.Add("onSignal", "I'm right on top of something");
		text.Add("noSignal", "No signal");
		text.Add("notImplemented", "This shouldn't be in your bag");
		text.Add("foundToken", "I found a token!");
		text.Add("prizePlaceFail", "I should place this somewhere in my room");
		text.Add("prizePlaceFailTiles", "This doesn't belong in the kitchen");
		// prizeOffer1 and prizeOffer2 are two halves of one sentence, with a trailing and a
		// leading space at their inner ends.
		text.Add("prizeOffer1", "Do you want this for ");
		text.Add("prizeOffer2", " tokens?");
		text.Add("prizeOfferSucceed", "I won a prize!");
		text.Add("prizeOfferFail", "It looks like I don't have enough tokens for that");
		// acquiredToken2 (singular) and acquiredTokens2 (plural) differ by one letter in the key,
		// so a misspelt key silently picks the other form.
		text.Add("acquiredTokens1", "I won ");
		text.Add("acquiredToken2", " token!");
		text.Add("acquiredTokens2", " tokens!");
		text.Add("appraisal1", "Try again");
		text.Add("appraisal2", "Nice try");
		text.Add("appraisal3", "Way to go!");
		text.Add("appraisal4", "Amazing!");
		text.Add("appraisal5", "You're really good at this!");
		text.Add("appraisal6", "How did you even do that");
		text.Add("firstPlace", "You came in 1st place!");
		text.Add("secondPlace", "You came in 2nd place");
		text.Add("thirdPlace", "You came in 3rd place");
		text.Add("highScore", "High score: ");
		text.Add("highScoreYouRan", "High score! You ran ");
		text.Add("lowScore", "Low score: ");
		text.Add("youRan", "You ran ");
		text.Add("youLost", "You lost");
		text.Add("flawlessVictory", "Flawless victory");
		text.Add("youWon", "You won");
		// Unlike highScoreYouRan, this value is only the exclamation with a trailing space.
		text.Add("highScoreYouCaught", "High score! ");
		text.Add("youCaught", "You caught ");
		text.Add("youCaughtCoconuts", " coconuts!");
		text.Add("coconuts", "Coconuts: ");
		// fish and youCaughtFish differ only by the closing exclamation mark.
		text.Add("fish", " fish");
		text.Add("youCaughtFish", " fish!");
		text.Add("gems", "Gems: ");
		text.Add("air", "Air: ");
		text.Add("depth", "Depth: ");
		// Spaces on both sides belong to the value.
		text.Add("of", " of ");
		text.Add("divingPearl", "You sure collected that pearl!");
		text.Add("divingFail", "You ran out of air");
		text.Add("score", "Score: ");
		text.Add("youScored", "You scored ");
		text.Add("youScoredPoints", " points!");
		text.Add("outOfTokens", "I'm out of tokens");
		text.Add("outOfOrder", "Out of order - please come back later");
		text.Add("marbles", "Left: ");
		text.Add("marbleWin", "Wow, you got all the marbles out!");
	}
}
