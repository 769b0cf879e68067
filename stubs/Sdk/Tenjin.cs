// Stand-in for the Tenjin attribution SDK (Tenjin, BaseTenjin); not the SDK's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Tenjin
{
    private static readonly Dictionary<string, BaseTenjin> _instances = new Dictionary<string, BaseTenjin>();

    static Tenjin()
    {
        Host.Reset += _instances.Clear;
    }

    public static BaseTenjin getInstance(string apiKey)
    {
        string key = apiKey ?? "";
        BaseTenjin instance;
        if (!_instances.TryGetValue(key, out instance))
        {
            Console.WriteLine("[Tenjin] getInstance " + key);
            instance = new BaseTenjin(key);
            _instances[key] = instance;
        }
        return instance;
    }
}

public class BaseTenjin
{
    public static readonly List<string> Events = new List<string>();

    static BaseTenjin()
    {
        Host.Reset += Events.Clear;
    }

    internal BaseTenjin(string apiKey)
    {
        ApiKey = apiKey;
    }

    public string ApiKey { get; private set; }

    public void Connect()
    {
        Record("Connect");
    }

    public void SendEvent(string eventName)
    {
        Record("SendEvent:" + eventName);
    }

    public void SendEvent(string eventName, string eventValue)
    {
        Record("SendEvent:" + eventName + ":" + eventValue);
    }

    public void Transaction(string productId, string currencyCode, int quantity, double unitPrice,
        string transactionId, string receipt, string signature)
    {
        // transactionId, receipt and signature are dropped. Unlike the SDK, nothing reaches
        // Tenjin, so there is no receipt check.
        Record("Transaction:" + productId + ":" + currencyCode + ":" + quantity + ":"
            + unitPrice.ToString(CultureInfo.InvariantCulture));
    }

    private static void Record(string entry)
    {
        Console.WriteLine("[Tenjin] " + entry);
        Events.Add(entry);
    }
}
