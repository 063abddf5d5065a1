/*
 * On Awake, builds a maximum and a minimum date from the serialized year, month and day fields. It
 * loads the "ExceedTheTimeLimit" scene when the current local time is after the maximum or before
 * the minimum. Each date is assembled as a yyyyMMdd string and parsed with ParseExact.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Globalization;
using System;

public class TimeLock : MonoBehaviour
{
    //////////////////////////////
    /// 时间锁设置

    [Header("时间锁设置")]

    [SerializeField]
    private int _maxYear;
    [SerializeField]
    private int _minYear;
    [SerializeField]
    private int _maxMonth;
    [SerializeField]
    private int _minMonth;
    [SerializeField]
    private int _maxDay;
    [SerializeField]
    private int _minDay;

    void Awake()
    {
        Init();
    }

    private void Init()
    {
        DateTime now = DateTime.Now; // 当前时间
        int curYear = now.Year;
        int curMonth = now.Month;
        int curDay = now.Day;

        // 设置最大时间
        string maxTime = _maxYear.ToString();

        // Months and days below 10 get a leading zero so the string fits yyyyMMdd: month 3 and day
        // 7 append "03" and "07". A year outside four digits or an invalid month or day makes
        // ParseExact throw.
        if(_maxMonth < 10)
        {
            maxTime = string.Format("{0}0{1}", maxTime, _maxMonth);
        }
        else
        {
            maxTime = string.Format("{0}{1}", maxTime, _maxMonth);
        }

        if (_maxDay < 10)
        {
            maxTime = string.Format("{0}0{1}", maxTime, _maxDay);
        }
        else
        {
            maxTime = string.Format("{0}{1}", maxTime, _maxDay);
        }

        DateTime maxDateTime = DateTime.ParseExact(maxTime, "yyyyMMdd", CultureInfo.CurrentCulture);

        // The parsed date is midnight at the start of the maximum day, while now includes the time
        // of day, so any moment after midnight on that day already counts as exceeded.
        int compare = DateTime.Compare(maxDateTime, now);

        if (compare < 0)
        {
            // LoadScene does not return early, so the minimum check below still runs.
            SceneManager.LoadScene("ExceedTheTimeLimit");
        }

        string minTime = _minYear.ToString();

        if (_minMonth < 10)
        {
            minTime = string.Format("{0}0{1}", minTime, _minMonth);
        }
        else
        {
            minTime = string.Format("{0}{1}", minTime, _minMonth);
        }

        if (_minDay < 10)
        {
            minTime = string.Format("{0}0{1}", minTime, _minDay);
        }
        else
        {
            minTime = string.Format("{0}{1}", minTime, _minDay);
        }

        DateTime minDateTime = DateTime.ParseExact(minTime, "yyyyMMdd", CultureInfo.CurrentCulture);

        compare = DateTime.Compare(minDateTime, now);

        // The minimum date is also midnight, so any time on the minimum day itself passes.
        if (compare > 0)
        {
            SceneManager.LoadScene("ExceedTheTimeLimit");
        }
    }
}
