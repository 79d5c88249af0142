/*
 * Sends app analytics to Firebase Analytics and holds back events and user properties until
 * Firebase is ready. Most senders wrap their work in a closure that runs at once when
 * IsFirebaseInitied is true and is otherwise added to OnFirebaseInitedAction.
 * FireFireBaseInitedAction later runs the queued closures in the order they were added.
 * LogFireBaseEvent gathers parameters in the shared static listOfParams under currentEvent and
 * sends them as one event when a different event name arrives or fireImmediate is set.
 * DoAfterFirebaseInit reads the "LastPlayed" date in PlayerPrefs to choose between install-day,
 * consecutive-day and gameplay-count reporting.
 */
using Firebase.Analytics;
using System;
using System.Collections.Generic;

using Firebase;
using UnityEngine;

public class AnalyticsManager : MonoBehaviour
{
    public static AnalyticsManager instance;
    /// <summary>
    /// Name of the event whose parameters are gathered in listOfParams; empty means nothing is
    /// pending.
    /// </summary>
    static string currentEvent = string.Empty;
    private static List<Parameter> listOfParams = new List<Parameter>();

    public static int SessionCount;
    public static bool IsFirebaseInitied = false;
    public static int InstallDays;
    public static int GameplayCount;
    public static int ConsecutiveDaysPlayed;
    public static int DaysSinceLastPlay;

    public Game.Model.GameURL gameURL;
    public static event Action OnFirebaseInitedAction;

    /// <summary>
    /// Runs every queued closure once, then unsubscribes each of them, so a later call does not
    /// send them again.
    /// </summary>
    public static void FireFireBaseInitedAction()
    {
        Debug.Log("FIREBASE TEST -->  FireFireBaseInitedAction");
        if (OnFirebaseInitedAction != null)
        {
            OnFirebaseInitedAction();
            foreach (var item in OnFirebaseInitedAction.GetInvocationList())
            {
                try
                {
                    OnFirebaseInitedAction -= item as System.Action;
                }
                catch { }
            }
        }
    }

    /// <summary>
    /// Keeps the first instance alive across scene loads and destroys any later copy, so instance
    /// points at the surviving object.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    public void DoAfterFirebaseInit()
    {
        Debug.Log("FIREBASE TEST --> Intro.Start 1");

        SendSessionCount();
        SendAppOpen();
        SetUserProperty("session_count", SessionCount);
        DateTime lastPlayedDate;
        // If the key is missing or cannot be parsed, TryParse leaves DateTime.MinValue and diff
        // spans many days. That run counts as a new install day, skips days_since_lastplay because
        // of the MinValue check, and stores today's date.
        DateTime.TryParse(PlayerPrefs.GetString("LastPlayed"), out lastPlayedDate);
        // The stored value is a date with no time, so diff.Days counts from midnight of the last
        // play day. Saved yesterday and opened at 10:00 today gives 1 day 10 hours, so Days is 1
        // and the streak grows; opening again today gives 0.
        TimeSpan diff = DateTime.Now - lastPlayedDate;
        if (diff.Days > 0)
        {
            AnalyticsManager.SendInstallDays();
            if (diff.Days == 1)
            {
                //track consec days as user_property
                AnalyticsManager.ConsecutiveDaysPlayed++;
				SetUserProperty("consec_days_played", ConsecutiveDaysPlayed);

			}
            else if (diff.Days > 1 && lastPlayedDate != DateTime.MinValue)
            {
                AnalyticsManager.DaysSinceLastPlay = diff.Days;
				SetUserProperty("days_since_lastplay", DaysSinceLastPlay);
			}

            // The date is written only on a new day, so later launches on the same day compare
            // against the same midnight and fall to SendGameplayCount.
            PlayerPrefs.SetString("LastPlayed", DateTime.Now.ToShortDateString());
        }
        else
        {
            AnalyticsManager.SendGameplayCount();
        }
    }

    /// <summary>
    /// The counter grows inside the closure, so a call made before Firebase is ready is counted
    /// when the queue runs, not at call time.
    /// </summary>
    public static void SendSessionCount()
    {
        Action sessionSendingBlock = () =>
        {
            SessionCount++;

            AnalyticEventParamNames.SessionCount.Value = SessionCount;
            AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.SessionCount);
        };

