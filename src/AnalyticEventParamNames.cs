using System;
using Firebase.Analytics;
using ZenroVex;
using UnityEngine;

public static class AnalyticEventParamNames
{
    public class EventParams
    {
        // event name in analytics
        public string EventName;

        // param name in event
        public string ParameterName;
    }

    // class represents an Integer parameter value
    public class EventParamsInt : EventParams
    {
        // param value
        public int Value;

        public override string ToString()
        {
            return string.Format("Event {0}, Param {1}, Value {2}", EventName, ParameterName, Value);
        }
    }

    // class represents a Float parameter value
    public class EventParamsFloat : EventParams
    {
        // param value
        public float Value;

        public override string ToString()
        {
            return string.Format("Event {0}, Param {1}, Value {2}", EventName, ParameterName, Value);
        }
    }

    // class represents a String parameter value
    public class EventParamsString : EventParams
    {
        // param value
        public string Value;

        public override string ToString()
        {
            return string.Format("Event {0}, Param {1}, Value {2}", EventName, ParameterName, Value);
        }
    }

    #region Analytic Event Parameters

    // event name for internet state
    public static EventParamsString Internet = new EventParamsString
    { EventName = "internet", ParameterName = "action", Value = "on" };

    // event name for session count
    // int parameter
    public static EventParamsInt SessionCount = new EventParamsInt { EventName = "session_count", ParameterName = "count" };

    // event name for days since install
    // int parameter
    public static EventParamsInt InstallDays = new EventParamsInt
    { EventName = "install_day", ParameterName = "day_count" };

    // event name for gameplay count
    // int parameter
    public static EventParamsInt GameplayCount = new EventParamsInt
    { EventName = "gameplay", ParameterName = "gplay_count" };


    // event name for when a splash screen button is tapped
    // string parameter indicating tapped item
    public static EventParamsString ScreenButtonTapSplash = new EventParamsString
    { EventName = "screen_button_tap", ParameterName = "splash" };

    // event name for when a marketing screen button is tapped
    // string parameter indicating tapped item
    public static EventParamsString ScreenButtonTapMarketing = new EventParamsString
    { EventName = "marketing_game_tap", ParameterName = "marketing_game" };

    // event name for when a mode screen button is tapped
    // string parameter indicating tapped item
    public static EventParamsString ScreenButtonTapMode = new EventParamsString
    { EventName = "game_mode", ParameterName = "mode" };

    // event name for when a level data screen button is tapped
    // string parameter indicating tapped item
    public static EventParamsString ScreenButtonTapLevel = new EventParamsString
    { EventName = "game_mode_level", ParameterName = "level" };

    // event name for when a controller screen button is tapped
    // string parameter indicating tapped item
    public static EventParamsString ScreenButtonTapController = new EventParamsString
    { EventName = "driving_mode", ParameterName = "controller" };


    // event name for a won level, level number
    // string parameter
    public static EventParamsString ScreenButtonTapWin = new EventParamsString
    { EventName = "level_win", ParameterName = "levelNo" };

    // event name for a won level, time
    // string parameter
    public static EventParamsString ScreenButtonTapWinTime = new EventParamsString
    { EventName = "level_win", ParameterName = "time" };

    // event name for a won level, score
    // string parameter
    public static EventParamsString ScreenButtonTapWinScore = new EventParamsString
    { EventName = "level_win", ParameterName = "score" };

    // event name for a won level, stars
    // string parameter
    public static EventParamsString ScreenButtonTapWinStar = new EventParamsString
    { EventName = "level_win", ParameterName = "stars" };


    // event name for a failed level, level number
    // string parameter
    public static EventParamsString ScreenButtonTapFailed = new EventParamsString
    { EventName = "level_failed", ParameterName = "levelNo" };

    public static EventParamsString ScreenButtonTapFailedTime = new EventParamsString
    { EventName = "level_failed", ParameterName = "time" };


    // event name for when a play area screen button is tapped
    // string parameter indicating tapped item
    public static EventParamsString ScreenButtonTapPlayArea = new EventParamsString
    { EventName = "screen_button_tap", ParameterName = "play_area" };
    #endregion

}
