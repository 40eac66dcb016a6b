/*
 * Converts between coins and minutes, dollars or three blueprint tiers at fixed static rates, and
 * rounds every result up with Mathf.CeilToInt.
 */
using UnityEngine;

public class Converter : MonoBehaviour {

	private static float minutesToCoin = 5f;
	private static float dollarsToCoin = 100f;
	private static float blueprintRegularToCoin = 1f;
	private static float blueprintRareToCoin = 2f;
	private static float blueprintLegendaryToCoin = 5f;

	/// <summary>
	/// Divides, then rounds up, so 12 minutes gives 2.4 and then 3 coins; any positive fraction
	/// costs a whole coin.
	/// </summary>
	public static int ConvertMinutesToCoins(float minutes){
        return Mathf.CeilToInt(minutes / minutesToCoin);
	}

	public static int ConvertDollarsToCoins(float dollars){
		return Mathf.CeilToInt(dollars / dollarsToCoin);
	}

	/// <summary>
	/// This is not an exact inverse of ConvertMinutesToCoins: 3 coins give 15 minutes, yet 12
	/// minutes already cost 3 coins.
	/// </summary>
	public static int ConvertCoinsToMinutes(float coins){
		return Mathf.CeilToInt(coins * minutesToCoin);
	}

	public static int ConvertCoinsToDollars(float coins){
        return Mathf.CeilToInt(coins * dollarsToCoin);
    }

	public static int ConvertBlueprintsRegularToCoin(float blueprints){
		return Mathf.CeilToInt(blueprints * blueprintRegularToCoin);
	}

	public static int ConvertBlueprintsRareToCoin(float blueprints){
		return Mathf.CeilToInt(blueprints * blueprintRareToCoin);
	}

	public static int ConvertBlueprintsLegendaryToCoin(float blueprints){
		return Mathf.CeilToInt(blueprints * blueprintLegendaryToCoin);
	}
}