        if (IsFirebaseInitied)
        {
            sessionSendingBlock();
        }
        else
        {
            OnFirebaseInitedAction += sessionSendingBlock;
        }
    }
    /// <summary>
    /// Unlike the other senders, this calls FirebaseAnalytics directly, with no readiness check or
    /// queue.
    /// </summary>
    public static void SendAppOpen()
    {
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventAppOpen);
    }

    public static void SendInstallDays()
    {
        Action installSendingBlock = () =>
        {
            AnalyticsManager.InstallDays++;

            AnalyticEventParamNames.InstallDays.Value = InstallDays;
            AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.InstallDays, true);
        };

        if (IsFirebaseInitied)
        {
            installSendingBlock();
        }
        else
        {
            OnFirebaseInitedAction += installSendingBlock;
        }
    }

    public static void SendGameplayCount()
    {
        Action gameplaySendingBlock = () =>
        {
            AnalyticsManager.GameplayCount++;

            AnalyticEventParamNames.GameplayCount.Value = AnalyticsManager.GameplayCount;
            AnalyticsManager.LogFireBaseEvent(AnalyticEventParamNames.GameplayCount, true);
        };

        if (IsFirebaseInitied)
        {
            gameplaySendingBlock();
        }
        else
        {
            OnFirebaseInitedAction += gameplaySendingBlock;
        }
    }
    /// <summary>
    /// Only NotReachable reports "off"; carrier or local-network reachability reports "on".
    /// </summary>
    public static void OnInternetStatusChanged(NetworkReachability networkReachability)
    {
        Action block = () =>
        {
            AnalyticEventParamNames.Internet.Value = (NetworkReachability.NotReachable == networkReachability) ? "off" : "on";
            LogFireBaseEvent(AnalyticEventParamNames.Internet, true);
        };

        if (IsFirebaseInitied)
        {
            block();
        }
        else
        {
            OnFirebaseInitedAction += block;
        }
    }

    // https://firebase.google.com/docs/reference/unity/class/firebase/analytics/firebase-analytics#setuserproperty
    public static void SetUserProperty(string name, string property)
    {
        Action block = () =>
        {
            FirebaseAnalytics.SetUserProperty(name, property);
        };

        if (IsFirebaseInitied)
        {
            block();
        }
        else
        {
            OnFirebaseInitedAction += block;
        }
    }

    /// <summary>
    /// The number is sent through ToString, because the string overload is the one that reaches
    /// FirebaseAnalytics.SetUserProperty.
    /// </summary>
    public static void SetUserProperty(string name, int property)
    {
        SetUserProperty(name, property.ToString());
    }

    /// <summary>
    /// Only the last item gets fireImmediate, so consecutive items with the same event name collect
    /// into one event sent with the last item. A change of name inside the list flushes the earlier
    /// batch. Example: two items for event A with fireImmediate true send a single A event with
    /// both parameters.
    /// </summary>
    public static void LogFirebaseEvent(List<AnalyticEventParamNames.EventParams> multipleEventParams, bool fireImmediate = false)
    {
        for (int i = 0; i < multipleEventParams.Count; i++)
        {
            LogFireBaseEvent(multipleEventParams[i], fireImmediate && i == multipleEventParams.Count - 1);
        }
    }

    public static void LogFireBaseEvent(AnalyticEventParamNames.EventParams eventParams, bool fireImmediate = false)
    {
        Action block = () =>
        {
            // A parameter for a new event name first sends whatever is pending for the old name.
            // Example: A/x logged without fireImmediate leaves [x] pending; B/y then sends A with
            // [x], clears the list and starts B with [y].
            if (!string.IsNullOrEmpty(currentEvent) && currentEvent != eventParams.EventName)
            {
                FirebaseAnalytics.LogEvent(currentEvent, listOfParams.ToArray());
                listOfParams.Clear();
                currentEvent = eventParams.EventName;
            }

            // Value is read when the closure runs, not when it is queued, so a queued event
            // reports the shared EventParams object's latest Value.
            if (eventParams is AnalyticEventParamNames.EventParamsInt)
            {
                listOfParams.Add(new Parameter(eventParams.ParameterName, ((AnalyticEventParamNames.EventParamsInt) eventParams).Value));
            }
            else if (eventParams is AnalyticEventParamNames.EventParamsString)
            {
                listOfParams.Add(new Parameter(eventParams.ParameterName, ((AnalyticEventParamNames.EventParamsString) eventParams).Value));
            }
            else if (eventParams is AnalyticEventParamNames.EventParamsFloat)
            {
                listOfParams.Add(new Parameter(eventParams.ParameterName, ((AnalyticEventParamNames.EventParamsFloat) eventParams).Value));
            }
            else
            {
                Debug.Log("Unknown event type");
            }
            currentEvent = eventParams.EventName;

            // Sends the batch, including this parameter, right away and leaves nothing pending.
            if (fireImmediate)
            {
                currentEvent = eventParams.EventName;
                FirebaseAnalytics.LogEvent(currentEvent, listOfParams.ToArray());
                currentEvent = "";
                listOfParams.Clear();
            }
        };

        if (IsFirebaseInitied)
        {
            block();
        }
        else
        {
            OnFirebaseInitedAction += block;
        }
    }

    /// <summary>
    /// eventParams must really be an EventParamsInt, or the cast throws InvalidCastException; the
    /// value is stored on the shared object before logging.
    /// </summary>
    public static void LogFireBaseEvent(AnalyticEventParamNames.EventParams eventParams, int value, bool fireImmediate = false)
    {
        ((AnalyticEventParamNames.EventParamsInt)eventParams).Value = value;
        LogFireBaseEvent(eventParams, fireImmediate);
    }

    /// <summary>
    /// Same rule as the int overload, here for EventParamsString, and below for EventParamsFloat.
    /// </summary>
    public static void LogFireBaseEvent(AnalyticEventParamNames.EventParams eventParams, string value, bool fireImmediate = false)
    {
        ((AnalyticEventParamNames.EventParamsString)eventParams).Value = value;
        LogFireBaseEvent(eventParams, fireImmediate);
    }

    public static void LogFireBaseEvent(AnalyticEventParamNames.EventParams eventParams, float value, bool fireImmediate = false)
    {
        ((AnalyticEventParamNames.EventParamsFloat)eventParams).Value = value;
        LogFireBaseEvent(eventParams, fireImmediate);
    }
}
