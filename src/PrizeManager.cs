/*
 * Builds the list of prizes that a box or a daily reward grants: currency amounts scaled by tier,
 * and blueprint counts spread over specific cars. GeneratePrize looks up the box's table entries
 * and rolls each range. For blueprint kinds it splits the total over tier bands, and for each band
 * it calls CreateCarList to build candidate cars from the game status's car info and the player's
 * dealer cars. The result list is a field shared with the lookup helpers. Because of this, a car
 * already granted blueprints in the current call has them subtracted from its remaining need, and
 * a repeat pick adds to that car's one entry. GenerateDailyRewardPrize runs the same split for a
 * fixed amount, with the bands anchored to the player's completed championship tier. GetBoxContent
 * reports the table ranges with currency scaled by tier, without rolling.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class PrizeManager
{
    #region Fields

    private GameStatusTracker gameStatus;
    /// <summary>
    /// Cars from the game status whose tier lies in the current band; rebuilt by each CreateCarList
    /// call and read only there.
    /// </summary>
    private List<CarsXMLColumns> carInfo;
    /// <summary>
    /// Candidate cars for the current band, each carrying the blueprints it can still take after
    /// what this result already gives; the generate loops pick from it at random and remove each
    /// car once served, so a car gets at most one pick per band.
    /// </summary>
    private List<DealerCar> localCarList;
    /// <summary>
    /// Replaced by a new list at the start of each generate call and returned from it; the helpers
    /// below and CreateCarList read it mid-call, so two calls on one instance must not overlap.
    /// </summary>
    private List<Prize> result;
    /// <summary>
    /// Set the first time the named-car pick is tried, even when that car is absent from the list;
    /// nothing in this class sets it back to false, so that pick can happen at most once per
    /// PrizeManager instance.
    /// </summary>
    private bool blueprintsWasGaveToIndicatedCar;

    /// <summary>
    /// Inclusive range of blueprints one car can receive in a single pick, by rarity; a pick is
    /// further cut to what the car still needs and what the band has left.
    /// </summary>
    private int minNumberOfBlueprintsCommon = 10;
    private int maxNumberOfBlueprintsCommon = 25;
    private int minNumberOfBlueprintsRare = 5;
    private int maxNumberOfBlueprintsRare = 10;
    private int minNumberOfBlueprintsLegendary = 1;
    private int maxNumberOfBlueprintsLegendary = 5;

    /// <summary>
    /// Shares, in percent, of a blueprint total sent to the tier just above the box tier, to the
    /// tiers above that, and to lower tiers; they add up to 100, but each is rounded up, so the
    /// last band gets trimmed to what remains.
    /// </summary>
    private int blueprintsFromNextTier = 50;
    private int blueprintsFromSuperiorTiers = 35;
    private int blueprintsFromInferiorTiers = 15;

    /// <summary>
    /// Indexed by step, the box tier plus one: the car named at that index is the one favored by
    /// the one-time named-car pick; steps at or beyond the array's length skip that pick.
    /// </summary>
    private string[] carNames = { string.Empty, string.Empty, "Alfa4C", "FordMustang2015", "PorscheCaymanGT4", "AudiR82012", "Mclaren675LT", "Porsche918" };
    /// <summary>
    /// Per-tier currency multipliers indexed by box tier; index 0 is zero, so a tier 0 box grants 0
    /// coins and 0 dollars, and in GeneratePrize tiers past index 7 get unscaled rolls.
    /// </summary>
    private float[] tierMultiplicatorCoins = { 0f, 1f, 1f, 1f, 1f, 1f, 1f, 1f };
    private float[] tierMultiplicatorDollars = { 0f, 1f, 2f, 3.5f, 3.0f, 3.5f, 4f, 8f };
    /// <summary>
    /// Inclusive per-tier range of the regular blueprint total for Instant boxes only, used in
    /// place of that box's table range; for example, tier 2 rolls 2 to 4.
    /// </summary>
    private int[] regularBlueprintsLowLimit = { 0, 1, 2, 3, 4, 4, 4, 4 };
    private int[] regularBlueprintsHighLimit = { 0, 3, 4, 5, 6, 6, 6, 6 };

    /// <summary>
    /// One past the highest car tier, recomputed at the start of each generate call and used as the
    /// exclusive upper bound for the higher-tier and all-tier bands; computing it needs CarInfo to
    /// be non-empty, since LINQ Max throws on an empty sequence.
    /// </summary>
    private int carInfoDefaultTierLength;

    #endregion

    #region Variables

    /// <summary>
    /// Fixed prize table: each box type lists the prize kinds it grants, each with an inclusive min
    /// and max. Currency ranges are later scaled by tier, blueprint ranges are totals spread over
    /// several cars, and equal bounds, as in the packs and subscriptions, make the amount fixed.
    /// GetBoxContent reports the Instant box's regular range, but GeneratePrize rolls from the
    /// per-tier limits instead.
    /// </summary>
    private Dictionary<BoxType, BoxContent[]> boxPrizeCollection = new Dictionary<BoxType, BoxContent[]>()
    {
        // Premios del Learning box
        { BoxType.Instant, new BoxContent[]
            {
                new BoxContent(PrizeType.Dollars,   180, 220),
                new BoxContent(PrizeType.Regular,   1, 3),
            }
        },
        // Premios del Bronze Box
        { BoxType.Valuable, new BoxContent[]
            {
                new BoxContent(PrizeType.Dollars,   1000, 1200),
                new BoxContent(PrizeType.Coins,     1, 2),
                new BoxContent(PrizeType.Regular,   2, 5),
            }
        },
        // Premios del Silver Box
        { BoxType.Racing, new BoxContent[]
            {
                new BoxContent(PrizeType.Dollars,   2400, 2600),
                new BoxContent(PrizeType.Coins,     2, 4),
                new BoxContent(PrizeType.Regular,   5, 15),
                new BoxContent(PrizeType.Rare,      1, 3),
            }
        },
        // Premios del Golden Box
        { BoxType.Champion, new BoxContent[]
            {
                new BoxContent(PrizeType.Dollars,   4000, 5000),
                new BoxContent(PrizeType.Coins,     8, 10),
                new BoxContent(PrizeType.Regular,   25, 35),
                new BoxContent(PrizeType.Rare,      2, 5),
                new BoxContent(PrizeType.Legendary, 1, 4),
            }
        },
        // Premios del Diamond Box
        { BoxType.Ultimate, new BoxContent[]
            {
                new BoxContent(PrizeType.Dollars,   10000, 12000),
                new BoxContent(PrizeType.Coins,     20, 30),
                new BoxContent(PrizeType.Regular,   80, 90),
                new BoxContent(PrizeType.Rare,      6, 10),
                new BoxContent(PrizeType.Legendary, 4, 7),
            }
        },
        // Premios del Special Box
        { BoxType.Special, new BoxContent[]
            {
                new BoxContent(PrizeType.Coins,     5, 10),
                new BoxContent(PrizeType.Regular,   10, 15),
                new BoxContent(PrizeType.Rare,      4, 8),
                new BoxContent(PrizeType.Legendary, 1, 3),
            }
        },
        // Premios del Free Box
        { BoxType.Free, new BoxContent[]
            {
                new BoxContent(PrizeType.Regular,   2, 4),
            }
        },
        // Pack 1
        { BoxType.Pack1, new BoxContent[]
            {
                new BoxContent(PrizeType.Regular,   250, 250),
            }
        },
        // Pack 2
        { BoxType.Pack2, new BoxContent[]
            {
                new BoxContent(PrizeType.Rare,      80, 80),
            }
        },
        // Pack 3
		{ BoxType.Pack3, new BoxContent[]
            {
                new BoxContent(PrizeType.Legendary, 40, 40),
            }
        },
        // Pack 4
		{ BoxType.Pack4, new BoxContent[]
            {
                new BoxContent(PrizeType.Regular,   800, 800),
                new BoxContent(PrizeType.Rare,      250, 250),
                new BoxContent(PrizeType.Legendary, 100, 100),
            }
        },
        // Weekly Subscription Box
        { BoxType.WeeklySubscription, new BoxContent[]
            {
                new BoxContent(PrizeType.Dollars,   100000, 100000),
                new BoxContent(PrizeType.Coins,     200, 200),
                new BoxContent(PrizeType.Regular,   300, 300),
                new BoxContent(PrizeType.Rare,      100, 100),
                new BoxContent(PrizeType.Legendary, 50, 50),
            }
        },
        // Montly Subscription Box
        { BoxType.MonthlySubscription, new BoxContent[]
            {
                new BoxContent(PrizeType.Dollars,   500000, 500000),
                new BoxContent(PrizeType.Coins,     1000, 1000),
                new BoxContent(PrizeType.Regular,   2000, 2000),
                new BoxContent(PrizeType.Rare,      500, 500),
                new BoxContent(PrizeType.Legendary, 200, 200),
            }
        }
    };

    #endregion

    #region Properties

    /// <summary>
    /// Fetched from the GameManager singleton on first use and cached; later reads repeat the
    /// lookup only while the cached value is still null.
    /// </summary>
    private GameStatusTracker GameStatus
    {
        get
        {
            if (gameStatus == null)
            {
                gameStatus = Singleton<GameManager>.Instance.GameStatus;
            }

            return gameStatus;
        }
    }

    #endregion

    #region Methods

    // Obtener un PREMIO - Se llama desde el BOX
    public List<Prize> GeneratePrize(BoxType boxType, int tier)
    {
        // Obtengo el arreglo de contenidos dependiendo del tipo de caja.
        BoxContent[] boxContents = boxPrizeCollection[boxType];

        // Creamos la lista de resultado.
        result = new List<Prize>();

        // Obtengo el número del tiers.
        carInfoDefaultTierLength = GameStatus.CarInfo.Max((cond => cond.Tier)) + 1;

        // Recorremos el contenido de la caja.
        for (int i = 0; i < boxContents.Length; i++)
        {
            // Each table entry is handled in order and adds to the same result: currency entries
            // add one unnamed Prize, and blueprint entries add or update one named Prize per
            // chosen car. An unknown box type throws KeyNotFoundException at the dictionary lookup
            // above.
            if (boxContents[i].prizeType == PrizeType.Coins)
            {
                // Both multiplier arrays have eight entries, so this length check also bounds the
                // coins index; a tier past the end gets the roll without scaling.
                if (tier < this.tierMultiplicatorDollars.Length)
                {
                    // Unity's int Random.Range excludes the max, so 1 is added to it here, as for
                    // the dollars and the blueprint counts below, to make the max inclusive.
                    result.Add(new Prize(boxContents[i].prizeType, (int)(Random.Range(boxContents[i].minValue, boxContents[i].maxValue + 1) * this.tierMultiplicatorCoins[tier]), string.Empty));
                }
                else
                {
                    result.Add(new Prize(boxContents[i].prizeType, Random.Range(boxContents[i].minValue, boxContents[i].maxValue + 1), string.Empty));
                }
            }
            else if (boxContents[i].prizeType == PrizeType.Dollars)
            {
                // Rolled once, then scaled as a whole; the int cast drops any fraction, so 1001 at
                // x3.5 gives 3503.
                int boxvalue = Random.Range(boxContents[i].minValue, boxContents[i].maxValue + 1);
                if (tier < this.tierMultiplicatorDollars.Length)
                {
                    // Example: a Valuable box rolls 1000 to 1200 dollars. At tier 3 (x3.5) a roll
                    // of 1100 becomes 3850. Tier 0 has a multiplier of 0, so it gives 0.
                    boxvalue = (int)(boxvalue * this.tierMultiplicatorDollars[tier]);
                }

                result.Add(new Prize(boxContents[i].prizeType, boxvalue, string.Empty));
            }
            else
            {
                // Obtenemos numero de items por Box.
                int numberOfBlueprints = 0;
                // Selects the tier band of the current pass: 0 is the tier just above the box
                // tier, 1 is the tiers above that, 2 is the tiers below, and 3 or more is every
                // tier from 1 up.
                int categoryIterator = 0;

                if (boxContents[i].prizeType == PrizeType.Regular)
                {
                    // Instant boxes index the per-tier limit arrays directly, so their tier must
                    // be 0 to 7 here.
                    if (boxType == BoxType.Instant)
                    {
                        numberOfBlueprints = Random.Range(regularBlueprintsLowLimit[tier], regularBlueprintsHighLimit[tier] + 1);
                    }
                    else
                    {
                        numberOfBlueprints = Random.Range(boxContents[i].minValue, boxContents[i].maxValue + 1);
                    }
                }
                else if (boxContents[i].prizeType == PrizeType.Rare)
                {
                    numberOfBlueprints = Random.Range(boxContents[i].minValue, boxContents[i].maxValue + 1);
                }
                else
                {
                    numberOfBlueprints = Random.Range(boxContents[i].minValue, boxContents[i].maxValue + 1);
                }

                int tmpNumberOfBlueprints = numberOfBlueprints;
                // Anchor tier for the bands, one above the box tier: a tier 2 box sends its
                // largest share to tier 3 cars.
                int step = tier + 1;

                // Example with 10 blueprints and candidates in every band: band 0 takes
                // ceil(5.0)=5, band 1 takes ceil(3.5)=4, and band 2 takes ceil(1.5)=2, trimmed to
                // the 1 left, which ends the loop. Blueprints a band could not place carry into
                // the next band.
                while (tmpNumberOfBlueprints > 0)
                {
                    int tmpNumberOfBlueprintsTier = 0;

                    if (categoryIterator == 0)
                    {
                        // Candidates are the cars exactly at the anchor tier.
                        tmpNumberOfBlueprintsTier = Mathf.CeilToInt((numberOfBlueprints * blueprintsFromNextTier) / 100f);
                        CreateCarList(step, step + 1, boxContents[i].prizeType);
                    }
                    else if (categoryIterator == 1)
                    {
                        tmpNumberOfBlueprintsTier = Mathf.CeilToInt((numberOfBlueprints * blueprintsFromSuperiorTiers) / 100f);
                        // Candidates run from the tier above the anchor through the highest tier;
                        // the list is empty when the anchor already is the highest tier.
                        CreateCarList(step + 1, carInfoDefaultTierLength, boxContents[i].prizeType);
                    }
                    else if (categoryIterator == 2)
                    {
                        tmpNumberOfBlueprintsTier = Mathf.CeilToInt((numberOfBlueprints * blueprintsFromInferiorTiers) / 100f);
                        // Candidates run from tier 1 up to the box tier; for a tier 0 box this
                        // range is empty, so the band's share carries on.
                        CreateCarList(1, step, boxContents[i].prizeType);
                    }
                    else
                    {
                        // From the fourth pass on, everything still owed may go to any car from
                        // tier 1 upward, and these passes repeat while the rebuilt list has cars.
                        tmpNumberOfBlueprintsTier = tmpNumberOfBlueprints;
                        CreateCarList(1, carInfoDefaultTierLength, boxContents[i].prizeType);
                    }

                    // Rounding up can make a band's share exceed what is left, as with the 2
                    // trimmed to 1 in the example above.
                    if (tmpNumberOfBlueprintsTier > tmpNumberOfBlueprints)
                    {
                        tmpNumberOfBlueprintsTier = tmpNumberOfBlueprints;
                    }

                    // Passes 0 to 3 go ahead even with no candidates, so their share carries over;
                    // from pass 4 on, an empty list means no car can take more, so the remainder
                    // is dropped and the loop ends.
                    if (localCarList.Count <= 0 && categoryIterator >= 4)
                    {
                        tmpNumberOfBlueprints = 0;
                        continue;
                    }

                    // Taken off up front; whatever the inner loop cannot place is added back after
                    // it.
                    tmpNumberOfBlueprints -= tmpNumberOfBlueprintsTier;

                    // Stops once the band is fully placed or every candidate has been served once.
                    while (tmpNumberOfBlueprintsTier > 0 && localCarList.Count > 0)
                    {
                        DealerCar displayCar;
                        int carRandomIndex = Random.Range(0, localCarList.Count);
                        int carNumberOfItems = 0;

                        if (boxContents[i].prizeType == PrizeType.Regular)
                        {
                            carNumberOfItems = Random.Range(minNumberOfBlueprintsCommon, maxNumberOfBlueprintsCommon + 1);
                        }
                        else if (boxContents[i].prizeType == PrizeType.Rare)
                        {
                            carNumberOfItems = Random.Range(minNumberOfBlueprintsRare, maxNumberOfBlueprintsRare + 1);
                        }
                        else
                        {
                            carNumberOfItems = Random.Range(minNumberOfBlueprintsLegendary, maxNumberOfBlueprintsLegendary + 1);
                        }

                        // Validar si hay carros recien desbloqueados, del tipo del premio, Tier actual+1.
                        int blueprintsCurrentCar = Random.Range(0, 3);
                        // With a one-in-three chance, and only while the flag is unset, the pick
                        // goes to the car named for this step if that car is still a candidate;
                        // otherwise it falls back to the random index already drawn.
                        if (blueprintsCurrentCar == 0 && step < carNames.Length && !blueprintsWasGaveToIndicatedCar)
                        {
                            blueprintsWasGaveToIndicatedCar = true;
                            displayCar = localCarList.FirstOrDefault((cond => cond.carName == carNames[step]));
                            if (displayCar == null)
                            {
                                displayCar = localCarList[carRandomIndex];
                            }
                        }
                        else
                        {
                            displayCar = localCarList[carRandomIndex];
                        }


                        // Both branches grant the smallest of the rolled amount, the car's
                        // remaining need and the band's remainder; every candidate needs at least
                        // one blueprint, so each pick places at least one.
                        if (displayCar.remainingBlueprints >= carNumberOfItems)
                        {
                            if (carNumberOfItems > tmpNumberOfBlueprintsTier)
                            {
                                carNumberOfItems = tmpNumberOfBlueprintsTier;
                            }

                            // A car can come back in a later band, for example the fallback band;
                            // it then keeps a single entry whose value grows.
                            if (!CheckIfCarExistInResult(displayCar.carName))
                            {
                                result.Add(new Prize(boxContents[i].prizeType, carNumberOfItems, displayCar.carName));
                            }
                            else
                            {
                                // Adds the new pick to the existing entry, and for an owned car
                                // then cuts the total to the dealer car's remaining blueprints.
                                this.SetPrizeValue(displayCar.carName, this.GetPrizeValue(displayCar.carName) + carNumberOfItems);
                                DealerCar tmpDealerCar = this.GameStatus.GetDealerCar(displayCar.carName);
                                if (tmpDealerCar != null)
                                {
                                    if (tmpDealerCar.remainingBlueprints < this.GetPrizeValue(displayCar.carName))
                                    {
                                        this.SetPrizeValue(displayCar.carName, tmpDealerCar.remainingBlueprints);
                                    }
                                }
                            }
                            tmpNumberOfBlueprintsTier -= carNumberOfItems;
                            // Removing the car limits it to one pick per band; a later band
                            // rebuilds its list with the car's need reduced by this result.
                            localCarList.Remove(displayCar);
                        }
                        else
                        {
                            carNumberOfItems = displayCar.remainingBlueprints;
                            if (carNumberOfItems > tmpNumberOfBlueprintsTier)
                            {
                                carNumberOfItems = tmpNumberOfBlueprintsTier;
                            }

                            if (!CheckIfCarExistInResult(displayCar.carName))
                            {
                                result.Add(new Prize(boxContents[i].prizeType, carNumberOfItems, displayCar.carName));
                            }
                            else
                            {
                                this.SetPrizeValue(displayCar.carName, this.GetPrizeValue(displayCar.carName) + carNumberOfItems);
                                DealerCar tmpDealerCar = this.GameStatus.GetDealerCar(displayCar.carName);
                                if (tmpDealerCar != null)
                                {
                                    if (tmpDealerCar.remainingBlueprints < this.GetPrizeValue(displayCar.carName))
                                    {
                                        this.SetPrizeValue(displayCar.carName, tmpDealerCar.remainingBlueprints);
                                    }
                                }
                            }
                            tmpNumberOfBlueprintsTier -= carNumberOfItems;
                            localCarList.Remove(displayCar);
                        }
                    }
                    categoryIterator += 1;
                    // Returns the unplaced part of this band to the running total, so the next
                    // band tries to place it.
                    tmpNumberOfBlueprints += tmpNumberOfBlueprintsTier;
                }
            }
        }

        // Retornamos la lista de resultado
        return result;
    }

    /// <summary>
    /// Builds a reward of a given size with no table or random total. Currency is passed through
    /// unscaled, and a blueprint amount is split over the same tier bands as in GeneratePrize. Like
    /// GeneratePrize, it replaces the shared result list.
    /// </summary>
    public List<Prize> GenerateDailyRewardPrize(PrizeType _prizeType, int _prizeValue)
    {
        // Creamos la lista de resultado.
        result = new List<Prize>();

        // Obtengo el número del tiers.
        carInfoDefaultTierLength = GameStatus.CarInfo.Max((cond => cond.Tier)) + 1;

        if (_prizeType == PrizeType.Coins)
        {
            result.Add(new Prize(_prizeType, _prizeValue, string.Empty));
        }
        else if (_prizeType == PrizeType.Dollars)
        {
            result.Add(new Prize(_prizeType, _prizeValue, string.Empty));
        }
        else
        {
            // A value of zero or less skips the band loop and returns an empty list.
            int numberOfBlueprints = _prizeValue;
            int categoryIterator = 0;
            int tmpNumberOfBlueprints = numberOfBlueprints;
            // Example: with championship tier 2 completed, the anchor is tier 3, so about half the
            // blueprints, rounded up, go to tier 3 cars first.
            int step = GameStatus.TierCompleteChampionship + 1;

            while (tmpNumberOfBlueprints > 0)
            {
                int tmpNumberOfBlueprintsTier = 0;

                if (categoryIterator == 0)
                {
                    tmpNumberOfBlueprintsTier = Mathf.CeilToInt((numberOfBlueprints * blueprintsFromNextTier) / 100f);
                    CreateCarList(step, step + 1, _prizeType);
                }
                else if (categoryIterator == 1)
                {
                    tmpNumberOfBlueprintsTier = Mathf.CeilToInt((numberOfBlueprints * blueprintsFromSuperiorTiers) / 100f);
                    CreateCarList(step + 1, carInfoDefaultTierLength, _prizeType);
                }
                else if (categoryIterator == 2)
                {
                    tmpNumberOfBlueprintsTier = Mathf.CeilToInt((numberOfBlueprints * blueprintsFromInferiorTiers) / 100f);
                    CreateCarList(1, step, _prizeType);
                }
                else
                {
                    tmpNumberOfBlueprintsTier = tmpNumberOfBlueprints;
                    CreateCarList(1, carInfoDefaultTierLength, _prizeType);
                }

                if (tmpNumberOfBlueprintsTier > tmpNumberOfBlueprints)
                {
                    tmpNumberOfBlueprintsTier = tmpNumberOfBlueprints;
                }

                // Same stopping rule as in GeneratePrize: an empty candidate list ends the loop
                // only from the fifth pass on.
                if (localCarList.Count <= 0 && categoryIterator >= 4)
                {
                    tmpNumberOfBlueprints = 0;
                    continue;
                }

                tmpNumberOfBlueprints -= tmpNumberOfBlueprintsTier;

                while (tmpNumberOfBlueprintsTier > 0 && localCarList.Count > 0)
                {
                    DealerCar displayCar;
                    int carRandomIndex = Random.Range(0, localCarList.Count);
                    int carNumberOfItems = 0;

                    if (_prizeType == PrizeType.Regular)
                    {
                        carNumberOfItems = Random.Range(minNumberOfBlueprintsCommon, maxNumberOfBlueprintsCommon + 1);
                    }
                    else if (_prizeType == PrizeType.Rare)
                    {
                        carNumberOfItems = Random.Range(minNumberOfBlueprintsRare, maxNumberOfBlueprintsRare + 1);
                    }
                    else
                    {
                        carNumberOfItems = Random.Range(minNumberOfBlueprintsLegendary, maxNumberOfBlueprintsLegendary + 1);
                    }

                    // Validar si hay carros recien desbloqueados, del tipo del premio, Tier actual+1.
                    int blueprintsCurrentCar = Random.Range(0, 3);
                    // This flag is shared with GeneratePrize, so a named-car pick made by either
                    // method turns the pick off for both.
                    if (blueprintsCurrentCar == 0 && step < carNames.Length && !blueprintsWasGaveToIndicatedCar)
                    {
                        blueprintsWasGaveToIndicatedCar = true;
                        displayCar = localCarList.FirstOrDefault((cond => cond.carName == carNames[step]));
                        if (displayCar == null)
                        {
                            displayCar = localCarList[carRandomIndex];
                        }
                    }
                    else
                    {
                        displayCar = localCarList[carRandomIndex];
                    }

                    if (displayCar.remainingBlueprints >= carNumberOfItems)
                    {
                        if (carNumberOfItems > tmpNumberOfBlueprintsTier)
                        {
                            carNumberOfItems = tmpNumberOfBlueprintsTier;
                        }

                        if (!CheckIfCarExistInResult(displayCar.carName))
                        {
                            result.Add(new Prize(_prizeType, carNumberOfItems, displayCar.carName));
                        }
                        else
                        {
                            this.SetPrizeValue(displayCar.carName, this.GetPrizeValue(displayCar.carName) + carNumberOfItems);
                            DealerCar tmpDealerCar = this.GameStatus.GetDealerCar(displayCar.carName);
                            if (tmpDealerCar != null)
                            {
                                if (tmpDealerCar.remainingBlueprints < this.GetPrizeValue(displayCar.carName))
                                {
                                    this.SetPrizeValue(displayCar.carName, tmpDealerCar.remainingBlueprints);
                                }
                            }
                        }

                        tmpNumberOfBlueprintsTier -= carNumberOfItems;
                        localCarList.Remove(displayCar);
                    }
                    else
                    {
                        carNumberOfItems = displayCar.remainingBlueprints;
                        if (carNumberOfItems > tmpNumberOfBlueprintsTier)
                        {
                            carNumberOfItems = tmpNumberOfBlueprintsTier;
                        }

                        if (!CheckIfCarExistInResult(displayCar.carName))
                        {
                            result.Add(new Prize(_prizeType, carNumberOfItems, displayCar.carName));
                        }
                        else
                        {
                            this.SetPrizeValue(displayCar.carName, this.GetPrizeValue(displayCar.carName) + carNumberOfItems);
                            DealerCar tmpDealerCar = this.GameStatus.GetDealerCar(displayCar.carName);
                            if (tmpDealerCar != null)
                            {
                                if (tmpDealerCar.remainingBlueprints < this.GetPrizeValue(displayCar.carName))
                                {
                                    this.SetPrizeValue(displayCar.carName, tmpDealerCar.remainingBlueprints);
                                }
                            }
                        }

                        tmpNumberOfBlueprintsTier -= carNumberOfItems;
                        localCarList.Remove(displayCar);
                    }
                }
                categoryIterator += 1;
                tmpNumberOfBlueprints += tmpNumberOfBlueprintsTier;
            }
        }

        // Retornamos la lista de resultado
        return result;
    }

    // Valida si un carro ya existe en la lista de resultados Result
    private bool CheckIfCarExistInResult(string name)
    {
        // Matches by name against every entry, currency prizes included, using string.Compare's
        // default culture-sensitive, case-sensitive comparison.
        for (int i = 0; i < result.Count; i++)
        {
            if (string.Compare(result[i].name, name) == 0)
            {
                return true;
            }
        }

        return false;
    }

    // Establece el valor de un Prize en la lista de resultados Result
    private void SetPrizeValue(string name, int val)
    {
        for (int i = 0; i < result.Count; i++)
        {
            // Every entry with the name is set, not just the first; writing through the list
            // indexer compiles only because Prize is a class, so the stored entry itself changes.
            if (string.Compare(result[i].name, name) == 0)
            {
                (result[i]).value = val;
            }
        }
    }

    // Obtiene el valor de un Prize en la lista de resultados Result
    private int GetPrizeValue(string name)
    {
        for (int i = 0; i < result.Count; i++)
        {
            if (string.Compare(result[i].name, name) == 0)
            {
                return (result[i]).value;
            }
        }

        // -1 marks a missing name; every caller here checks existence first, so -1 is never added
        // into a count.
        return -1;
    }

    // Creamos las listas de carros
    private void CreateCarList(int min, int max, PrizeType prizeType)
    {
        // Cars in tiers from min (inclusive) up to max (exclusive). An empty or reversed range, as
        // with the lower band at tier 0, gives an empty list.
        carInfo = GameStatus.CarInfo.Where((cond => cond.Tier >= min && cond.Tier < max)).ToList<CarsXMLColumns>();

        // Rebuilt from scratch on each call, so earlier removals do not carry over; instead, the
        // blueprints already granted in the current result are subtracted from each car's need.
        localCarList = new List<DealerCar>();

        for (int i = 0; i < carInfo.Count; i++)
        {
            // Only cars whose type matches the prize kind become candidates; any other prize kind
            // leaves the list empty.
            if (prizeType == PrizeType.Regular)
            {
                // Los carros que entran por piezas regular, son los de tipo Regular.
                if (carInfo[i].Type == CarTypes.Regular)
                {
                    DealerCar playerCar = GameStatus.GetDealerCar(carInfo[i].CarName);
                    // A car the player does not own needs its full part count; cars listed with no
                    // parts are left out.
                    if (playerCar == null)
                    {
                        if (!CheckIfCarExistInResult(carInfo[i].CarName))
                        {
                            if (carInfo[i].NrOfParts > 0)
                            {
                                localCarList.Add(new DealerCar(carInfo[i].CarName, carInfo[i].NrOfParts, false));
                            }
                        }
                        else
                        {
                            // Not owned but already partly granted in this result: only the
                            // missing parts are offered, so 40 parts with 25 granted leaves 15.
                            if (GetPrizeValue(carInfo[i].CarName) < carInfo[i].NrOfParts)
                            {
                                localCarList.Add(new DealerCar(carInfo[i].CarName, carInfo[i].NrOfParts - GetPrizeValue(carInfo[i].CarName), false));
                            }
                        }
                    }
                    else
                    {
                        // For owned cars, blueprints already given in this result count against
                        // the player's remaining blueprints, as for cars not owned.
                        int remainingBlueprints = playerCar.remainingBlueprints - (CheckIfCarExistInResult(playerCar.carName) ? GetPrizeValue(playerCar.carName) : 0);
                        // An owned car whose remaining blueprints are fully covered by this result
                        // drops out.
                        if (remainingBlueprints > 0)
                        {
                            localCarList.Add(new DealerCar(playerCar.carName, remainingBlueprints, false));
                        }
                    }
                }
            }
            else if (prizeType == PrizeType.Rare)
            {
                // Same rules as the Regular branch, applied to Rare cars.
                if (carInfo[i].Type == CarTypes.Rare)
                {
                    DealerCar playerCar = GameStatus.GetDealerCar(carInfo[i].CarName);
                    if (playerCar == null)
                    {
                        if (!CheckIfCarExistInResult(carInfo[i].CarName))
                        {
                            if (carInfo[i].NrOfParts > 0)
                            {
                                localCarList.Add(new DealerCar(carInfo[i].CarName, carInfo[i].NrOfParts, false));
                            }
                        }
                        else
                        {
                            if (GetPrizeValue(carInfo[i].CarName) < carInfo[i].NrOfParts)
                            {
                                localCarList.Add(new DealerCar(carInfo[i].CarName, carInfo[i].NrOfParts - GetPrizeValue(carInfo[i].CarName), false));
                            }
                        }
                    }
                    else
                    {
                        int remainingBlueprints = playerCar.remainingBlueprints - (CheckIfCarExistInResult(playerCar.carName) ? GetPrizeValue(playerCar.carName) : 0);
                        if (remainingBlueprints > 0)
                        {
                            localCarList.Add(new DealerCar(playerCar.carName, remainingBlueprints, false));
                        }
                    }
                }
            }
            else if (prizeType == PrizeType.Legendary)
            {
                // Same rules as the Regular branch, applied to Legendary cars.
                if (carInfo[i].Type == CarTypes.Legendary)
                {
                    DealerCar playerCar = GameStatus.GetDealerCar(carInfo[i].CarName);
                    if (playerCar == null)
                    {
                        if (!CheckIfCarExistInResult(carInfo[i].CarName))
                        {
                            if (carInfo[i].NrOfParts > 0)
                            {
                                localCarList.Add(new DealerCar(carInfo[i].CarName, carInfo[i].NrOfParts, false));
                            }
                        }
                        else
                        {
                            if (GetPrizeValue(carInfo[i].CarName) < carInfo[i].NrOfParts)
                            {
                                localCarList.Add(new DealerCar(carInfo[i].CarName, carInfo[i].NrOfParts - GetPrizeValue(carInfo[i].CarName), false));
                            }
                        }
                    }
                    else
                    {
                        int remainingBlueprints = playerCar.remainingBlueprints - (CheckIfCarExistInResult(playerCar.carName) ? GetPrizeValue(playerCar.carName) : 0);
                        if (remainingBlueprints > 0)
                        {
                            localCarList.Add(new DealerCar(playerCar.carName, remainingBlueprints, false));
                        }
                    }
                }

            }
        }
    }
    #endregion

    #region Other Methods

    /// <summary>
    /// Tier 99 returns the table ranges unscaled; any other tier must be 0 to 7, because the
    /// multiplier arrays are indexed without a check. Only coin and dollar bounds are scaled, and
    /// blueprint ranges come back as listed.
    /// </summary>
    public BoxContent[] GetBoxContent(BoxType boxType, int tier)
    {
        // Copies of the shared entries in boxPrizeCollection, so scaling them leaves the table as
        // it is for later GeneratePrize and GetBoxContent calls.
        BoxContent[] boxContent = GetPrizeFromBox(boxType).Select(c => new BoxContent(c.prizeType, c.minValue, c.maxValue)).ToArray();
        for (int i = 0; i < boxContent.Length; i++)
        {
            //Multiplying the prize by the Tier
            if (tier != 99)
            {
                if (boxContent[i].prizeType == PrizeType.Coins)
                {
                    boxContent[i].minValue = (int)(boxContent[i].minValue * this.tierMultiplicatorCoins[tier]);
                    boxContent[i].maxValue = (int)(boxContent[i].maxValue * this.tierMultiplicatorCoins[tier]);
                }
                else if (boxContent[i].prizeType == PrizeType.Dollars)
                {
                    // Example: a Racing box at tier 2 (x2) reports 4800 to 5200 dollars, and at
                    // tier 0 it reports 0 to 0.
                    boxContent[i].minValue = (int)(boxContent[i].minValue * this.tierMultiplicatorDollars[tier]);
                    boxContent[i].maxValue = (int)(boxContent[i].maxValue * this.tierMultiplicatorDollars[tier]);
                }
            }
        }

        return boxContent;
    }

    //Compare the boxType of the player with the boxPrizeCollection, returning the amount of prize (each prize)
    //of the box in a BoxContent array
    private BoxContent[] GetPrizeFromBox(BoxType boxType)
    {
        // Returns the array shared with the table; a box type not in the table throws
        // KeyNotFoundException.
        return boxPrizeCollection[boxType];
    }


    #endregion
}
