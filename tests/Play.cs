/*
 * Starts sessions for the tests, the demo one by putting "--scene demo" ahead of the given
 * options, each after nulling StoreKit's two static store fields by reflection so that it connects
 * afresh. Extension methods then run commands in order and look up objects and printed lines.
 * Tests run one at a time because that store state is static and shared between sessions.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs a scene through the start, in-process, and reads what it shows.
static class Play
{
    public static Session Demo(params string[] options)
    {
        NewStore();
        return Session.Start(new[] { "--scene", "demo" }.Concat(options).ToArray());
    }

    public static Session Game(params string[] options)
    {
        NewStore();
        return Session.Start(options);
    }

    // StoreKit keeps its store controller in static fields and connects only while they are null.
    static void NewStore()
    {
        foreach (string field in new[] { "storeController", "storeExtensionProvider" })
        {
            typeof(ZenraNia.StoreKit).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }

    public static Session Run(this Session session, params string[] commands)
    {
        foreach (string command in commands)
        {
            session.Do(command);
        }
        return session;
    }

    public static T Get<T>(this Session session, string path) where T : Component
    {
        return session.Find(path).GetComponent<T>();
    }

    public static bool Shown(this Session session, string path)
    {
        // This is false also when the object itself is on but one of its parents is off.
        return session.Find(path).activeInHierarchy;
    }

    public static bool Printed(this Session session, string line)
    {
        return session.Lines.Contains(line);
    }
}
