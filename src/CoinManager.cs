/*
 * Holds the coin balance and reward constants as static fields and saves the balance under the
 * "coins" PlayerPrefs key after every change. The initial 50 stands until LoadCoins finds a saved
 * value.
 */
using UnityEngine;

public class CoinManager : MonoBehaviour
{
	public static int coins = 50;
	public static float distanceCoinUnit = 0.3f;
	//Paneb mündi juurde 1 iga 1 meetri pealt sekundi jooksul!
	public static float averageSpeedCoinUnit = 1f;
	public static int menuAdReward = 150;
	
	public static int coinDoubler = 1;

	#region ZOMBIE_COINS
	public static int smallZombieCoins = 1;
	public static int runningZombieCoins = 5;
	public static int bigZombieCoins = 3;
	public static int hangingZombieCoins = 1;
	public static int bossZombieCoins = 10;
	#endregion

	#region CAR_COINS_COEF
	public static float[] carCoinsCoef = new float[]{1, 1.7f, 2.1f, 2.5f};
	#endregion

	/// <summary>
	/// Also true when the price equals the balance, for example 50 against 50.
	/// </summary>
	public static bool IsEnoughtCoinsToBuy(int price)
	{
			if (price <= coins)
					return true;
			return false;
	}

	public static void Buy (int price)
	{
			// There is no balance check here; IsEnoughtCoinsToBuy is the separate test.
			coins -= price;
			SaveCoins();
	}
	//Võtan män- tasemelt mündid kõik kokku ja jagun juurde.
	public static void AddCoins(int coins)
	{
			CoinManager.coins += coins;
			SaveCoins();
	}

	//Load saved coins
	public static void LoadCoins()
	{
			if(PlayerPrefs.HasKey("coins"))
			{
					coins = PlayerPrefs.GetInt("coins");
			}
	}
	//Save coins
	public static void SaveCoins()
	{
			PlayerPrefs.SetInt ("coins", coins);
	}

}
