/// <summary>
/// Wraps a PlayerStatisticData record and exposes its counters as properties that read and write
/// straight through to it. Two setters do more than store: the global tap counter and the x2-effect
/// counter also send analytics events when they reach set values. NewSession starts an analytics
/// session, adds one to the session count and clears the per-session spend totals. The constructor
/// seeds the tap-report threshold, so it has to run before taps are counted.
/// </summary>
public class PlayerStatisticDataWrapper
{
	public readonly PlayerStatisticData PlayerStatisticData;

	public PlayerStatisticDataWrapper( PlayerStatisticData playerStatisticData )
	{
		PlayerStatisticData = playerStatisticData;

		// A zero threshold, as on a fresh record, is set to 20 so the first tap report comes at 20
		// taps.
		if( playerStatisticData.NextCountTappedCatsForSendToAmplitude == 0 )
		{
			playerStatisticData.NextCountTappedCatsForSendToAmplitude = 20;
		}
	}

	public void NewSession()
	{
		Analitics.SessionStart();

		PlayerStatisticData.Session++;

		// The spend totals are cleared through PlayerData.PlayerStatisticData rather than through
		// this instance's field.
		PlayerData.PlayerStatisticData.SpendedDiamond = PlayerData.PlayerStatisticData.SpendedCoins = 0;
	}

	public int GetNowSession()
	{
		return PlayerStatisticData.Session;
	}

	public bool IsComicsShown
	{
		get { return PlayerStatisticData.IsIntoComicsShown; }
		set{ PlayerStatisticData.IsIntoComicsShown = value; }
	}

	public bool IsFirstPlay
	{
		get { return PlayerStatisticData.IsFirstPlay; }
		set { PlayerStatisticData.IsFirstPlay = value; }
	}

	public ulong SpendedDiamond
	{
		get { return PlayerStatisticData.spendCrystalsAtLastSession; }
		set { PlayerStatisticData.spendCrystalsAtLastSession = value; }
	}

	public ulong SpentDiamondForAllGame
	{
		get { return PlayerStatisticData.SpentDiamondForAllGame; }
		set { PlayerStatisticData.SpentDiamondForAllGame = value; }
	}

	public ulong SpendedCoins
	{
		get { return PlayerStatisticData.spendCoinsAtLastSession; }
		set { PlayerStatisticData.spendCoinsAtLastSession = value; }
	}

	public int CountUsingMagnit
	{
		get
		{
			return PlayerStatisticData.CountUsingMagnet;
		}
		set
		{
			PlayerStatisticData.CountUsingMagnet = value;
		}
	}

	public int CountOpenedCatsShop
	{
		get { return PlayerStatisticData.CountOpenedCatsShop; }
		set { PlayerStatisticData.CountOpenedCatsShop = value; }
	}

	public int CountOpenedUpgradeShop
	{
		get { return PlayerStatisticData.CountOpenedUpgradeShop; }
		set { PlayerStatisticData.CountOpenedUpgradeShop = value; }
	}

	public int CountChangeRegions
	{
		get { return PlayerStatisticData.CountChangeRegions; }
		set { PlayerStatisticData.CountChangeRegions = value; }
	}

	public int CountGlobalTappedCats
	{
		get
		{
			return PlayerStatisticData.CountGlobalTappedCats;
		}

		set
		{
			PlayerStatisticData.CountGlobalTappedCats = value;

			// Only an exact match with the threshold sends a report. The threshold then doubles,
			// so reports come at 20, 40, 80 and so on. A value that jumps past the threshold
			// without equalling it sends nothing.
			if( PlayerStatisticData.CountGlobalTappedCats != PlayerStatisticData.NextCountTappedCatsForSendToAmplitude )
			{
				return;
			}

			Analitics.GlobalTaping( PlayerStatisticData.CountGlobalTappedCats );

			PlayerStatisticData.NextCountTappedCatsForSendToAmplitude *= 2;
		}
	}

	public int CountGotX2Effect
	{
		get
		{
			return PlayerStatisticData.CountGotX2Effect;
		}

		set
		{
			PlayerStatisticData.CountGotX2Effect = value;

			// The first x2 effect is reported as 1 and the third as 2. Every other count sends no
			// event.
			if( PlayerStatisticData.CountGotX2Effect == 1 )
			{
				Analitics.X2EffectIsGot( 1 );
			}
			else if( PlayerStatisticData.CountGotX2Effect == 3 )
			{
				Analitics.X2EffectIsGot( 2 );
			}
		}
	}
}
