/*
 * Measures the seconds since two moments stored in PlayerPrefs, the first save and the last save.
 * reset restamps both with the current time and updateLastSaveDateString restamps only the last,
 * while reading a missing stamp first stores now.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour
{
    string firstSaveDateSaveKey = "firstSaveDate";
    string lastSaveDateSaveKey = "lastSaveDate";

    public double getPassedSecFromFirstSaveDate()
    {
        return _getPassedSecFromSaveDate(firstSaveDateSaveKey);
    }
    public double getPassedSecFromLastSaveDate()
    {
        return _getPassedSecFromSaveDate(lastSaveDateSaveKey);
    }
    public void updateLastSaveDateString()
    {
        _updateSaveDateString(lastSaveDateSaveKey);
    }
    public void reset()
    {
        _updateSaveDateString(firstSaveDateSaveKey);
        _updateSaveDateString(lastSaveDateSaveKey);
    }

    void _updateSaveDateString(string saveKey)
    {
        // Stored as DateTime.ToBinary, like FoodManager's hunger stamp.
        PlayerPrefs.SetString(saveKey, System.DateTime.Now.ToBinary().ToString());
    }
    double _getPassedSecFromSaveDate(string saveKey)
    {
        // With no stored date, now is stored first, so the first read gives about 0 seconds.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString(saveKey)))
        {
            _updateSaveDateString(saveKey);
        }
        // A stored value that is not a whole number throws here.
        var before = System.DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString(saveKey)));
        // A stamp stored 90 seconds ago gives about 90.0, with fractions of a second kept.
        return (System.DateTime.Now - before).TotalSeconds;
    }
}
