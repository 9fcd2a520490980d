using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class PlaygroundScratch
{
    readonly ITestOutputHelper o;
    public PlaygroundScratch(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Trace()
    {
        Session s = Play.Game().Run("wait 2", "tap PlayButton", "wait 14", "tap ArrowRight", "wait 1");
        if (Environment.GetEnvironmentVariable("PG_CAM") != null) { Camera.main.transform.localPosition = new Vector3(9.5f, 0f, 0f); Camera.main.transform.localRotation = Quaternion.Euler(float.Parse(Environment.GetEnvironmentVariable("PG_CAM")), 0f, 0f); }
        var room = SceneController.instance.GetRoom(1).RoomCharacters;
        string k1 = Session.PathOf(room[0].transform), k2 = Session.PathOf(room[1].transform);
        int from = s.Lines.Count;
        foreach (string line in File.ReadAllLines("/tmp/pg/cmds.txt"))
        {
            string c = line.Replace("$K1", k1).Replace("$K2", k2).Replace("$N1", room[0].name).Replace("$N2", room[1].name);
            if (c.StartsWith("ray "))
            {
                GameObject go = s.Find(c.Substring(4)); var cp = Camera.main.transform.position; var r = new Ray(cp, (go.transform.position - cp).normalized); var hs = new RaycastHit[5]; int n = Physics.RaycastNonAlloc(r, hs, 15, 1 << 13);
                string hits = "ray " + go.transform.position + ":"; for (int h = 0; h < n; h++) hits += " " + Session.PathOf(hs[h].collider.transform) + "@" + hs[h].point; s.Lines.Add(hits);
                continue;
            }
            if (c.StartsWith("drag ") && c.Contains(" hold"))
            {
                string[] w = c.Split(' '); Input.Drag(s.Find(w[1]), s.Find(w[2]), 0.5f);
                for (int i = 0; i < 38; i++) { Host.Step(); if (i % 2 == 0) s.Lines.Add(i + " " + (w.Length > 4 ? s.Find(w[4]).transform.position : s.Find(w[1]).transform.parent.position)); }
                s.Lines.Add("held at " + s.Find(w[1]).transform.parent.position);
                continue;
            }
            if (c.StartsWith("trace "))
            {
                string[] w = c.Split(' '); GameObject go = s.Find(w[2]);
                for (int i = 0; i < int.Parse(w[1]); i++) { Host.Step(); s.Lines.Add("t" + i + " " + go.transform.position + " " + (w.Length > 3 ? Session.Format(SceneKit.Get(go.GetComponents<Component>().First(k => k.GetType().Name == w[3].Split('.')[0]), w[3].Split('.')[1])) : "")); }
                continue;
            }
            if (c.StartsWith("@"))
            {
                string[] w = c.Substring(1).Split(' ');
                GameObject go = s.Find(w[0]);
                s.Lines.Add("@ " + w[0] + " " + (go == null ? "null" : go.transform.position + " parent " + go.transform.parent.name + " active " + go.activeInHierarchy + (w.Length > 1 ? " " + w[1] + "=" + Session.Format(SceneKit.Get(go.GetComponents<Component>().First(k => k.GetType().Name == w[1].Split('.')[0]), w[1].Split('.')[1])) : "")));
                continue;
            }
            s.Lines.Add("> " + c);
            s.Do(c);
        }
        foreach (var l in s.Lines.Skip(from)) o.WriteLine(l);
    }
}
