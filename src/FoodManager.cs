/*
 * Tracks hunger as a 0-100 value stored in PlayerPrefs together with the time it was last saved.
 * Each read derives the current value by subtracting the decay since that time, and saves the
 * lower value with a fresh timestamp whenever decay has changed it. A once-a-second Update
 * refreshes the percent label and switches AppManager to DIE at zero. It also spawns falling food
 * and keeps the list that Player chases and that Food leaves when eaten.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FoodManager : MonoBehaviour
{
    public GameObject foodPrefab;
    public Text foodText;

    List<GameObject> foodObjList = new List<GameObject>();
    
    string lastHungryParamUpdateDateSaveKey = "lastHungryParamUpdateDate";
    string hungryParamSaveKey = "hungryParam";
    float updateIntervalCount;
    readonly float UPDATE_INTERVAL_SEC = 1;
    AppManager appManager;
    Player player;

    void Start()
    {
        appManager = FindObjectOfType<AppManager>();
        player = FindObjectOfType<Player>();
        
    }
    void Update()
    {
        updateIntervalCount += Time.deltaTime;
        if (updateIntervalCount > UPDATE_INTERVAL_SEC)
        {
            // Returning before the counter is reset makes this check repeat every frame while in
            // these states, so the label refreshes as soon as the state changes.
            if (appManager.state == AppManager.STATE.CANT_UPDATE_WAITING ||
                appManager.state == AppManager.STATE.DIE ||
                appManager.state == AppManager.STATE.RESET)
            {
                return;
            }
            updateIntervalCount = 0;
            _updateFoodText();
      
        }


    }





    public bool isAlive()
    {


        // Reads through _getHungryParam, so this check can also save decayed hunger.
        return _getHungryParam() > 0;
    }




    public void updateFoodText()
    {
        _updateFoodText();
    }
    void _updateFoodText()
    {
        int hungry = _getHungryParam();


        foodText.text = hungry.ToString() + "%";

        if (hungry <= 0)
        {
            appManager.state = AppManager.STATE.DIE;
        }

    }

    public void PostFood()
    {
        // Spawns above the play area at a random x in [-3, 3]; iTween then drops it to a random y
        // in [-2.5, 2.4].
        Vector2 pos = new Vector2(Random.Range(-3.0f, 3.0f), 6);
        
        GameObject obj = Instantiate(foodPrefab, pos, transform.rotation);

        iTween.MoveTo(obj, iTween.Hash("y", Random.Range(-2.5f, 2.4f), "easeType", "linear", "speed", 15));

        obj.name = "food";
        obj.transform.localScale = player.transform.localScale;
        // Registering the food makes Player.Update start chasing it on the next frame.
        AddCurrentFood(obj);
    }

    void AddCurrentFood(GameObject foodObj)
    {
        foodObjList.Add(foodObj);
    }

    public void MinusCurrentFood(GameObject foodObj)
    {

        foodObjList.Remove(foodObj);

    }

    public bool IsFoodExist()
    {
        return foodObjList.Count > 0;
    }
    public List<GameObject> GetFoodObjList()
    {
        return foodObjList;
    }

    public void EatFood()
    {
        int hungry = _getHungryParam();
        // Example: 95 + 10 = 105, clamped to 100 when saved. Saving also restarts the decay clock.
        hungry += 10;
        _setSavedHungryParam(hungry);


        _updateFoodText();

        FindObjectOfType<Player>().FoodEatEnd();
    }

    int _getSavedHungryParam()
    {
        return PlayerPrefs.GetInt(hungryParamSaveKey, 70);
    }
    void _setSavedHungryParam(int num, double keptSec = 0)
    {

        // Saving also stamps the current time, less keptSec, which restarts the decay from this value.
        num =(int)Mathf.Clamp(num, 0, 100);
        PlayerPrefs.SetInt(hungryParamSaveKey, num);
        _updateLastHungryParamUpdateDateString(keptSec);
    }
    void _updateLastHungryParamUpdateDateString(double keptSec = 0)
    {
        // Example: keptSec 1000 stores a time 1000 s in the past, so that part of the decay keeps
        // counting.
        var now = System.DateTime.Now.AddSeconds(-keptSec);


        PlayerPrefs.SetString(lastHungryParamUpdateDateSaveKey, now.ToBinary().ToString());
    }
    double _getPassedSecFromLastHungryParamUpdateDate()
    {
        var now = System.DateTime.Now;

        string dateStr = _getLastHungryParamUpdateDateString();
        var before = System.DateTime.FromBinary(System.Convert.ToInt64(dateStr));

        var diff = now - before;
        return diff.TotalSeconds;
    }
    string _getLastHungryParamUpdateDateString()
    {
        string dateBinaryString = PlayerPrefs.GetString(lastHungryParamUpdateDateSaveKey);
        // On the first read no time is stored yet, so the method stamps now and reads again. The
        // recursion ends after one step, and elapsed time starts near zero.
        if (string.IsNullOrEmpty(dateBinaryString))
        {
            _updateLastHungryParamUpdateDateString();
            return _getLastHungryParamUpdateDateString();
        }
        else
        {
            return dateBinaryString;
        }
    }



    int _getHungryParam()
    {

        double passedSec = _getPassedSecFromLastHungryParamUpdateDate();

        int savedHungry = _getSavedHungryParam();


        // Hunger falls 100 points over 4 days, about 1 point per 3456 s. Example: 70 saved, 1 day
        // passed gives 70 - 25 = 45. The time is stamped again only when the value changes, and
        // back by the part-point remainder, so remainders keep building up.
        int hungry = savedHungry - (int)(passedSec / _getDeathHungrySeconds() * 100);
        hungry = Mathf.Max(hungry, 0);
        if (hungry != savedHungry)
        {
            // The remainder is measured against one point's worth of seconds (3456 s). Example:
            // 5000 s passed drops 1 point and keeps 1544 s.
            _setSavedHungryParam(hungry, passedSec % (_getDeathHungrySeconds() / 100));
        }

        return hungry;
    }
    double _getDeathHungrySeconds(){
        double deathDaySec = 4 * 86400; //4日間絶食で死んでしまう
        return deathDaySec;
    }
    public double getHungryNoticeSeconds(int per)
    {
        // Seconds until hunger reaches per percent, at 3456 s per point. Example: hunger 45 and
        // per 20 leave 25 points, and 25 x 3456 = 86400 s, one day.
        int hungry = _getHungryParam();
        int restPer = hungry - per;
        double diffSec = _getDeathHungrySeconds() / 100 * restPer;
        return diffSec;
    }
    public void reset()
    {
        _setSavedHungryParam(100);

    }
}
