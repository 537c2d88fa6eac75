/*
 * Keeps weekly quest progress counters capped at each quest's maximum. GetInstance creates a
 * GameObject on first use, and Awake's DontDestroyOnLoad keeps it across scene loads.
 * SetQuestCount adds progress to the "WeekQuset_0<key>_Count" value.
 */
using UnityEngine;

public class csWeekQuestController : MonoBehaviour
{
    public static csWeekQuestController _instance = null;

    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    public static csWeekQuestController GetInstance()
    {
        if (_instance == null)
        {
            GameObject _go = new GameObject("WeekQuestController");
            _go.AddComponent<csWeekQuestController>();
            _instance = _go.GetComponent<csWeekQuestController>();
            _instance.CustomInit();
        }
        return _instance;
    }
    public void CustomInit()
    {
    }

    public void SetQuestCount(string _key, int _count)
    {
        // Both values may carry a "Count_" prefix, which is stripped, and a missing value counts
        // as 0; a quest whose maximum is 0 or missing is left untouched.
        string _questMaxCount = csPlayerSecure.GetInstance().GetString("WeekQuset_0" + _key + "_MaxCount");
        _questMaxCount = _questMaxCount.Replace("Count_", string.Empty);
        if (_questMaxCount == string.Empty)
        {
            _questMaxCount = "0";
        }
        int _questMaxCountValue = int.Parse(_questMaxCount);
        if (_questMaxCountValue > 0)
        {
            string _currentCount = csPlayerSecure.GetInstance().GetString("WeekQuset_0" + _key + "_Count");
            _currentCount = _currentCount.Replace("Count_", string.Empty);

            if (_currentCount == string.Empty)
            {
                _currentCount = "0";
            }
            int _currentCountValue = int.Parse(_currentCount);
            // Progress is added only while below the maximum and then clamped: with maximum 10 and
            // count 8, adding 5 gives 10.
            if (_currentCountValue < _questMaxCountValue)
            {
                _currentCountValue += _count;
            }
            if (_currentCountValue > _questMaxCountValue)
            {
                _currentCountValue = _questMaxCountValue;
            }
            // Stored without the "Count_" prefix; reading strips that prefix anyway.
            csPlayerSecure.GetInstance().SetString("WeekQuset_0" + _key + "_Count", _currentCountValue.ToString());
        }

    }


}
