/*
 * Keeps the first CarLoader as Instance; later ones leave it unchanged. GetCar instantiates the
 * prefab matching GameData.ActualCarIndex (0→car1, 1→car2, 2→car3) and returns the new object, and
 * any other index, negatives included, yields car4. The caller is left to configure the car, for
 * example through SetCar.
 */
using UnityEngine;

public class CarLoader : MonoBehaviour
{
    public static CarLoader Instance {get; private set;}

    public GameObject car1, car2, car3, car4;


    private void Awake() {
        if(Instance == null) {
            Instance = this;
        }
    }
    public GameObject GetCar()
    {
        int actualCar = GameData.ActualCarIndex;
        GameObject go = null;
        switch (actualCar)
        {
            case 0:
                go = Instantiate(car1);
                break;
            case 1:
                go = Instantiate(car2);
                break;
            case 2:
                go = Instantiate(car3);
                break;
            default:
                go = Instantiate(car4);
                break;
        }

        return go;
    }
}
