/*
 * Derives the creature's size from TimeManager's seconds since the first save, growing linearly
 * from 1 to 6 over 365 days, and applies it as scale divided by pool level + 1. A half-second
 * Update rescales the player, sets the size label, shows the pool-change button once scale reaches
 * 6 and stamps TimeManager's last-save time. Raising the pool level through a fade coroutine
 * divides the scale again, so growth continues in the next pool.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class GrowManager : MonoBehaviour
{
    public GameObject player;

    public Text dayText;
    public Text sizeText;


    public Button poolChangeButton;


    string poolLvSaveStringKey = "poolLv";
    float defaultSize = 1f;

    float poolChangeCondSize = 6f;
    float updateIntervalCount;
    readonly float UPDATE_INTERVAL_SEC = 0.5f;

    AppManager appManager;
    TimeManager timeManager;

    void Start()
    {
        timeManager = FindObjectOfType<TimeManager>();
        appManager = FindObjectOfType<AppManager>();
    }
    void Update()
    {
        updateIntervalCount += Time.deltaTime;
        if (updateIntervalCount > UPDATE_INTERVAL_SEC)
        {
            // Skipped without resetting the counter, so the check repeats each frame until the
            // wait state ends.
            if (appManager.state == AppManager.STATE.CANT_UPDATE_WAITING)
            {
                return;
            }
            updateIntervalCount = 0;
            _updatePlayerSize();

        }
    }

    public void updatePlayerSizeAndDispDialog()
    {

        // Must run before the last-save time is stamped below; afterwards the elapsed time, and
        // with it the growth shown, would be about zero.
        double sizeDiff = _getPlayerSizeDiffFromLastBoot();
        string diffSizeText = _getSizeText(sizeDiff);
        string name = FindObjectOfType<Player>().GetPlayerName();

        string title = StringMasterManager.Instance.Get("DIALOG_GROW_TITLE", name);
        string content = StringMasterManager.Instance.Get("DIALOG_GROW_BODY", diffSizeText);
        appManager.SetDialogNomralLabel();

        DialogManager.Instance.ShowSubmitDialog(title, content, (bool result) =>
        {

        });
        Debug.Log(content);

        timeManager.updateLastSaveDateString();
        _updatePlayerSize();

    }

    public void updatePlayerSizeOnly()
    {
        _updatePlayerSize();
    }

    void _updatePlayerSize()
    {
        double size = _getCurrentPlayerSize();
        float scale = _getPlayerScale(size);


        float adjustedScaleX = scale;
        // Keeps the left-right facing that Player stores in isFlip as the sign of scale x.
        if (player.GetComponent<Player>().isFlip)
        {
            adjustedScaleX *= -1;
        }

        player.transform.localScale = new Vector3(adjustedScaleX, scale, scale);
        sizeText.text = _getSizeText(size);
        poolChangeButton.gameObject.SetActive(scale >= poolChangeCondSize);


        // Stamping on each tick keeps the last-save time within about half a second of now while
        // the scene runs.
        timeManager.updateLastSaveDateString();

    }

    public void updateDayText()
    {
        dayText.text = StringMasterManager.Instance.Get("UI_DAY",_getDay());
    }

    int _getDay()
    {
        // The day count starts at 1: 0-86399 s gives day 1 and 86400 s gives day 2.
        double passedSec = timeManager.getPassedSecFromFirstSaveDate();


        //１日は86400秒


        int day = (int)(passedSec / 86400) + 1;


        return day;
    }

    public int getDay()
    {
        return _getDay();
    }

    double _getCurrentPlayerSize()
    {
        double passedSec = timeManager.getPassedSecFromFirstSaveDate();

        double size = _getSizeFromSec(passedSec) + defaultSize;


        return size;
    }

    float _getPlayerScale(double size)
    {
        // Example: size 6 at pool level 0 gives scale 6. At level 1 the same size gives 3, and
        // scale 6 then needs size 12.
        return (float)(size / (_getPoolLv() + 1));
    }

    double _getPlayerSizeDiffFromLastBoot()
    {
        double passedSec = timeManager.getPassedSecFromLastSaveDate();
        Debug.Log("前回から" + passedSec + "秒経過");
        double size = _getSizeFromSec(passedSec);
        return size;
    }
    double _getSizeFromSec(double sec)
    {
        // Growth is 5 per 365 days, so one day adds 5/365, about 0.0137.
        return (sec / 86400) * ((poolChangeCondSize - defaultSize) / 365f);
    }


    public string getCurrentSizeText()
    {
        double size = _getCurrentPlayerSize();
        return _getSizeText(size);
    }
    string _getSizeText(double size)
    {
        // The label shows five times the size with six decimals, e.g. size 1 gives "5.000000cm".
        return (size * 5).ToString("N6") + "cm";
    }

    int _getPoolLv()
    {
        return PlayerPrefs.GetInt(poolLvSaveStringKey, 0);
    }

    void _resetPoolLv()
    {
        PlayerPrefs.SetInt(poolLvSaveStringKey, 0);
    }


    public void incrementPoolLv(){
        StartCoroutine("_execIncrementPoolLv");
    }
    IEnumerator _execIncrementPoolLv(){
        // The level is raised while the screen is black. The screen then fades through a pale
        // colour to clear, and only after that does the app return to NORMAL.
        FindObjectOfType<CameraFade>().StartFade(Color.black, 0.5f);
        yield return new WaitForSeconds(0.5f);
        PlayerPrefs.SetInt(poolLvSaveStringKey, _getPoolLv() + 1);
        Color fadeColor = new Color(0.9f, 1, 1, 1);

        FindObjectOfType<CameraFade>().StartFade(fadeColor, 0.5f);
        yield return new WaitForSeconds(0.4f);

        FindObjectOfType<CameraFade>().StartFade(Color.clear, 2f);
        yield return new WaitForSeconds(2f);

        appManager.state = AppManager.STATE.NORMAL;
    }

    public void reset()
    {
        timeManager.reset();
        _resetPoolLv();
    }



}
