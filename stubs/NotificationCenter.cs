// Stand-in for the NotificationCenter script: observers listen by name, and a post reaches each
// live observer of that name by SendMessage(name, notification).
using System.Collections.Generic;
using UnityEngine;

public class NotificationCenter
{
    public static NotificationCenter DefaultCenter { get; } = new NotificationCenter();

    readonly Dictionary<string, List<Component>> observers = new();

    public void AddObserver(Component observer, string name)
    {
        if (!observers.TryGetValue(name, out var list)) observers[name] = list = new();
        list.Add(observer);
    }

    public void PostNotification(Component sender, string name)
    {
        if (!observers.TryGetValue(name, out var list)) return;
        list.RemoveAll(o => !o);
        foreach (var observer in list.ToArray()) observer.SendMessage(name, new Notification { sender = sender, name = name });
    }

    public class Notification
    {
        public Component sender;
        public string name;
    }
}
