/*
 * Adapts the marketing SDK's detailed target callback to a C# delegate, turning each JSON payload
 * into T with Newtonsoft.Json and passing it to the supplied action.
 */
using System;
using System.Collections.Generic;
using Com.Adobe.Marketing.Mobile;
using Java.Lang;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Droid.Helpers;

public class AdobeTargetCallback<T> : Java.Lang.Object, IAdobeTargetDetailedCallback
{
    private readonly Action<T, IDictionary<string, Java.Lang.Object>> _action;

    public AdobeTargetCallback(Action<T, IDictionary<string, Java.Lang.Object>> action)
    {
        _action = action;
    }

    public void Call(string payload, IDictionary<string, Java.Lang.Object> parameters)
    {
        var result = JsonConvert.DeserializeObject<T>(payload);
        _action(result, parameters);
    }

    /// <summary>
    /// On failure the action is never called; the error is only written to the console.
    /// </summary>
    public void Fail(AdobeError? error)
    {
        Console.WriteLine(error);
    }
}
